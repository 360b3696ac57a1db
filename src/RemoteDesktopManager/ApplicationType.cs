/*
 * Names the kind of application; Freeware is the only value.
 */
namespace Daldevel.RemoteDesktopManager
{
    public enum ApplicationType
    {
        Freeware,
    }
}
