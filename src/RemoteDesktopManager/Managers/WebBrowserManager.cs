using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Daldevel.Net;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The web side of the program: urls, downloads and uploads, and the browser settings of web
    /// entries.
    /// </summary>
    public static class WebBrowserManager
    {
        /// <summary>
        /// The entry of the private vault whose name is the web entry's one-time password search;
        /// null when there is none.
        /// </summary>
        public static Connection FindOTPPrivateVaultSearch(IWebConnection webConnection)
        {
            var search = webConnection?.OTPPrivateVaultSearch;
            if (string.IsNullOrEmpty(search) || PrivateConnectionManager.Engine == null)
            {
                return null;
            }

            return PrivateConnectionManager.Engine.Connections.FirstOrDefault(c => string.Equals(c.Name, search, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The first web url in the text; the text itself when it holds none.
        /// </summary>
        public static string ExtractUrl(string url)
        {
            var match = Regex.Match(url ?? string.Empty, @"\b(https?|ftp)://[^\s""'<>]+", RegexOptions.IgnoreCase);
            return match.Success ? match.Value : url;
        }

        /// <summary>
        /// The client that the program's web requests share.
        /// </summary>
        public static HttpClient HttpClient { get; } = new HttpClient();

        /// <summary>
        /// Whether the web entry opens in a private session; not without an entry.
        /// </summary>
        public static bool GetPrivateSessionMode(WebConnection webConnection)
        {
            return webConnection != null && webConnection.PrivateSessionMode;
        }

        /// <summary>
        /// Gives the url a scheme (http) when it has none; false when it is still not an absolute
        /// url.
        /// </summary>
        public static bool EnsureWellFormattedUrl(string url, out string formattedUrl)
        {
            formattedUrl = (url ?? string.Empty).Trim();
            if (!formattedUrl.Contains("://"))
            {
                formattedUrl = "http://" + formattedUrl;
            }

            return Uri.TryCreate(formattedUrl, UriKind.Absolute, out var uri) && !string.IsNullOrEmpty(uri.Host);
        }

        /// <summary>
        /// Sends the content to the url (POST, UTF-8) and returns the server's answer.
        /// </summary>
        public static HttpWebResponse SaveFileStreamToWeb(string url, string content)
        {
#pragma warning disable SYSLIB0014
            var request = WebRequest.CreateHttp(url);
#pragma warning restore SYSLIB0014
            var bytes = Encoding.UTF8.GetBytes(content ?? string.Empty);
            request.Method = "POST";
            request.ContentType = "text/plain; charset=utf-8";
            request.ContentLength = bytes.Length;
            using (var stream = request.GetRequestStream())
            {
                stream.Write(bytes, 0, bytes.Length);
            }

            return (HttpWebResponse)request.GetResponse();
        }

        /// <summary>
        /// Gives the web entry's auto-fill fields left empty the user name and password fields
        /// that the automatic auto-fill uses.
        /// </summary>
        public static void ResolveCustomAutoFillSettings(Connection connection)
        {
            if (connection?.Web == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(connection.Web.UserNameControlId))
            {
                connection.Web.UserNameControlId = "[UserName]";
            }

            if (string.IsNullOrEmpty(connection.Web.PasswordControlId))
            {
                connection.Web.PasswordControlId = "[Password]";
            }
        }

        /// <summary>
        /// Downloads the url only if it changed since the date (If-Modified-Since); an answer
        /// "not modified" gives no data.
        /// </summary>
        public static ModifiedSinceResponse ReadBytesFromWebIfModifiedSince(string url, DateTime lastModifiedUtc)
        {
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.IfModifiedSince = new DateTimeOffset(DateTime.SpecifyKind(lastModifiedUtc, DateTimeKind.Utc));
            using var response = HttpClient.Send(request);
            if (response.StatusCode == HttpStatusCode.NotModified)
            {
                return new ModifiedSinceResponse { IsModified = false, LastModifiedUtc = lastModifiedUtc };
            }

            response.EnsureSuccessStatusCode();
            using var stream = response.Content.ReadAsStream();
            using var memory = new MemoryStream();
            stream.CopyTo(memory);
            return new ModifiedSinceResponse
            {
                IsModified = true,
                Data = memory.ToArray(),
                LastModifiedUtc = response.Content.Headers.LastModified?.UtcDateTime,
            };
        }
    }
}
