namespace Services.Helpers
{
    public static class TerminalHelper
    {
        public static void RunCommand(string command, string[] args, out string output, out string error)
        {
            throw new NotImplementedException();
        }
        public static string[] GetCommandPaths(string command)
        {
            throw new NotImplementedException();
        }
    }
}
