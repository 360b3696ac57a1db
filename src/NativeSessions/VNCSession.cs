/*
 * Drives one VNC or Apple Remote Desktop connection through a native library and exposes its frame
 * as a shared pixel buffer. Connect creates a native context, registers static callbacks and
 * records this instance in a static map keyed by that context, which the callbacks use to find
 * their session. StartUpdateProcess then runs a dedicated thread that waits on the context and
 * lets native code process events while drawing into MemoryBuffer under its lock. That thread also
 * reallocates the buffer when the server size changes. Disconnect clears the handlers and the
 * running flag; the loop then unregisters the context, disconnects natively and frees the buffer.
 */
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using Daldevel.Vnc;
using Daldevel.Vnc.Native;
using static Daldevel.Vnc.Native.NativeVnc;
using Services.Managers;
using Daldevel.Utils;

namespace Daldevel.NativeSessions
{
    public class VNCSession : IVNCSession
    {
        /// <summary>
        /// Raw mode numbers cast to VncConnectionMode; ARD mode additionally gets display info,
        /// quality and session selection settings.
        /// </summary>
        private const byte CONNECTION_MODE_ARD = 2;
        const byte CONNECTION_MODE_VNC = 1;
        private static readonly string NativeLibrary;
        /// <summary>
        /// Maps each native context to its session so the static callbacks, which receive only the
        /// context pointer, can reach instance state. Entries are added in Connect and removed on
        /// connect failure or when the update loop ends.
        /// </summary>
        private static readonly ConcurrentDictionary<nint, VNCSession> SessionsByContext;
        /// <summary>
        /// Delegates handed to native code are kept in these fields so they stay reachable, and are
        /// not collected, while the library holds their function pointers.
        /// </summary>
        private NativeVnc.DisplayChangeCallback vncDisplayChangeCallback;
        private NativeVnc.DisplayInfo2Callback displayInfoCallback;
        private NativeVnc.RegionUpdatedCallback regionUpdatedCallback;
        private NativeVnc.ServerClipboardCallback serverClipboardCallback;
        private NativeVnc.VerifyCertificateCallback verifyCertificateCallback;
        /// <summary>
        /// Index into the last reported display list; -1 means no display has been chosen, which
        /// makes the next size comparison start from 0x0.
        /// </summary>
        private int currentScreenIndex = -1;
        /// <summary>
        /// Last DisplayInfo2 received in ARD mode; it starts as the default value with no displays.
        /// </summary>
        DisplayInfo2 displayInfo;
        /// <summary>
        /// Set by the display info callback and consumed, then cleared, by the update loop, which
        /// reallocates the buffer at the new server size.
        /// </summary>
        bool resolutionChanged = false;

        public VNCConfiguration Configuration { get; set; }
        public DesktopSizeChanged DesktopSizeChanged { get; set; }
        public int Height { get; private set; }
        public bool IsRunning { get; private set; }
        public IMemoryBuffer MemoryBuffer { get; private set; }
        public RegionUpdated RegionUpdated { get; set; }
        /// <summary>
        /// Optional ARD display chooser; when it is unset, display 0 is selected.
        /// </summary>
        public DisplaySelectionDelegate SelectDisplay { get; set; }
        public ServerClipboardChanged ServerClipboardChanged { get; set; }
        public VerifyCertificate VerifyCertificate { get; set; }
        public int Width { get; private set; }

        private IntPtr Context { get; set; }

        /// <summary>
        /// Loads the native library once, before any instance uses it, and creates the shared
        /// context map.
        /// </summary>
        static VNCSession()
        {
            NativeLibrary = "libDaldevelVnc.so";
            SessionsByContext = new ConcurrentDictionary<nint, VNCSession>();
            LibraryManager.Load(NativeLibrary);
        }

        /// <summary>
        /// Does nothing before Connect has created a context.
        /// </summary>
        public void Cancel()
        {
            if (Context == IntPtr.Zero) return;

            NativeVnc.Cancel(Context);
        }

