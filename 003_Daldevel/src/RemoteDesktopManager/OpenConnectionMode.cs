namespace Daldevel.RemoteDesktopManager
{
    public enum OpenConnectionMode
    {
        Normal,
    }
}
