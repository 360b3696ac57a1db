namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// A view embedded in the main window.
    /// </summary>
    public interface IBaseEmbeddedView
    {
    }
}
