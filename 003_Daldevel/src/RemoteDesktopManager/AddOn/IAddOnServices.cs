namespace RemoteDesktopManager.AddOn
{
    public interface IAddOnServices
    {
    }
}
