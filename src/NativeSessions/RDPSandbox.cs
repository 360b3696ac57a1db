using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using Daldevel.Rpc.Proxy;
using Daldevel.Rpc.Rpc;

namespace Daldevel.NativeSessions;

/// <summary>
/// The main application's side of FreeRDPSandboxed: starts the helper on a free loopback port with
/// a new container ID, drives its session through IRDPClientProxy and takes its IRDPServerProxy
/// callbacks, reading the screen and the cursors from their shared memory.
/// </summary>
public class RDPSandbox : IProxyCallbackHandler
{
    private readonly Dictionary<long, Cursor> cursors = new ();
    private readonly ManualResetEventSlim ended = new ();
    private Client client;
    private bool linked;
    private int disconnected;

    /// <summary>
    /// Names the shared memory that holds the screen.
    /// </summary>
    public string ContainerID { get; } = Guid.NewGuid ().ToString ("N");

    /// <summary>
    /// The helper process, once started.
    /// </summary>
    public Process Process { get; private set; }

    /// <summary>
    /// The helper's session: every input, clipboard, channel and monitor layout call goes through it.
    /// </summary>
    public IRDPClientProxy Session { get; private set; }

    /// <summary>
    /// The screen, four bytes a pixel, read-only; replaced on each size change, null once the session ends.
    /// </summary>
    public IMemoryBuffer MemoryBuffer { get; private set; }

    public int Width { get; private set; }
    public int Height { get; private set; }
    public RegionUpdated RegionUpdated { get; set; }
    public DesktopSizeChanged DesktopSizeChanged { get; set; }
    /// <summary>
    /// Called with the cursor to show, or null for the default cursor.
    /// </summary>
    public Action<Cursor> CursorChanged { get; set; }
    /// <summary>
    /// Fills in the credentials; without it authentication is refused.
    /// </summary>
    public OnAuthentication OnAuthentication { get; set; }
    /// <summary>
    /// Accepts or refuses the server's certificate; without it the certificate is refused.
    /// </summary>
    public OnVerifyRDPX509Certificate OnVerifyRDPX509Certificate { get; set; }
    public ServerClipboardChanged ServerClipboardChanged { get; set; }
    public ChannelDataReceived ChannelDataReceived { get; set; }
    public ErrorCodeReceived ErrorCodeReceived { get; set; }
    /// <summary>
    /// Called once, when the session ends or the link to the helper is lost; the screen is
    /// released first.
    /// </summary>
    public OnDisconnectionCompleted Disconnected { get; set; }

    /// <summary>
    /// Starts the helper and waits for it to connect back.
    /// </summary>
    public void Start ()
    {
        using var server = new TcpServer ();
        Process = Process.Start (Path.Combine (AppContext.BaseDirectory, "FreeRDPSandboxed"), $"{server.Port} {ContainerID}");
        client = server.Accept (TimeSpan.FromSeconds (30)) ?? throw new TimeoutException ("FreeRDPSandboxed did not connect");
        linked = true;
        client.OnDisconnection += _ =>
        {
            linked = false;
            End ();
        };
        client.RegisterCallee (this);
        Session = client.InstanciateProxy<IRDPClientProxy> ();
    }

    /// <summary>
    /// Starts the helper if needed, connects its session with the configuration and, on success,
    /// maps the screen and starts the updates.
    /// </summary>
    public RDPConnectionResult Connect (RDPConfiguration configuration)
    {
        if (client == null)
        {
            Start ();
        }

        Session.Configuration = configuration;
        Session.Width = configuration.Width;
        Session.Height = configuration.Height;
        RDPConnectionResult result = Session.Connect ();
        if (result.Succesful)
        {
            Map (Session.Width, Session.Height);

            Session.StartUpdateProcess ();
        }

        return result;
    }

    /// <summary>
    /// Ends the session, waits for it to end, and closes the link, which ends the helper.
    /// </summary>
    public void Disconnect ()
    {
        try
        {
            if (linked && Session.IsRunning)
            {
                Session.Disconnect ();
                ended.Wait (TimeSpan.FromSeconds (10));
            }
        }
        finally
        {
            client?.Close ();
        }
    }

