using System.Diagnostics;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Helpers for files and paths.
    /// </summary>
    public static class FileUtils
    {
        /// <summary>
        /// Joins two parts of a path.
        /// </summary>
        public static string Combine(string a, string b)
        {
            return Path.Combine(a, b);
        }

        /// <summary>
        /// The file's version; null for no file name or a missing file.
        /// </summary>
        public static string GetFileVersion(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                return null;
            }

            return FileVersionInfo.GetVersionInfo(fileName).FileVersion;
        }
    }
}
