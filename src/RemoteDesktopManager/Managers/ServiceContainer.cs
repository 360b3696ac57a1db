namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The services the start registers, found by type.
    /// </summary>
    public static class ServiceContainer
    {
        private static readonly List<object> services = new List<object>();

        /// <summary>
        /// Registers a service; a later one of the same type comes first.
        /// </summary>
        public static void Register(object service)
        {
            lock (services)
            {
                services.Insert(0, service);
            }
        }

        /// <summary>
        /// The registered service of the given type, or default when none is.
        /// </summary>
        public static T Resolve<T>()
        {
            lock (services)
            {
                return services.OfType<T>().FirstOrDefault();
            }
        }
    }
}
