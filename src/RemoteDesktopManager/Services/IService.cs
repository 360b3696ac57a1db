namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// A service registered in the ServiceContainer.
    /// </summary>
    public interface IService
    {
        string ServiceName { get; }
    }
}
