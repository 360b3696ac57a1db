/*
 * An empty interface: an implementer needs no members.
 */
namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IZohoVaultService
    {
    }
}
