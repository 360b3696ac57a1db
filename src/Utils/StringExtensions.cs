using System.Runtime.InteropServices;
using System.Security;

namespace Daldevel.Utils
{
    /// <summary>
    /// String conversions from secure and native strings.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// The plain text of a SecureString; null gives null.
        /// </summary>
        public static string FromSecureString(this SecureString value)
        {
            if (value == null)
            {
                return null;
            }

            var pointer = Marshal.SecureStringToGlobalAllocUnicode(value);
            try
            {
                return Marshal.PtrToStringUni(pointer);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(pointer);
            }
        }

        /// <summary>
        /// The UTF-8 text of a native zero-terminated string; a null pointer gives null.
        /// </summary>
        public static string FromCString(this nint ptr)
        {
            return ptr == 0 ? null : Marshal.PtrToStringUTF8(ptr);
        }
    }
}
