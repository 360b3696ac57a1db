using System.Security.Cryptography;
using System.Text;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Reversible encryption of a value with a key string (AES, the key hashed with SHA-256, a
    /// random IV before the data, all in base 64).
    /// </summary>
    public static class UnsafeEncryptionManager
    {
        /// <summary>
        /// Encrypts the value with the key; null or empty stays as it is.
        /// </summary>
        public static string Obfuscate(string value, string key)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            using var aes = Aes.Create();
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key ?? string.Empty));
            var data = aes.EncryptCbc(Encoding.UTF8.GetBytes(value), aes.IV);
            return Convert.ToBase64String(aes.IV.Concat(data).ToArray());
        }

        /// <summary>
        /// Decrypts a value encrypted with the same key; null for a value that another key
        /// encrypted or that is not encrypted.
        /// </summary>
        public static string Deobfuscate(string value, string key)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            try
            {
                var bytes = Convert.FromBase64String(value);
                using var aes = Aes.Create();
                aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key ?? string.Empty));
                return Encoding.UTF8.GetString(aes.DecryptCbc(bytes.AsSpan(16), bytes.AsSpan(0, 16)));
            }
            catch (Exception ex) when (ex is FormatException || ex is CryptographicException || ex is ArgumentException)
            {
                return null;
            }
        }
    }
}
