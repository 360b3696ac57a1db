/*
 * Exercises the web browser service and its related managers against real processes, files and
 * sockets instead of mocks. Browser launches are caught by shell scripts placed first on PATH that
 * record their arguments, HTTP calls go to a loopback listener, and extension detection reads
 * folders built under a temporary HOME. Several tests change process-wide state such as PATH,
 * HOME, the shared data source and Options, so they restore it or only fill it when empty. Dialog
 * checks need the Gtk loop started through GtkFixture and touch widgets only through
 * ThreadManager.
 */
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using PasswordManagerAccess.ZohoVault;
using Xunit;

namespace Daldevel.Tests
{
    public class WebBrowserServiceTests
    {
        private readonly WebBrowserService service = new();

        /// <summary>
        /// Runs func on the UI thread and returns its value, because Gtk widgets are read there and
        /// not from the test thread.
        /// </summary>
        private static T OnGtk<T>(Func<T> func) => ThreadManager.InvokeAndReturn(func, false, false);

        /// <summary>
        /// Runs once before any test in the class; the listed versions make an installed 1.2.3
        /// count as outdated against 1.2.4, and an installed 2.0.0 count as current against 2.0.0.
        /// </summary>
        static WebBrowserServiceTests()
        {
            // The product-info lines, which otherwise come from the vendor's site.
            typeof(BrowserExtensionManager).GetField("externalAddOnInfos", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, new[] { "WebLoginChrome.Version=1.2.4", "WebLoginChrome.Url=http://x/c", "WebLoginFirefox.Version=2.0.0" });
        }

        // The command line that a recording browser first on PATH gets from open().
        private static string[] Run(Func<object> open, out object result)
        {
            // Each call gets a fresh folder, so a log left by an earlier call can't end the wait
            // loop early.
            var dir = Directory.CreateTempSubdirectory().FullName;
            foreach (var name in new[] { "google-chrome", "firefox", "xdg-open" })
            {
                // Each script prints every argument on its own line into a temporary file and then
                // renames it, so the log appears whole in one step and the poll never reads
                // half-written output.
                File.WriteAllText($"{dir}/{name}", $"#!/bin/sh\nprintf '%s\\n' \"$@\" > {dir}/t; mv {dir}/t {dir}/log\n");
                // Marks each script as executable so the service can start it like a real browser.
                File.SetUnixFileMode($"{dir}/{name}", (UnixFileMode)0x1ED);
            }
            var path = Environment.GetEnvironmentVariable("PATH");
            // Prepending makes these scripts win over any real browser on the machine; PATH is put
            // back right after open returns.
            Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
            result = open();
            Environment.SetEnvironmentVariable("PATH", path);
            // The script runs as a separate process, so the log is polled up to 100 times at 50
            // ms, about five seconds; ReadAllLines throws if it never appears.
            for (var i = 0; i < 100 && !File.Exists(dir + "/log"); i++, Thread.Sleep(50)) { }
            return File.ReadAllLines(dir + "/log");
        }

        [Fact]
        public void OpenBrowserStartsTheBrowserWithItsSwitches()
        {
            // Options is shared static state and is created here only when nothing earlier has set
            // it.
            OptionManager.Options ??= new Options();
            var web = new WebConnection { UseUserDataPath = true, UserDataPath = "/a b", UseProfileFolderName = true, ProfileFolderName = "P1", PrivateSessionMode = true, ProxyUrl = "127.0.0.1", ProxyPort = 1080 };
            var entry = new Connection { Web = web, Jetsocat = new object(), WebBrowserUrl = "http://site.test/x" };
            var chrome = Run(() => service.OpenBrowser(entry, web, "site.test/x", WebBrowserApplication.GoogleChrome, OpenConnectionMode.Normal), out var result);
            // The GoogleChrome launch gets the user data, profile and private switches first, in
            // that order; the space in "/a b" stays inside a single argument.
            Assert.Equal(new[] { "--user-data-dir=/a b", "--profile-directory=P1", "--incognito" }, chrome[..3]);
            // The fourth argument is a data URL; the text after "base64," decodes to a proxy
            // script that routes site.test through SOCKS5 at the configured host and port.
            Assert.Contains("(host, 'site.test')) { return 'SOCKS5 127.0.0.1:1080'", Encoding.UTF8.GetString(Convert.FromBase64String(chrome[3].Split("base64,")[1])));
            Assert.Equal("http://site.test/x", chrome[4]);
            Assert.Same(entry, ((ConnectionResult)result).Connection);

            // The Firefox launch gets only the private switch before the URL, and with a null
            // entry the result is null.
            Assert.Equal(new[] { "--private-window", "http://h/" }, Run(() => service.OpenBrowser(null, web, "http://h/", WebBrowserApplication.Firefox, OpenConnectionMode.Normal), out result));
            Assert.Null(result);
            Assert.Equal(new[] { "http://h/" }, Run(() => service.OpenBrowserDefault("http://h/"), out result));
        }

