namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// The kinds of add-on.
    /// </summary>
    public enum AddOnType
    {
        Session,
        VPN,
        SessionImport,
        SessionTool,
    }
}
