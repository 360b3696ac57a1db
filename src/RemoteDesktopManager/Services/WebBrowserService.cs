/*
 * Implements the web browser service for Linux. Most members delegate directly to
 * WebBrowserManager or read the options. The main OpenBrowser overload chooses a browser
 * executable, builds its command-line switches from the web connection settings, and starts it as
 * a process, falling back to xdg-open for the system default browser. InjectProxy copies proxy
 * settings from a Jetsocat VPN session onto a web connection; the Chrome branch of OpenBrowser
 * then turns those settings into a proxy PAC script. Internet Explorer and Safari are rejected
 * with an error message.
 */
using Daldevel.Net;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Services.Helpers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class WebBrowserService : IWebBrowserService, IService
    {
        /// <summary>
        /// Firefox and Opera names are lower-cased to form the command looked up on the path.
        /// Safari's name appears only in the unsupported message.
        /// </summary>
        private const string FIREFOX_APP_NAME = "Firefox";
        private const string GOOGLE_CHROME_APP_NAME = "Google Chrome";
        private const string OPERA_APP_NAME = "Opera";
        private const string SAFARI_APP_NAME = "Safari";

        public string ServiceName => "WebBrowserService";

        /// <summary>
        /// Exposes the manager's client instead of creating one per service instance.
        /// </summary>
        public HttpClient HttpClient => WebBrowserManager.HttpClient;

        public string ExtractUrl(string url)
        {
            return WebBrowserManager.ExtractUrl(url);
        }

        public Connection FindOTPPrivateVaultSearch(IWebConnection webConnection)
        {
            return WebBrowserManager.FindOTPPrivateVaultSearch(webConnection);
        }

        public WebBrowserApplication GetDefaultWebBrowserApplication()
        {
            return OptionManager.Options.DefaultWebBrowserApplication;
        }

        /// <summary>
        /// Returns the URL unchanged when the user name or password is empty, or when the URL
        /// cannot be parsed. A parse failure is logged.
        /// </summary>
        public string InsertBasicAuthentication(string url, string userName, string domain, string password, bool urlEncode)
        {
            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
            {
                return url;
            }

            Uri uri;
            try
            {
                uri = new Uri(url);
            }
            catch (UriFormatException ex)
            {
                LogManager.LogError(ex);
                return url;
            }
            // A domain is joined in front of the user name with a backslash, before any encoding
            // is applied.
            if (!string.IsNullOrEmpty(domain))
                userName = domain + "\\" + userName;
            if (urlEncode)
            {
                userName = Uri.EscapeDataString(userName);
                password = Uri.EscapeDataString(password);
            }
            return $"{uri.Scheme}://{userName}:{password}@{uri.Authority}{uri.PathAndQuery}{uri.Fragment}";
        }

        /// <summary>
        /// Does nothing unless the connection is of type Web, the session ID is non-empty, and that
        /// session exists and uses the Jetsocat VPN application.
        /// </summary>
        public void InjectProxy(Connection connection, string vpnExistingSessionID)
        {
            if (string.IsNullOrEmpty(vpnExistingSessionID) || connection == null || connection.ConnectionType != ConnectionType.Web)
            {
                return;
            }

            var vpnConnection = EngineCurrencyManager.DataSourceEngine.FindConnection(vpnExistingSessionID);
            if (vpnConnection == null || vpnConnection.VPN.Application != VPNApplication.Jetsocat)
            {
                return;
            }

            // The VPN connection is prepared with credential resolution skipped so its proxy
            // tunnel settings are populated before they are copied.
            vpnConnection = ConnectionManager.Prepare(vpnConnection, true, false, false, true, true, false, CredentialResolveMode.SkipResolution, null, null, null, false);
            connection.Web.ProxyUrl = vpnConnection.ProxyTunnel.ProxyHost;
            // The credential source is set to None because the username and password are copied
            // directly from the tunnel.
            connection.Web.ProxyCredentialSource = CredentialSourceMode.None;
            connection.Web.ProxyPassword = vpnConnection.ProxyTunnel.Password;
            connection.Web.ProxyUsername = vpnConnection.ProxyTunnel.Username;
            connection.Web.ProxyPort = vpnConnection.ProxyTunnel.ProxyPort;

            // Each tunnel type maps to the matching Chrome proxy type; any other tunnel type
            // becomes a manually configured proxy.
            switch (vpnConnection.ProxyTunnel.ProxyType)
            {
                case ProxyTunnelType.HTTP:
                    connection.Web.ChromeProxyType = ChromeProxyType.HttpProxy;
                    break;
                case ProxyTunnelType.HTTPS:
                    connection.Web.ChromeProxyType = ChromeProxyType.HttpsProxy;
                    break;
                case ProxyTunnelType.SOCKS4:
                    connection.Web.ChromeProxyType = ChromeProxyType.Socks4Proxy;
                    break;
                case ProxyTunnelType.SOCKS5:
                    connection.Web.ChromeProxyType = ChromeProxyType.Socks5Proxy;
                    break;
                default:
                    connection.Web.ChromeProxyType = ChromeProxyType.ManualConfigureProxy;
                    break;
            }
        }

        /// <summary>
        /// All three short overloads pass no connection, so they return null even when the browser
        /// starts successfully.
        /// </summary>
        public ConnectionResult OpenBrowser(string url)
        {
            return OpenBrowser(null, null, url, OptionManager.Options.DefaultWebBrowserApplication, OpenConnectionMode.Normal);
        }

        public ConnectionResult OpenBrowser(string url, WebBrowserApplication application)
        {
            return OpenBrowser(null, null, url, application, OpenConnectionMode.Normal);
        }

        /// <summary>
        /// Passing None still resolves to the configured default browser when one is set. Only when
        /// the option is also None does this fall through to xdg-open.
        /// </summary>
        public ConnectionResult OpenBrowserDefault(string url)
        {
            return OpenBrowser(null, null, url, WebBrowserApplication.None, OpenConnectionMode.Normal);
        }

        public ModifiedSinceResponse ReadBytesFromWebIfModifiedSince(string url, DateTime lastModifiedUtc)
        {
            return WebBrowserManager.ReadBytesFromWebIfModifiedSince(url, lastModifiedUtc);
        }

        public void ResolveCustomAutoFillSettings(Connection connection)
        {
            WebBrowserManager.ResolveCustomAutoFillSettings(connection);
        }

        public HttpWebResponse SaveFileStreamToWeb(string url, string content)
        {
            return WebBrowserManager.SaveFileStreamToWeb(url, content);
        }

        /// <summary>
        /// Open a web site using default or specified web browser
        /// </summary>
        /// <param name="connection">The connection</param>
        /// <param name="webConnection">The web connection</param>
        /// <param name="url">The url that we want to open</param>
        /// <param name="webBrowserApplication">Web browser Chrome, Firefox</param>
        /// <param name="openConnectionMode">open connection mode</param>
        public ConnectionResult OpenBrowser(Connection connection, WebConnection webConnection, string url, WebBrowserApplication webBrowserApplication, OpenConnectionMode openConnectionMode)
        {
            // An empty URL, or one the manager cannot normalise, returns null without showing any
            // message; later failures show an error.
            if (string.IsNullOrEmpty(url))
                return null;
            if (!WebBrowserManager.EnsureWellFormattedUrl(url, out var formattedUrl))
                return null;
            else
                url = formattedUrl;

            // Keeps the system default launcher for None and for any browser value without a case
            // below.
            var path = "xdg-open"; //the default linux command that opens the default web browser
            var arguments = new List<string>();
            // Private mode is computed once and then mapped to each browser's own switch:
            // incognito, private window or inprivate.
            var privateMode = WebBrowserManager.GetPrivateSessionMode(webConnection);

            // Resolves an explicit None to the configured default, so an unset selection behaves
            // like the default option.
            if (webBrowserApplication == WebBrowserApplication.None && OptionManager.Options.DefaultWebBrowserApplication != WebBrowserApplication.None)
            {
                //SOMETIMES TriState of controls will return the default enum value in combobox even if there's no value
                //In that case we want to use the default browser option
                webBrowserApplication = OptionManager.Options.DefaultWebBrowserApplication;
            }

            switch (webBrowserApplication)
            {
                case WebBrowserApplication.GoogleChrome:
                    // The first matching path for google-chrome is used; chromium is tried only if
                    // none is found, and the error appears only when both are missing.
                    path = TerminalHelper.GetCommandPaths("google-chrome").FirstOrDefault();
                    if (string.IsNullOrEmpty(path))
                    {
                        path = TerminalHelper.GetCommandPaths("chromium").FirstOrDefault();
                        if (string.IsNullOrEmpty(path))
                        {
                            UIService.ShowErrorMessage(Properties.MsgResources.UnableToFindTheGoogleChromeApplicationMakeSureItSInstalled);
                            return null;
                        }
                    }
                    if (webConnection != null && webConnection.UseUserDataPath)
                    {
                        arguments.Add("--user-data-dir=\"" + webConnection.UserDataPath + "\" ");
                    }
                    if (webConnection != null && webConnection.UseProfileFolderName)
                    {
                        arguments.Add("--profile-directory=\"" + webConnection.ProfileFolderName + "\" ");
                    }
                    if (privateMode)
                    {
                        arguments.Add("--incognito ");
                    }

                    // Applies only when the connection has Jetsocat settings and its URL parses as
                    // absolute. The generated PAC script sends only that URL's host through the
                    // SOCKS5 proxy at the connection's proxy address and port, and every other
                    // host goes DIRECT.
                    if (connection?.Jetsocat != null && Uri.TryCreate(connection.WebBrowserUrl, UriKind.Absolute, out var uri))
                    {
                        var script = "function FindProxyForURL(url, host) {" +
                                     "if (dnsDomainIs(host, '" + uri.DnsSafeHost + "')) { return 'SOCKS5 " + connection.Web.ProxyUrl + ":" + connection.Web.ProxyPort + "';}" +
                                     " return 'DIRECT';}";
                        // The script is passed inline as a base64 data URL, so no temporary PAC
                        // file is written.
                        var base64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(script));
                        arguments.Add("--proxy-pac-url=data:application/x-javascript-config;base64," + base64 + " ");
                    }

                    break;
                case WebBrowserApplication.InternetExplorer:
                    UIService.ShowErrorMessage(string.Format(Properties.MsgResources.XIsNotSupportedOnTheXPlatform, WebBrowserApplication.InternetExplorer, ApplicationPlatform.Linux));
                    return null;
                case WebBrowserApplication.Firefox:
                    path = TerminalHelper.GetCommandPaths(FIREFOX_APP_NAME.ToLower()).FirstOrDefault();
                    if (string.IsNullOrEmpty(path))
                    {
                        UIService.ShowErrorMessage(Properties.MsgResources.UnableToFindTheFirefoxApplicationMakeSureItSInstalled);
                        return null;
                    }

                    if (privateMode)
                    {
                        arguments.Add("--private-window");
                    }
                    if (webConnection != null && webConnection.OpenInNewWindow)
                    {
                        arguments.Add("--new-window");
                    }

                    break;
                case WebBrowserApplication.Safari:
                    UIService.ShowErrorMessage(string.Format(Properties.MsgResources.XIsNotSupportedOnTheXPlatform, SAFARI_APP_NAME, ApplicationPlatform.Linux));
                    return null;
                case WebBrowserApplication.Opera:
                    path = TerminalHelper.GetCommandPaths(OPERA_APP_NAME.ToLower()).FirstOrDefault();
                    if (string.IsNullOrEmpty(path))
                    {
                        UIService.ShowErrorMessage(string.Format(Properties.MsgResources.UnableToFindTheXApplicationMakeSureItSInstalled, OPERA_APP_NAME));
                        return null;
                    }
                    break;
                case WebBrowserApplication.Edge:
                    path = TerminalHelper.GetCommandPaths("microsoft-edge").FirstOrDefault();
                    if (string.IsNullOrEmpty(path))
                    {
                        UIService.ShowErrorMessage(string.Format(Properties.MsgResources.UnableToFindTheXApplicationMakeSureItSInstalled, "microsoft-edge"));
                        return null;
                    }
                    if (privateMode)
                    {
                        arguments.Add(" --inprivate");
                    }

                    break;
            }

            // The URL is always the last argument, after any browser switches.
            arguments.Add(url);

            try
            {
                // Arguments are joined with single spaces into one command line. Switches that
                // already end in a space therefore produce double spaces, which the shell ignores.
                var process = Process.Start(new ProcessStartInfo(path, string.Join(" ", arguments))
                {
                    UseShellExecute = true
                });
                // Without a connection, the process handle is released at once and there is
                // nothing to attach a result to.
                if (connection == null)
                {
                    process?.Dispose();
                    return null;
                }
                // The result takes ownership of the started process along with the
                // session-recording parameters.
                return new ConnectionResult(ConnectionType.Web, connection, openConnectionMode, process, BusinessSessionRecordingParameters.Get());
            }
            catch (Exception ex)
            {
                // Launch failures are logged at info level and reported to the user with the
                // formatted URL.
                LogManager.LogInfo(ex.ToString());
                UIService.ShowErrorMessage(string.Format(Properties.MsgResources.UnableToExecuteTheWebBrowserX, url), false);
                return null;
            }
        }
    }
}
