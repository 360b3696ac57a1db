/*
 * Reports whether the web login extension for each of four browsers is installed under the current
 * user's home folder and whether it is older than the newest version published online. Installed
 * versions are read from disk: for the folder-based extensions, the name of the version subfolder;
 * for the FIREFOX_EXTENSION_ID package, the "version" key of manifest.json inside the .xpi
 * archive. The newest versions and download URLs come from one text page fetched once and cached,
 * whose lines have the form "<name>.Version=<v>" or "<name>.Url=<url>". The *PluginState methods
 * combine both sources into an ExtensionStatus, and every disk or network failure is logged and
 * turned into null, false or an empty result instead of an exception.
 */
using Newtonsoft.Json.Linq;
using Daldevel.Utils;
using System;
using System.IO;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class BrowserExtensionManager
    {
        /// <summary>
        /// These names are also the keys looked up in the fetched lines, so ChromePluginState
        /// matches a line starting with "WebLoginChrome.Version=", compared case-insensitively.
        /// </summary>
        public const string CHROME_EXTENSION_NAME = "WebLoginChrome";
        public const string FIREFOX_EXTENSION_NAME = "WebLoginFirefox";
        public const string OPERA_EXTENSION_NAME = "WebLoginOpera";
        public const string SAFARI_EXTENSION_NAME = "WebLoginSafari";

        /// <summary>
        /// Each ID is joined to its browser's extension folder: as a folder name for
        /// CHROME_EXTENSION_ID and OPERA_EXTENSION_ID, as "&lt;id&gt;.xpi" inside a profile for
        /// FIREFOX_EXTENSION_ID, and as "&lt;id&gt;.safariextz" for SAFARI_EXTENSION_ID.
        /// </summary>
        private const string CHROME_EXTENSION_ID = "neimonjjffhehnojilepgfejkneaidmo";
        private const string CHROME_HELP = "https://help.vendor.example/weblogin_installationchrome.htm";
        private const string DEFAULT_CHROME_EXTENSION_PATH = "~/Library/Application Support/Google/Chrome/Default/Extensions";
        private const string DEFAULT_FIREFOX_EXTENSION_PATH = "~/Library/Application Support/Firefox/Profiles";
        private const string DEFAULT_OPERA_EXTENSION_PATH = "~/Library/Application Support/com.operasoftware.Opera/Extensions";
        private const string DEFAULT_SAFARI_EXTENSION_PATH = "~/Library/Safari/Extensions";
        private const string EXTERNAL_ADDON_MENU = "https://vendor.example/Home/BrowserExtensions";
        private const string FIREFOX_EXTENSION_ID = "DWLFirefox@daldevel.net";
        private const string FIREFOX_HELP = "https://help.vendor.example/weblogin_installationfirefox.htm";
        private const string OPERA_EXTENSION_ID = "pbgddncilcopdjinhhijbopkihcnhmed";
        private const string OPERA_HELP = "https://help.vendor.example/weblogin_installationopera.htm";
        private const string SAFARI_EXTENSION_ID = "Daldevel Web Login";

        /// <summary>
        /// Null means not fetched yet. A failed or empty fetch stores an empty array, which is not
        /// null, so the page is fetched at most once per process and a failure is not retried.
        /// </summary>
        private static string[] externalAddOnInfos;

        public static string BrowserExtensionWebMenu => EXTERNAL_ADDON_MENU;

        /// <summary>
        /// Built on each read, e.g. "&lt;home&gt;/Library/Application
        /// Support/Google/Chrome/Default/Extensions/&lt;CHROME_EXTENSION_ID&gt;"; only the Default
        /// profile is looked at.
        /// </summary>
        public static string ChromeExtensionFullPath => FileUtils.Combine(ExpandHome(DEFAULT_CHROME_EXTENSION_PATH), CHROME_EXTENSION_ID);

        public static string ChromeExtensionName => CHROME_EXTENSION_NAME;

        public static string ChromeHelpUrl => CHROME_HELP;

        /// <summary>
        /// Lazily fetches the page on first read, which makes the first caller of
        /// GetLastExtensionVersion, GetExternalAddOnUrl or a *PluginState method block on a network
        /// request.
        /// </summary>
        public static string[] ExternalAddOnLines
        {
            get
            {
                if(externalAddOnInfos == null)
                {
                    externalAddOnInfos = GetExternalAddOnLines();
                }

                return externalAddOnInfos;
            }
        }

        /// <summary>
        /// This is the profiles root, not the extension file; FirefoxExtensionFullPath searches the
        /// profiles under it.
        /// </summary>
        public static string FirefoxExtensionDefaultPath => ExpandHome(DEFAULT_FIREFOX_EXTENSION_PATH);

        public static string FirefoxExtensionName => FIREFOX_EXTENSION_NAME;

        public static string FirefoxHelpUrl => FIREFOX_HELP;

        public static string OperaExtensionFullPath => FileUtils.Combine(ExpandHome(DEFAULT_OPERA_EXTENSION_PATH), OPERA_EXTENSION_ID);

        public static string OperaExtensionName => OPERA_EXTENSION_NAME;

        public static string OperaHelpUrl => OPERA_HELP;

        public static string SafariExtensionFullPath => FileUtils.Combine(ExpandHome(DEFAULT_SAFARI_EXTENSION_PATH), SAFARI_EXTENSION_ID + ".safariextz");

        public static string SafariExtensionName => SAFARI_EXTENSION_NAME;

        /// <summary>
        /// The path with its leading "~" made the user's home folder.
        /// </summary>
        private static string ExpandHome(string path) => Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + path.Substring(1);

        /// <summary>
        /// Reads the installed version from the name of the subfolder under
        /// ChromeExtensionFullPath. No published version (fetch failed or no matching line) counts
        /// as Installed, so an offline machine never reports NotUpdated. Installed equal to or
        /// newer than the published one is also Installed; only strictly older gives NotUpdated.
        /// </summary>
        public static ExtensionStatus ChromePluginState()
        {
            if(!IsChromeExtensionInstalled())
            {
                return ExtensionStatus.NotInstall;
            }

            var chromeVersionInstalled = GetChromeExtensionVersionInstalled();

            if(chromeVersionInstalled == null)
            {
                return ExtensionStatus.NotInstall;
            }
            
            var lastVersion = GetLastExtensionVersion(CHROME_EXTENSION_NAME);

            if(lastVersion == null)
            {
                return ExtensionStatus.Installed;
            }

            if(chromeVersionInstalled < lastVersion)
            {
                return ExtensionStatus.NotUpdated;
            }

            return ExtensionStatus.Installed;
        }

        /// <summary>
        /// Searches every profile folder whose name ends in ".default" for
        /// extensions/&lt;FIREFOX_EXTENSION_ID&gt;.xpi and returns the first file found;
        /// enumeration order decides which profile wins if several have it. Returns null when the
        /// profiles root is missing, nothing matches or an I/O error occurs.
        /// </summary>
        public static string FirefoxExtensionFullPath()
        {
            try
            {
                if(!Directory.Exists(FirefoxExtensionDefaultPath))
                {
                    return null;
                }

                foreach(var item in Directory.EnumerateDirectories(FirefoxExtensionDefaultPath, "*.default"))
                {
                    var path = FileUtils.Combine(item, "extensions");
                    path = FileUtils.Combine(path, FIREFOX_EXTENSION_ID + ".xpi");

                    if(File.Exists(path))
                    {
                        return path;
                    }
                }

                return null;
            }
            catch(Exception ex)
            {
                LogManager.LogDebug(ex);
                return null;
            }
        }

        /// <summary>
        /// Same rules as ChromePluginState: null installed version gives NotInstall, no published
        /// version gives Installed, and only a strictly older installed version gives NotUpdated.
        /// </summary>
        public static ExtensionStatus FirefoxPluginState()
        {
            var firefoxVersionInstalled = GetFirefoxExtensionVersionInstalled();

            if(firefoxVersionInstalled == null)
            {
                return ExtensionStatus.NotInstall;
            }
            
            var lastVersion = GetLastExtensionVersion(FIREFOX_EXTENSION_NAME);

            if(lastVersion == null)
            {
                return ExtensionStatus.Installed;
            }

            if(firefoxVersionInstalled < lastVersion)
            {
                return ExtensionStatus.NotUpdated;
            }

            return ExtensionStatus.Installed;
        }

        /// <summary>
        /// The subfolder name is the version, possibly with a "_" suffix that GetVersion strips; a
        /// folder with no subfolder gives null.
        /// </summary>
        public static Version GetChromeExtensionVersionInstalled()
        {
            try
            {
                if(!IsChromeExtensionInstalled())
                {
                    return null;
                }

                foreach(var directory in Directory.EnumerateDirectories(ChromeExtensionFullPath)) // Only one directory
                {
                    return GetVersion(Path.GetFileName(directory));
                }

                return null;
            }
            catch(Exception ex)
            {
                LogManager.LogDebug(ex);
                return null;
            }
        }

        /// <summary>
        /// Returns the text after "&lt;name&gt;.Url=" on the first matching line, in its original
        /// case, since only the comparison is upper-cased. No lines or no match gives an empty
        /// string rather than null.
        /// </summary>
        public static string GetExternalAddOnUrl(string name)
        {
            if(ArrayUtils.IsNullOrEmpty(ExternalAddOnLines))
            {
                return string.Empty;
            }

            var prefix = $"{name}.Url=".ToUpper();

            foreach(var item in ExternalAddOnLines)
            {
                if(item.ToUpper().StartsWith(prefix))
                {
                    return item.Substring(prefix.Length);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// The .xpi is opened as a zip archive and only manifest.json is read. A manifest without a
        /// "version" key makes the indexer return null and ToString throw, which the catch turns
        /// into a null result.
        /// </summary>
        public static Version GetFirefoxExtensionVersionInstalled()
        {
            try
            {
                var pathExtensionFirefox = FirefoxExtensionFullPath();

                if(string.IsNullOrEmpty(pathExtensionFirefox))
                {
                    return null;
                }

                var content = Daldevel.Compression.ZipHelper.GetFileInZipFile(pathExtensionFirefox, "manifest.json");

                if(string.IsNullOrEmpty(content))
                {
                    return null;
                }

                return GetVersion(JObject.Parse(content)["version"].ToString());
            }
            catch(Exception ex)
            {
                LogManager.LogDebug(ex);
                return null;
            }
        }

        /// <summary>
        /// Prefix matching is case-insensitive, e.g. "webloginopera.version=1.2.3" matches for
        /// OPERA_EXTENSION_NAME and yields 1.2.3.0. A matching line with an unparsable value gives
        /// null, and later lines with the same key are not read.
        /// </summary>
        public static Version GetLastExtensionVersion(string name)
        {
            if(ArrayUtils.IsNullOrEmpty(ExternalAddOnLines))
            {
                return null;
            }

            var prefix = $"{name}.Version=".ToUpper();

            foreach(var item in ExternalAddOnLines)
            {
                if(item.ToUpper().StartsWith(prefix))
                {
                    return GetVersion(item.Substring(prefix.Length));
                }
            }

            return null;
        }

        /// <summary>
        /// Same layout as the Chrome-style extension: one subfolder named after the installed
        /// version.
        /// </summary>
        public static Version GetOperaExtensionVersionInstalled()
        {
            try
            {
                if(!IsOperaExtensionInstalled())
                {
                    return null;
                }

                foreach(var directory in Directory.EnumerateDirectories(OperaExtensionFullPath)) // Only one directory
                {
                    return GetVersion(Path.GetFileName(directory));
                }

                return null;
            }
            catch(Exception ex)
            {
                LogManager.LogDebug(ex);
                return null;
            }
        }

        public static bool IsChromeExtensionInstalled()
        {
            try
            {
                if(Directory.Exists(ChromeExtensionFullPath))
                {
                    return true;
                }

                return false;
            }
            catch(Exception ex)
            {
                LogManager.LogDebug(ex);
                return false;
            }
        }

        /// <summary>
        /// Only the folder's existence is checked; its contents are not.
        /// </summary>
        public static bool IsOperaExtensionInstalled()
        {
            try
            {
                if(Directory.Exists(OperaExtensionFullPath))
                {
                    return true;
                }

                return false;
            }
            catch(Exception ex)
            {
                LogManager.LogDebug(ex);
                return false;
            }
        }

        /// <summary>
        /// Checks the .safariextz path with Directory.Exists, so the result is true only when that
        /// path is a folder; a regular file at that path reports not installed.
        /// </summary>
        public static bool IsSafariExtensionIntalled()
        {
            try
            {
                if(Directory.Exists(SafariExtensionFullPath))
                {
                    return true;
                }

                return false;
            }
            catch(Exception ex)
            {
                LogManager.LogDebug(ex);
                return false;
            }
        }

        /// <summary>
        /// Returns true for exactly three values; WebBrowserApplication.Firefox gives false even
        /// though this class can read its extension state.
        /// </summary>
        public static bool IsSupported(WebBrowserApplication webBrowserApplication)
        {
            return webBrowserApplication == WebBrowserApplication.Chrome || webBrowserApplication == WebBrowserApplication.Safari || webBrowserApplication == WebBrowserApplication.Opera;
        }

        public static ExtensionStatus OperaPluginState()
        {
            var operaVersionInstalled = GetOperaExtensionVersionInstalled();

            if(operaVersionInstalled == null)
            {
                return ExtensionStatus.NotInstall;
            }

            var lastVersion = GetLastExtensionVersion(OPERA_EXTENSION_NAME);

            if(lastVersion == null)
            {
                return ExtensionStatus.Installed;
            }

            if(operaVersionInstalled < lastVersion)
            {
                return ExtensionStatus.NotUpdated;
            }

            return ExtensionStatus.Installed;
        }

        /// <summary>
        /// Splits on CRLF by turning each "\r\n" into "|" and splitting on "|", so a "|" inside the
        /// page also splits a line, and lines ending in a bare "\n" are not split. Failures are
        /// logged silently and give an empty array.
        /// </summary>
        private static string[] GetExternalAddOnLines()
        {
            try
            {
                var content = StreamUtils.ReadFileContentFromWeb("https://vendor.example/productInfo.htm");
                
                if(string.IsNullOrEmpty(content))
                {
                    return ArrayUtils.Empty;
                }

                var lines = content.Replace("\r\n", "|").Split('|');

                if(ArrayUtils.IsNullOrEmpty(lines))
                {
                    return ArrayUtils.Empty;
                }

                return lines;
            }
            catch(Exception ex)
            {
                LogManager.LogSilentError(ex);
                return ArrayUtils.Empty;
            }
        }

        private static Version GetVersion(string version)
        {
            try
            {
                if(string.IsNullOrEmpty(version))
                {
                    return null;
                }

                if(version.Contains("_"))
                {
                    version = version.Remove(version.IndexOf("_", StringComparison.Ordinal)).Trim();
                }

                if (version.Length == 5)
                {
                    version += ".0";
                }

                return new Version(version);
            }
            catch(Exception ex)
            {
                LogManager.LogSilentError(ex);
                LogManager.LogSilentError("getVersion with version =\"" + version + "\"");
                return null;
            }
        }
    }
}
