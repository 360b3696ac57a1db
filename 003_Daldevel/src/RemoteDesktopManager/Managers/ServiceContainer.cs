namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ServiceContainer
    {
        public static T Resolve<T>()
        {
            throw new NotImplementedException();
        }
    }
}
