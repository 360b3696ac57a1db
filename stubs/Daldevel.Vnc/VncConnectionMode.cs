namespace Daldevel.Vnc.Native
{
    /// <summary>
    /// The protocol a native VNC context speaks: plain VNC or Apple Remote Desktop.
    /// </summary>
    public enum VncConnectionMode
    {
        VNC = 1,
        ARD = 2
    }
}
