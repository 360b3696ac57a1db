/*
 * Runs a FreeRDP client session through a native library. Connect creates a native context, passes
 * the configuration as named text settings, registers the static callbacks and connects; on
 * success it sizes a pixel buffer from the context. StartUpdateProcess then runs a dedicated
 * thread that waits for native events and handles them, writing the screen into that buffer.
 * Static callbacks find the owning instance through a shared concurrent map keyed by the context
 * handle and forward to its delegate properties. Disconnect clears IsRunning, and the loop then
 * disconnects natively, unregisters the session, disposes the buffer and raises
 * OnDisconnectionCompleted.
 */
using System.Collections.Concurrent;
using System.Globalization;
using System.Runtime.InteropServices;
using Daldevel.RemoteDesktopManager;
using Daldevel.Utils;
using Services.Managers;

namespace Daldevel.NativeSessions
{
    /// <summary>
    /// Wraps one native FreeRDP client context. Static native callbacks reach the owning instance
    /// through SessionsByContext, keyed by the native context handle.
    /// </summary>
    public class RDPSession : IRDPSession
    {
        /// <summary>
        /// Every DllImport below names this library, and the static constructor loads it before any
        /// native call.
        /// </summary>
        private const string NativeLibrary = "libDaldevelFreeRDP.so";

        /// <summary>
        /// Concurrent because Connect writes it on the caller's thread while the update thread and
        /// the callbacks read and remove entries. A context missing from it makes a callback do
        /// nothing or return its refusal value.
        /// </summary>
        private static readonly ConcurrentDictionary<nint, RDPSession> SessionsByContext;

        /// <summary>
        /// Each delegate type mirrors one native callback signature, and each takes the native
        /// context first; the static handlers use it to find the session.
        /// </summary>
        private delegate void RegionCallback(nint context, int x, int y, int width, int height);
        private delegate void SizeCallback(nint context, int width, int height);
        /// <summary>
        /// The three strings are passed by reference so the handler can swap in newly allocated
        /// native strings.
        /// </summary>
        private delegate bool AuthenticateCallback(nint context, ref nint username, ref nint password, ref nint domain);
        private delegate int CertificateCallback(nint context, nint pem, nint hostname, ushort port, uint flags);
        private delegate void NewCursorCallback(nint context, long id, nint data, uint x, uint y, uint w, uint h, uint hotX, uint hotY);
        private delegate nint FreeCursorCallback(nint context, long id);
        private delegate void CursorCallback(nint context, long id);
        private delegate void DefaultCursorCallback(nint context);
        private delegate void TextCallback(nint context, nint text);
        private delegate void ChannelCallback(nint context, nint channel, nint data);
        private delegate void CodeCallback(nint context, uint code);

        /// <summary>
        /// Delegates passed to native code are kept in static fields so the garbage collector does
        /// not reclaim them while native code still holds their function pointers.
        /// </summary>
        private static readonly RegionCallback regionCallback = RegionUpdatedCallback;
        private static readonly SizeCallback sizeCallback = DesktopResizedCallback;
        private static readonly AuthenticateCallback authenticateCallback = OnAuthenticationCallback;
        private static readonly CertificateCallback certificateCallback = VerifyCertificateCallback;
        private static readonly NewCursorCallback newCursorCallback = OnNewCursorCallback;
        private static readonly FreeCursorCallback freeCursorCallback = OnFreeCursorCallback;
        private static readonly CursorCallback setCursorCallback = OnSetCursorCallback;
        private static readonly DefaultCursorCallback defaultCursorCallback = OnDefaultCursorCallback;
        private static readonly TextCallback clipboardCallback = ServerClipboardCallback;
        private static readonly ChannelCallback channelCallback = ChannelDataCallback;
        private static readonly CodeCallback errorCallback = ErrorInfoCallback;

