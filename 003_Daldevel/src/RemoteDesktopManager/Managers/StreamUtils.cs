namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class StreamUtils
    {
        public static string ReadFileContentFromWeb(string url)
        {
            throw new NotImplementedException();
        }
    }
}
