/*
 * Names where the application comes from; it has one value.
 */
namespace Daldevel.RemoteDesktopManager
{
    public enum ApplicationSource
    {
        RemoteDesktopManager,
    }
}
