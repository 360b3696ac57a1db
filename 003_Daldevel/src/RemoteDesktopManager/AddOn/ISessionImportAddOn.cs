namespace RemoteDesktopManager.AddOn
{
    public interface ISessionImportAddOn : IAddOn
    {
    }
}
