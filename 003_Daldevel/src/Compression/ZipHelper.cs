namespace Daldevel.Compression
{
    public static class ZipHelper
    {
        public static string GetFileInZipFile(string zipFile, string fileName)
        {
            throw new NotImplementedException();
        }
    }
}
