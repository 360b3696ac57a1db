using Daldevel.RemoteDesktopManager.Forms;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public interface IFrmMain
    {
        ITreeConnectionSource PersonalConnectionSource { get; }
        ITreeConnectionSource GlobalConnectionSource { get; }
        ITreeConnectionSource CurrentAllConnectionTree { get; }
        void RefreshView(bool x);
    }
}
