/*
 * Wraps X509 certificate stores and chains: looking up, installing and deleting certificates by
 * thumbprint, checking a certificate's chain, and RSA decryption and PFX export with a given
 * certificate. FindCertificate keeps found certificates in a shared cache guarded by a lock on
 * that cache, which DeleteCertificate also takes so it can drop the entry it removes from the
 * store. ValidateCertificate accepts a certificate whose chain builds or which is already in the
 * current user's personal store; otherwise the authentication level decides, and under WarnMe the
 * user is prompted on the UI thread and a "Yes" installs the certificate into that store, so later
 * checks find it there.
 */
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class CertificateManager
    {
        /// <summary>
        /// Keys are the thumbprint with its store name and location. Only hits are stored, so a miss
        /// reopens the store on the next call.
        /// </summary>
        private static readonly Hashtable certificateCache = new Hashtable();

        /// <summary>
        /// Copies the certificate's RSA private key, including private parameters, into a new
        /// RSACryptoServiceProvider and decrypts with OAEP padding (the true argument). The
        /// certificate must have an RSA private key that can be exported, otherwise this throws;
        /// nothing here catches it.
        /// </summary>
        public static byte[] DecryptData(byte[] data, X509Certificate2 certificate)
        {
            var rsaProvider = new RSACryptoServiceProvider();
            rsaProvider.ImportParameters(certificate.GetRSAPrivateKey().ExportParameters(true));

            return rsaProvider.Decrypt(data, true);
        }

        /// <summary>
        /// Opens the store read-write and removes only the first certificate with the thumbprint,
        /// then drops the matching cache key. Any failure, including a missing store or denied
        /// access, is swallowed, so the caller cannot tell whether anything was removed.
        /// </summary>
        public static void DeleteCertificate(string thumbprint, StoreName storeName, StoreLocation storeLocation)
        {
            lock (certificateCache)
            {
                using var certificateStore = new X509Store(storeName, storeLocation);
                try
                {
                    certificateStore.Open(OpenFlags.ReadWrite);

                    var certs = certificateStore.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, false);

                    if (!certs.Any())
                        return;

                    certificateStore.Remove(certs[0]);
                    // Without this, FindCertificate would keep returning the deleted certificate
                    // from the cache.
                    certificateCache.Remove((thumbprint, storeName, storeLocation));
                }
                catch
                {
                }
                finally
                {
                    certificateStore.Close();
                }
            }
        }

        /// <summary>
        /// Cached hits return without opening the store. OpenExistingOnly means a store that does
        /// not exist throws and, through the empty catch, yields null instead of being created.
        /// Keys are exact tuples, so the same thumbprint in another case or store is a separate
        /// entry.
        /// </summary>
        public static X509Certificate2 FindCertificate(string thumbprint, StoreName storeName, StoreLocation storeLocation)
        {
            lock (certificateCache)
            {
                var key = (thumbprint, storeName, storeLocation);
                if (certificateCache.ContainsKey(key))
                {
                    return certificateCache[key] as X509Certificate2;
                }

                using var certificateStore = new X509Store(storeName, storeLocation);

                try
                {
                    certificateStore.Open(OpenFlags.OpenExistingOnly);
                    var certs = certificateStore.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, false);

                    if (certs.Count > 0)
                    {
                        certificateCache[key] = certs[0];
                        return certs[0];
                    }
                }
                catch
                {
                }
                finally
                {
                    certificateStore.Close();
                }

                return null;
            }
        }

        /// <summary>
        /// Opens the store read-write and adds a certificate rebuilt from a PEM encoding of
        /// RawData. RawData holds only the certificate, so the added and returned object carries no
        /// private key even if the argument had one. Store errors propagate to the caller, and the
        /// cache is not updated, so the next FindCertificate for it opens the store.
        /// </summary>
        public static X509Certificate2 InstallCertificate(X509Certificate2 certificate, StoreName storeName, StoreLocation storeLocation)
        {
            using var certificateStore = new X509Store(storeName, storeLocation);
            try
            {
                certificateStore.Open(OpenFlags.ReadWrite);

                var nativeCert = PemEncoding.Write("CERTIFICATE", certificate.RawData);
                certificate = new X509Certificate2(System.Text.Encoding.ASCII.GetBytes(nativeCert), (string)null, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet);
                certificateStore.Add(certificate);
            }
            finally
            {
                certificateStore.Close();
            }

            return certificate;
        }

        /// <summary>
        /// Looks only in the current user's personal store.
        /// </summary>
        public static bool IsCertificateHasPrivateKey(string thumbprint)
        {
            if (string.IsNullOrEmpty(thumbprint))
            {
                return false;
            }

            var certificate = FindCertificate(thumbprint, StoreName.My, StoreLocation.CurrentUser);

            return certificate != null && certificate.HasPrivateKey;
        }

        public static bool IsValidateCertificate(string thumbprint, StoreName storeName, StoreLocation storeLocation)
        {
            if (string.IsNullOrEmpty(thumbprint))
            {
                return false;
            }

            return FindCertificate(thumbprint, storeName, storeLocation) != null;
        }


        /// <summary>
        /// Any value not listed falls through to 4096.
        /// </summary>
        public static int KeySizeToInt(CertificateKeySize value)
        {
            switch (value)
            {
                case CertificateKeySize.Ks384:
                    return 384;
                case CertificateKeySize.Ks512:
                    return 512;
                case CertificateKeySize.Ks1024:
                    return 1024;
                case CertificateKeySize.Ks2048:
                    return 2048;
                case CertificateKeySize.Ks8192:
                    return 8192;
                case CertificateKeySize.Ks16384:
                    return 16384;
            }

            return 4096;
        }

        /// <summary>
        /// A null certificate or empty file name does nothing; an empty password is replaced by
        /// null so the PFX is exported without one. File.Create overwrites an existing file.
        /// </summary>
        public static void SaveToPfx(X509Certificate2 certificate, string fileName, string password)
        {
            if (string.IsNullOrEmpty(fileName) || certificate == null)
                return;

            if (string.IsNullOrEmpty(password))
                password = null;

            using (Stream writer = File.Create(fileName))
            {
                byte[] rawData = certificate.Export(X509ContentType.Pfx, password);
                writer.Write(rawData, 0, rawData.Length);
                writer.Close();
            }
        }

        /// <summary>
        /// Uses the machine context (the true argument) and online revocation checks over the whole
        /// chain, so the result can depend on network access. On an exception chainStatus stays
        /// empty and false is returned; otherwise it holds the chain's status even when Build
        /// fails.
        /// </summary>
        public static bool TryValidateCertificateChain(X509Certificate2 certificate, out X509ChainStatus[] chainStatus)
        {
            chainStatus = Array.Empty<X509ChainStatus>();

            using (var chain = new X509Chain(true))
            {
                chain.ChainPolicy = new X509ChainPolicy()
                {
                    RevocationFlag = X509RevocationFlag.EntireChain,
                    RevocationMode = X509RevocationMode.Online,
                    VerificationFlags = X509VerificationFlags.NoFlag,
                    VerificationTime = DateTime.Now
                };

                try
                {
                    var res = chain.Build(certificate);
                    chainStatus = chain.ChainStatus;
                    return res;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// The chain is always checked first and the store lookup second; either one passing
        /// returns true before the authentication level is read. A lookup failure only counts as
        /// not stored.
        /// </summary>
        public static bool ValidateCertificate(X509Certificate2 certificate, AuthentificationLevel authentication)
        {
            var isValid = TryValidateCertificateChain(certificate, out var chainStatus);
            
            var isInCache = false;

            try
            {
                isInCache = FindCertificate(certificate.Thumbprint, StoreName.My, StoreLocation.CurrentUser) != null;
            }
            catch
            {
            }

            if (isInCache || isValid)
            {
                return true;
            }

            switch (authentication)
            {
                case AuthentificationLevel.DontConnect:
                    return false;

                // The prompt runs through ThreadManager.InvokeAndReturn so the dialog is shown
                // from the UI thread. "Yes" installs into the current user's personal store and
                // accepts; "OK" accepts for this call only; any other answer rejects.
                case AuthentificationLevel.WarnMe:

                    using (var chain = new X509Chain(true)
                                       {
                                           ChainPolicy = new X509ChainPolicy()
                                                         {
                                                             RevocationFlag = X509RevocationFlag.EntireChain,
                                                             RevocationMode = X509RevocationMode.Online,
                                                             VerificationFlags = X509VerificationFlags.NoFlag,
                                                             VerificationTime = DateTime.Now
                                                         }
                                       })
                    {
                        var res = ThreadManager.InvokeAndReturn(() => 
                        {
                            var result = UIService.ShowCertificatePrompt(certificate, chain);

                            if (result == DialogResult.Yes)
                            {
                                InstallCertificate(certificate, StoreName.My, StoreLocation.CurrentUser);
                            }

                            return result;
                        }, false, false);

                        return res == DialogResult.OK || res == DialogResult.Yes;
                    }

                // Levels other than DontConnect and WarnMe reject the certificate.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Parses the string as a distinguished name; a parse failure shows its message to the user
        /// and returns false. Other exceptions, such as ArgumentNullException for null, are not
        /// caught here.
        /// </summary>
        public static bool ValidateDN(string distinguishedName)
        {
            try
            {
                new X500DistinguishedName(distinguishedName);
                return true;
            }
            catch (CryptographicException ex)
            {
                UIService.ShowValidationMessage(ex.Message);
            }

            return false;
        }
    }
}
