using System.Security.Cryptography.X509Certificates;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using System.Windows.Forms;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    public static class UIService
    {
        public static bool ShowErrorMessage(string message, bool x = false)
        {
            throw new NotImplementedException();
        }
        public static bool ShowRetryMessage(string message)
        {
            throw new NotImplementedException();
        }
        public static void ShowMessage(string message)
        {
            throw new NotImplementedException();
        }
        public static IFrmMain FrmMain { get; set; }
        public static void ShowBatchActionResults(BatchActionResults results)
        {
            throw new NotImplementedException();
        }
        public static void ShowValidationMessage(string message)
        {
            throw new NotImplementedException();
        }
        public static DialogResult ShowCertificatePrompt(X509Certificate2 certificate, X509Chain chain)
        {
            throw new NotImplementedException();
        }
        public static DialogResult ShowYesNoWarningMessage(string message)
        {
            throw new NotImplementedException();
        }
    }
}