        /// <summary>
        /// Returns 0 on success and -1 when the native connect is negative. On failure the context
        /// is unregistered and disconnected, and Width, Height and MemoryBuffer are left unset.
        /// </summary>
        public int Connect()
        {
            Context = NativeVnc.CreateContext(Configuration.Host, Configuration.Port,
                Configuration.Username, Configuration.Password.FromSecureString());

            regionUpdatedCallback = RegionUpdatedCallback;
            serverClipboardCallback = ServerClipboardCallback;
            verifyCertificateCallback = VerifyCertificateCallback;

            NativeVnc.SetOnRegionUpdated(Context, regionUpdatedCallback);
            NativeVnc.SetAuthenticationType(Context, Configuration.AuthenticationType);
            NativeVnc.SetPreferredEncoding(Context, Configuration.Encoding);

            if (!string.IsNullOrEmpty(Configuration.ProxyHostName))
                NativeVnc.SetProxyHostname(Context, Configuration.ProxyHostName);

            // ARD mode gets display selection, quality, server clipboard and session selection
            // settings. Plain VNC instead gets size-change, cut-text and certificate callbacks, so
            // VerifyCertificate is consulted only in VNC mode and SelectDisplay only in ARD mode.
            if (Configuration.IsAppleRemoteDesktop)
            {
                displayInfoCallback = OnDisplayInfoCallback;
                NativeVnc.SetConnectionMode(Context, (VncConnectionMode)CONNECTION_MODE_ARD);
                NativeVnc.SetQualityMode(Context, Configuration.Quality);
                NativeVnc.SetOnDisplayInfo(Context, displayInfoCallback);
                NativeVnc.SetOnServerClipboard(Context, serverClipboardCallback);
                NativeVnc.SetSessionSelectRequestType(Context, (uint)Configuration.SessionSelectRequestType);
            }
            else
            {
                vncDisplayChangeCallback = VncDisplayChangeCallback;
                NativeVnc.SetConnectionMode(Context, (VncConnectionMode)CONNECTION_MODE_VNC);
                NativeVnc.SetOnVncDisplayChange(Context, vncDisplayChangeCallback);
                NativeVnc.SetOnServerCutText(Context, serverClipboardCallback);
                NativeVnc.SetOnVerifyCertificate(Context, verifyCertificateCallback);
            }

            // Registered before the native connect, so any callback made during the connect can
            // resolve this session.
            SessionsByContext.TryAdd(Context, this);

            if (NativeVnc.Connect(Context) < 0)
            {
                SessionsByContext.TryRemove(Context, out _);
                NativeVnc.Disconnect(Context);
                return -1;
            }

            // The buffer uses 4 bytes per pixel: a 1920x1080 server gives 1920*1080*4 = 8,294,400
            // bytes.
            Width = (int)NativeVnc.GetServerWidth(Context);
            Height = (int)NativeVnc.GetServerHeight(Context);

            MemoryBuffer = UnmanagedMemoryBuffer.NewInstance(Width * Height * 4);
            return 0;
        }

        /// <summary>
        /// Handlers are cleared first, even when not running, so no further region, size or
        /// clipboard notifications reach the caller.
        /// </summary>
        public void Disconnect()
        {
            RegionUpdated = null;
            DesktopSizeChanged = null;
            ServerClipboardChanged = null;

            if (!IsRunning) return;

            IsRunning = false;

            if (Context == IntPtr.Zero) return;

            // Issued only after IsRunning is cleared; the update loop checks that flag after each
            // wait returns, and the loop itself performs the native disconnect and disposes the
            // buffer.
            NativeVnc.RequestFramebufferUpdate(Context, false);
        }

        /// <summary>
        /// Needs a successful Connect first, because the thread looks up the session by Context and
        /// locks MemoryBuffer. IsRunning is set before the thread starts so its first loop check
        /// passes.
        /// </summary>
        public void StartUpdateProcess()
        {
            IsRunning = true;
            var thread = new Thread(UpdateProcess) { Priority = ThreadPriority.Highest };
            thread.Start(Context);
        }

        public void SendClipboard(string? text)
        {
            // Null text is ignored; the length passed is the UTF-16 character count of the string.
            if (text != null)
            {
                NativeVnc.SendClipboard(Context, text, text.Length);
            }
        }

