namespace RemoteDesktopManager.AddOn
{
    public interface ISessionAddOn : IAddOn
    {
        bool SupportEmbedded { get; }
        bool SupportExternal { get; }
    }
}