        /// <summary>
        /// When true, NewBuffer creates shared memory named by IPCContainderID instead of process
        /// memory. Both Connect and a resize read it, so it must be set before Connect to affect
        /// the first buffer.
        /// </summary>
        public bool IPCContainer { get; set; }
        public string IPCContainderID { get; set; }
        public RDPConfiguration Configuration { get; set; }
        /// <summary>
        /// Native code writes the pixels here; the buffer is replaced on each resize and disposed
        /// when the loop ends.
        /// </summary>
        public IMemoryBuffer MemoryBuffer { get; private set; }
        public OnAuthentication OnAuthentication { get; set; }
        public OnVerifyRDPX509Certificate OnVerifyRDPX509Certificate { get; set; }
        public OnDefaultCursor OnDefaultCursor { get; set; }
        /// <summary>
        /// Raised on the update thread after the buffer has been disposed.
        /// </summary>
        public OnDisconnectionCompleted OnDisconnectionCompleted { get; set; }
        public DesktopSizeChanged OnDesktopSizeChanged { get; set; }
        public OnFreeCursor OnFreeCursor { get; set; }
        public ErrorCodeReceived ErrorCodeReceived { get; set; }
        public OnNewCursor OnNewCursor { get; set; }
        public OnSetCursor OnSetCursor { get; set; }
        public RegionUpdated OnRegionUpdated { get; set; }
        public ServerClipboardChanged ServerClipboardChanged { get; set; }
        public ChannelDataReceived OnChannelDataReceived { get; set; }
        /// <summary>
        /// The desktop size: asked for when the configuration gives none, and the server's once
        /// connected.
        /// </summary>
        public int Height { get; set; }
        public int Width { get; set; }
        /// <summary>
        /// Set only by StartUpdateProcess and cleared by Disconnect or by the end of the loop, so a
        /// second Disconnect does nothing.
        /// </summary>
        public bool IsRunning { get; private set; }

        /// <summary>
        /// Zero before Connect, after a failed Connect and after the loop ends. Every send method
        /// checks it and does nothing, or returns false, while it is zero.
        /// </summary>
        private IntPtr Context { get; set; }

        /// <summary>
        /// Runs once before the type is first used, after the static delegate fields are
        /// initialized, so the library load comes before any native call from this class.
        /// </summary>
        static RDPSession()
        {
            SessionsByContext = new ConcurrentDictionary<nint, RDPSession>();
            LibraryManager.Load(NativeLibrary);
        }

        /// <summary>
        /// Passes the configuration on, connects, and on success sizes the session and its buffer.
        /// A failure's code is also raised through ErrorCodeReceived.
        /// </summary>
        public RDPConnectionResult Connect()
        {
            // Each Connect gets a new native context, whose handle keys the session map and is
            // passed to every native call.
            Context = DaldevelFreeRDP_New();
            // Settings must reach the context before connecting. For the size, the Width and
            // Height set on this instance are used when the configuration gives 0.
            ApplyConfiguration();
            DaldevelFreeRDP_SetCallbacks(Context, regionCallback, sizeCallback, authenticateCallback, certificateCallback,
                newCursorCallback, freeCursorCallback, setCursorCallback, defaultCursorCallback, clipboardCallback,
                channelCallback, errorCallback);

            // Registered before the native Connect so that callbacks raised while it runs find
            // this session.
            SessionsByContext[Context] = this;

            // The native code is unsigned, so casting to int makes codes of 0x80000000 and above
            // negative; 0x80000001 becomes -2147483647.
            int error = (int)DaldevelFreeRDP_Connect(Context);

            if (error != 0)
            {
                // The session is unregistered first, so callbacks raised during the native
                // teardown find no session. Zeroing Context then turns the send methods into
                // no-ops.
                SessionsByContext.TryRemove(Context, out _);
                DaldevelFreeRDP_Disconnect(Context);
                DaldevelFreeRDP_Free(Context);
                Context = IntPtr.Zero;
                ErrorCodeReceived?.Invoke(error);
                return new RDPConnectionResult { ErrorCode = error, Succesful = false };
            }

            // Read back from the context after connecting, replacing the sizes that were asked
            // for.
            Width = (int)DaldevelFreeRDP_GetWidth(Context);
            Height = (int)DaldevelFreeRDP_GetHeight(Context);
            // Sized from those values: 1920 x 1080 gives 1920*1080*4 = 8,294,400 bytes.
            MemoryBuffer = NewBuffer();
            return new RDPConnectionResult { Succesful = true };
        }

