namespace Daldevel.RemoteDesktopManager.Forms
{
    /// <summary>
    /// The main window: a connection tree for each engine.
    /// </summary>
    public class FrmMain : Gtk.Window
    {
        public FrmMain() : base("Remote Desktop Manager")
        {
            DeleteEvent += (_, _) => Gtk.Application.Quit();
        }

        public ITreeConnectionSource PersonalConnectionSource { get; }

        public ITreeConnectionSource GlobalConnectionSource { get; }

        public ITreeConnectionSource CurrentAllConnectionTree { get; }

        public void RefreshView(bool x)
        {
            throw new NotImplementedException();
        }
    }
}
