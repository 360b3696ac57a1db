/*
 * Where credentials come from; None is the only value.
 */
namespace Daldevel.RemoteDesktopManager
{
    public enum CredentialSourceMode
    {
        None,
    }
}
