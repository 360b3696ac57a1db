using System.Runtime.InteropServices;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Runs work on the GTK main thread, or in the background. When no thread runs the GTK loop,
    /// the calling thread takes the GTK context and runs the work itself.
    /// </summary>
    public static class ThreadManager
    {
        private const string GLIB = "libglib-2.0.so.0";

        [DllImport(GLIB)]
        private static extern nint g_main_context_default();

        [DllImport(GLIB)]
        internal static extern bool g_main_context_acquire(nint context);

        [DllImport(GLIB)]
        internal static extern void g_main_context_release(nint context);

        /// <summary>
        /// Runs the action on the GTK thread. Unless asynchronous, waits for it to end and throws
        /// what it threw; with catchExceptions, an exception is logged instead.
        /// </summary>
        public static void Invoke(Action action, bool asynchronous = false, bool catchExceptions = false)
        {
            InvokeAndReturn(() =>
            {
                action();
                return true;
            }, asynchronous, catchExceptions);
        }

        /// <summary>
        /// Runs the function on the GTK thread and returns its result (default when asynchronous,
        /// or when catchExceptions logs an exception).
        /// </summary>
        public static T InvokeAndReturn<T>(Func<T> func, bool asynchronous, bool catchExceptions)
        {
            Func<T> guarded = !catchExceptions ? func : () =>
            {
                try
                {
                    return func();
                }
                catch (Exception ex)
                {
                    LogManager.LogSilentError(ex);
                    return default;
                }
            };

            var context = g_main_context_default();

            if (!asynchronous && g_main_context_acquire(context))
            {
                try
                {
                    return guarded();
                }
                finally
                {
                    g_main_context_release(context);
                }
            }

            var result = default(T);
            Exception error = null;
            var done = new ManualResetEventSlim();

            GLib.Idle.Add(() =>
            {
                try
                {
                    result = guarded();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                done.Set();
                return false;
            });

            if (asynchronous)
            {
                return default;
            }

            done.Wait();

            if (error != null)
            {
                throw error;
            }

            return result;
        }

        /// <summary>
        /// Runs the action on a background thread; an exception is logged.
        /// </summary>
        public static void ExecuteInBackground(Action action)
        {
            Task.Run(() =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    LogManager.LogError(ex);
                }
            });
        }
    }
}