        /// <summary>
        /// Pairs are sent in order exactly as given, without the modifier replacement that
        /// SendKeyboardInput applies; view-only sessions send nothing.
        /// </summary>
        public void SendSpecialCommandKeyboardInput((uint keysym, bool down)[] commandList)
        {
            if (Configuration.ViewOnly) return;

            foreach (var command in commandList)
            {
                NativeVnc.SendKeyboardInput(Context, 0, command.keysym, command.down);
            }
        }

        public void SendKeyboardInput(uint keysym, bool down)
        {
            if (Configuration.ViewOnly) return;

            // Only the left Alt, Control, Shift and Super keysyms are swapped for the configured
            // replacements; every other keysym passes through unchanged.
            uint correctedKeysym = keysym switch
            {
                RDPKeys.XK_Alt_L => Configuration.AltKeyReplacement,
                RDPKeys.XK_Control_L => Configuration.CtrlKeyReplacement,
                RDPKeys.XK_Shift_L => Configuration.ShiftKeyReplacement,
                RDPKeys.XK_Super_L => Configuration.WindowsKeyReplacement,
                _ => keysym
            };

            NativeVnc.SendKeyboardInput(Context, 0, correctedKeysym, down);
        }

        public void SendMouseInput(int mask, int x, int y)
        {
            if (Configuration.ViewOnly) return;

            // The mask is narrowed to a byte and the coordinates to ushort, so x and y are
            // expected in 0..65535; -1 would wrap to 65535.
            NativeVnc.SendMouseInput(Context, (byte)mask, (ushort)x, (ushort)y);
        }

        public void SetSessionVisibility(bool visible, string message)
        {
            NativeVnc.SetSessionVisibility(Context, visible, message);
        }

        /// <summary>
        /// Native code receives the chosen display's displayId, or 0 when the context is unknown or
        /// the selection is negative. The selection and the full display list are stored even when
        /// negative, so the next call compares against 0x0.
        /// </summary>
        private static uint OnDisplayInfoCallback(nint context, nint updateRect, nint displayInfo2)
        {
            if (!SessionsByContext.ContainsKey(context))
                return 0;

            var session = SessionsByContext[context];
            var displayInfo2Struct = Marshal.PtrToStructure<DisplayInfo2>(displayInfo2);
            // With no SelectDisplay handler, the selection defaults to 0, the first display.
            var selection = session.SelectDisplay?.Invoke(displayInfo2Struct, session.currentScreenIndex) ?? 0;

            if (selection > -1)
            {
                // The default displayInfo has numberOfDisplays 0 and a null displays array, so the
                // first choice, like a choice after none, compares against 0x0. It is therefore
                // flagged as a resize unless the display reports a zero size.
                int prevWidth = session.displayInfo.numberOfDisplays is 0 || session.currentScreenIndex < 0 ? 0 : session.displayInfo.displays[session.currentScreenIndex].Width;
                int prevHeight = session.displayInfo.numberOfDisplays is 0 || session.currentScreenIndex < 0 ? 0 : session.displayInfo.displays[session.currentScreenIndex].Height;
                Display2 selectionDisplay = displayInfo2Struct.displays[selection];
                // Only a size difference sets the flag; switching to another display of the same
                // size keeps the current buffer.
                if (prevWidth != selectionDisplay.Width || prevHeight != selectionDisplay.Height)
                    session.resolutionChanged = true;
            }

            session.displayInfo = displayInfo2Struct;
            session.currentScreenIndex = selection;
            return selection > -1 ? displayInfo2Struct.displays[selection].displayId : 0;
        }

        /// <summary>
        /// Forwards native region updates unchanged; nothing happens for an unknown context or when
        /// no handler is set.
        /// </summary>
        private static void RegionUpdatedCallback(nint context, int x, int y, int width, int height)
        {
            if (!SessionsByContext.ContainsKey(context))
                return;

            var session = SessionsByContext[context];
            session.RegionUpdated?.Invoke(x, y, width, height);
        }

