/*
 * VncServerFixture runs Xvfb on a free display with a black root, x11vnc on a free loopback port,
 * a red xmessage window at 0,0 and an xev window at 150,0 whose output is collected line by line.
 * VNCSessionTests share it: Open builds a VNCSession for a port with Shift replaced by Control_L,
 * Clip makes x11vnc serve a smaller area so the client sees a resize, and Pixel reads the
 * session's frame under its lock. The tests cover screen and size changes, a resize after the
 * Apple Remote Desktop display choice, input with and without view-only, cut text both ways in
 * Latin-1, and failed or cancelled connections.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using Daldevel.NativeSessions;
using Daldevel.Vnc;
using Xunit;

namespace Daldevel.Tests
{
    /// <summary>
    /// An Xvfb display on a free number with a red xmessage at 0,0 and an xev window at 150,0 that
    /// records the keys and clicks it gets, served by x11vnc on a free loopback port.
    /// </summary>
    public sealed class VncServerFixture : IDisposable
    {
        private readonly List<Process> processes = new();
        /// <summary>
        /// xev lines arrive on the process's output thread and are appended under this lock; Events
        /// returns a copy taken under the same lock.
        /// </summary>
        private readonly StringBuilder events = new();

        public VncServerFixture()
        {
            // -displayfd 1 prints the display number once ready; -br gives the black root the
            // tests read at 300,200.
            var xvfb = Start("Xvfb", "-displayfd 1 -screen 0 320x240x24 -br -nolisten tcp");
            Display = ":" + xvfb.StandardOutput.ReadLine();
            Port = FreePort();
            var vnc = Start("x11vnc", $"-display {Display} -rfbport {Port} -localhost -nopw -forever -shared");
            // Reads x11vnc's output up to its PORT= line, so the server listens before clients
            // connect; the loop also ends at end of output.
            while (vnc.StandardOutput.ReadLine() is { } line && !line.StartsWith("PORT="))
            {
            }
            Start("xmessage", $"-display {Display} -geometry 100x100+0+0 -bg red -fg red x");
            // The xev window covers x 150 to 250, y 0 to 100, where the input test clicks at
            // 200,50.
            var xev = Start("xev", $"-display {Display} -geometry 100x100+150+0");
            xev.OutputDataReceived += (_, e) => { lock (events) events.AppendLine(e.Data); };
            xev.BeginOutputReadLine();
        }

        public string Display { get; }
        public int Port { get; }

        public string Events
        {
            get { lock (events) return events.ToString(); }
        }

        private Process Start(string file, string args)
        {
            // Error output is drained asynchronously, so that pipe never fills.
            var p = Process.Start(new ProcessStartInfo(file, args) { RedirectStandardOutput = true, RedirectStandardError = true });
            p.BeginErrorReadLine();
            processes.Add(p);
            return p;
        }

        /// <summary>
        /// The X server's cut text, as xprop shows it, or sets it, in Latin-1 bytes, when text is given.
        /// </summary>
        public string CutText(string text = null)
        {
            // Text becomes comma-separated Latin-1 byte values for the 8c format; "café" becomes
            // 99,97,102,233.
            var set = text == null ? "" : $"-format CUT_BUFFER0 8c -set CUT_BUFFER0 {string.Join(",", System.Text.Encoding.Latin1.GetBytes(text))}";
            using var xprop = Process.Start(new ProcessStartInfo("xprop", $"-display {Display} -root {set} CUT_BUFFER0") { RedirectStandardOutput = true });
            // Returns xprop's line for CUT_BUFFER0, such as CUT_BUFFER0(STRING) = "text".
            return xprop.StandardOutput.ReadToEnd().Trim();
        }

        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public void Dispose()
        {
            // Kills in reverse start order and waits for each exit.
            foreach (var p in Enumerable.Reverse(processes))
            {
                p.Kill();
                p.WaitForExit();
            }
        }
    }

    public class VNCSessionTests : IClassFixture<VncServerFixture>
    {
        private readonly VncServerFixture server;

        public VNCSessionTests(VncServerFixture server)
        {
            this.server = server;
        }

        private VNCSession Open(int port, Action<VNCSession> beforeConnect = null)
        {
            // ShiftKeyReplacement is Control_L, which the input test expects among xev's events.
            var session = new VNCSession { Configuration = new VNCConfiguration { Host = "127.0.0.1", Port = port, ShiftKeyReplacement = RDPKeys.XK_Control_L } };
            beforeConnect?.Invoke(session);
            return session;
        }

        /// <summary>
        /// Polls every 50 ms and fails after ten seconds, naming what it waited for.
        /// </summary>
        private static void WaitFor(Func<bool> condition, string what)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.ElapsedMilliseconds < 10000, "Timed out waiting for " + what);
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Has x11vnc serve only the top left of the display, which the client sees as a new size;
        /// tried again while x11vnc is still starting and does not answer.
        /// </summary>
        private void Clip(string size)
        {
            for (var tries = 0; tries < 5; tries++)
            {
                // -R sends a clip command to the running x11vnc and -sync waits for it; up to five
                // tries 200 ms apart, with no error after the last.
                var x11vnc = Process.Start(new ProcessStartInfo("x11vnc", $"-display {server.Display} -sync -R clip:{size}+0+0") { RedirectStandardError = true, RedirectStandardOutput = true });
                x11vnc.WaitForExit();
                if (x11vnc.ExitCode == 0)
                {
                    return;
                }
                Thread.Sleep(200);
            }
        }

        /// <summary>
        /// The lock keeps a resize from swapping the buffer during the read; the mask keeps the low
        /// 24 bits, so the red window reads 0xff0000; (10,10) at width 320 is at (10 * 320 + 10) *
        /// 4 = 12840.
        /// </summary>
        private static uint Pixel(VNCSession s, int x, int y)
        {
            lock (s.MemoryBuffer.Lock)
            {
                return (uint)Marshal.ReadInt32(s.MemoryBuffer.Handle, (y * s.Width + x) * 4) & 0xffffff;
            }
        }

        [Fact]
        public void ConnectShowsTheServerScreenAndItsSizeUntilDisconnect()
        {
            var regions = 0;
            var session = Open(server.Port, s => s.RegionUpdated = (x, y, w, h) => Interlocked.Increment(ref regions));

            // Connect returns 0 on success and -1 on failure, as the last test shows.
            Assert.Equal(0, session.Connect());
            Assert.Equal((320, 240, 320 * 240 * 4), (session.Width, session.Height, session.MemoryBuffer.Size));
            session.StartUpdateProcess();
            // (10,10) lies in the red xmessage window and (300,200) on the black root.
            WaitFor(() => regions > 0 && Pixel(session, 10, 10) == 0xff0000 && Pixel(session, 300, 200) == 0, "the red window");

            var size = 0;
            session.DesktopSizeChanged = (w, h) => size = w * h;
            Clip("200x150");
            // 200x150 gives size 30000 and a buffer of 30000 * 4 = 120000 bytes.
            WaitFor(() => size == 200 * 150 && session.MemoryBuffer.Size == 200 * 150 * 4 && Pixel(session, 10, 10) == 0xff0000, "the smaller screen");
            Clip("320x240");
            WaitFor(() => session.Width == 320, "the whole screen again");

            session.Disconnect();
            // A zero handle shows the update loop has ended and released the buffer.
            WaitFor(() => session.MemoryBuffer.Handle == IntPtr.Zero, "the update loop to end");
        }

        [Fact]
        public void ArdFollowsAResizeAfterNoDisplayWasChosen()
        {
            // The first SelectDisplay call gets -1 (no display chosen) and every later call 0; the
            // resize must still be followed.
            var choices = new Queue<int>(new[] { -1 });
            var session = Open(server.Port, s => s.Configuration.IsAppleRemoteDesktop = true);
            session.SelectDisplay = (info, current) => choices.Count > 0 ? choices.Dequeue() : 0;
            var size = 0;
            session.DesktopSizeChanged = (w, h) => size = w * h;
            Assert.Equal(0, session.Connect());
            session.StartUpdateProcess();

            Clip("200x150");
            WaitFor(() => size == 200 * 150 && session.MemoryBuffer.Size == 200 * 150 * 4, "the smaller screen");
            Clip("320x240");
            WaitFor(() => session.Width == 320, "the whole screen again");
            session.Disconnect();
        }

        [Fact]
        public void InputReachesTheServerExceptInViewOnly()
        {
            // In view-only mode the first move and the b key must never reach the server.
            var session = Open(server.Port, s => s.Configuration.ViewOnly = true);
            Assert.Equal(0, session.Connect());
            session.StartUpdateProcess();

            session.SendMouseInput(0, 200, 50);
            session.SendKeyboardInput('b', true);
            session.SendKeyboardInput('b', false);
            session.Configuration.ViewOnly = false;
            // Move, button 1 press and release at 200,50 inside the xev window.
            session.SendMouseInput(0, 200, 50);
            session.SendMouseInput(1, 200, 50);
            session.SendMouseInput(0, 200, 50);
            // Sent as plain input, this Shift_L becomes the Control_L configured as
            // ShiftKeyReplacement.
            session.SendKeyboardInput(RDPKeys.XK_Shift_L, true);
            session.SendKeyboardInput(RDPKeys.XK_Shift_L, false);
            // The special command's keys are expected to arrive as given, so Shift_L shows up next
            // to the Control_L above.
            session.SendSpecialCommandKeyboardInput(new[] { (RDPKeys.XK_Shift_L, true), (RDPKeys.XK_Shift_L, false), ((uint)'a', true), ((uint)'a', false) });

            WaitFor(() => server.Events.Contains("keysym 0x61, a)"), "the key a");
            var events = server.Events;
            Assert.Contains("ButtonPress event", events);
            Assert.Contains("keysym 0xffe3, Control_L)", events);
            Assert.Contains("keysym 0xffe1, Shift_L)", events);
            Assert.DoesNotContain("keysym 0x62, b)", events);
            session.Disconnect();
        }

        [Fact]
        public void CutTextGoesBothWaysUnlessDisabled()
        {
            var received = new List<string>();
            var session = Open(server.Port, s => s.ServerClipboardChanged = text => { lock (received) received.Add(text); });
            Assert.Equal(0, session.Connect());
            session.StartUpdateProcess();

            server.CutText("from the server");
            WaitFor(() => received.Contains("from the server"), "the server's cut text");
            // While disabled, the server's cut text is not passed on; after two seconds, the exact
            // list below shows it was skipped.
            session.Configuration.DisableClipboard = true;
            server.CutText("not for the client");
            Thread.Sleep(2000);
            session.Configuration.DisableClipboard = false;
            server.CutText("again");
            WaitFor(() => received.Contains("again"), "the server's cut text again");
            Assert.Equal(new[] { "from the server", "again" }, received);
            // é sent as one Latin-1 byte comes back to the client as é.
            server.CutText("caf\u00e9");
            WaitFor(() => received.Contains("caf\u00e9"), "the server's Latin-1 cut text");

            session.SendClipboard("from the client");
            WaitFor(() => server.CutText() == "CUT_BUFFER0(STRING) = \"from the client\"", "the client's cut text");
            session.SendClipboard("caf\u00e9");
            // xprop prints the Latin-1 byte 233 as octal \351.
            WaitFor(() => server.CutText() == "CUT_BUFFER0(STRING) = \"caf\\351\"", "the client's cut text in Latin-1");
            session.Disconnect();
        }

        [Fact]
        public void ConnectFailsOnAWrongPortAndWhenCancelled()
        {
            var refused = Open(VncServerFixture.FreePort());
            // Nothing listens on a freed port: -1 and no buffer.
            Assert.Equal(-1, refused.Connect());
            Assert.Null(refused.MemoryBuffer);

            // This listener accepts but never speaks, so Connect waits in the handshake until
            // Cancel ends it.
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            var session = Open(((IPEndPoint)silent.LocalEndpoint).Port);
            var connect = Task.Run(session.Connect);
            // The accepted socket stays open until the test ends, so only Cancel can end the wait.
            using var accepted = silent.AcceptTcpClient();
            Thread.Sleep(200);
            session.Cancel();
            Assert.True(connect.Wait(5000));
            Assert.Equal(-1, connect.Result);
            silent.Stop();
        }
    }
}
