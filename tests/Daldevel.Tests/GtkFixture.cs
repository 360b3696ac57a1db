using Daldevel.RemoteDesktopManager;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Daldevel.Tests
{
    /// <summary>
    /// Starts the program once for the tests, as its start does, with its folder in a temporary
    /// data folder, and runs the GTK loop on a thread of its own. Tests use the display of
    /// xvfb-run.
    /// </summary>
    public static class GtkFixture
    {
        private static readonly Lazy<Exception> started = new Lazy<Exception>(Run);

        /// <summary>
        /// Makes sure the program is started; returns what its start threw, if it did.
        /// </summary>
        public static Exception Start()
        {
            return started.Value;
        }

        private static Exception Run()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("rdm-tests").FullName);

            Exception error = null;
            using var ready = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                Gtk.Application.Init();
                try
                {
                    Program.Initialize();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                ready.Set();
                Gtk.Application.Run();
            }) { IsBackground = true };
            thread.Start();
            ready.Wait();
            return error;
        }
    }
}
