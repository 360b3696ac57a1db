/*
 * Exposes the read-only tag that identifies the running application.
 */
namespace Daldevel.RemoteDesktopManager
{
    public interface IApplicationDescriptor
    {
        string ApplicationTag { get; }
    }
}
