using System.Windows.Forms;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class UIManager
    {
        public static void ShowWarningMessage(string message)
        {
            throw new NotImplementedException();
        }
        public static IFrmMain FrmMain { get; set; }
        public static DialogResult ShowOKCancelWarningMessage(string message)
        {
            throw new NotImplementedException();
        }
        public static DialogResult ShowYesNoWarningMessage(string message)
        {
            throw new NotImplementedException();
        }
        public static void ShowErrorMessage(string message)
        {
            throw new NotImplementedException();
        }
    }
}
