namespace Services.Helpers
{
    public static class TerminalHelper
    {
        /// <summary>
        /// Runs the command with the arguments joined into one command line (quotes group words)
        /// and waits for it; gives what it wrote to its output and error.
        /// </summary>
        public static void RunCommand(string command, string[] args, out string output, out string error)
        {
            using var process = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(command, string.Join(" ", args))
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            var errorText = process.StandardError.ReadToEndAsync();
            output = process.StandardOutput.ReadToEnd();
            error = errorText.Result;
            process.WaitForExit();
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