        private static void ServerClipboardCallback(nint context, nint ptr, int length)
        {
            if (!SessionsByContext.ContainsKey(context))
                return;

            VNCSession session = SessionsByContext[context];

            // DisableClipboard drops server clipboard updates before the native text is read.
            if (session.Configuration.DisableClipboard)
                return;

            // Any exception while reading the text or notifying the handler is swallowed, so the
            // callback ends without the error reaching native code.
            try
            {
                // Reads up to the terminating null; on non-Windows platforms PtrToStringAuto
                // decodes UTF-8.
                string? text = Marshal.PtrToStringAuto(ptr);

                if (text == null)
                {
                    return;
                }

                // Truncates to the native length when the string is longer: "hello world" with
                // length 5 yields "hello"; a shorter string is kept whole.
                var str = text.Substring(0, text.Length > length ? length : text.Length);
                session.ServerClipboardChanged?.Invoke(str);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Returns -1 when the context is unknown or no VerifyCertificate handler is set; otherwise
        /// the handler's result goes back to native code unchanged.
        /// </summary>
        private static int VerifyCertificateCallback(nint context, nint data, int size)
        {
            if (!SessionsByContext.ContainsKey(context))
                return -1;

            var session = SessionsByContext[context];
            return session.VerifyCertificate?.Invoke(data, size) ?? -1;
        }

        /// <summary>
        /// Plain VNC resize: disposes the buffer, under the lock the update loop holds while this
        /// runs, reallocates it at the new server size, then notifies DesktopSizeChanged.
        /// </summary>
        private static void VncDisplayChangeCallback(nint context, nint updateRect)
        {
            if (!SessionsByContext.ContainsKey(context))
                return;

            var session = SessionsByContext[context];
            // The new size is read from the server through the context, not taken from the
            // callback arguments.
            session.Width = (int)NativeVnc.GetServerWidth(session.Context);
            session.Height = (int)NativeVnc.GetServerHeight(session.Context);

            session.MemoryBuffer?.Dispose();
            session.MemoryBuffer = UnmanagedMemoryBuffer.NewInstance(session.Width * session.Height * 4);

            // Raised after the new buffer exists, so a handler that reads MemoryBuffer sees the
            // resized one.
            session.DesktopSizeChanged?.Invoke(session.Width, session.Height);
        }

        /// <summary>
        /// Points native drawing at the current buffer's memory; it is called on every iteration so
        /// that a reallocated buffer takes effect.
        /// </summary>
        private void SetDisplayBuffer()
        {
            NativeVnc.SetDisplayBuffer(Context, MemoryBuffer.Handle);
        }

        /// <summary>
        /// Runs on the thread from StartUpdateProcess, with the context as its parameter, until
        /// IsRunning is false or native event handling returns a negative result.
        /// </summary>
        private void UpdateProcess(object? param)
        {
            // Returns without any cleanup when no sessions are registered.
            if (SessionsByContext == null || SessionsByContext.Count <= 0)
                return;

            IntPtr context = (IntPtr)param!;

            VNCSession session = SessionsByContext[context];

            while (session.IsRunning)
            {
                // Blocks until the native context signals; IsRunning is checked again only after
                // this returns.
                NativeVnc.WaitForSingleObject(session.Context);

                int res;
                // Holding the buffer lock while native events are processed keeps MemoryBuffer
                // from being disposed while native code writes into it.
                lock (session.MemoryBuffer.Lock)
                {
                    session.SetDisplayBuffer();
                    res = NativeVnc.CheckEventHandles(session.Context);
                }

                if (res < 0)
                    break;

                // ARD resize: the new buffer is allocated before the old one is disposed, and
                // DesktopSizeChanged fires last; the next iteration hands the new buffer to native
                // code.
                if (session.resolutionChanged)
                {
                    session.resolutionChanged = false;
                    session.Width = (int)NativeVnc.GetServerWidth(session.Context);
                    session.Height = (int)NativeVnc.GetServerHeight(session.Context);
                    IMemoryBuffer old = session.MemoryBuffer;
                    session.MemoryBuffer = UnmanagedMemoryBuffer.NewInstance(session.Width * session.Height * 4);
                    old.Dispose();
                    session.DesktopSizeChanged?.Invoke(session.Width, session.Height);
                }
            }

            // Unregistering first makes later callbacks for this context return early.
            SessionsByContext.TryRemove(Context, out _);

            // Native disconnect errors are swallowed so that the buffer below is still disposed.
            try
            {
                NativeVnc.Disconnect(session.Context);
            }
            catch { }

            session.MemoryBuffer?.Dispose();
        }
    }
}
