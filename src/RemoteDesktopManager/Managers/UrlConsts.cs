/*
 * Holds the store address as a compile-time constant, copied into callers.
 */
namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class UrlConsts
    {
        public const string DALDEVEL_STORE = "https://vendor.example/store";
    }
}
