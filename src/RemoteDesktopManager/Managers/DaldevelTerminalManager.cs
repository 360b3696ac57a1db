/*
 * Runs one client process per terminal entry (telnet, rsh or ssh) with all of its standard streams
 * redirected. A GTK window shows the client's output and error text, and the lines typed into it
 * go to the client's input. The static sessions map, keyed by entry ID and locked on itself, holds
 * each running client: OpenSession fills it, ExecuteTerminalScript reads it to find the process,
 * and Forget empties it when the process exits or its window closes. A script sent before
 * OpenSession is only logged and dropped. Widgets are built and updated through
 * ThreadManager.Invoke, while the output is read on pool tasks.
 */
using System.Diagnostics;
using System.Text.RegularExpressions;
using Daldevel.RemoteDesktopManager.Business;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The terminal sessions of the opened terminal entries: per entry, a window running the
    /// entry's client that shows what the client prints and sends it the lines typed below.
    /// </summary>
    public static class DaldevelTerminalManager
    {
        /// <summary>
        /// Entry ID to its running client; an entry stays here until its process exits or its
        /// window is destroyed, and every access locks the dictionary itself.
        /// </summary>
        private static readonly Dictionary<Guid, Process> sessions = new Dictionary<Guid, Process>();

        /// <summary>
        /// True for a terminal entry (SSH, Telnet, RSH).
        /// </summary>
        public static bool IsTerminalScriptSupported(Connection connection)
        {
            // A null entry gives false instead of throwing.
            return connection != null && connection.ConnectionType is ConnectionType.SSHShell or ConnectionType.SSHShellTelnet or ConnectionType.SSHShellRSHell;
        }

        /// <summary>
        /// Opens the terminal session of the entry: its client (ssh, telnet or rsh) to the entry's
        /// host, port and user, in a window of its own. An entry already open keeps its session.
        /// </summary>
        public static void OpenSession(Connection connection)
        {
            lock (sessions)
            {
                // Opening an entry that is already open returns here, without a second client or
                // window.
                if (sessions.ContainsKey(connection.ID))
                {
                    return;
                }
            }

            // All three streams are redirected: the window reads output and error, and the input
            // box and scripts write to input. This works because UseShellExecute defaults to false
            // on .NET Core.
            var startInfo = new ProcessStartInfo { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            var arguments = startInfo.ArgumentList;
            if (connection.ConnectionType == ConnectionType.SSHShellTelnet)
            {
                // Telnet takes the port as a second positional argument; a port of 0 or less
                // leaves telnet's default.
                startInfo.FileName = "telnet";
                arguments.Add(connection.Host);
                if (connection.HostPort > 0)
                {
                    arguments.Add(connection.HostPort.ToString());
                }
            }
            else
            {
                startInfo.FileName = connection.ConnectionType == ConnectionType.SSHShellRSHell ? "rsh" : "ssh";
                if (startInfo.FileName == "ssh")
                {
                    // No terminal is asked for: the window shows the remote shell's plain output.
                    arguments.Add("-T");
                    if (connection.HostPort > 0)
                    {
                        arguments.Add("-p");
                        arguments.Add(connection.HostPort.ToString());
                    }
                }

                // The same -l option names the user for both ssh and rsh; an empty or null name
                // leaves the client's own default user.
                var user = ConnectionManager.ExtractUserName(connection, true);
                if (!string.IsNullOrEmpty(user))
                {
                    arguments.Add("-l");
                    arguments.Add(user);
                }

                // The -- ends the options, so a host beginning with a dash is still read as the
                // host.
                arguments.Add("--");
                arguments.Add(connection.Host);
            }

            var process = Process.Start(startInfo);
            // Exited fires only with EnableRaisingEvents set; dropping the session on exit lets a
            // later OpenSession start a fresh client.
            process.EnableRaisingEvents = true;
            process.Exited += (s, e) => Forget(connection, process);
            lock (sessions)
            {
                // The indexer replaces any process already stored under the ID instead of
                // throwing, as Add would.
                sessions[connection.ID] = process;
            }

            // The session is registered before the window is built, so scripts can already write
            // to the client before the window shows.
            ThreadManager.Invoke(() => ShowWindow(connection, process));
        }

        /// <summary>
        /// Writes each macro into the entry's open session, delay milliseconds apart, with
        /// {ENTER} and {TAB} as their keys. Nothing is written when no session is open.
        /// </summary>
        public static void ExecuteTerminalScript(Connection connection, TerminalMacro[] macros, int delay, IBaseEmbeddedView view)
        {
            Process process = null;
            lock (sessions)
            {
                // A null entry is logged as well, with an empty name, because ?. yields null and
                // concatenating null adds nothing.
                if (connection == null || !sessions.TryGetValue(connection.ID, out process))
                {
                    LogManager.LogDebug("No terminal session is open for " + connection?.Name, DebugLevel.Normal);
                    return;
                }
            }

            // The delay is slept only between macros on the calling thread, so 3 macros with a
            // delay of 500 block for about 1000 ms.
            for (int i = 0; i < macros.Length; i++)
            {
                if (i > 0)
                {
                    Thread.Sleep(delay);
                }

                // {ENTER} becomes a line feed and {TAB} a tab, in any letter case; 'ls{enter}'
                // writes "ls\n". Other braces pass through as typed, and a null Macro makes
                // Regex.Replace throw ArgumentNullException.
                var text = Regex.Replace(macros[i].Macro, @"\{ENTER\}", "\n", RegexOptions.IgnoreCase);
                process.StandardInput.Write(Regex.Replace(text, @"\{TAB\}", "\t", RegexOptions.IgnoreCase));
                // Flushing each macro gets it to the client before the next sleep, not at the end
                // of the script.
                process.StandardInput.Flush();
            }
        }

        private static void ShowWindow(Connection connection, Process process)
        {
            // The output view is read-only and wraps at any character, so long lines without
            // spaces still fit the width.
            var output = new Gtk.TextView { Editable = false, CursorVisible = false, Monospace = true, WrapMode = Gtk.WrapMode.Char };
            var input = new Gtk.Entry();
            // Enter sends the line plus a line feed only while the client runs, and the box is
            // cleared either way.
            input.Activated += (s, e) =>
            {
                if (!process.HasExited)
                {
                    process.StandardInput.Write(input.Text + "\n");
                    process.StandardInput.Flush();
                }

                input.Text = string.Empty;
            };

            var scrolled = new Gtk.ScrolledWindow();
            scrolled.Add(output);
            var box = new Gtk.Box(Gtk.Orientation.Vertical, 0);
            box.PackStart(scrolled, true, true, 0);
            box.PackStart(input, false, false, 0);

            // The title falls back from the entry name to the host, then to an empty string.
            var window = new Gtk.Window(connection.Name ?? connection.Host ?? string.Empty);
            window.SetDefaultSize(640, 400);
            window.Add(box);
            // Closing the window drops the session and kills the client if it still runs. The
            // Exited handler then calls Forget again, which finds nothing to remove.
            window.Destroyed += (s, e) =>
            {
                Forget(connection, process);
                if (!process.HasExited)
                {
                    process.Kill();
                }
            };
            window.ShowAll();
            input.GrabFocus();

            // One pool task per stream reads chunks of up to 4096 characters; Read returning 0
            // means the stream has ended, which ends the task.
            foreach (var reader in new[] { process.StandardOutput, process.StandardError })
            {
                Task.Run(() =>
                {
                    var buffer = new char[4096];
                    int count;
                    while ((count = reader.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        var text = new string(buffer, 0, count);
                        ThreadManager.Invoke(() =>
                        {
                            // Each chunk is appended at the end, and the cursor and scroll follow
                            // it, so the view keeps showing the newest output.
                            var end = output.Buffer.EndIter;
                            output.Buffer.Insert(ref end, text);
                            output.Buffer.PlaceCursor(end);
                            output.ScrollToMark(output.Buffer.InsertMark, 0, false, 0, 0);
                        }, true);
                    }
                });
            }
        }

        private static void Forget(Connection connection, Process process)
        {
            lock (sessions)
            {
                // The session is removed only while it still holds this very process, so an old
                // client's exit cannot drop a newer session opened for the same entry.
                if (sessions.TryGetValue(connection.ID, out var open) && open == process)
                {
                    sessions.Remove(connection.ID);
                }
            }
        }
    }
}
