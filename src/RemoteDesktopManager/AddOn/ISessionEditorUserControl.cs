namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// The editor of an add-on's session settings.
    /// </summary>
    public interface ISessionEditorUserControl
    {
    }
}
