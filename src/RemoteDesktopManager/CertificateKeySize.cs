namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The sizes, in bits, of a certificate's key.
    /// </summary>
    public enum CertificateKeySize
    {
        Ks384,
        Ks512,
        Ks1024,
        Ks2048,
        Ks4096,
        Ks8192,
        Ks16384,
    }
}
