using System.Reflection;

namespace Daldevel.Rpc.Proxy
{
    public interface IProxyCallbackHandler
    {
        object HandleProxyCallback(string interfaceName, string methodName, object[] parameters, MethodBase method);
    }
}
