namespace RemoteDesktopManager.AddOn
{
    public interface IAddOnOptionalInfo
    {
        Guid AddOnID { get; }
        string Name { get; }
        string SvgName { get; }
    }
}
