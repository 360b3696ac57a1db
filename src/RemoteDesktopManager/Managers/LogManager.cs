namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Writes the program's log file in the program's folder. Logging never throws.
    /// </summary>
    public static class LogManager
    {
        private static readonly object fileLock = new object();

        /// <summary>
        /// Logs an exception when the debug level asks for it.
        /// </summary>
        public static void LogDebug(Exception ex, bool showMessage = false, bool nothrow = false)
        {
            if (OptionManager.Options.IsDebugLevel(DebugLevel.Normal))
            {
                Write("DEBUG", ex?.ToString());
            }
        }

        /// <summary>
        /// Logs a message when the debug level asks for the given level.
        /// </summary>
        public static void LogDebug(string message, DebugLevel level)
        {
            if (OptionManager.Options.IsDebugLevel(level))
            {
                Write("DEBUG", message);
            }
        }

        public static void LogError(Exception ex)
        {
            Write("ERROR", ex?.ToString());
        }

        public static void LogSilentError(Exception ex, bool showMessage = false)
        {
            Write("ERROR", ex?.ToString());
        }

        public static void LogSilentError(string message)
        {
            Write("ERROR", message);
        }

        public static void LogInfo(string message)
        {
            Write("INFO", message);
        }

        private static void Write(string kind, string message)
        {
            try
            {
                lock (fileLock)
                {
                    var fileName = FileManager.LogFileName;
                    Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                    File.AppendAllText(fileName, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {kind} {message}{Environment.NewLine}");
                }
            }
            catch (Exception)
            {
                // The log is a help, never a reason to fail.
            }
        }
    }
}
