namespace Daldevel.RemoteDesktopManager.Business
{
    public interface IWebConnection
    {
    }
}
