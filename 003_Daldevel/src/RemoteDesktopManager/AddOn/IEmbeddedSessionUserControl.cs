namespace RemoteDesktopManager.AddOn
{
    public interface IEmbeddedSessionUserControl
    {
    }
}
