namespace RemoteDesktopManager.AddOn
{
    public interface IAddOn
    {
        string Name { get; }
        Guid AddOnID { get; }
    }
}
