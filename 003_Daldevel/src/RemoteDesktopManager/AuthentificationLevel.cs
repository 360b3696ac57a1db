namespace Daldevel.RemoteDesktopManager
{
    public enum AuthentificationLevel
    {
        DontConnect,
        WarnMe,
    }
}
