/*
 * Categories of connection; Other is the only one.
 */
namespace Daldevel.RemoteDesktopManager
{
    public enum ConnectionCategory
    {
        Other,
    }
}
