namespace Daldevel.Vnc
{
    /// <summary>
    /// The security type a VNC context offers, by its RFB number; Default takes what the server offers.
    /// </summary>
    public enum VncAuthenticationType
    {
        Default = 0,
        None = 1,
        VncPassword = 2,
        VeNCrypt = 19,
        AppleRemoteDesktop = 30
    }
}
