/*
 * Tests of CertificateManager against the current user's certificate stores, each using a fresh
 * self-signed RSA certificate. GtkFixture.Start runs before every test, because
 * ValidateCertificate and ValidateDN open GTK dialogs. Those dialogs are answered from outside
 * with xdotool through ClipboardManagerTests.Run, while the call under test waits on a pool task.
 * Certificates put in the My store are deleted in finally blocks, so a failed assertion leaves
 * none behind.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace Daldevel.Tests
{
    public class CertificateManagerTests
    {
        public CertificateManagerTests()
        {
            GtkFixture.Start();
        }

        // Focuses the window of that title and types the keys, as a person would.
        internal static void AnswerDialog(string title, string keys)
        {
            // The title is a regular expression anchored at both ends, so "Certificate" does not
            // match "Certificate details". Each --sync waits for the window, then for its focus;
            // the keys go 100 ms apart, followed by a 0.3 s pause.
            ClipboardManagerTests.Run("xdotool", $"search --sync --onlyvisible --name ^{title}$ windowfocus --sync key --delay 100 {keys} sleep 0.3");
        }

        private static X509Certificate2 MakeCertificate()
        {
            // Each call makes a new key and name, so thumbprints never clash with earlier runs.
            // The validity runs from a day before to a day after, so clock or time-zone skew
            // cannot make it not yet valid.
            using var rsa = RSA.Create(2048);
            var request = new CertificateRequest("CN=Test " + Guid.NewGuid(), rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            return request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
        }

        private static X509Certificate2 Find(X509Certificate2 certificate) => CertificateManager.FindCertificate(certificate.Thumbprint, StoreName.My, StoreLocation.CurrentUser);

        private static void Delete(X509Certificate2 certificate) => CertificateManager.DeleteCertificate(certificate.Thumbprint, StoreName.My, StoreLocation.CurrentUser);

        [Fact]
        public void InstalledCertificateIsFoundWithoutItsKeyUntilDeleted()
        {
            var certificate = MakeCertificate();
            CertificateManager.InstallCertificate(certificate, StoreName.TrustedPeople, StoreLocation.CurrentUser);
            Assert.NotNull(CertificateManager.FindCertificate(certificate.Thumbprint, StoreName.TrustedPeople, StoreLocation.CurrentUser));
            // A certificate installed in TrustedPeople is not seen in My.
            Assert.Null(Find(certificate));
            CertificateManager.DeleteCertificate(certificate.Thumbprint, StoreName.TrustedPeople, StoreLocation.CurrentUser);
            var installed = CertificateManager.InstallCertificate(certificate, StoreName.My, StoreLocation.CurrentUser);
            try
            {
                // InstallCertificate returns a new object, not its argument.
                Assert.NotSame(certificate, installed);
                Assert.True(CertificateManager.IsValidateCertificate(certificate.Thumbprint, StoreName.My, StoreLocation.CurrentUser));
                // The copy in My has no private key, although the source certificate has one.
                Assert.False(CertificateManager.IsCertificateHasPrivateKey(certificate.Thumbprint));
            }
            finally
            {
                Delete(certificate);
            }
            Assert.Null(Find(certificate));
        }

        [Fact]
        public void PfxKeepsTheKeyThatDecrypts()
        {
            var certificate = MakeCertificate();
            var file = Path.GetTempFileName();
            CertificateManager.SaveToPfx(certificate, file, "pw");
            var withPassword = X509CertificateLoader.LoadPkcs12FromFile(file, "pw");
            // The same file is overwritten without a password and loads with a null password; both
            // loads keep the private key.
            CertificateManager.SaveToPfx(certificate, file, "");
            var withoutPassword = X509CertificateLoader.LoadPkcs12FromFile(file, null);
            File.Delete(file);

            Assert.True(withPassword.HasPrivateKey && withoutPassword.HasPrivateKey);
            var data = certificate.GetRSAPublicKey().Encrypt(new byte[] { 1, 2, 3 }, RSAEncryptionPadding.OaepSHA1);
            // Data encrypted with the public key using OAEP-SHA1 comes back as the same three
            // bytes through the key loaded from the PFX.
            Assert.Equal(new byte[] { 1, 2, 3 }, CertificateManager.DecryptData(data, withPassword));
        }

        [Fact]
        public void UntrustedCertificateFollowsTheLevelAndTheAnswer()
        {
            var certificate = MakeCertificate();
            bool Answer(string keys)
            {
                // Validation runs on a pool task because it blocks until the dialog is answered.
                var validation = Task.Run(() => CertificateManager.ValidateCertificate(certificate, AuthentificationLevel.WarnMe));
                AnswerDialog("Certificate", keys);
                return validation.Result;
            }

            // Accept once is clicked: a key answer (its mnemonic is Alt+A) loses the next A that
            // GTK reads, which the macro tests type.
            bool Click()
            {
                var validation = Task.Run(() => CertificateManager.ValidateCertificate(certificate, AuthentificationLevel.WarnMe));
                ClipboardManagerTests.Run("xdotool", "search --sync --onlyvisible --name ^Certificate$ windowfocus --sync");
                var button = ThreadManager.InvokeAndReturn(() =>
                {
                    var dialog = Gtk.Window.ListToplevels().OfType<Gtk.Dialog>().First(d => d.Title == "Certificate" && d.Visible);
                    var b = dialog.GetWidgetForResponse((int)Gtk.ResponseType.Ok);
                    // The centre of the Ok button is taken in dialog coordinates on the UI thread.
                    b.TranslateCoordinates(dialog, b.Allocation.Width / 2, b.Allocation.Height / 2, out var x, out var y);
                    return $"{x} {y}";
                }, false, false);
                // --window %1 moves relative to the first window found, and click 1 presses the
                // left button.
                ClipboardManagerTests.Run("xdotool", $"search --onlyvisible --name ^Certificate$ mousemove --window %1 {button} click 1");
                return validation.Result;
            }

            // DontConnect refuses an untrusted certificate without asking.
            Assert.False(CertificateManager.ValidateCertificate(certificate, AuthentificationLevel.DontConnect));
            Assert.False(Answer("alt+r"));
            Assert.True(Click());
            Assert.Null(Find(certificate));
            Assert.True(Answer("alt+i"));
            try
            {
                Assert.NotNull(Find(certificate));
                Assert.True(CertificateManager.ValidateCertificate(certificate, AuthentificationLevel.DontConnect));
            }
            finally
            {
                Delete(certificate);
            }
        }

        [Fact]
        public void DistinguishedNamesAndKeySizes()
        {
            Assert.True(CertificateManager.ValidateDN("CN=host, O=Org"));
            // A malformed name opens a Warning dialog, answered with Return, and ValidateDN
            // returns false.
            var validation = Task.Run(() => CertificateManager.ValidateDN("CN=host,,=x"));
            AnswerDialog("Warning", "Return");
            Assert.False(validation.Result);
            Assert.Equal(4096, CertificateManager.KeySizeToInt(CertificateKeySize.Ks4096));
        }
    }
}