        /// <summary>
        /// Clearing IsRunning and waking the loop ends it; the loop then disconnects natively,
        /// disposes the buffer and raises OnDisconnectionCompleted.
        /// </summary>
        public void Disconnect()
        {
            // This also covers a session whose loop never started or has already ended.
            if (!IsRunning) return;

            IsRunning = false;
            // Because the flag is cleared first, the loop exits at its next check. The native
            // disconnect and cleanup then run on the update thread, not here.
            DaldevelFreeRDP_Abort(Context);
        }

        /// <summary>
        /// Call only after a successful Connect.
        /// </summary>
        public void StartUpdateProcess()
        {
            // Set before the thread starts so that the loop's first check passes.
            IsRunning = true;
            // The thread is a foreground thread because IsBackground is left false, so it keeps
            // the process alive until the loop ends.
            var thread = new Thread(UpdateProcess) { Priority = ThreadPriority.Highest };
            // Only the handle is passed; the loop looks the session up through it.
            thread.Start(Context);
        }

        public bool SendFocusInEvent(short toggleStates)
        {
            // Returns false when there is no context, without calling native code.
            return Context != IntPtr.Zero && DaldevelFreeRDP_SendFocusIn(Context, (ushort)toggleStates);
        }

        /// <summary>
        /// Sends the key's hardware keycode, or its character when the configuration sends
        /// Unicode and the key has a printable one.
        /// </summary>
        public void SendKeyboardInput(Gdk.Key key, Gdk.ModifierType state, uint keyValue, ushort hardwareKeycode, bool down)
        {
            // GDK gives 0 for keyvals that have no character.
            uint unicode = Gdk.Keyval.ToUnicode(keyValue);

            // For example, 'a' maps to 0x61 and is sent as Unicode. Return maps to 0x0D, a control
            // character, and a value above 0xFFFF does not fit a char, so both go as the X
            // keycode.
            if (Configuration.SendUnicode && unicode is > 0 and <= char.MaxValue && !char.IsControl((char)unicode))
                SendKeyboardInput((char)unicode, down);
            else
                SendKeyboardInput((uint)hardwareKeycode, down);
        }

        public void SendKeyboardInput(uint scanCode, int flags)
        {
            // Both flags and scan code are truncated to 16 bits.
            if (Context != IntPtr.Zero) DaldevelFreeRDP_SendKeyboard(Context, (ushort)flags, (ushort)scanCode);
        }

        public void SendKeyboardInput(VirtualKeyCode vkCode, bool down)
        {
            if (Context != IntPtr.Zero) DaldevelFreeRDP_SendVirtualKey(Context, (uint)vkCode, down);
        }

        /// <summary>
        /// An X keycode, as GDK's hardware keycode gives it.
        /// </summary>
        public void SendKeyboardInput(uint hardwareKeycode, bool down)
        {
            if (Context != IntPtr.Zero) DaldevelFreeRDP_SendX11Keycode(Context, hardwareKeycode, down);
        }

        public void SendKeyboardInput(char unicodeChar, bool down)
        {
            if (Context != IntPtr.Zero) DaldevelFreeRDP_SendUnicode(Context, unicodeChar, down);
        }

        /// <summary>
        /// Presses and releases the character.
        /// </summary>
        public void SendKeyboardInput(char unicodeChar)
        {
            SendKeyboardInput(unicodeChar, true);
            SendKeyboardInput(unicodeChar, false);
        }

        /// <summary>
        /// Flags are the RDPConstants PTRFLAGS_* values.
        /// </summary>
        public void SendMouseInput(int flags, int x, int y)
        {
            // Coordinates are truncated to 16 bits: -1 becomes 65535 and 65536 becomes 0.
            if (Context != IntPtr.Zero) DaldevelFreeRDP_SendMouse(Context, (ushort)flags, (ushort)x, (ushort)y);
        }

        public void SendClipboard(string? text)
        {
            // Null is dropped, but an empty string is still sent.
            if (text != null && Context != IntPtr.Zero)
                DaldevelFreeRDP_SendClipboard(Context, text);
        }

        public void SendOnVirtualChannel(string channel, string data)
        {
            if (Context != IntPtr.Zero) DaldevelFreeRDP_SendOnChannel(Context, channel, data);
        }

        /// <summary>
        /// False when the server has not opened the display control channel.
        /// </summary>
        public bool SendMonitorLayout(uint width, uint height)
        {
            return Context != IntPtr.Zero && DaldevelFreeRDP_SendMonitorLayout(Context, width, height);
        }

