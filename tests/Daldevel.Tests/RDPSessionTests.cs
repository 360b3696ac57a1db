/*
 * ShadowServerFixture starts a loopback RDP server from separate processes: Xvfb, an ImageMagick
 * display window filling the screen with one colour, an xev window that writes its events to a
 * temporary file, and freerdp-shadow-cli with NLA checked against a SAM file made by winpr-hash.
 * xdotool waits for each window before the next step needs it. RDPSessionTests share the fixture
 * and build sessions with NewSession, whose handlers supply the password and accept PEM
 * certificates. The tests then check the screen, input, cursors, disconnection and the codes
 * returned when a connection fails.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using Daldevel.NativeSessions;
using Daldevel.NativeSessions.Enums;
using Daldevel.RemoteDesktopManager;
using Xunit;

namespace Daldevel.Tests
{
    /// <summary>
    /// An RDP server on loopback: freerdp-shadow-cli with -auth on its own Xvfb display, whose root
    /// is one known colour and which shows an xev window that writes the events it gets.
    /// </summary>
    public sealed class ShadowServerFixture : IDisposable
    {
        /// <summary>
        /// Both are written into the SAM file and given back by the tests' authentication handlers,
        /// so they must match.
        /// </summary>
        public const string User = "tester", Secret = "secret";
        private readonly List<Process> processes = new();
        /// <summary>
        /// Holds xev.txt and sam; Dispose deletes it with everything in it.
        /// </summary>
        private readonly string dir = Directory.CreateTempSubdirectory().FullName;
        public int Port { get; }
        /// <summary>
        /// Reads the file again on every access, so polling sees new events.
        /// </summary>
        public string XevOutput => File.ReadAllText(Path.Combine(dir, "xev.txt"));

        public ShadowServerFixture()
        {
            // -displayfd 1 makes Xvfb print its display number once it is ready; reading that line
            // waits for it.
            var xvfb = Start("Xvfb", "-displayfd 1 -screen 0 640x480x24", null, true);
            string display = ":" + xvfb.StandardOutput.ReadLine();
            // The image window's pointer differs from the xev window's, so entering xev sends one.
            Start("display", "-geometry +0+0 -size 640x480 xc:#3366cc", display);
            // Waits until the image window is mapped, so xev opens above it.
            Start("xdotool", "search --sync --onlyvisible --name ImageMagick", display).WaitForExit();
            // Run through sh for the redirection into xev.txt; exec replaces the shell with xev.
            Start("sh", $"-c \"exec xev -geometry 200x200+100+100 -event keyboard -event button > {dir}/xev.txt\"", display);
            Start("xdotool", "search --sync --onlyvisible --name Event", display).WaitForExit();
            // The SAM line for User comes from winpr-hash's redirected output, read to the end.
            File.WriteAllText(Path.Combine(dir, "sam"), Start("winpr-hash", $"-u {User} -p {Secret} -f sam", null, true).StandardOutput.ReadToEnd());
            Port = FreePort();
            Start("freerdp-shadow-cli", $"/port:{Port} /bind-address:127.0.0.1 -auth /sec:nla /sam-file:{dir}/sam", display);

            // Waits up to about ten seconds with no assertion, so a server that never listens
            // shows up later as a failed connection.
            for (int i = 0; i < 100 && !Listening(); i++)
                Thread.Sleep(100);
        }

        /// <summary>
        /// Binding port 0 lets the system pick a free loopback port, which is released again before
        /// returning.
        /// </summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Any successful TCP connect counts as listening.
        /// </summary>
        private bool Listening()
        {
            try { using var client = new TcpClient("127.0.0.1", Port); return true; }
            catch (SocketException) { return false; }
        }

        /// <summary>
        /// Only the output that is read is redirected, so no full pipe can block a server.
        /// </summary>
        private Process Start(string file, string args, string display, bool read = false)
        {
            // Output is redirected only when read is true.
            var info = new ProcessStartInfo(file, args) { RedirectStandardOutput = read };
            if (display != null) info.Environment["DISPLAY"] = display;
            var process = Process.Start(info);
            processes.Add(process);
            return process;
        }

        public void Dispose()
        {
            // Kills in reverse start order, each with its child processes; an
            // InvalidOperationException from Kill is ignored.
            for (int i = processes.Count - 1; i >= 0; i--)
            {
                try { processes[i].Kill(true); }
                catch (InvalidOperationException) { }
            }
            Directory.Delete(dir, true);
        }
    }

    public class RDPSessionTests : IClassFixture<ShadowServerFixture>
    {
        private readonly ShadowServerFixture server;

        public RDPSessionTests(ShadowServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// The password comes back through the ref argument; a certificate is accepted only if its
        /// data contains a PEM header.
        /// </summary>
        private RDPSession NewSession(int port) => new()
        {
            Configuration = new RDPConfiguration { Host = "127.0.0.1", Port = port, Username = ShadowServerFixture.User, UseNLA = true, UseTLS = true, ScreenColor = 32, RedirectClipboard = true },
            OnAuthentication = (ref string user, ref string password, ref string domain) =>
            {
                password = ShadowServerFixture.Secret;
                return true;
            },
            OnVerifyRDPX509Certificate = (data, host, port, flags) => data.Contains("BEGIN CERTIFICATE")
        };

        private static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(100);
            Assert.True(condition());
        }

        [Fact]
        public void Connect_ShowsTheServersScreen_TakesInput_AndDisconnects()
        {
            // As FreeRDPSandboxed runs it: the frame goes to shared memory named by the container ID.
            var session = NewSession(server.Port);
            // Container mode with an ID unique to this test process, read back below through
            // SharedMemoryBuffer.
            session.IPCContainer = true;
            session.IPCContainderID = "rdp-test-" + Environment.ProcessId;
            int regions = 0, cursors = 0;
            var disconnected = new ManualResetEventSlim();
            session.OnRegionUpdated = (x, y, w, h) => Interlocked.Increment(ref regions);
            session.OnNewCursor = (id, data, x, y, w, h, hx, hy) => Interlocked.Increment(ref cursors);
            session.OnDisconnectionCompleted = disconnected.Set;

            var result = session.Connect();

            Assert.True(result.Succesful, "error " + result.ErrorCode);
            // The session takes the size of the Xvfb screen.
            Assert.Equal((640, 480), (session.Width, session.Height));
            // 4 bytes per pixel: 640 * 480 * 4 = 1228800.
            Assert.Equal(640 * 480 * 4, session.MemoryBuffer.Size);

            // A second, read-only mapping of the same named memory shows what a sandbox helper
            // would see.
            var shared = SharedMemoryBuffer.NewInstanceRead(session.IPCContainderID, session.MemoryBuffer.Size);
            // Region updates start arriving only after StartUpdateProcess.
            session.StartUpdateProcess();
            WaitFor(() => regions > 0 && Marshal.ReadInt32(shared.Handle, (20 * 640 + 20) * 4) == unchecked((int)0xff3366cc));

            // The shadow server has no clipboard, display control or custom channel: nothing may
            // be sent on them, or it drops the connection.
            session.SendClipboard("text");
            session.SendOnVirtualChannel("custom", "data");
            // The server offers no display control, so the layout is not sent and false comes
            // back.
            Assert.False(session.SendMonitorLayout(800, 600));

            // Into the xev window, a click, the key 'a' (X keycode 38) and Return.
            session.SendMouseInput(RDPConstants.PTRFLAGS_MOVE, 150, 150);
            // Button down, then the same button without PTRFLAGS_DOWN as the release, which xev
            // records as a click.
            session.SendMouseInput(RDPConstants.PTRFLAGS_LBUTTON | RDPConstants.PTRFLAGS_DOWN, 150, 150);
            session.SendMouseInput(RDPConstants.PTRFLAGS_LBUTTON, 150, 150);
            session.SendKeyboardInput(38u, true);
            session.SendKeyboardInput(38u, false);
            session.SendKeyboardInput(VirtualKeyCode.RETURN, true);
            session.SendKeyboardInput(VirtualKeyCode.RETURN, false);
            WaitFor(() => server.XevOutput.Contains("ButtonPress") && server.XevOutput.Contains("(keysym 0x61, a)")
                && server.XevOutput.Contains("Return"));
            // Crossing between the image window and xev changes the server's pointer.
            WaitFor(() =>
            {
                session.SendMouseInput(RDPConstants.PTRFLAGS_MOVE, 400, 400);
                session.SendMouseInput(RDPConstants.PTRFLAGS_MOVE, 150, 150);
                return cursors > 0;
            });

            session.Disconnect();
            Assert.True(disconnected.Wait(10000));
            // After OnDisconnectionCompleted the session no longer reports itself running.
            Assert.False(session.IsRunning);
            shared.Dispose();
        }

        [Fact]
        public void Connect_FailsWithACode_WhenTheCertificateIsRefusedOrNothingListens()
        {
            var refused = NewSession(server.Port);
            int asked = 0;
            // ++asked < 0 is false on every call, so the certificate is always refused while asked
            // counts the calls; exactly one call is expected.
            refused.OnVerifyRDPX509Certificate = (data, host, port, flags) => ++asked < 0;
            var codes = new List<int>();
            refused.ErrorCodeReceived += codes.Add;

            var result = refused.Connect();

            Assert.False(result.Succesful);
            Assert.Equal(1, asked);
            Assert.Equal((int)RDPErrorCodes.TLSConnectionFailed, result.ErrorCode);
            // ErrorCodeReceived fires once, with the same code Connect returns.
            Assert.Equal(new[] { result.ErrorCode }, codes);

            // A port freed just before, so the connection should find nothing listening.
            result = NewSession(ShadowServerFixture.FreePort()).Connect();

            Assert.False(result.Succesful);
            Assert.NotEqual(0, result.ErrorCode);
        }
    }
}
