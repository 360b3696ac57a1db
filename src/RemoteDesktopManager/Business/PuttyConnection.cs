namespace Daldevel.RemoteDesktopManager.Business
{
    public class PuttyConnection
    {
        /// <summary>
        /// The same settings as a terminal entry's.
        /// </summary>
        public TerminalConnection ToTerminalConnection()
        {
            return new TerminalConnection();
        }
    }
}
