/*
 * Tests RDPSandbox as the handler on one end of an Rpc Client link, with a Probe callee on the
 * other end, both joined over loopback TCP. Link builds that pair in-process. The main side calls
 * the probe through an IProbe proxy, and the probe calls back through an IRDPServerProxy, so calls
 * can nest in both directions. The first three tests cover overloads, ref copy-back, errors, peer
 * loss, screen remapping and cursor copies. The last two start the real FreeRDPSandboxed helper,
 * the first of them against the shared ShadowServerFixture RDP server.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using Daldevel.NativeSessions;
using Daldevel.Rpc.Rpc;
using Xunit;

namespace Daldevel.Tests;

public class RDPSandboxTests : IClassFixture<ShadowServerFixture>
{
    private readonly ShadowServerFixture shadow;

    public RDPSandboxTests(ShadowServerFixture shadow)
    {
        this.shadow = shadow;
    }

    /// <summary>
    /// Calls the main side makes into the probe; Echo is overloaded, so the link must pick the int
    /// or the string form from the argument type.
    /// </summary>
    public interface IProbe
    {
        int Echo(int value);
        string Echo(string value);
        void Swap(ref string a, ref string b);
        bool Back(string username);
        void Fail();
        void Drop();
    }

    /// <summary>
    /// Callee registered on the probe's Client; Link must be set before any call arrives, since
    /// Drop and Back use it.
    /// </summary>
    private class Probe : IProbe
    {
        public Client Link;
        public int Echo(int value) => value * 2;
        public string Echo(string value) => value + "!";
        public void Swap(ref string a, ref string b) => (a, b) = (b, a);
        /// <summary>
        /// The exception crosses the link and reaches the caller as an InvalidOperationException
        /// with this message.
        /// </summary>
        public void Fail() => throw new ArgumentException("bad probe");
        /// <summary>
        /// Closing the probe's own link while the main side still waits on this call makes that
        /// pending call fail.
        /// </summary>
        public void Drop() => Link.Close();

        // Calls the other side while that side waits for this call.
        public bool Back(string username)
        {
            string password = null, domain = "d";
            IRDPServerProxy server = Link.InstanciateProxy<RDPServerProxyImplementation>();
            // The sandbox handler in the first test sets password to "pw:" plus the user name, so
            // this is true only when the handler ran, returned true and its ref writes came back,
            // with domain unchanged; once the handler is removed the test expects false.
            return server.OnAuthentication(ref username, ref password, ref domain) && password == "pw:" + username && domain == "d";
        }
    }

    /// <summary>
    /// Connects a new Probe client to a TcpServer on a free port, accepts the main side within ten
    /// seconds and registers the sandbox as its callee; both returned clients stay in use after the
    /// listener is disposed.
    /// </summary>
    private static (Client main, Probe probe) Link(RDPSandbox handler)
    {
        using var server = new TcpServer();
        var probe = new Probe { Link = new Client(new TcpClientSettings("127.0.0.1", server.Port)) };
        // The probe registers before the main side is accepted, so it can already answer the first
        // call.
        probe.Link.RegisterCallee(probe);
        var main = server.Accept(TimeSpan.FromSeconds(10));
        main.RegisterCallee(handler);
        return (main, probe);
    }

    [Fact]
    public void CallsOverloadsRefArgumentsNestedCallsAndErrorsRoundTrip()
    {
        var sandbox = new RDPSandbox();
        sandbox.OnAuthentication = (ref string u, ref string p, ref string d) =>
        {
            p = "pw:" + u;
            return true;
        };
        var (main, _) = Link(sandbox);
        var probe = main.InstanciateProxy<IProbe>();

        Assert.Equal(8, probe.Echo(4));
        // The string overload appends "!" and leaves the rest of the argument as it was.
        Assert.Equal("2024-01-01T00:00:00!", probe.Echo("2024-01-01T00:00:00"));
        // The newline checks that a string with a control character survives the ref copy-back.
        string a = "x", b = "y\nz";
        probe.Swap(ref a, ref b);
        Assert.Equal(("y\nz", "x"), (a, b));
        // Nested call: main calls probe.Back, which calls the sandbox's OnAuthentication while the
        // outer call is still waiting.
        Assert.True(probe.Back("ann"));
        Assert.Equal("bad probe", Assert.Throws<InvalidOperationException>(() => probe.Fail()).Message);
        sandbox.OnAuthentication = null;
        Assert.False(probe.Back("ann"));
    }

    [Fact]
    public void PeerLossFailsTheWaitingCallAndRaisesOnDisconnection()
    {
        var (main, _) = Link(new RDPSandbox());
        var lost = new ManualResetEventSlim();
        main.OnDisconnection += _ => lost.Set();
        var probe = main.InstanciateProxy<IProbe>();

        // Drop closes the probe's side in mid-call, so the waiting call throws, OnDisconnection
        // fires, and every later call fails as well.
        Assert.ThrowsAny<IOException>(() => probe.Drop());
        Assert.True(lost.Wait(5000));
        Assert.ThrowsAny<IOException>(() => probe.Echo(1));
    }

    [Fact]
    public void SizeChangesMapTheScreenAgainAndCursorsAreCopiedFromTheirMemory()
    {
        var sandbox = new RDPSandbox();
        // The probe side plays the server here; its proxy raises the sandbox's server events.
        IRDPServerProxy server = Link(sandbox).probe.Link.InstanciateProxy<RDPServerProxyImplementation>();
        (int, int) size = default;
        sandbox.DesktopSizeChanged = (w, h) => size = (w, h);
        // Two sizes, the second smaller, each with its own pixel in the last slot; for 8x4 that is
        // offset (32 - 1) * 4 = 124, so the sandbox must map the new memory each time.
        foreach (var (w, h, pixel) in new[] { (8, 4, 0x123456), (4, 2, 0x654321) })
        {
            // Memory named after the sandbox's ContainerID, created by the test with w * h * 4
            // bytes before the size change is announced.
            var screen = SharedMemoryBuffer.NewInstanceCreate(sandbox.ContainerID, w * h * 4);
            Marshal.WriteInt32(screen.Handle, (w * h - 1) * 4, pixel);
            server.OnDesktopSizeChanged(w, h);
            // The test's own mapping is gone before the read, so the pixel is read through the
            // sandbox's mapping.
            screen.Dispose();
            Assert.Equal((w, h), size);
            Assert.Equal(pixel, Marshal.ReadInt32(sandbox.MemoryBuffer.Handle, (w * h - 1) * 4));
        }

        // A random id from 2^40 up to 2^50 names the cursor memory; it needs more than 32 bits and
        // is unlikely to collide between runs.
        long id = Random.Shared.NextInt64(1L << 40, 1L << 50);
        var pixels = SharedMemoryBuffer.NewInstanceCreate(id.ToString(), 2 * 3 * 4);
        // Offset 23 is the last of the 2 * 3 * 4 = 24 bytes.
        Marshal.WriteByte(pixels.Handle, 23, 0xff);
        RDPSandbox.Cursor shown = null;
        sandbox.CursorChanged = c => shown = c;
        // Width 2, height 3 and hot spot 1,2 as the assertion expects; 77 is the value
        // OnFreeCursor later returns.
        server.OnNewCursor(id, 77, 0, 0, 2, 3, 1, 2);
        // The memory is disposed before OnSetCursor, so the Pixels shown must have been copied
        // when the cursor was created.
        pixels.Dispose();
        server.OnSetCursor(id);
        Assert.Equal((2, 3, 1, 2, 0xff), (shown.Width, shown.Height, shown.HotX, shown.HotY, shown.Pixels[23]));
        // After the cursor is freed, setting the same id again makes CursorChanged receive null.
        Assert.Equal(77, server.OnFreeCursor(id));
        server.OnSetCursor(id);
        Assert.Null(shown);
    }

    /// <summary>
    /// Polls up to 100 times, 100 ms apart (about ten seconds), then asserts once more, so a
    /// condition that turns true on the last try still passes.
    /// </summary>
    private static void WaitFor(Func<bool> condition)
    {
        for (int i = 0; i < 100 && !condition(); i++)
        {
            Thread.Sleep(100);
        }

        Assert.True(condition());
    }

    [Fact]
    public void SessionRunsInTheHelperAndItsScreenIsReadFromSharedMemory()
    {
        var sandbox = new RDPSandbox();
        int asked = 0, regions = 0, disconnections = 0;
        RDPSandbox.Cursor cursor = null;
        var gone = new ManualResetEventSlim();
        sandbox.OnAuthentication = (ref string u, ref string p, ref string d) =>
        {
            asked++;
            p = ShadowServerFixture.Secret;
            return true;
        };
        sandbox.OnVerifyRDPX509Certificate = (data, host, port, flags) => true;
        sandbox.RegionUpdated = (x, y, w, h) => Interlocked.Increment(ref regions);
        // Keeps only the first cursor the session reports.
        sandbox.CursorChanged = c => cursor ??= c;
        sandbox.Disconnected = () =>
        {
            Interlocked.Increment(ref disconnections);
            gone.Set();
        };

        var result = sandbox.Connect(new RDPConfiguration { Host = "127.0.0.1", Port = shadow.Port, Username = ShadowServerFixture.User, UseNLA = true, UseTLS = true, ScreenColor = 32 });

        // The password came back from this side through the ref arguments.
        Assert.True(result.Succesful, "error " + result.ErrorCode);
        Assert.Equal(1, asked);
        // Pixel (20,20) of a 640-wide 32-bit frame starts at (20 * 640 + 20) * 4 = 51280;
        // 0xff3366cc is the fixture's #3366cc background read as a little-endian int with full
        // alpha.
        WaitFor(() => regions > 0 && Marshal.ReadInt32(sandbox.MemoryBuffer.Handle, (20 * 640 + 20) * 4) == unchecked((int)0xff3366cc));

        sandbox.Session.SendMouseInput(RDPConstants.PTRFLAGS_MOVE, 150, 150);
        sandbox.Session.SendKeyboardInput(38u, true);
        sandbox.Session.SendKeyboardInput(38u, false);
        // X keycode 38 shows up in xev as the key a.
        WaitFor(() => shadow.XevOutput.Contains("(keysym 0x61, a)"));
        // Moving to 400,400 over the image window and back into xev changes the server's pointer;
        // repeated until a cursor arrives.
        WaitFor(() =>
        {
            sandbox.Session.SendMouseInput(RDPConstants.PTRFLAGS_MOVE, 400, 400);
            sandbox.Session.SendMouseInput(RDPConstants.PTRFLAGS_MOVE, 150, 150);
            return cursor != null;
        });
        // Pixels holds 4 bytes per cursor pixel, and at least one of them is set.
        Assert.Equal(cursor.Width * cursor.Height * 4, cursor.Pixels.Length);
        Assert.Contains(cursor.Pixels, b => b != 0);

        sandbox.Disconnect();
        Assert.True(gone.Wait(10000));
        Assert.True(sandbox.Process.WaitForExit(10000));
        // The link's end, after the session's, raises no second Disconnected; the screen is unmapped.
        Thread.Sleep(500);
        Assert.Equal(1, disconnections);
        // The screen memory's name must no longer appear in this process's mappings.
        Assert.DoesNotContain(sandbox.ContainerID, File.ReadAllText("/proc/self/maps"));
    }

    [Fact]
    public void HelperWithOneArgumentExitsAtOnce()
    {
        // Started with the single argument "1", the helper ends within ten seconds with exit code
        // 0.
        using var helper = Process.Start(Path.Combine(AppContext.BaseDirectory, "FreeRDPSandboxed"), "1");
        Assert.True(helper.WaitForExit(10000));
        Assert.Equal(0, helper.ExitCode);
    }
}
