/*
 * Start-up tests of the desktop manager: the data file shown in the main window's tree, options
 * and layout read back, the missing-library warning held until services are ready, library lookup,
 * and bitmaps made through the service container. Work on GTK objects runs on the GTK thread
 * through OnGtk, which returns its function's value to the test thread.
 */
using Daldevel.Graphics;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Client;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services.Managers;
using Services.Managers;
using Xunit;

namespace Daldevel.Tests
{
    public class StartTests
    {
        private static T OnGtk<T>(Func<T> func) => ThreadManager.InvokeAndReturn(func, false, false);

        /// <summary>
        /// A node whose Tag is a Connection gives its Name, any other Tag its string; a null node
        /// gives null.
        /// </summary>
        private static string Describe(ITreeListNode node)
        {
            var tag = ((ITagNode)node)?.Tag;
            return (tag as Connection)?.Name ?? tag?.ToString();
        }

        [Fact]
        public void DataFileShowsInTheMainWindowTree()
        {
            GtkFixture.Start();
            var web = new Connection { Name = "web", ConnectionType = ConnectionType.Web, Group = "A\\B" };
            var ssh = new Connection { Name = "ssh", ConnectionType = ConnectionType.SSHShell, Group = "A\\B", ParentID = web.IDString };
            var folder = new Connection { Name = "C", ConnectionType = ConnectionType.Group, Group = "A\\C" };
            // The trailing ";" in Group places this entry twice: under A\C and, as the expected
            // rows show, under the root node "0".
            var both = new Connection { Name = "both", ConnectionType = ConnectionType.VNC, Group = "A\\C;" };
            // Entries are saved out of order; the tree order comes from groups and ParentID, which
            // puts ssh under web.
            SerializationManager.SaveObjectToFile(FileManager.DataSourceFileName, new RDMExport { Version = 2, Connections = new[] { ssh, folder, web, both } });
            // The data file is opened as the start opens it.
            ConnectionManager.DataSource = new BaseConnectionDataSource(FileManager.DataSourceFileName);

            var (rows, refreshed, current) = OnGtk(() =>
            {
                var frm = new FrmMain();
                var tree = frm.CurrentAllConnectionTree;
                tree.Selection.SelectAll();
                // Each row reads "node<parent"; the root node has no parent and shows as "0<".
                var shown = tree.CurrentSelectedNodes.Select(n => Describe(n) + "<" + Describe(n.ParentNode)).ToList();

                // Saves one more entry in group A; after RefreshView the tree has exactly one more
                // node.
                ConnectionManager.SaveConnection(ConnectionManager.DataSource, new Connection { Name = "new", Group = "A" }, null, false, false);
                frm.RefreshView(true);
                tree.Selection.SelectAll();
                var count = tree.CurrentSelectedNodes.Count();

                var notebook = (Gtk.Notebook)frm.Child;
                var engines = new List<ConnectionEngine>();
                // Each page switch changes CurrentUIEngine: page 1 to the private engine, page 2
                // to the global one, page 0 to the data source's.
                foreach (var page in new[] { 1, 2, 0 })
                {
                    notebook.CurrentPage = page;
                    engines.Add(EngineCurrencyManager.CurrentUIEngine);
                }
                frm.Dispose();
                return (shown, count, engines);
            });

            Assert.Equal(new[] { "0<", "A<0", "A\\C<A", "both<A\\C", "A\\B<A", "web<A\\B", "ssh<web", "both<0" }, rows);
            Assert.Equal(rows.Count + 1, refreshed);
            Assert.Equal(new[] { PrivateConnectionManager.Engine, EngineCurrencyManager.GlobalEngine, ConnectionManager.DataSource.Engine }, current);
        }