        /// <summary>
        /// Each configuration property that has a FreeRDP setting is passed on; numbers left at 0
        /// keep FreeRDP's default.
        /// </summary>
        private void ApplyConfiguration()
        {
            var c = Configuration;

            // Each Set turns its value into invariant-culture text, so booleans go as True or
            // False and numbers have no group separators.
            Set("ServerHostname", c.Host);
            Set("ServerPort", c.Port);
            Set("Username", c.Username);
            Set("Domain", c.Domain);
            Set("Password", c.Password);
            Set("KerberosKdc", c.KerberosKdcUrl);
            Set("ColorDepth", c.ScreenColor);
            // For example, a configuration width of 0 with this instance's Width at 1280 gives
            // 1280; when both are 0, the setting is skipped.
            Set("DesktopWidth", c.Width > 0 ? c.Width : Width);
            Set("DesktopHeight", c.Height > 0 ? c.Height : Height);
            Set("NlaSecurity", c.UseNLA);
            Set("TlsSecurity", c.UseTLS);
            Set("RdpSecurity", c.UseRDP);
            Set("SmartSizing", c.SmartSizing);
            Set("ConsoleSession", c.UseConsoleMode);
            Set("RestrictedAdminModeRequired", c.UseRestrictAdminMode);
            Set("AudioCapture", c.RedirectAudioCapture);
            // RedirectAudio 0 sends playback True and remote-console False, and 1 sends the
            // reverse. Any other value sends False for both, because booleans are never skipped.
            Set("AudioPlayback", c.RedirectAudio == 0);
            Set("RemoteConsoleAudio", c.RedirectAudio == 1);
            Set("RedirectPrinters", c.RedirectPrinters);
            Set("RedirectSerialPorts", c.RedirectSerialPorts);
            Set("RedirectSmartCards", c.RedirectSmartCards);
            Set("RedirectClipboard", c.RedirectClipboard);
            // Either drive flag turns on drive redirection.
            Set("RedirectDrives", c.RedirectHardDrives || c.RedirectAllDrives);
            Set("RedirectHomeDrive", c.RedirectHomeFolder);
            Set("KeyboardLayout", c.KeyboardLayoutID);
            Set("UnicodeInput", c.SendUnicode);
            Set("TcpAckTimeout", c.TcpAckTimeout);
            Set("DisableWallpaper", c.DisableWallpaper);
            Set("AllowFontSmoothing", c.AllowFontSmoothing);
            Set("AllowDesktopComposition", c.AllowDesktopComposition);
            Set("BitmapCacheEnabled", c.EnableBitmapCache);
            Set("DisableFullWindowDrag", c.DisableFullWindowDrag);
            Set("DisableMenuAnims", c.DisableMenuAnims);
            Set("DisableThemes", c.DisableThemes);
            Set("LoadBalanceInfo", c.LoadBalancingInfo);

            // Each folder is added as a drive named by the last part of its path, so /home/u/docs
            // becomes docs.
            if (c.RedirectSpecificFolders && c.RedirectedDrives != null)
            {
                foreach (var path in c.RedirectedDrives)
                    DaldevelFreeRDP_AddDrive(Context, Path.GetFileName(path), path);
            }

            // When both are given, the Hyper-V instance is sent as the blob and VmConnectMode is
            // True. When only the blob is given, VmConnectMode is sent as False.
            if (!string.IsNullOrEmpty(c.PreConnectionBlob) || !string.IsNullOrEmpty(c.HyperVInstance))
            {
                Set("SendPreconnectionPdu", true);
                Set("PreconnectionBlob", string.IsNullOrEmpty(c.HyperVInstance) ? c.PreConnectionBlob : c.HyperVInstance);
                Set("VmConnectMode", !string.IsNullOrEmpty(c.HyperVInstance));
            }

            if (c.UseAlternateShell)
            {
                Set("AlternateShell", c.AlternateShell);
                Set("ShellWorkingDirectory", c.ShellWorkingDirectory);
            }

            if (c.UseSeamlessMode)
            {
                Set("RemoteApplicationMode", true);
                Set("RemoteApplicationProgram", c.RemoteApplicationProgram);
                Set("RemoteApplicationCmdLine", c.RemoteApplicationCmdLine);
            }

            if (!string.IsNullOrEmpty(c.GatewayHostname))
            {
                // FreeRDP's usage methods: 1 always through the gateway, 2 when direct fails.
                Set("GatewayEnabled", true);
                // Any usage method other than UseRDGIfDirectFails maps to 1.
                Set("GatewayUsageMethod", c.GatewayUsageMethod == RDPGatewayUsageMethod.UseRDGIfDirectFails ? 2 : 1);
                Set("GatewayHostname", c.GatewayHostname);
                Set("GatewayPort", c.GatewayPort);
                Set("GatewayUsername", c.GatewayUsername);
                Set("GatewayPassword", c.GatewayPassword);
                Set("GatewayDomain", c.GatewayDomain);
                Set("GatewayBypassLocal", c.GatewayBypassLocal);
            }
        }

