namespace Daldevel.RemoteDesktopManager.Business
{
    public class PuttyConnection
    {
        public TerminalConnection ToTerminalConnection()
        {
            throw new NotImplementedException();
        }
    }
}
