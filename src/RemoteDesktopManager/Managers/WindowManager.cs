using System.Diagnostics;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The windows of the X display and the keys typed into them, through xdotool.
    /// </summary>
    public static class WindowManager
    {
        /// <summary>
        /// Gives the window the keyboard focus and raises it.
        /// </summary>
        public static void FocusWindow(int handle)
        {
            Run(true, "windowraise", handle.ToString(), "windowfocus", handle.ToString());
        }

        /// <summary>
        /// The shown windows whose title contains the given text.
        /// </summary>
        public static int[] FindWindowsByTitle(string title)
        {
            var output = Run(false, "search", "--onlyvisible", "--name", title);
            return output.Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
        }

        /// <summary>
        /// Asks the window manager for the previous window (Alt+Tab).
        /// </summary>
        public static void SendFocusPreviousWindow()
        {
            SendKey(new[] { VirtualKeyCode.MENU, VirtualKeyCode.TAB }, 0);
        }

        /// <summary>
        /// Types the text into the focused window.
        /// </summary>
        public static void SendText(string text)
        {
            Run(true, "type", "--", text);
        }

        /// <summary>
        /// Presses the keys together and releases them.
        /// </summary>
        public static void SendKey(VirtualKeyCode[] keys, int delay)
        {
            Run(true, "key", "--delay", delay.ToString(), string.Join("+", keys.Select(k => k.ToXKeyName())));
        }

        /// <summary>
        /// True when xdotool is on the PATH.
        /// </summary>
        public static bool IsSupported()
        {
            var path = Environment.GetEnvironmentVariable("PATH") ?? string.Empty;
            return path.Split(':').Any(dir => File.Exists(Path.Combine(dir, "xdotool")));
        }

        /// <summary>
        /// Runs xdotool and returns what it printed; with check, a failure throws.
        /// </summary>
        private static string Run(bool check, params string[] arguments)
        {
            var startInfo = new ProcessStartInfo("xdotool", arguments) { RedirectStandardOutput = true };
            using var process = Process.Start(startInfo);
            var output = process.StandardOutput.ReadToEndAsync();

            // On the GTK thread, the loop keeps running while xdotool types, so that this
            // program's own windows read each key with the keymap that xdotool set for it.
            if (ThreadManager.g_main_context_acquire(0))
            {
                var waiting = true;
                GLib.Timeout.Add(5, () => waiting);
                while (!process.HasExited)
                {
                    GLib.MainContext.Iteration(true);
                }

                waiting = false;

                ThreadManager.g_main_context_release(0);
            }

            process.WaitForExit();
            if (check && process.ExitCode != 0)
            {
                throw new InvalidOperationException("xdotool " + arguments[0] + " failed with exit code " + process.ExitCode);
            }

            return output.Result;
        }
    }
}
