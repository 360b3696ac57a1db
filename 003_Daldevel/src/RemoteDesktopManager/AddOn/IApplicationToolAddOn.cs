namespace RemoteDesktopManager.AddOn
{
    public interface IApplicationToolAddOn
    {
        Guid AddOnID { get; }
    }
}
