namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The main program's start.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
        }
    }
}
