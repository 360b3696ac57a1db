namespace Daldevel.RemoteDesktopManager
{
    public enum ClipboardCopyMethod
    {
        UserSetting,
        Legacy,
    }
}
