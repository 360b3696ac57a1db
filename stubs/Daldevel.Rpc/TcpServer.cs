// Stand-in for the RPC library that cannot be had: the listening side, on a free loopback port.
using System.Net;
using System.Net.Sockets;

namespace Daldevel.Rpc.Rpc
{
    /// <summary>
    /// Listens on a free port of 127.0.0.1 and hands each accepted connection out as a
    /// <see cref="Client"/>.
    /// </summary>
    public class TcpServer : IDisposable
    {
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

        public TcpServer()
        {
            listener.Start();
        }

        /// <summary>
        /// The port the system chose.
        /// </summary>
        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        /// <summary>
        /// Waits for one peer; null when none came within the timeout.
        /// </summary>
        public Client Accept(TimeSpan timeout)
        {
            var accept = listener.AcceptTcpClientAsync();
            if (!accept.Wait(timeout))
            {
                return null;
            }

            return new Client(accept.Result);
        }

        /// <summary>
        /// Stops listening; accepted clients stay open.
        /// </summary>
        public void Dispose()
        {
            listener.Stop();
        }
    }
}