        [Fact]
        public void OptionsAndLayoutAreReadBack()
        {
            GtkFixture.Start();
            OptionManager.Options.QuickConnect.Add("host");
            OptionManager.SaveOptions(false);
            // The quick-connect host added and saved comes back from a fresh load.
            Assert.Equal("host", OptionManager.LoadOptions().QuickConnect.Last());

            LayoutManager.SaveLayout(new FrmMainLayout { Width = 500, Height = 300 });
            // The saved layout's size becomes FrmMain's default size.
            Assert.Equal((500, 300), OnGtk(() => { var frm = new FrmMain(); var size = (frm.DefaultWidth, frm.DefaultHeight); frm.Dispose(); return size; }));
            File.Copy(FileManager.CurrentOptionFileName, FileManager.CurrentOptionLayoutFileName, true);
            // A layout file holding the options file's content loads as null, as does a missing
            // layout file.
            Assert.Null(LayoutManager.LoadLayout<FrmMainLayout>());
            File.Delete(FileManager.CurrentOptionLayoutFileName);
            Assert.Null(LayoutManager.LoadLayout<FrmMainLayout>());
        }

        [Fact]
        public void MissingLibraryWarnsWhenServicesAreReady()
        {
            GtkFixture.Start();
            // While ServicesReady is false, the warning from Load is held back and no dialog is
            // visible.
            LibraryManager.ServicesReady = false;
            LibraryManager.Load("libMissing.so");
            Gtk.MessageDialog Dialog() => OnGtk(() => Gtk.Window.ListToplevels().OfType<Gtk.MessageDialog>().FirstOrDefault(d => d.Visible));
            Assert.Null(Dialog());

            // The setter runs on another task; the test answers the dialog before waiting for that
            // task to finish.
            var ready = Task.Run(() => LibraryManager.ServicesReady = true);
            var dialog = Dialog();
            // Polls up to 100 times, 100 ms apart, for the dialog to appear.
            for (var i = 0; i < 100 && dialog == null; i++, Thread.Sleep(100))
            {
                dialog = Dialog();
            }
            Assert.Equal("File not found: libMissing.so", OnGtk(() => dialog.Text));
            OnGtk(() => { dialog.Respond(Gtk.ResponseType.Ok); return 0; });
            Assert.True(ready.Wait(10000));
        }

        [Fact]
        public void LibrariesAreFound()
        {
            Assert.Equal(Path.Combine(FileManager.ApplicationDirectory, "RemoteDesktopManager.dll"), LibraryManager.GetLibPath("RemoteDesktopManager.dll"));
            // A library that cannot be found gives an empty path.
            Assert.Equal(string.Empty, LibraryManager.GetLibPath("libMissing.so"));
            Assert.True(LibraryManager.CheckInstalled("libc.so.6"));
            // A name with an option-like prefix is not reported as installed.
            Assert.False(LibraryManager.CheckInstalled("-e libc.so.6"));
        }

        [Fact]
        public void BitmapsAreMade()
        {
            GtkFixture.Start();
            // A 20x10 transparent RGBA image saved as PNG bytes.
            var bytes = new Gdk.Pixbuf(Gdk.Colorspace.Rgb, true, 8, 20, 10).SaveToBuffer("png");
            var path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "picture.png");
            File.WriteAllBytes(path, bytes);
            var factory = ServiceContainer.Resolve<BitmapWrapperFactory>();

            var fromFile = (BitmapWrapper)factory.Create(path);
            Assert.Equal((20, 10, "picture"), (fromFile.Width, fromFile.Height, fromFile.ImageName));
            var fromStream = (BitmapWrapper)factory.Create(new MemoryStream(bytes));
            Assert.Equal((20, 10), (fromStream.Width, fromStream.Height));
            // Made from bytes with 16, the bitmap is 16x16 whatever the source size.
            var fromBytes = (BitmapWrapper)factory.Create(bytes, 16);
            Assert.Equal((16, 16), (fromBytes.Width, fromBytes.Height));
            var part = (BitmapWrapper)factory.Create(fromFile, 5, 4);
            Assert.Equal((5, 4), (part.Width, part.Height));
            // A missing file gives a wrapper whose NativeImage is null, with no exception.
            Assert.Null(((BitmapWrapper)factory.Create(path + ".missing")).NativeImage);

            // The 10x20 SVG rendered at 24 comes out 24x24.
            var svg = ImageHelper.CreateImageFromSVGContent("<svg xmlns='http://www.w3.org/2000/svg' width='10' height='20'><rect width='10' height='20'/></svg>", 24);
            Assert.Equal((24, 24), (svg.Width, svg.Height));
        }
    }
}
