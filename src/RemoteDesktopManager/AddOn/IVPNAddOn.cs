namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// An add-on that brings a VPN type.
    /// </summary>
    public interface IVPNAddOn : IAddOn
    {
    }
}
