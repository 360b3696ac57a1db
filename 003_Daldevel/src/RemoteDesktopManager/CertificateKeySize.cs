namespace Daldevel.RemoteDesktopManager
{
    public enum CertificateKeySize
    {
        Ks384,
        Ks512,
        Ks1024,
        Ks2048,
        Ks8192,
        Ks16384,
    }
}
