using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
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
        private readonly WebBrowserService service = new WebBrowserService();

        // The product-info list comes from the vendor's site: a handler answers it here, so no
        // request leaves the machine; every other request goes on to loopback.
        private class ProductInfo : DelegatingHandler
        {
            public ProductInfo() : base(new HttpClientHandler()) { }

            protected override HttpResponseMessage Send(HttpRequestMessage request, CancellationToken token) =>
                request.RequestUri.IsLoopback ? base.Send(request, token) : new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent("WebLoginChrome.Version=1.2.4\r\nWebLoginChrome.Url=http://x/Chrome\r\nWebLoginFirefox.Version=2.0.0") };

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken token) => Task.FromResult(Send(request, token));
        }

        static WebBrowserServiceTests()
        {
            WebBrowserManager.HttpClient = new HttpClient(new ProductInfo());
        }

        // Runs OpenBrowser with recording stand-ins of the browsers first on PATH and returns
        // the command line that the browser got, one argument a line.
        private static string[] Run(Func<object> open, out object result)
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            foreach (var name in new[] { "google-chrome", "firefox", "xdg-open" })
            {
                File.WriteAllText(Path.Combine(dir, name), $"#!/bin/sh\nprintf '%s\\n' \"$0\" \"$@\" > {dir}/tmp; mv {dir}/tmp {dir}/log\n");
                File.SetUnixFileMode(Path.Combine(dir, name), (UnixFileMode)0x1ED);
            }
            var path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
            try
            {
                result = open();
                for (var i = 0; i < 100 && !File.Exists(dir + "/log"); i++)
                {
                    Thread.Sleep(50);
                }
                return File.Exists(dir + "/log") ? File.ReadAllLines(dir + "/log") : null;
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void OpenBrowserStartsTheBrowserWithItsSwitches()
        {
            OptionManager.Options ??= new Options();
            var web = new WebConnection { UseUserDataPath = true, UserDataPath = "/tmp/a b", UseProfileFolderName = true, ProfileFolderName = "P1", PrivateSessionMode = true, ProxyUrl = "127.0.0.1", ProxyPort = 1080 };
            var entry = new Connection { ConnectionType = ConnectionType.Web, Web = web, Jetsocat = new object(), WebBrowserUrl = "http://site.test/x" };
            var chrome = Run(() => service.OpenBrowser(entry, web, "site.test/x", WebBrowserApplication.GoogleChrome, OpenConnectionMode.Normal), out var result);
            Assert.Equal(new[] { "--user-data-dir=/tmp/a b", "--profile-directory=P1", "--incognito" }, chrome[1..4]);
            var pac = Encoding.UTF8.GetString(Convert.FromBase64String(chrome[4].Split("base64,")[1]));
            Assert.Contains("dnsDomainIs(host, 'site.test')) { return 'SOCKS5 127.0.0.1:1080'", pac);
            Assert.Equal("http://site.test/x", chrome[5]);
            Assert.Same(entry, ((ConnectionResult)result).Connection);

            Assert.Equal(new[] { "--private-window", "http://site.test/x" }, Run(() => service.OpenBrowser(null, web, "http://site.test/x", WebBrowserApplication.Firefox, OpenConnectionMode.Normal), out result)[1..]);
            Assert.Null(result);
            Assert.Equal(new[] { "http://h/" }, Run(() => service.OpenBrowserDefault("http://h/"), out result)[1..]);
        }

        [Fact]
        public void InsertBasicAuthenticationKeepsTheUrl()
        {
            Assert.Equal("http://u:p@h:8080/a?b=1", service.InsertBasicAuthentication("http://h:8080/a?b=1", "u", null, "p", false));
            Assert.Equal("http://h/", service.InsertBasicAuthentication("http://h/", "", null, "p", false));
            Assert.Equal("no url", service.InsertBasicAuthentication("no url", "u", null, "p", false));
        }

        [Fact]
        public void DownloadsIfModifiedAndUploads()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            using var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            string posted = null;
            var server = Task.Run(() =>
            {
                for (var i = 0; i < 3; i++)
                {
                    var context = listener.GetContext();
                    var since = context.Request.Headers["If-Modified-Since"];
                    posted ??= context.Request.HttpMethod == "POST" ? new StreamReader(context.Request.InputStream).ReadToEnd() : null;
                    context.Response.StatusCode = since != null && DateTime.Parse(since).Year >= 2020 ? 304 : 200;
                    context.Response.Close(Encoding.UTF8.GetBytes("data"), false);
                }
            });
            var url = $"http://127.0.0.1:{port}/f";
            Assert.Equal("data", Encoding.UTF8.GetString(service.ReadBytesFromWebIfModifiedSince(url, new DateTime(2010, 1, 1)).Data));
            Assert.False(service.ReadBytesFromWebIfModifiedSince(url, new DateTime(2021, 1, 1)).IsModified);
            using (var response = service.SaveFileStreamToWeb(url, "content"))
            {
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            }
            server.Wait(5000);
            Assert.Equal("content", posted);
        }

        [Fact]
        public void ExtensionStatesFromTheFolders()
        {
            var root = Path.GetFullPath("~");
            try
            {
                Assert.Equal(ExtensionStatus.NotInstall, BrowserExtensionManager.ChromePluginState());
                Directory.CreateDirectory(Path.Combine(BrowserExtensionManager.ChromeExtensionFullPath, "1.2.3_0"));
                Assert.Equal(ExtensionStatus.NotUpdated, BrowserExtensionManager.ChromePluginState());
                Assert.Equal("http://x/Chrome", BrowserExtensionManager.GetExternalAddOnUrl("webloginchrome"));

                var folder = Directory.CreateDirectory(Path.Combine(BrowserExtensionManager.FirefoxExtensionDefaultPath, "p.default", "extensions")).FullName;
                using (var zip = ZipFile.Open(Path.Combine(folder, "DWLFirefox@daldevel.net.xpi"), ZipArchiveMode.Create))
                using (var writer = new StreamWriter(zip.CreateEntry("manifest.json").Open()))
                {
                    writer.Write("{\"version\": \"2.0.0\"}");
                }
                Assert.Equal(ExtensionStatus.Installed, BrowserExtensionManager.FirefoxPluginState());
                Assert.Equal(ExtensionStatus.NotInstall, BrowserExtensionManager.OperaPluginState());
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void VaultOpensOnlyWithItsLogin()
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "{\"Username\":\"u\",\"Password\":\"p\",\"Passphrase\":\"s\",\"Accounts\":[{\"Id\":\"1\",\"Name\":\"Mail\"},{\"Id\":\"2\",\"Name\":\"Bank\"}]}");
            Environment.SetEnvironmentVariable(Vault.FileSetting, file);
            var vault = new ZohoVaultService();
            Assert.True(vault.InitializeVault("u", "p", "s"));
            Assert.Equal(2, vault.GetAccounts().Length);
            Assert.Equal("Bank", vault.GetAccount("2").Name);
            Assert.False(vault.InitializeVault("u", "p", "wrong"));
            Assert.Empty(vault.GetAccounts());
            File.Delete(file);
        }
    }
}
