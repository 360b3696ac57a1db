using System.Security;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class StringUtils
    {
        /// <summary>
        /// The string, or an empty one for null.
        /// </summary>
        public static string NullToEmpty(this string s)
        {
            return s ?? string.Empty;
        }

        /// <summary>
        /// The folder path ending with one backslash; an empty path (the root) stays empty.
        /// </summary>
        public static string EnsureTraillingSlash(string s)
        {
            return string.IsNullOrEmpty(s) || s.EndsWith('\\') ? s.NullToEmpty() : s + "\\";
        }
        public static string FromSecureString(SecureString s)
        {
            throw new NotImplementedException();
        }
        public static bool IsNullOrEmpty(SecureString s)
        {
            throw new NotImplementedException();
        }
        public static bool IsGuid(string s)
        {
            throw new NotImplementedException();
        }
    }
}
