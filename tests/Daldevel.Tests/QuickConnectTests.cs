/*
 * Tests quick connect end to end against local servers and the real session views. The browser and
 * ssh, which the manager starts, are replaced by small scripts placed first on PATH that record
 * their arguments or add test options. Views are checked by polling the colour of a pixel, input
 * by the events that the server's xev prints, and disconnection by reading the kernel's TCP table.
 * Errors appear as dialogs that Answer dismisses. Dispose restores PATH and the changed options,
 * kills sshd and closes any views left open.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services.Managers;
using Xunit;

namespace Daldevel.Tests
{
    public class QuickConnectTests : IDisposable
    {
        /// <summary>
        /// Kept so Dispose can restore PATH, since OnPath changes it for the whole process.
        /// </summary>
        private readonly string path = Environment.GetEnvironmentVariable("PATH");
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own directory for
        /// scripts, keys and files.
        /// </summary>
        private readonly string dir = Directory.CreateTempSubdirectory().FullName;
        private Process sshd;

        public QuickConnectTests()
        {
            GtkFixture.Start();
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("PATH", path);
            sshd?.Kill();
            OnGtk(() => Gtk.Window.ListToplevels().OfType<SessionView>().ToList().ForEach(v => v.Close()));
            OptionManager.Options.QuickConnectPrefix = string.Empty;
            OptionManager.Options.QuickConnectMaxItem = 10;
            OptionManager.Options.DefaultWebBrowserApplication = WebBrowserApplication.None;
        }

        // A script of the test's own, first on PATH.
        private void OnPath(string name, string script)
        {
            File.WriteAllText(dir + "/" + name, "#!/bin/sh\n" + script + "\n");
            // The mode is octal 700: read, write and execute for the owner only.
            File.SetUnixFileMode(dir + "/" + name, (UnixFileMode)0b111_000_000);
            // Putting the directory first makes programs started afterwards find the script before
            // the system one.
            Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
        }

        private static T WaitFor<T>(Func<T> find, string what)
        {
            var watch = Stopwatch.StartNew();
            // Polls every 100 ms for up to 20 seconds until find returns something other than the
            // default, so null keeps it waiting and, for bool, only true ends the wait.
            for (T found; watch.ElapsedMilliseconds < 20000; Thread.Sleep(100))
            {
                if (!EqualityComparer<T>.Default.Equals(found = find(), default))
                {
                    return found;
                }
            }

            throw new TimeoutException(what);
        }

        private static T OnGtk<T>(Func<T> func) => ThreadManager.InvokeAndReturn(func, false, false);

        private static void OnGtk(Action action) => ThreadManager.Invoke(action);

        // The view of that title once it shows the colour at the point.
        private static SessionView WaitForView(string title, int x, int y, uint rgb)
        {
            return WaitFor(() => OnGtk(() =>
            {
                var view = Gtk.Window.ListToplevels().OfType<SessionView>().FirstOrDefault(v => v.Title == title && v.Visible);
                // A 1x1 pixbuf copies the pixel at that point of the view's window; the using
                // frees it on every poll.
                using var pixel = view == null ? null : new Gdk.Pixbuf(view.Window, x, y, 1, 1);
                // The first three bytes are red, green and blue, packed as 0xRRGGBB, so pure red
                // is 0xff0000; a mismatch returns null and WaitFor polls again.
                return pixel != null && (Marshal.ReadByte(pixel.Pixels) << 16 | Marshal.ReadByte(pixel.Pixels, 1) << 8 | Marshal.ReadByte(pixel.Pixels, 2)) == rgb ? view : null;
            }), title + " showing " + rgb.ToString("x6"));
        }

        // Whether /proc/net/tcp lists an established connection to the port.
        private static bool Connected(int port)
        {
            // The header line is skipped. Field 1 is the local address as a hex IP and port, and
            // state 01 means established. The port is written as four upper-case hex digits, so
            // 5900 matches ":170C", and on loopback the server's side of the link has that local
            // port.
            return File.ReadLines("/proc/net/tcp").Skip(1).Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                .Any(f => f[1].EndsWith(":" + port.ToString("X4")) && f[3] == "01");
        }

        private static bool Quick(string type, string host, int port = 0, string title = null)
        {
            return QuickConnectManager.QuickConnect(new QuickConnectParameter { QuickConnectType = type, HostName = host, Port = port, TabTitle = title });
        }

        [Fact]
        public void Add_KeepsTheHistory()
        {
            var options = OptionManager.Options;
            options.QuickConnect.Clear();
            // The history is emptied and limited before Add is called; the options are shared, so
            // Dispose resets the limit to 10.
            options.QuickConnectMaxItem = 1;

            // A blank and a null host are passed to show they are skipped, and a is added again at
            // the end.
            foreach (var host in new[] { "a", " ", null, "b", "c", "a" })
            {
                QuickConnectManager.Add(host);
            }

            // The newest host comes first, and a repeated host moves to the front instead of
            // appearing twice; b has been trimmed away. LoadOptions shows the list was also saved.
            Assert.Equal(new[] { "a", "c" }, options.QuickConnect);
            Assert.Equal(new[] { "a", "c" }, OptionManager.LoadOptions().QuickConnect);

            // With a limit of zero, Add leaves the history unchanged.
            OptionManager.Options.QuickConnectMaxItem = 0;
            QuickConnectManager.Add("d");
            Assert.Equal(new[] { "a", "c" }, OptionManager.Options.QuickConnect);
        }

        // Answers OK to the dialog shown; its text or title.
        private static string Answer()
        {
            // Waits for any visible dialog, whichever code path showed it.
            var dialog = WaitFor(() => OnGtk(() => Gtk.Window.ListToplevels().OfType<Gtk.Dialog>().FirstOrDefault(d => d.Visible)), "the message");
            return OnGtk(() =>
            {
                // Responding on the GTK thread closes the dialog; a message dialog's text is
                // returned, otherwise its title, such as Certificate.
                dialog.Respond(Gtk.ResponseType.Ok);
                return (dialog as Gtk.MessageDialog)?.Text ?? dialog.Title;
            });
        }

        [Fact]
        public void UnknownTemplateOrUnreachableHost_ShowsTheError()
        {
            // QuickConnect waits on the error message for an unknown template, so it runs on
            // another thread while Answer dismisses the message; it then returns false.
            var result = Task.Run(() => Quick("No such template", "host"));
            Assert.Equal("Unable to find the selected template.", Answer());
            Assert.False(result.Result);

            // A free port has no listener: the connection starts and returns true, and the failure
            // is reported later in a dialog.
            Assert.True(Quick("VNC", "127.0.0.1", ShadowServerFixture.FreePort()));
            Assert.Equal("Unable to connect to 127.0.0.1.", Answer());
        }

        [Fact]
        public void Web_StartsTheBrowserFoundOnPathWithTheUrl()
        {
            // The script writes to a temporary file and renames it, so WaitFor never reads
            // half-written arguments.
            OnPath("firefox", $"echo \"$@\" > {dir}/t; mv {dir}/t {dir}/args");
            OptionManager.Options.DefaultWebBrowserApplication = WebBrowserApplication.Firefox;

            Assert.True(Quick("WEB", "intranet.test/wiki"));

            Assert.Equal("http://intranet.test/wiki", WaitFor(() => File.Exists(dir + "/args") ? File.ReadAllText(dir + "/args").Trim() : null, "the browser"));
            Assert.Equal("http://intranet.test/wiki", OptionManager.Options.QuickConnect[0]);

            File.Delete(dir + "/args");
            // The port is appended when the host has none.
            Assert.True(Quick("WEB", "portal.test", 18081));
            Assert.Equal("http://portal.test:18081", WaitFor(() => File.Exists(dir + "/args") ? File.ReadAllText(dir + "/args").Trim() : null, "the browser"));

            File.Delete(dir + "/args");
            // A host that already carries a port keeps it, and the port argument is ignored.
            Assert.True(Quick("WEB", "portal.test:8080/app", 18081));
            Assert.Equal("http://portal.test:8080/app", WaitFor(() => File.Exists(dir + "/args") ? File.ReadAllText(dir + "/args").Trim() : null, "the browser"));
        }

        // Clicks the view and types 'a' into the server's xev; closing the view disconnects.
        private static void ClickTypeAndClose(SessionView view, int x, int y, Func<string> events, int port)
        {
            // Raises the view, clicks at x,y relative to it and waits until it has focus before
            // any key is sent.
            Process.Start("xdotool", $"search --name \"^{OnGtk(() => view.Title)}$\" windowraise %1 mousemove --window %1 {x} {y} click 1 windowfocus --sync %1").WaitForExit();
            // A press can be lost while the focus moves: the key is typed again until it arrives.
            WaitFor(() => Process.Start("xdotool", "key a").WaitForExit(1000) && events().Contains("(keysym 0x61, a)"), "the key");
            Assert.Contains("ButtonPress", events());

            // Closing the view must end the connection, which shows once the server's port has no
            // established link left.
            OnGtk(view.Close);
            WaitFor(() => !Connected(port), "the disconnection");
        }

        [Fact]
        public void Vnc_ShowsTheScreen_SendsTheMouseAndKeys_AndClosingDisconnects()
        {
            using var server = new VncServerFixture();

            // The title given here is what WaitForView looks for.
            Assert.True(Quick("VNC", "127.0.0.1", server.Port, "vnc view"));

            // The red xmessage at 0,0; xev at 150,0.
            ClickTypeAndClose(WaitForView("vnc view", 60, 30, 0xff0000), 170, 20, () => server.Events, server.Port);
        }

        [Fact]
        public void Rdp_ThroughTheHelper_AsksForTheCertificate_ShowsTheScreen_SendsTheInput()
        {
            using var server = new ShadowServerFixture();
            var password = new System.Security.SecureString();
            // The password goes into a SecureString one character at a time.
            ShadowServerFixture.Secret.ToList().ForEach(password.AppendChar);

            Assert.True(QuickConnectManager.QuickConnect(new QuickConnectParameter { QuickConnectType = "RDP", HostName = "127.0.0.1", Port = server.Port, UserName = ShadowServerFixture.User, Password = password, TabTitle = "rdp view" }));

            // A Certificate dialog comes first and is accepted before the screen shows.
            Assert.Equal("Certificate", Answer());
            // The blue root; xev at 100,100.
            ClickTypeAndClose(WaitForView("rdp view", 20, 20, 0x3366cc), 150, 150, () => server.XevOutput, server.Port);
        }

        [Fact]
        public void Template_WithQuickConnectVariable_ConnectsToTheTypedHost()
        {
            using var server = new VncServerFixture();
            // $QUICK_CONNECT$ in the template's host is replaced by the host typed in quick
            // connect, while the port and tab title come from the template.
            var template = new Connection { Name = "VNC here", ConnectionType = ConnectionType.VNC, Host = "$QUICK_CONNECT$", HostPort = server.Port, TabTitle = "from template" };
            ConnectionManager.SaveConnection(TemplateManager.DataSource, template, null, false, false);

            // The quick connect type names the saved template.
            Assert.True(Quick("VNC here", "127.0.0.1"));

            var view = WaitForView("from template", 60, 30, 0xff0000);
            OnGtk(view.Close);
        }

        [Fact]
        public void Ssh_OpensATerminalSessionToALoopbackSshd()
        {
            var port = ShadowServerFixture.FreePort();
            foreach (var key in new[] { "host", "id" })
            {
                // The host key and the client key, both without a passphrase, go in the test's
                // directory.
                Process.Start("ssh-keygen", $"-q -t ed25519 -N \"\" -f {dir}/{key}").WaitForExit();
            }

            File.WriteAllText(dir + "/sshd", $"Port {port}\nListenAddress 127.0.0.1\nHostKey {dir}/host\nAuthorizedKeysFile {dir}/id.pub\nStrictModes no\nPidFile {dir}/pid\n");
            // sshd needs this directory to exist before it will start.
            Directory.CreateDirectory("/run/sshd");
            sshd = Process.Start("/usr/sbin/sshd", $"-D -e -f {dir}/sshd");
            // The wrapper adds the client key and turns off host key checks and prompts, so the
            // manager's ssh command connects without asking anything.
            OnPath("ssh", $"exec /usr/bin/ssh -i {dir}/id -o StrictHostKeyChecking=no -o UserKnownHostsFile=/dev/null -o BatchMode=yes \"$@\"");
            // The prefix goes in front of the host in the window title, giving QC 127.0.0.1.
            OptionManager.Options.QuickConnectPrefix = "QC ";
            // The pid file appears once sshd has started, and the connection is tried only after
            // that.
            WaitFor(() => File.Exists(dir + "/pid"), "sshd");

            Assert.True(QuickConnectManager.QuickConnect(new QuickConnectParameter { QuickConnectType = "SSH", HostName = "127.0.0.1", Port = port, UserName = Environment.UserName }));

            var box = WaitFor(() => OnGtk(() => Gtk.Window.ListToplevels().FirstOrDefault(w => w.Title == "QC 127.0.0.1")?.Child as Gtk.Box), "the terminal");
            OnGtk(() =>
            {
                // Child 1 of the box is the input line, and Activate sends what was typed.
                var input = (Gtk.Entry)box.Children[1];
                input.Text = "echo ok-$((6*7))";
                input.Activate();
            });
            var output = OnGtk(() => (Gtk.TextView)((Gtk.ScrolledWindow)box.Children[0]).Child);
            // The arithmetic is done by the remote shell, so ok-42 can only come back from the
            // session, not from an echo of the typed text.
            WaitFor(() => OnGtk(() => output.Buffer.Text.Contains("ok-42")), "the remote shell's answer");
            OnGtk(box.Toplevel.Dispose);
        }
    }
}
