namespace RemoteDesktopManager.AddOn
{
    public interface ISessionEditorUserControl
    {
    }
}
