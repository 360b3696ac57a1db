namespace Services.Helpers
{
    public static class TerminalHelper
    {
        public static void RunCommand(string command, string[] args, out string output, out string error)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The executable files of that name in the folders of PATH, in PATH's order; a command
        /// with a slash is its own path when that file exists.
        /// </summary>
        public static string[] GetCommandPaths(string command)
        {
            if (string.IsNullOrEmpty(command))
            {
                return Array.Empty<string>();
            }

            var paths = command.Contains('/') ? new[] { command } : (Environment.GetEnvironmentVariable("PATH") ?? string.Empty)
                .Split(':', StringSplitOptions.RemoveEmptyEntries)
                .Select(folder => Path.Combine(folder, command));

            return paths.Where(path => File.Exists(path) && (File.GetUnixFileMode(path) & (UnixFileMode.UserExecute | UnixFileMode.GroupExecute | UnixFileMode.OtherExecute)) != 0)
                .Distinct()
                .ToArray();
        }
    }
}
