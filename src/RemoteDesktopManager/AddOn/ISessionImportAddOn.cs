namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// An add-on that imports sessions.
    /// </summary>
    public interface ISessionImportAddOn : IAddOn
    {
    }
}
