/*
 * Client-side stub for IRDPServerProxy that turns every interface call into one handler call. Each
 * method packs its arguments into an object array and passes the interface name, the method name
 * and its reflection info to IProxyCallbackHandler.HandleProxyCallback. Most methods run the
 * handler on a separate task and block on its Result, while the cursor methods call it directly on
 * the calling thread. Return values are unboxed from the handler's result.
 */
using System.Reflection;
using System.Threading.Tasks;
using Daldevel.Rpc.Proxy;

namespace Daldevel.NativeSessions;

public class RDPServerProxyImplementation : IRDPServerProxy
{
    /// <summary>
    /// The single sink for all calls; its return value is used only by methods that return
    /// something.
    /// </summary>
    private readonly IProxyCallbackHandler handler;

    public RDPServerProxyImplementation (IProxyCallbackHandler handler)
    {
        this.handler = handler;
    }

    public void OnDisconnectionCompleted ()
    {
        var parameters = new object[] { };
        // Taken outside the lambda so that it names this interface method and not the lambda's
        // generated method.
        var method = MethodBase.GetCurrentMethod ();

        // StartNew runs the handler on a pool thread, and Result blocks the caller until it
        // finishes, rethrowing any failure as AggregateException.
        _ = Task.Factory.StartNew (() => handler.HandleProxyCallback (nameof (IRDPServerProxy), nameof (OnDisconnectionCompleted), parameters, method)!).Result;
    }

    public void OnRegionUpdated (System.Int32 x, System.Int32 y, System.Int32 width, System.Int32 height)
    {
        var parameters = new object[] { x, y, width, height };
        var method = MethodBase.GetCurrentMethod ();

        _ = Task.Factory.StartNew (() => handler.HandleProxyCallback (nameof (IRDPServerProxy), nameof (OnRegionUpdated), parameters, method)!).Result;
    }

    public bool OnAuthentication (ref string username, ref string password, ref string domain)
    {
        var parameters = new object[] { username, password, domain };
        var method = MethodBase.GetCurrentMethod ();

        var result = Task.Factory.StartNew (() => handler.HandleProxyCallback (nameof (IRDPServerProxy), nameof (OnAuthentication), parameters, method)!).Result;
        // Read back from the array so that values the handler wrote into it reach the caller's ref
        // arguments; an element that is not a string becomes null.
        username = parameters[0] as string;
        password = parameters[1] as string;
        domain = parameters[2] as string;

        // Unboxing throws if the handler returned null or a non-bool value.
        return (System.Boolean)result;
    }

    public bool OnVerifyRdpx509Certificate (System.String data, System.String hostname, System.Int16 port, System.UInt32 flags)
    {
        var parameters = new object[] { data, hostname, port, flags };
        var method = MethodBase.GetCurrentMethod ();

        return (System.Boolean)Task.Factory.StartNew (() => handler.HandleProxyCallback (nameof (IRDPServerProxy), nameof (OnVerifyRdpx509Certificate), parameters, method)!).Result;
    }

    public void OnChannelDataReceived (string channel, string message)
    {
        var parameters = new object[] { channel, message };
        var method = MethodBase.GetCurrentMethod ();

        _ = Task.Factory.StartNew (() => handler.HandleProxyCallback (nameof (IRDPServerProxy), nameof (OnChannelDataReceived), parameters, method)!).Result;
    }

    public void OnDesktopSizeChanged (System.Int32 width, System.Int32 height)
    {
        var parameters = new object[] { width, height };
        var method = MethodBase.GetCurrentMethod ();

        _ = Task.Factory.StartNew (() => handler.HandleProxyCallback (nameof (IRDPServerProxy), nameof (OnDesktopSizeChanged), parameters, method)!).Result;
    }

    public void OnErrorCodeReceived (int code)
    {
        var parameters = new object[] { code };
        var method = MethodBase.GetCurrentMethod ();

        _ = Task.Factory.StartNew (() => handler.HandleProxyCallback (nameof (IRDPServerProxy), nameof (OnErrorCodeReceived), parameters, method)!).Result;
    }

    public void OnServerClipboard (string text)
    {
        var parameters = new object[] { text };
        var method = MethodBase.GetCurrentMethod ();

        _ = Task.Factory.StartNew (() => handler.HandleProxyCallback (nameof (IRDPServerProxy), nameof (OnServerClipboard), parameters, method)!).Result;
    }

    public void OnNewCursor (long id, long data, uint x, uint y, uint w, uint h, uint hotX, uint hotY)
    {
        var parameters = new object[] { id, data, x, y, w, h, hotX, hotY };
        var method = MethodBase.GetCurrentMethod ();
        // Unlike the methods above, the cursor calls run the handler directly on the caller's
        // thread with no task.
        handler.HandleProxyCallback (nameof (IRDPServerProxy), nameof (OnNewCursor), parameters, method);
    }

    public long OnFreeCursor (long id)
    {
        var parameters = new object[] { id };
        var method = MethodBase.GetCurrentMethod ();
        // The handler must return a boxed long; any other type makes this cast throw.
        return (long)handler.HandleProxyCallback (nameof (IRDPServerProxy), nameof (OnFreeCursor), parameters, method)!;
    }

    public void OnSetCursor (long id)
    {
        var parameters = new object[] { id };
        var method = MethodBase.GetCurrentMethod ();
        handler.HandleProxyCallback (nameof (IRDPServerProxy), nameof (OnSetCursor), parameters, method);
    }

    public void OnDefaultCursor ()
    {
        var parameters = new object[] { } ;
        var method = MethodBase.GetCurrentMethod ();
        handler.HandleProxyCallback (nameof (IRDPServerProxy), nameof (OnDefaultCursor), parameters, method);
    }
}
