namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// How a session opens.
    /// </summary>
    public enum OpenConnectionMode
    {
        Normal,
    }
}
