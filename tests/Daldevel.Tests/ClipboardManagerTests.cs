/*
 * Tests the clipboard manager against a real X display, reading what it serves through xclip as an
 * outside program would. A legacy copy keeps serving the same value. A secure copy hands each
 * queued value to exactly one paste request and then leaves the clipboard empty. Other tests cover
 * copying connection entries as text that pastes back into a folder, timed clearing driven by the
 * application's tick event, and the listener raised when another program takes the clipboard.
 */
using System.Diagnostics;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace Daldevel.Tests
{
    public class ClipboardManagerTests
    {
        public ClipboardManagerTests()
        {
            GtkFixture.Start();
            // The clear delay is reset to zero before every test; only
            // ClipboardIsClearedAfterTheDelay sets another value.
            OptionManager.Options.ClearClipboardDelay = 0;
        }

        internal static string Run(string file, string args, string input = null)
        {
            // Only one stream is redirected: standard input when input is given, standard output
            // otherwise, so a call either feeds the program or captures what it prints, never
            // both.
            var process = Process.Start(new ProcessStartInfo(file, args) { RedirectStandardInput = input != null, RedirectStandardOutput = input == null });
            if (input != null)
            {
                process.StandardInput.Write(input);
                // Closing standard input gives the program end of file, so a reader such as xclip
                // -i stops waiting for more data.
                process.StandardInput.Close();
            }
            // Reading starts before the wait so that a program printing more than the pipe holds
            // is not blocked before it can exit; when input was given the result is null.
            var output = input == null ? process.StandardOutput.ReadToEndAsync() : Task.FromResult<string>(null);
            // A program still running after 20 seconds is killed, and whatever it printed so far
            // is returned.
            if (!process.WaitForExit(20000))
            {
                process.Kill();
            }
            return output.Result;
        }

        /// <summary>
        /// Each call starts a separate xclip process, so each call counts as one paste request from
        /// another client.
        /// </summary>
        private static string Xclip(string selection = "clipboard") => Run("xclip", "-o -selection " + selection);

        private static T OnGtk<T>(Func<T> func) => ThreadManager.InvokeAndReturn(func, false, false);

        [Fact]
        public void LegacyCopyIsReadByOtherRequests()
        {
            // The legacy copy keeps its value: two outside reads and the manager's own
            // asynchronous read all get v1.
            Assert.True(OnGtk(() => ClipboardManager.Copy("v1", true)));
            Assert.Equal("v1", Xclip());
            Assert.Equal("v1", Xclip());
            var received = new TaskCompletionSource<string>();
            // GetText with a callback is started on the GTK thread and delivers the text later, so
            // the test waits on the task rather than on a return value.
            ThreadManager.Invoke(() => ClipboardManager.GetText(received.SetResult));
            Assert.Equal("v1", received.Task.Result);

            ClipboardManager.SetText("p1", ClipboardManager.Selection.PRIMARY);
            Assert.Equal("p1", Xclip("primary"));
            Assert.Equal("p1", ClipboardManager.GetText(ClipboardManager.Selection.PRIMARY));
            Assert.True(ClipboardManager.CanPaste);
        }

        [Fact]
        public void SecureCopyHandsValuesOutOneRequestAtATime()
        {
            using var changed = new ManualResetEventSlim();
            EventHandler<string> listener = (_, _) => changed.Set();
            ClipboardManager.Listeners += listener;
            // Two values are queued; the listener confirms that the clipboard changed before any
            // read is made.
            Assert.True(OnGtk(() => ClipboardManager.Copy(new[] { ("user", false), ("pass", true) })));
            Assert.True(changed.Wait(5000));
            ClipboardManager.Listeners -= listener;

            // Each read takes the next queued value: user, then pass, then an empty clipboard,
            // after which the manager itself reports no text.
            Assert.Equal("user", Xclip());
            Assert.Equal("pass", Xclip());
            Assert.Equal("", Xclip());
            Assert.Null(ClipboardManager.GetText());
        }

        [Fact]
        public void SecondSecureCopyWithNoListenerIsPastedInOrder()
        {
            Assert.True(OnGtk(() => ClipboardManager.Copy("first", forceMethod: ClipboardCopyMethod.Secure)));
            // The second copy replaces what the first left unread, so first is never served and
            // user comes out first.
            Assert.True(OnGtk(() => ClipboardManager.Copy(new[] { ("user", false), ("pass", true) })));

            Assert.Equal("user", Xclip());
            Assert.Equal("pass", Xclip());
        }

        [Fact]
        public void EmptyValueShowsTheMessage()
        {
            // Runs on another thread because copying an empty value waits on an Info message,
            // which AnswerDialog dismisses with Return; the copy then returns false.
            var copy = Task.Run(() => ClipboardManager.Copy("", false, true, ClipboardCopyMethod.Secure));
            CertificateManagerTests.AnswerDialog("Info", "Return");
            Assert.False(copy.Result);
        }

        [Fact]
        public void EntriesCopiedArePastedIntoAnotherFolder()
        {
            var sub = new Connection { Name = "sub" };
            var entry = new Connection { Name = "e", Group = "Src\\A", HostWithPort = "$NAME$.lan", PasswordHistory = new[] { "old" }, Children = new[] { sub } };
            ConnectionManager.SaveConnection(ConnectionManager.DataSource, entry, null, false, false);
            var parameters = new ConnectionCopyParameters { ChangeID = true, ResolveVariables = true };

            // ChangeID gives the pasted entry a new ID, and ResolveVariables turns $NAME$ in the
            // host into the entry's name, so e's host comes back as e.lan.
            ClipboardManager.Copy(new[] { entry }, new[] { entry }, parameters);
            // The copied text carries the data source ID along with the entries.
            Assert.Contains(ConnectionManager.DataSource.ID, ClipboardManager.GetText());
            var pasted = ClipboardManager.Paste("Dst").Single();

            Assert.NotEqual(entry.ID, pasted.ID);
            // The pasted entry lands in Dst and loses its password history and its child.
            Assert.Equal(("Dst", "e.lan", null, 0), (pasted.Group, pasted.HostWithPort, pasted.PasswordHistory, pasted.Children.Length));
            Assert.Equal("Dst", ConnectionManager.DataSource.Engine.FindConnection(pasted.ID).Group);
            // The source entry is left alone: it keeps its folder, its history and its child.
            Assert.Equal(("Src\\A", "old", 1), (entry.Group, entry.PasswordHistory[0], entry.Children.Length));

            ClipboardManager.SetText("not an export");
            // Text that is not an export pastes as null rather than as an empty list.
            Assert.Null(ClipboardManager.Paste("Dst"));
        }

        [Fact]
        public void ClipboardIsClearedAfterTheDelay()
        {
            using var ticked = new AutoResetEvent(false);
            Action onTick = () => ticked.Set();
            Daldevel.RemoteDesktopManager.Services.Application.Tick += onTick;
            OptionManager.Options.ClearClipboardDelay = 2;

            // The first tick proves that ticks are arriving and places the copy just after one.
            Assert.True(ticked.WaitOne(3000));
            OnGtk(() => ClipboardManager.Copy("t1", false, false, ClipboardCopyMethod.Legacy));
            ticked.WaitOne(3000);
            ticked.WaitOne(3000);
            // With a delay of 2, t1 survives the two ticks after the copy and is gone after the
            // third.
            Assert.Equal("t1", Xclip());
            ticked.WaitOne(3000);
            Assert.Equal("", Xclip());

            // A secure copy of t2 is cleared the same way; nothing reads it here, so the empty
            // clipboard comes from the timer and not from a consumed value.
            OnGtk(() => ClipboardManager.Copy("t2", true, false, ClipboardCopyMethod.Secure));
            ticked.WaitOne(3000);
            ticked.WaitOne(3000);
            ticked.WaitOne(3000);
            Daldevel.RemoteDesktopManager.Services.Application.Tick -= onTick;
            Assert.Equal("", Xclip());
        }

        [Fact]
        public void ListenerSeesAnOwnerChange()
        {
            var seen = new TaskCompletionSource<string>();
            EventHandler<string> listener = (_, text) => seen.TrySetResult(text);
            ClipboardManager.Listeners += listener;
            // xclip -i -l 1 takes ownership with the text from standard input and exits after
            // serving one paste request, so Run returns once the value has been read.
            Run("xclip", "-selection clipboard -i -l 1", "outside");
            // TrySetResult keeps a later change from throwing; the first text seen must be the
            // outside one.
            Assert.True(seen.Task.Wait(5000));
            ClipboardManager.Listeners -= listener;
            Assert.Equal("outside", seen.Task.Result);
        }

        [Fact]
        public void UserRolesAreTabSeparatedNames()
        {
            // Empty fields between tabs are accepted, but a blank or empty value holds no name and
            // is not a role list.
            Assert.True(ClipboardManager.IsContentUserRole("Admin\t\tUsers"));
            Assert.False(ClipboardManager.IsContentUserRole(" \t "));
            Assert.False(ClipboardManager.IsContentUserRole(""));
        }
    }
}
