using Daldevel.RemoteDesktopManager;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class LogManager
    {
        public static void LogDebug(Exception ex, bool x = false, bool nothrow = false)
        {
            throw new NotImplementedException();
        }
        public static void LogDebug(string message, DebugLevel level)
        {
            throw new NotImplementedException();
        }
        public static void LogError(Exception ex)
        {
            throw new NotImplementedException();
        }
        public static void LogSilentError(Exception ex, bool x = false)
        {
            throw new NotImplementedException();
        }
        public static void LogSilentError(string message)
        {
            throw new NotImplementedException();
        }
        public static void LogInfo(string message)
        {
            throw new NotImplementedException();
        }
    }
}
