using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class UnsafeEncryptionManager
    {
        public static string Obfuscate(string value, string key)
        {
            throw new NotImplementedException();
        }
        public static string Deobfuscate(string value, string key)
        {
            throw new NotImplementedException();
        }
    }
}
