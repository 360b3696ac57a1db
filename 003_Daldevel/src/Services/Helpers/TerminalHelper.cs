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
        public static string[] GetCommandPaths(string command)
        {
            throw new NotImplementedException();
        }
    }
}
