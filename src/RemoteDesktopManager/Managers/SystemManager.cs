using System.Reflection;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Facts about the running program.
    /// </summary>
    public static class SystemManager
    {
        /// <summary>
        /// The version of the program's assembly, such as "1.0.0.0".
        /// </summary>
        public static string AssemblyVersion => typeof(SystemManager).Assembly.GetName().Version.ToString();
    }
}
