namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// How a value goes to the clipboard: as the user's option says, as one plain value, or
    /// handed out one request at a time.
    /// </summary>
    public enum ClipboardCopyMethod
    {
        UserSetting,
        Legacy,
        Secure,
    }
}
