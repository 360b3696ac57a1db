namespace Daldevel.Rpc.Rpc
{
    public class TcpClientSettings
    {
        public TcpClientSettings(string host, int port)
        {
        }
    }
}
