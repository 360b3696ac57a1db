// Stand-in for the RPC library that cannot be had: the one shape in which a proxy call reaches code.
using System.Reflection;

namespace Daldevel.Rpc.Proxy
{
    /// <summary>
    /// Receives a proxy call as interface name, method name, arguments and method; by-ref results
    /// are written back into the arguments array.
    /// </summary>
    public interface IProxyCallbackHandler
    {
        /// <summary>
        /// Handles one call and returns its result (null for void).
        /// </summary>
        object HandleProxyCallback(string interfaceName, string methodName, object[] parameters, MethodBase method);
    }
}
