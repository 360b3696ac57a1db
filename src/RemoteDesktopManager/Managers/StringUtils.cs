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
        /// <summary>
        /// The plain text of a SecureString; null gives null.
        /// </summary>
        public static string FromSecureString(SecureString s)
        {
            return Daldevel.Utils.StringExtensions.FromSecureString(s);
        }

        /// <summary>
        /// True when the SecureString is null or holds no character.
        /// </summary>
        public static bool IsNullOrEmpty(SecureString s)
        {
            return s == null || s.Length == 0;
        }
        /// <summary>
        /// Whether the text is a Guid, with or without braces.
        /// </summary>
        public static bool IsGuid(string s)
        {
            return Guid.TryParse(s, out _);
        }
    }
}
