namespace Daldevel.RemoteDesktopManager.Services
{
    public static class Application
    {
        public static event Action Tick;
    }
}
