using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services.Managers;

namespace Daldevel.RemoteDesktopManager.Forms
{
    /// <summary>
    /// The main window: a connection tree for each engine (data source, private vault, global), one
    /// page each. Its size is kept in the layout file; closing it ends the program.
    /// </summary>
    public class FrmMain : Gtk.Window
    {
        /// <summary>
        /// The wrapper GTK makes of a window whose managed object is gone, so that its last
        /// signals still find one.
        /// </summary>
        public FrmMain(IntPtr raw) : base(raw)
        {
        }

        public FrmMain() : base(ApplicationManager.Descriptor.ApplicationName)
        {
            CurrentAllConnectionTree = new ConnectionTree("Data source", () => EngineCurrencyManager.DataSourceEngine);
            PersonalConnectionSource = new ConnectionTree("Private vault", () => PrivateConnectionManager.Engine);
            GlobalConnectionSource = new ConnectionTree("Global", () => EngineCurrencyManager.GlobalEngine);

            var notebook = new Gtk.Notebook();
            foreach (var tree in new[] { CurrentAllConnectionTree, PersonalConnectionSource, GlobalConnectionSource })
            {
                notebook.AppendPage(new Gtk.ScrolledWindow { tree }, new Gtk.Label(tree.Title));
            }

            // The page shown tells which engine is current.
            notebook.SwitchPage += (_, e) =>
            {
                PrivateConnectionManager.IsCurrent = e.PageNum == 1;
                GlobalConnectionManager.IsCurrent = e.PageNum == 2;
            };
            Add(notebook);

            var layout = LayoutManager.LoadLayout<FrmMainLayout>();
            SetDefaultSize(layout?.Width ?? 800, layout?.Height ?? 600);

            DeleteEvent += (_, _) =>
            {
                GetSize(out var width, out var height);
                LayoutManager.SaveLayout(new FrmMainLayout { Width = width, Height = height });
                Gtk.Application.Quit();
            };
        }

        /// <summary>
        /// The private vault's tree.
        /// </summary>
        public ConnectionTree PersonalConnectionSource { get; }

        /// <summary>
        /// The global entries' tree.
        /// </summary>
        public ConnectionTree GlobalConnectionSource { get; }

        /// <summary>
        /// The data source's tree.
        /// </summary>
        public ConnectionTree CurrentAllConnectionTree { get; }

        /// <summary>
        /// Reloads the three trees from their engines.
        /// </summary>
        public void RefreshView(bool x)
        {
            ThreadManager.Invoke(() =>
            {
                CurrentAllConnectionTree.Reload();
                PersonalConnectionSource.Reload();
                GlobalConnectionSource.Reload();
            });
        }
    }
}
