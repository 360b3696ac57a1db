namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Helpers for streams and downloads.
    /// </summary>
    public static class StreamUtils
    {
        /// <summary>
        /// The text at the url.
        /// </summary>
        public static string ReadFileContentFromWeb(string url)
        {
            return WebBrowserManager.HttpClient.GetStringAsync(url).GetAwaiter().GetResult();
        }
    }
}
