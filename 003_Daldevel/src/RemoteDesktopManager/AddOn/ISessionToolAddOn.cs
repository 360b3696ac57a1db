namespace RemoteDesktopManager.AddOn
{
    public interface ISessionToolAddOn : IAddOn
    {
    }
}
