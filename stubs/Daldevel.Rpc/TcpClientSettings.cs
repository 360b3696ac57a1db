// Stand-in for the RPC library that cannot be had: the address a Client connects to.
namespace Daldevel.Rpc.Rpc
{
    /// <summary>
    /// Host and port of the peer that a <see cref="Client"/> connects to.
    /// </summary>
    public class TcpClientSettings
    {
        public TcpClientSettings(string host, int port)
        {
            Host = host;
            Port = port;
        }

        /// <summary>
        /// Host name or address of the peer.
        /// </summary>
        public string Host { get; }

        /// <summary>
        /// TCP port of the peer.
        /// </summary>
        public int Port { get; }
    }
}
