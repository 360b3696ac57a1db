using System.Security;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class StringUtils
    {
        /// <summary>
        /// The text, or an empty one for null.
        /// </summary>
        public static string NullToEmpty(this string s)
        {
            return s ?? string.Empty;
        }
        public static string EnsureTraillingSlash(string s)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// The plain text of a SecureString; null gives null.
        /// </summary>
        public static string FromSecureString(SecureString s)
        {
            return Daldevel.Utils.StringExtensions.FromSecureString(s);
        }

        /// <summary>
        /// Whether the SecureString is null or holds nothing.
        /// </summary>
        public static bool IsNullOrEmpty(SecureString s)
        {
            return s == null || s.Length == 0;
        }
        public static bool IsGuid(string s)
        {
            throw new NotImplementedException();
        }
    }
}
