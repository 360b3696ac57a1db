namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class FileUtils
    {
        public static string Combine(string a, string b)
        {
            throw new NotImplementedException();
        }
        public static string GetFileVersion(string fileName)
        {
            throw new NotImplementedException();
        }
    }
}
