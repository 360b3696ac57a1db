namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// What to do when the server's certificate cannot be trusted, numbered as RDP files number
    /// their authentication levels.
    /// </summary>
    public enum AuthentificationLevel
    {
        ConnectDontWarnMe = 0,
        DontConnect = 1,
        WarnMe = 2,
    }
}