    public object HandleProxyCallback (string interfaceName, string methodName, object[] parameters, MethodBase method)
    {
        switch (methodName)
        {
            case nameof (IRDPServerProxy.OnRegionUpdated):
                RegionUpdated?.Invoke ((int)parameters[0], (int)parameters[1], (int)parameters[2], (int)parameters[3]);
                break;
            case nameof (IRDPServerProxy.OnDesktopSizeChanged):
                Map ((int)parameters[0], (int)parameters[1]);
                DesktopSizeChanged?.Invoke (Width, Height);
                break;
            case nameof (IRDPServerProxy.OnAuthentication):
                string username = (string)parameters[0], password = (string)parameters[1], domain = (string)parameters[2];
                bool authenticated = OnAuthentication?.Invoke (ref username, ref password, ref domain) ?? false;
                parameters[0] = username;
                parameters[1] = password;
                parameters[2] = domain;
                return authenticated;
            case nameof (IRDPServerProxy.OnVerifyRdpx509Certificate):
                return OnVerifyRDPX509Certificate?.Invoke ((string)parameters[0], (string)parameters[1], (short)parameters[2], (uint)parameters[3]) ?? false;
            case nameof (IRDPServerProxy.OnServerClipboard):
                ServerClipboardChanged?.Invoke ((string)parameters[0]);
                break;
            case nameof (IRDPServerProxy.OnChannelDataReceived):
                ChannelDataReceived?.Invoke ((string)parameters[0], (string)parameters[1]);
                break;
            case nameof (IRDPServerProxy.OnErrorCodeReceived):
                ErrorCodeReceived?.Invoke ((int)parameters[0]);
                break;
            case nameof (IRDPServerProxy.OnDisconnectionCompleted):
                ended.Set ();
                End ();
                break;
            case nameof (IRDPServerProxy.OnNewCursor):
                long id = (long)parameters[0];
                uint w = (uint)parameters[4], h = (uint)parameters[5];
                var cursor = new Cursor { Id = id, Data = (long)parameters[1], Width = (int)w, Height = (int)h, HotX = (int)(uint)parameters[6], HotY = (int)(uint)parameters[7], Pixels = new byte[w * h * 4] };
                IMemoryBuffer memory = SharedMemoryBuffer.NewInstanceRead (id.ToString (), cursor.Pixels.Length);
                if (memory != null)
                {
                    Marshal.Copy (memory.Handle, cursor.Pixels, 0, cursor.Pixels.Length);
                    memory.Dispose ();
                }

                lock (cursors)
                {
                    cursors[id] = cursor;
                }

                break;
            case nameof (IRDPServerProxy.OnFreeCursor):
                lock (cursors)
                {
                    return cursors.Remove ((long)parameters[0], out Cursor freed) ? freed.Data : 0L;
                }
            case nameof (IRDPServerProxy.OnSetCursor):
                Cursor shown;
                lock (cursors)
                {
                    cursors.TryGetValue ((long)parameters[0], out shown);
                }

                CursorChanged?.Invoke (shown);
                break;
            case nameof (IRDPServerProxy.OnDefaultCursor):
                CursorChanged?.Invoke (null);
                break;
        }

        return null;
    }

    /// <summary>
    /// Releases the screen and raises Disconnected, once, whether the session or the link tells of
    /// the end first.
    /// </summary>
    private void End ()
    {
        if (Interlocked.Exchange (ref disconnected, 1) == 0)
        {
            Map (0, 0);
            Disconnected?.Invoke ();
        }
    }

    /// <summary>
    /// Maps the screen the helper's session draws into, at the given size; at size 0, none.
    /// </summary>
    private void Map (int width, int height)
    {
        IMemoryBuffer old = MemoryBuffer;
        Width = width;
        Height = height;
        MemoryBuffer = SharedMemoryBuffer.NewInstanceRead (ContainerID, width * height * 4);
        old?.Dispose ();
    }

    /// <summary>
    /// A cursor image copied out of its shared memory, four bytes a pixel.
    /// </summary>
    public class Cursor
    {
        public long Id { get; set; }
        public long Data { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int HotX { get; set; }
        public int HotY { get; set; }
        public byte[] Pixels { get; set; }
    }
}
