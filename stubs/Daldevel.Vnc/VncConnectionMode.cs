namespace Daldevel.Vnc.Native
{
    public enum VncConnectionMode
    {
    }
}
