namespace Daldevel.RemoteDesktopManager
{
    public enum DebugLevel
    {
        Normal,
        Warning,
    }
}
