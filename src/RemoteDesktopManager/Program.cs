using Daldevel.Graphics;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Services.Managers;

namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The main program's start.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Gtk.Application.Init();
            Initialize();

            UIService.FrmMain = new FrmMain();
            UIService.FrmMain.ShowAll();

            Gtk.Application.Run();
        }

        /// <summary>
        /// Sets the program going on the GTK thread: the descriptor, the options, the data sources,
        /// the services, the add-ons and the tick raised once a second.
        /// </summary>
        public static void Initialize()
        {
            ApplicationManager.Descriptor = new RemoteDesktopManagerDescriptor();
            OptionManager.LoadOptions();

            var dataFile = FileManager.DataSourceFileName;
            ConnectionManager.DataSource = new BaseConnectionDataSource(dataFile);
            PrivateConnectionManager.DataSource = new BaseConnectionDataSource(Path.ChangeExtension(dataFile, ".private.rdm"));
            GlobalConnectionManager.DataSource = new BaseConnectionDataSource(Path.ChangeExtension(dataFile, ".global.rdm"));

            ServiceContainer.Register(new BitmapWrapperFactory());
            ServiceContainer.Register(new WebBrowserService());
            ServiceContainer.Register(new ZohoVaultService());
            ServiceContainer.Register(new X11KeyboardSimulator());

            // The clipboard's owner-change listener and its clear on the tick start here, on the
            // GTK thread.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ClipboardManager).TypeHandle);

            AddOnManager.Load();
            LibraryManager.ServicesReady = true;

            GLib.Timeout.Add(1000, () =>
            {
                Services.Application.RaiseTick();
                return true;
            });
        }
    }
}
