/*
 * Runs a sandboxed RDP session process that a controlling process drives over a loopback TCP RPC
 * connection. Main reads a port and a container id from the command line, marks the shared
 * RDPSession for IPC, connects the RPC client and registers a ClientProxy as the callee.
 * ClientProxy passes incoming calls straight to the session, and sends each session callback back
 * through a lazily created IRDPServerProxy. The main thread then blocks until a disconnection or
 * an error sets the shared event, and the process exits with code 0.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Daldevel.NativeSessions;
using Daldevel.Rpc.Rpc;
using Daldevel.RemoteDesktopManager;
using Gdk;

namespace FreeRDPSandboxed;

using System;
using System.Threading;

internal class Program
{
    /// <summary>
    /// Set only by OnConnectionLost; Main waits on it as its single exit path.
    /// </summary>
    private static readonly ManualResetEvent doneEvent = new(false);

    private static readonly RDPSession session = new ();

    private static Client? client;
    
    public static void Main (string[] args)
    {
        // Fewer than two arguments ends the process at once without connecting, and the exit code
        // is still 0.
        if (args.Length < 2)
        {
            return;
        }
        
        // int.Parse throws FormatException on non-numeric text, so a bad port ends the process
        // with an exception.
        int port = int.Parse(args[0]);
        
        string containerId = args[1];
        
        // configure session for IPC
        session.IPCContainer = true;
        session.IPCContainderID = containerId;

        // Always targets loopback, so the controlling process must listen on this port on the same
        // host.
        client = new Client (new TcpClientSettings ("127.0.0.1", port));

        // Disconnection and error both end the process through the same event, and an error also
        // logs its message first.
        client.OnDisconnection += _ =>
        {
            OnConnectionLost ();
        };

        client.OnError += (_, message) =>
        {
            System.Console.WriteLine ("RDPSandboxed error: " + message);
            OnConnectionLost ();
        };

        // Building the ClientProxy also wires every session callback to the server proxy, so
        // session events are forwarded from this point on.
        client.RegisterCallee (new ClientProxy (session, client));

        // All later work happens on RPC and session callback threads while the main thread waits
        // here.
        doneEvent.WaitOne ();
        
        // Environment.Exit ends the process even if other foreground threads are still running.
        Environment.Exit (0);
    }

    private static void OnConnectionLost ()
    {
        doneEvent.Set ();
    }
}

/// <summary>
/// RPC callee that forwards incoming calls to one RDPSession, and forwards that session's callbacks
/// back to the caller through an IRDPServerProxy.
/// </summary>
public class ClientProxy : IRDPClientProxy
{
    private readonly RDPSession rdpSession;
    private readonly Client rpcClient;
    private IRDPServerProxy? serverProxy;
    /// <summary>
    /// Cursor id to shared buffer and native pointer; entries are added by OnNewCursor and removed
    /// by OnFreeCursor.
    /// </summary>
    private readonly Dictionary<long, RDPCursor> cursors = new ();
    
    public ClientProxy (RDPSession rdpSession, Client client)
    {
        this.rdpSession = rdpSession;
        this.rpcClient = client;
        
        // Each callback is a plain assignment except ErrorCodeReceived, which uses += and so is
        // added next to any other subscribers instead of replacing them.
        this.rdpSession.OnAuthentication = OnAuthenticateCallback;
        this.rdpSession.OnVerifyRDPX509Certificate = OnVerifyCertificateCallback;
        this.rdpSession.OnDisconnectionCompleted = DisconnectionCompletedCallback;
        this.rdpSession.OnRegionUpdated = RegionUpdatedCallback;
        this.rdpSession.OnDesktopSizeChanged = DesktopSizeChangedCallback;
        this.rdpSession.ServerClipboardChanged = ClipboardUpdateCallback;
        this.rdpSession.ErrorCodeReceived += ErrorCodeReceivedCallback;
        this.rdpSession.OnChannelDataReceived = ChannelDataReceived;
        this.rdpSession.OnNewCursor = OnNewCursor;
        this.rdpSession.OnFreeCursor = OnFreeCursor;
        this.rdpSession.OnSetCursor = OnSetCursor;
        this.rdpSession.OnDefaultCursor = OnDefaultCursor;
    }
    
    /// <summary>
    /// Created on the first callback and then reused, so no proxy is built until the session raises
    /// an event.
    /// </summary>
    private IRDPServerProxy ServerProxy => serverProxy ??= rpcClient.InstanciateProxy<RDPServerProxyImplementation> ();

    private void ClipboardUpdateCallback (string text)
    {
        ServerProxy.OnServerClipboard (text);
    }

    private void DesktopSizeChangedCallback (int width, int height)
    {
        ServerProxy.OnDesktopSizeChanged (width, height);
    }

    private void DisconnectionCompletedCallback ()
    {
        ServerProxy.OnDisconnectionCompleted ();
    }

    private void ErrorCodeReceivedCallback (int code)
    {
        ServerProxy.OnErrorCodeReceived (code);
    }

    private void ChannelDataReceived (string channel, string message)
    {
        ServerProxy.OnChannelDataReceived (channel, message);
    }

    /// <summary>
    /// Exposes cursor pixels to the other process through shared memory and then announces the
    /// cursor. Size is width times height times 4 bytes, so a 32×32 cursor gives 1024 × 4 = 4096
    /// bytes.
    /// </summary>
    private void OnNewCursor (long id, IntPtr data, uint x, uint y, uint w, uint h, uint hotX, uint hotY)
    {
        int size = (int)(w * h) * 4;

        byte[] buffer = new byte[size];
        // Shared memory is named by the decimal id, so cursor 7 uses the name "7".
        IMemoryBuffer memoryBuffer = SharedMemoryBuffer.NewInstanceCreate(id.ToString(), size);
        // Pixels are copied from native memory into a managed array and then into the shared
        // buffer.
        Marshal.Copy(data, buffer, 0, size);
        Marshal.Copy(buffer, 0, memoryBuffer.Handle, size);
        
        // An id that is already present is overwritten by the new entry.
        cursors[id] = new RDPCursor() { buffer = memoryBuffer, data = data };
        
        // The server receives the native address only as a number, together with the geometry and
        // hotspot.
        ServerProxy.OnNewCursor (id, data.ToInt64 (), x, y, w, h, hotX, hotY);
    }

    private IntPtr OnFreeCursor (long id)
    {
        IntPtr data = IntPtr.Zero;
        // The server is told before the local shared buffer is disposed.
        ServerProxy.OnFreeCursor (id);
        if (cursors.ContainsKey (id))
        {
            RDPCursor cursor = cursors[id];
            cursor.buffer.Dispose();
            data = cursor.data;
            cursors.Remove (id);
        }
        // Returns the pointer stored by OnNewCursor, or IntPtr.Zero when the id is unknown.
        return data;
    }

    private void OnSetCursor (long id)
    {
        ServerProxy.OnSetCursor (id);
    }

    private void OnDefaultCursor ()
    {
        ServerProxy.OnDefaultCursor ();
    }

    private void RegionUpdatedCallback (int x, int y, int width, int height)
    {
        ServerProxy.OnRegionUpdated (x, y, width, height);
    }

    private bool OnAuthenticateCallback (ref string username, ref string password, ref string domain)
    {
        // The ref arguments are passed on, so values the server fills in reach the session.
        return ServerProxy.OnAuthentication (ref username, ref password, ref domain);
    }

    private bool OnVerifyCertificateCallback (string data, string hostname, short port, uint flags)
    {
        return ServerProxy.OnVerifyRdpx509Certificate (data, hostname, port, flags);
    }
    
    /// <summary>
    /// These members pass straight through to the session with no state of their own.
    /// </summary>
    public RDPConfiguration Configuration
    {
        get => rdpSession.Configuration;
        set => rdpSession.Configuration = value;
    }

    public int Height
    {
        get => rdpSession.Height;
        set => rdpSession.Height = value;
    }

    public bool IsRunning => rdpSession.IsRunning;

    public int Width
    {
        get => rdpSession.Width;
        set => rdpSession.Width = value;
    }

    public RDPConnectionResult Connect ()
    {
        return rdpSession.Connect ();
    }
    
    public void Disconnect ()
    {
        rdpSession.Disconnect ();
    }

    public void SendClipboard (string text)
    {
        rdpSession.SendClipboard (text);
    }

    public bool SendFocusInEvent (short toggleStates)
    {
        return rdpSession.SendFocusInEvent (toggleStates);
    }

    public void SendKeyboardInput (Key key, ModifierType state, uint keyValue, ushort hardwareKeycode, bool down)
    {
        rdpSession.SendKeyboardInput (key, state, keyValue, hardwareKeycode, down);
    }

    public void SendKeyboardInput (uint scanCode, int flags)
    {
        rdpSession.SendKeyboardInput (scanCode, flags);
    }

    public void SendKeyboardInput (uint hardwareKeycode, bool down)
    {
        rdpSession.SendKeyboardInput (hardwareKeycode, down);
    }

    public void SendKeyboardInput (char unicodeChar, bool down)
    {
        rdpSession.SendKeyboardInput (unicodeChar, down);
    }

    public void SendKeyboardInput (VirtualKeyCode vkCode, bool down)
    {
        rdpSession.SendKeyboardInput (vkCode, down);
    }

    public void SendMouseInput (int flags, int x, int y)
    {
        rdpSession.SendMouseInput (flags, x, y);
    }

    public bool SendMonitorLayout (uint width, uint height)
    {
        return rdpSession.SendMonitorLayout (width, height);
    }

    public void SendOnVirtualChannel (string channel, string data)
    {
        rdpSession.SendOnVirtualChannel (channel, data);
    }

    public void StartUpdateProcess ()
    {
        rdpSession.StartUpdateProcess ();
    }
}
