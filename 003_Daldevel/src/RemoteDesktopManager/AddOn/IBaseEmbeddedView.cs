namespace RemoteDesktopManager.AddOn
{
    public interface IBaseEmbeddedView
    {
    }
}