        /// <summary>
        /// Null and numbers of 0 are not set.
        /// </summary>
        private void Set(string name, object value)
        {
            // Only a boxed int or uint zero is skipped; false and zeros of other numeric types are
            // still sent.
            if (value == null || value is 0 or 0u) return;

            // The name and value go to native code as UTF-8 strings, and the bool result is not
            // checked.
            DaldevelFreeRDP_SetSetting(Context, name, Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Shared memory named by IPCContainderID for the sandboxed helper, else process memory;
        /// 4 bytes per pixel.
        /// </summary>
        private IMemoryBuffer NewBuffer()
        {
            // Computed in int arithmetic: 3840 x 2160 gives 33,177,600 bytes.
            int size = Width * Height * 4;
            return IPCContainer ? SharedMemoryBuffer.NewInstanceCreate(IPCContainderID, size) : UnmanagedMemoryBuffer.NewInstance(size);
        }

        /// <summary>
        /// Called before every CheckEventHandles and after a resize, so native code copies into
        /// the current buffer.
        /// </summary>
        private void SetDisplayBuffer()
        {
            DaldevelFreeRDP_SetDisplayBuffer(Context, MemoryBuffer.Handle, MemoryBuffer.Size);
        }

        /// <summary>
        /// Loops until IsRunning is cleared or the connection ends. Afterwards it disconnects
        /// natively, unregisters the session, disposes the buffer and raises
        /// OnDisconnectionCompleted.
        /// </summary>
        private void UpdateProcess(object? param)
        {
            // The handle captured at start stays in use until this method frees it.
            IntPtr context = (IntPtr)param!;

            // If the context is already unregistered, the thread ends at once without any
            // teardown.
            if (!SessionsByContext.TryGetValue(context, out RDPSession session))
                return;

            while (session.IsRunning)
            {
                // Waits with a timeout of 100, so IsRunning is rechecked between waits; a negative
                // result ends the loop.
                if (DaldevelFreeRDP_Wait(context, 100) < 0)
                    break;

                int res;
                // Holding the buffer's lock keeps other holders of the same lock out while native
                // event handling writes into the buffer.
                lock (session.MemoryBuffer.Lock)
                {
                    // Sent again before every event pass, so a buffer replaced by a resize is the
                    // one written into.
                    session.SetDisplayBuffer();
                    res = DaldevelFreeRDP_CheckEventHandles(context);
                }

                // A negative result from event handling also ends the session.
                if (res < 0)
                    break;
            }

            // Cleared first, so any Disconnect called from here on returns at once.
            session.IsRunning = false;
            DaldevelFreeRDP_Disconnect(context);
            // The session is unregistered after the native disconnect, so callbacks raised during
            // it still reach this session. It is also unregistered before Free, so no lookup
            // yields a freed handle.
            SessionsByContext.TryRemove(context, out _);
            DaldevelFreeRDP_Free(context);
            // From here on, the send methods do nothing.
            session.Context = IntPtr.Zero;
            // MemoryBuffer still refers to the disposed buffer when OnDisconnectionCompleted runs.
            session.MemoryBuffer?.Dispose();
            session.OnDisconnectionCompleted?.Invoke();
        }

        private static void RegionUpdatedCallback(nint context, int x, int y, int width, int height)
        {
            // The callbacks below follow this pattern: an unregistered context is ignored or
            // answered with zero, and a missing handler is skipped.
            if (SessionsByContext.TryGetValue(context, out var session))
                session.OnRegionUpdated?.Invoke(x, y, width, height);
        }

        /// <summary>
        /// Replaces the buffer at the new size before notifying OnDesktopSizeChanged. The old one
        /// is disposed first, since a shared one holds the same name.
        /// </summary>
        private static void DesktopResizedCallback(nint context, int width, int height)
        {
            if (!SessionsByContext.TryGetValue(context, out var session))
                return;

            session.Width = width;
            session.Height = height;
            session.MemoryBuffer?.Dispose();
            session.MemoryBuffer = session.NewBuffer();
            // The new address reaches native code before the handler is notified.
            session.SetDisplayBuffer();
            session.OnDesktopSizeChanged?.Invoke(width, height);
        }

        /// <summary>
        /// Asked for missing credentials. FreeRDP's strings are malloc'ed, as CoTaskMem memory is
        /// on Linux, so the handler's values replace them in place. No handler cancels the connect.
        /// </summary>
        private static bool OnAuthenticationCallback(nint context, ref nint username, ref nint password, ref nint domain)
        {
            if (!SessionsByContext.TryGetValue(context, out var session) || session.OnAuthentication == null)
                return false;

            // The native strings are decoded into managed strings that the handler can edit.
            string user = username.FromCString(), pass = password.FromCString(), dom = domain.FromCString();

            // A refusal leaves the native strings untouched.
            if (!session.OnAuthentication(ref user, ref pass, ref dom))
                return false;

            Replace(ref username, user);
            Replace(ref password, pass);
            Replace(ref domain, dom);
            return true;
        }

        private static void Replace(ref nint native, string value)
        {
            // Frees the old native string and stores a new UTF-8 copy; a null value leaves a zero
            // pointer.
            Marshal.FreeCoTaskMem(native);
            native = Marshal.StringToCoTaskMemUTF8(value);
        }

        /// <summary>
        /// 1 accepts the certificate for this connection; 0 refuses it, as does a missing handler.
        /// </summary>
        private static int VerifyCertificateCallback(nint context, nint pem, nint hostname, ushort port, uint flags)
        {
            if (!SessionsByContext.TryGetValue(context, out var session))
                return 0;

            // The port is reinterpreted as signed, so 50000 arrives as -15536. A handler result of
            // null or false refuses.
            return session.OnVerifyRDPX509Certificate?.Invoke(pem.FromCString(), hostname.FromCString(), (short)port, flags) == true ? 1 : 0;
        }

        private static void OnNewCursorCallback(nint context, long id, nint data, uint x, uint y, uint w, uint h, uint hotX, uint hotY)
        {
            if (SessionsByContext.TryGetValue(context, out var session))
                session.OnNewCursor?.Invoke(id, data, x, y, w, h, hotX, hotY);
        }

        /// <summary>
        /// Native code frees the pixels handed back here, or its own when none are.
        /// </summary>
        private static nint OnFreeCursorCallback(nint context, long id)
        {
            if (!SessionsByContext.TryGetValue(context, out var session) || session.OnFreeCursor == null)
                return IntPtr.Zero;

            // The handler's pointer is returned to native code unchanged.
            return session.OnFreeCursor(id);
        }

        private static void OnSetCursorCallback(nint context, long id)
        {
            if (SessionsByContext.TryGetValue(context, out var session))
                session.OnSetCursor?.Invoke(id);
        }

        private static void OnDefaultCursorCallback(nint context)
        {
            if (SessionsByContext.TryGetValue(context, out var session))
                session.OnDefaultCursor?.Invoke();
        }

        private static void ServerClipboardCallback(nint context, nint text)
        {
            if (SessionsByContext.TryGetValue(context, out var session))
                session.ServerClipboardChanged?.Invoke(text.FromCString());
        }

        private static void ChannelDataCallback(nint context, nint channel, nint data)
        {
            if (SessionsByContext.TryGetValue(context, out var session))
                session.OnChannelDataReceived?.Invoke(channel.FromCString(), data.FromCString());
        }

        private static void ErrorInfoCallback(nint context, uint code)
        {
            // Reinterpreted as int, the same way Connect treats its result.
            if (SessionsByContext.TryGetValue(context, out var session))
                session.ErrorCodeReceived?.Invoke((int)code);
        }

        #region Native

        /// <summary>
        /// Returns the handle that every other native function here takes.
        /// </summary>
        [DllImport(NativeLibrary)]
        private static extern nint DaldevelFreeRDP_New();

        [DllImport(NativeLibrary)]
        private static extern void DaldevelFreeRDP_Free(nint context);

        [DllImport(NativeLibrary)]
        private static extern void DaldevelFreeRDP_SetCallbacks(nint context, RegionCallback regionUpdated,
            SizeCallback desktopResized, AuthenticateCallback authenticate, CertificateCallback verifyCertificate,
            NewCursorCallback newCursor, FreeCursorCallback freeCursor, CursorCallback setCursor,
            DefaultCursorCallback defaultCursor, TextCallback serverClipboard, ChannelCallback channelData,
            CodeCallback errorInfo);

        [DllImport(NativeLibrary)]
        private static extern bool DaldevelFreeRDP_SetSetting(nint context, [MarshalAs(UnmanagedType.LPUTF8Str)] string name,
            [MarshalAs(UnmanagedType.LPUTF8Str)] string value);

        [DllImport(NativeLibrary)]
        private static extern bool DaldevelFreeRDP_AddDrive(nint context, [MarshalAs(UnmanagedType.LPUTF8Str)] string name,
            [MarshalAs(UnmanagedType.LPUTF8Str)] string path);

        /// <summary>
        /// Zero means connected; any other value is the failure code that Connect reports.
        /// </summary>
        [DllImport(NativeLibrary)]
        private static extern uint DaldevelFreeRDP_Connect(nint context);

        [DllImport(NativeLibrary)]
        private static extern void DaldevelFreeRDP_Disconnect(nint context);

        [DllImport(NativeLibrary)]
        private static extern void DaldevelFreeRDP_Abort(nint context);

        [DllImport(NativeLibrary)]
        private static extern uint DaldevelFreeRDP_GetWidth(nint context);

        [DllImport(NativeLibrary)]
        private static extern uint DaldevelFreeRDP_GetHeight(nint context);

        [DllImport(NativeLibrary)]
        private static extern void DaldevelFreeRDP_SetDisplayBuffer(nint context, nint buffer, int size);

        [DllImport(NativeLibrary)]
        private static extern int DaldevelFreeRDP_Wait(nint context, int timeout);

        [DllImport(NativeLibrary)]
        private static extern int DaldevelFreeRDP_CheckEventHandles(nint context);

        [DllImport(NativeLibrary)]
        private static extern bool DaldevelFreeRDP_SendKeyboard(nint context, ushort flags, ushort scanCode);

        [DllImport(NativeLibrary)]
        private static extern bool DaldevelFreeRDP_SendX11Keycode(nint context, uint keycode, bool down);

        [DllImport(NativeLibrary)]
        private static extern bool DaldevelFreeRDP_SendVirtualKey(nint context, uint vkCode, bool down);

        /// <summary>
        /// Takes a UTF-16 code unit; a char converts to it implicitly.
        /// </summary>
        [DllImport(NativeLibrary)]
        private static extern bool DaldevelFreeRDP_SendUnicode(nint context, ushort code, bool down);

        [DllImport(NativeLibrary)]
        private static extern bool DaldevelFreeRDP_SendMouse(nint context, ushort flags, ushort x, ushort y);

        [DllImport(NativeLibrary)]
        private static extern bool DaldevelFreeRDP_SendFocusIn(nint context, ushort toggleStates);

        [DllImport(NativeLibrary)]
        private static extern bool DaldevelFreeRDP_SendMonitorLayout(nint context, uint width, uint height);

        [DllImport(NativeLibrary)]
        private static extern bool DaldevelFreeRDP_SendClipboard(nint context, [MarshalAs(UnmanagedType.LPUTF8Str)] string text);

        [DllImport(NativeLibrary)]
        private static extern bool DaldevelFreeRDP_SendOnChannel(nint context, [MarshalAs(UnmanagedType.LPUTF8Str)] string channel,
            [MarshalAs(UnmanagedType.LPUTF8Str)] string data);

        #endregion
    }
}
