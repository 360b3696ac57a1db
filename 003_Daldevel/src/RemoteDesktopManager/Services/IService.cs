namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IService
    {
    }
}
