/*
 * Offline actions; None is 0, the default of an unset field.
 */
namespace Daldevel.RemoteDesktopManager
{
    public enum OfflineAction
    {
        None,
        Drag_And_Drop_Nothing_Offline,
    }
}