        [Fact]
        public void MissingBrowserShowsTheErrorAndGivesNull()
        {
            GtkFixture.Start();
            // Runs on a pool thread so the test can find and answer the error dialog while the
            // call is still pending.
            var open = Task.Run(() => service.OpenBrowser(new Connection(), null, "http://h/", WebBrowserApplication.Opera, OpenConnectionMode.Normal));
            Gtk.MessageDialog dialog = null;
            // Polls for up to about ten seconds for a visible message dialog, listing the windows
            // on the Gtk thread.
            for (var i = 0; i < 100 && dialog == null; i++, Thread.Sleep(100))
            {
                dialog = OnGtk(() => Gtk.Window.ListToplevels().OfType<Gtk.MessageDialog>().FirstOrDefault(d => d.Visible));
            }
            Assert.Equal("Unable to find the Opera application. Make sure it's installed.", OnGtk(() => dialog.Text));
            // Answering OK lets the pending call finish, and its result is then null.
            ThreadManager.Invoke(() => dialog.Respond(Gtk.ResponseType.Ok));
            Assert.Null(open.Result);
        }

        [Fact]
        public void InjectProxyCopiesTheJetsocatTunnelOntoWebEntries()
        {
            GtkFixture.Start();
            var vpn = new Connection { VPN = { Application = VPNApplication.Jetsocat }, ProxyTunnel = { ProxyHost = "127.0.0.1", ProxyPort = 1080, ProxyType = ProxyTunnelType.SOCKS5, Username = "u" } };
            EngineCurrencyManager.DataSourceEngine.AddOrUpdate(vpn);
            var web = new Connection { ConnectionType = ConnectionType.Web };
            var rdp = new Connection { ConnectionType = ConnectionType.RDPConfigured };
            service.InjectProxy(web, vpn.IDString);
            service.InjectProxy(rdp, vpn.IDString);
            // Removed again so the shared data source is left unchanged; the values were already
            // copied onto the entries.
            EngineCurrencyManager.DataSourceEngine.Remove(vpn);
            // Only the Web-type entry receives host, port, user and the matching ChromeProxyType;
            // the RDP entry's web proxy stays null.
            Assert.Equal(("127.0.0.1", 1080, "u", ChromeProxyType.Socks5Proxy), (web.Web.ProxyUrl, web.Web.ProxyPort, web.Web.ProxyUsername, web.Web.ChromeProxyType));
            Assert.Null(rdp.Web.ProxyUrl);
        }

        [Fact]
        public void InsertBasicAuthenticationKeepsTheUrl()
        {
            // The credentials go before the host, while port, path and query are kept.
            Assert.Equal("http://u:p@h:8080/a?b=1", service.InsertBasicAuthentication("http://h:8080/a?b=1", "u", null, "p", false));
            // An empty username leaves the URL unchanged, and text that isn't a URL comes back as
            // it was.
            Assert.Equal("http://h/", service.InsertBasicAuthentication("http://h/", "", null, "p", false));
            Assert.Equal("no url", service.InsertBasicAuthentication("no url", "u", null, "p", false));
            // With the last flag true, domain and user are joined by a backslash, and the
            // backslash, @ and : are percent-encoded so they can't be read as URL delimiters.
            Assert.Equal("http://d%5Cu:p%40%3A@h/a", service.InsertBasicAuthentication("http://h/a", "u", "d", "p@:", true));
        }

