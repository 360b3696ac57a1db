namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// The embedded view of an add-on's session.
    /// </summary>
    public interface IEmbeddedSessionUserControl
    {
    }
}
