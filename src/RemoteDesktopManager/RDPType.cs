/*
 * An enum with no members; without a cast its only value is the default 0.
 */
namespace Daldevel.RemoteDesktopManager
{
    public enum RDPType
    {
    }
}