        [Fact]
        public void DownloadsIfModifiedAndUploads()
        {
            // Binding to port 0 gets a free port; the socket is stopped so HttpListener can take
            // that port for its prefix.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)free.LocalEndpoint).Port}/";
            free.Stop();
            using var listener = new HttpListener { Prefixes = { url } };
            listener.Start();
            string body = null;
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    var context = listener.GetContext();
                    // Keeps the request body so the upload check can compare what was sent.
                    body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    // Replies 304 when the If-Modified-Since year is after 2020 and 200 otherwise,
                    // treating a missing header as 2000: 2010 gives 200 with "data", 2021 gives
                    // 304.
                    context.Response.StatusCode = DateTime.Parse(context.Request.Headers["If-Modified-Since"] ?? "2000-1-1").Year > 2020 ? 304 : 200;
                    context.Response.Close(Encoding.UTF8.GetBytes("data"), false);
                }
            });
            Assert.Equal("data", Encoding.UTF8.GetString(service.ReadBytesFromWebIfModifiedSince(url, new DateTime(2010, 1, 1)).Data));
            Assert.False(service.ReadBytesFromWebIfModifiedSince(url, new DateTime(2021, 1, 1)).IsModified);
            Assert.Equal(HttpStatusCode.OK, service.SaveFileStreamToWeb(url, "content").StatusCode);
            Assert.Equal("content", body);
        }

        [Fact]
        public void ExtensionStatesFromTheFolders()
        {
            var home = Environment.GetEnvironmentVariable("HOME");
            var support = Path.Combine(Directory.CreateTempSubdirectory().FullName, "Library", "Application Support");
            // HOME is set two levels above "Application Support", so the manager resolves
            // Library/Application Support inside the temporary folder.
            Environment.SetEnvironmentVariable("HOME", Path.GetDirectoryName(Path.GetDirectoryName(support)));
            try
            {
                Assert.Equal(ExtensionStatus.NotInstall, BrowserExtensionManager.ChromePluginState());
                Directory.CreateDirectory(Path.Combine(support, "Google/Chrome/Default/Extensions/neimonjjffhehnojilepgfejkneaidmo/1.2.3_0"));
                // A 1.2.3_0 folder is older than the listed 1.2.4, giving NotUpdated; the URL
                // lookup also matches the lower-case name.
                Assert.Equal(ExtensionStatus.NotUpdated, BrowserExtensionManager.ChromePluginState());
                Assert.Equal("http://x/c", BrowserExtensionManager.GetExternalAddOnUrl("webloginchrome"));

                var folder = Directory.CreateDirectory(Path.Combine(support, "Firefox/Profiles/p.default/extensions")).FullName;
                // The add-on file is a zip whose manifest.json holds version 2.0.0, the same as
                // the listed version.
                using (var zip = ZipFile.Open(Path.Combine(folder, "DWLFirefox@daldevel.net.xpi"), ZipArchiveMode.Create))
                using (var writer = new StreamWriter(zip.CreateEntry("manifest.json").Open()))
                {
                    writer.Write("{\"version\": \"2.0.0\"}");
                }
                Assert.Equal(ExtensionStatus.Installed, BrowserExtensionManager.FirefoxPluginState());
            }
            finally
            {
                // Restored in finally, so a failed assertion doesn't leave later tests under the
                // temporary HOME.
                Environment.SetEnvironmentVariable("HOME", home);
            }
        }

        [Fact]
        public void VaultOpensOnlyWithItsLogin()
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "{\"Username\":\"u\",\"Password\":\"p\",\"Passphrase\":\"s\",\"Accounts\":[{\"Id\":\"1\"},{\"Id\":\"2\",\"Name\":\"Bank\"}]}");
            // The vault service reads its login and accounts from the JSON file named by this
            // environment variable.
            Environment.SetEnvironmentVariable(Vault.FileSetting, file);
            var vault = new ZohoVaultService();
            Assert.True(vault.InitializeVault("u", "p", "s"));
            Assert.Equal(2, vault.GetAccounts().Length);
            Assert.Equal("Bank", vault.GetAccount("2").Name);
            // A wrong passphrase fails and leaves no accounts visible, even right after a
            // successful open.
            Assert.False(vault.InitializeVault("u", "p", "wrong"));
            Assert.Empty(vault.GetAccounts());
        }
    }
}
