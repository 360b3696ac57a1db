/*
 * Tests SendKeyManager by typing macros into real GTK windows on the GTK thread that GtkFixture
 * starts. ShowWindow builds a window with two entries through ThreadManager and waits until it is
 * active, so typed keys land in the first entry; WaitFor and Text read widget state back on the
 * GTK thread. The tests cover Tab and Enter, connection tokens for user, domain and password,
 * password signs typed as text, the SENDKEYS block, the WINDOW tag, clipboard paste and a macro
 * typed into an SSH terminal against a local sshd.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace Daldevel.Tests
{
    public class SendKeyManagerTests
    {
        public SendKeyManagerTests()
        {
            // Called in every test instance's constructor, so the GTK loop runs before any window
            // is built.
            GtkFixture.Start();
        }

        /// <summary>
        /// Shows a window with two entries, the first one focused; Enter in the second sets Tag.
        /// </summary>
        private static (Gtk.Window window, Gtk.Entry first, Gtk.Entry second) ShowWindow(string title)
        {
            // Widgets are created and focused on the GTK thread; only the tuple comes back to the
            // test thread.
            var shown = ThreadManager.InvokeAndReturn(() =>
            {
                var first = new Gtk.Entry();
                var second = new Gtk.Entry();
                var box = new Gtk.Box(Gtk.Orientation.Vertical, 0);
                box.Add(first);
                box.Add(second);
                var window = new Gtk.Window(title);
                window.Add(box);
                // Enter in the second entry stores the "enter" key in window.Data, which tests
                // check with ContainsKey.
                second.Activated += (s, e) => window.Data["enter"] = true;
                window.ShowAll();
                window.Present();
                first.GrabFocus();
                return (window, first, second);
            }, false, false);
            // Keys sent before the window is active could reach another window.
            WaitFor(() => shown.window.IsActive);
            return shown;
        }

        /// <summary>
        /// done runs on the GTK thread on each poll, 50 ms apart, and the test fails after 15
        /// seconds.
        /// </summary>
        private static void WaitFor(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!ThreadManager.InvokeAndReturn(done, false, false))
            {
                Assert.True(watch.ElapsedMilliseconds < 15000, "timed out");
                Thread.Sleep(50);
            }
        }

        private static string Text(Gtk.Entry entry) => ThreadManager.InvokeAndReturn(() => entry.Text, false, false);

        private static void Close(Gtk.Window window) => ThreadManager.Invoke(window.Dispose);

        [Fact]
        public void TypesTheSameKeysWithAndWithoutConnection()
        {
            // With no connection and with an RDPConfigured one, the macro must type the same
            // result.
            foreach (var connection in new[] { null, new Connection { ConnectionType = ConnectionType.RDPConfigured } })
            {
                var (window, first, second) = ShowWindow("Macro keys");
                // {TAB} moves focus to the second entry and {ENTER} activates it, which sets the
                // flag the wait looks for.
                SendKeyManager.Send("user{TAB}pass{ENTER}", 300, 50, connection, false);
                WaitFor(() => window.Data.ContainsKey("enter"));
                Assert.Equal("user", Text(first));
                Assert.Equal("pass", Text(second));
                Close(window);
            }
        }

        [Fact]
        public void ReplacesUserNameFromEntryAndCredentialEntryAndKeepsPassword()
        {
            var credential = new Connection { ConnectionType = ConnectionType.CredentialManager, HostUserName = "carol", HostDomain = "corp" };
            ConnectionManager.DataSource.Engine.AddOrUpdate(credential);
            var own = new Connection { ConnectionType = ConnectionType.RDPConfigured, HostUserName = "renée", HostDomain = "home", HostPassword = "secret" };
            var named = new Connection { ConnectionType = ConnectionType.RDPConfigured, CredentialConnectionID = credential.IDString };
            // own supplies home and renée itself; named gets corp and carol from the credential
            // entry found by CredentialConnectionID; $PASSWORD$ is typed literally since
            // includePassword is false.
            foreach (var (connection, expected) in new[] { (own, "home\\renée $PASSWORD$"), (named, "corp\\carol $PASSWORD$") })
            {
                var (window, first, _) = ShowWindow("Macro tokens");
                SendKeyManager.Send("$DOMAIN$\\$USERNAME$ $PASSWORD$.", 300, 50, connection, false);
                // WaitFor runs this read on the GTK thread.
                WaitFor(() => first.Text.EndsWith("."));
                Assert.Equal(expected + ".", Text(first));
                Close(window);
            }
        }

        [Fact]
        public void TypesPasswordSignsAsTextAndSendKeysBlockWithoutItsTags()
        {
            var connection = new Connection { ConnectionType = ConnectionType.RDPConfigured, HostPassword = "pa(ss%" };
            // With includePassword true, the password's ( and % are typed as text; inside SENDKEYS
            // ... ENDSENDKEYS, {BACKSPACE} removes the b and the tags themselves are not typed,
            // giving "a.".
            foreach (var (macro, includePassword, expected) in new[] { ("$PASSWORD$.", true, "pa(ss%."), ("ab{SENDKEYS}{BACKSPACE}{ENDSENDKEYS}.", false, "a.") })
            {
                var (window, first, _) = ShowWindow("Macro text");
                SendKeyManager.Send(macro, 300, 50, connection, includePassword);
                WaitFor(() => first.Text.EndsWith("."));
                Assert.Equal(expected, Text(first));
                Close(window);
            }
        }

        [Fact]
        public void WindowTagFocusesThatWindowAndLoneBraceIsTyped()
        {
            var (beta, betaEntry, _) = ShowWindow("Macro Beta");
            var (alpha, alphaEntry, _) = ShowWindow("Macro Alpha");
            // Alpha was shown last and is active; the WINDOW tag brings Beta forward first, and a
            // "{" with no closing brace is typed as a character.
            SendKeyManager.Send("{WINDOW:Macro Beta}a{b");
            WaitFor(() => betaEntry.Text == "a{b");
            // Without a WINDOW tag, keys go to the window that now has focus, which is still Beta.
            SendKeyManager.Send("c{d");
            WaitFor(() => betaEntry.Text == "a{bc{d");
            Assert.Equal(string.Empty, Text(alphaEntry));
            Close(alpha);
            Close(beta);
        }

        [Fact]
        public void SendKeysBackspaceAndSendClipboard()
        {
            var (window, first, _) = ShowWindow("Macro clipboard");
            // The clipboard is set and pasted on the GTK thread.
            ThreadManager.Invoke(() =>
            {
                ClipboardManager.SetText("abc");
                SendKeyManager.SendClipboard();
            });
            WaitFor(() => first.Text == "abc");
            // A {BACKSPACE} sent through System.Windows.Forms.SendKeys removes the last pasted
            // letter.
            ThreadManager.Invoke(() => System.Windows.Forms.SendKeys.Send("{BACKSPACE}"));
            WaitFor(() => first.Text == "ab");
            Close(window);
        }

        [Fact]
        public void MacroReachesTheRemoteShellOfAnSshEntry()
        {
            var dir = Directory.CreateTempSubdirectory("macro-ssh").FullName;
            foreach (var key in new[] { "host", "user" })
            {
                // Host and user key pairs with an empty passphrase.
                Process.Start("ssh-keygen", new[] { "-q", "-t", "ed25519", "-N", "", "-f", Path.Combine(dir, key) }).WaitForExit();
            }

            // The test's client settings, as a user's ssh configuration would give them.
            File.WriteAllText(Path.Combine(dir, "ssh"), $"#!/bin/sh\nexec /usr/bin/ssh -i {dir}/user -o StrictHostKeyChecking=no -o UserKnownHostsFile=/dev/null \"$@\"\n");
            // The wrapper script must be executable to be found as ssh on PATH.
            File.SetUnixFileMode(Path.Combine(dir, "ssh"), UnixFileMode.UserRead | UnixFileMode.UserExecute);
            // Binding port 0 finds a free loopback port, released again for sshd to take.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            if (Environment.UserName == "root")
            {
                // When run as root, sshd needs this directory to exist.
                Directory.CreateDirectory("/run/sshd");
            }

            // -f /dev/null skips any system configuration; only the test's user key is authorized,
            // and StrictModes=no lets sshd accept files in the temporary directory.
            using var sshd = Process.Start("/usr/sbin/sshd", new[] { "-D", "-f", "/dev/null", "-o", "ListenAddress=127.0.0.1", "-o", $"Port={port}",
                "-o", $"HostKey={dir}/host", "-o", $"AuthorizedKeysFile={dir}/user.pub", "-o", "StrictModes=no", "-o", "PidFile=none" });
            var path = Environment.GetEnvironmentVariable("PATH");
            // Prepending dir makes the wrapper the ssh that the terminal session runs; the finally
            // block restores PATH.
            Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
            try
            {
                // Gives sshd time to start listening.
                Thread.Sleep(500);
                var connection = new Connection { ConnectionType = ConnectionType.SSHShell, Name = "Macro SSH", Host = "127.0.0.1", HostPort = port, HostUserName = Environment.UserName };
                DaldevelTerminalManager.OpenSession(connection);
                var file = Path.Combine(dir, "out");
                // {{ENTER}} in an interpolated string yields {ENTER}, so the remote shell runs the
                // echo; the server is this machine, so the file shows up locally.
                SendKeyManager.Send($"echo macro-ok > {file}{{ENTER}}", 300, 50, connection, false);
                WaitFor(() => File.Exists(file) && File.ReadAllText(file) == "macro-ok\n");
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
                sshd.Kill(true);
            }
        }
    }
}
