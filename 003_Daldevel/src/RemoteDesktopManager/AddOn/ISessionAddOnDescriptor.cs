namespace RemoteDesktopManager.AddOn
{
    public interface ISessionAddOnDescriptor
    {
    }
}
