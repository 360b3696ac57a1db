namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// The application's clock: Tick is raised once a second by the start.
    /// </summary>
    public static class Application
    {
        public static event Action Tick;

        /// <summary>
        /// Raises Tick.
        /// </summary>
        public static void RaiseTick()
        {
            Tick?.Invoke();
        }
    }
}
