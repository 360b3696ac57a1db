using System.Net;
using Daldevel.Net;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class WebBrowserManager
    {
        public static Connection FindOTPPrivateVaultSearch(IWebConnection webConnection)
        {
            throw new NotImplementedException();
        }
        public static string ExtractUrl(string url)
        {
            throw new NotImplementedException();
        }
        public static HttpClient HttpClient { get; set; }
        public static bool GetPrivateSessionMode(WebConnection webConnection)
        {
            throw new NotImplementedException();
        }
        public static bool EnsureWellFormattedUrl(string url, out string formattedUrl)
        {
            throw new NotImplementedException();
        }
        public static HttpWebResponse SaveFileStreamToWeb(string url, string content)
        {
            throw new NotImplementedException();
        }
        public static void ResolveCustomAutoFillSettings(Connection connection)
        {
            throw new NotImplementedException();
        }
        public static ModifiedSinceResponse ReadBytesFromWebIfModifiedSince(string url, DateTime lastModifiedUtc)
        {
            throw new NotImplementedException();
        }
    }
}
