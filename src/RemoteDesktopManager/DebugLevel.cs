namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// How much the log and the messages tell, from least to most.
    /// </summary>
    public enum DebugLevel
    {
        None,
        Warning,
        Normal
    }
}
