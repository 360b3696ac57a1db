namespace RemoteDesktopManager.AddOn
{
    public interface IVPNAddOn : IAddOn
    {
    }
}
