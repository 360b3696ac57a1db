namespace RemoteDesktopManager.AddOn
{
    public interface ISessionAddOnConnector
    {
    }
}
