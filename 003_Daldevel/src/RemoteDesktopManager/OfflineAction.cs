namespace Daldevel.RemoteDesktopManager
{
    public enum OfflineAction
    {
        Drag_And_Drop_Nothing_Offline,
    }
}
