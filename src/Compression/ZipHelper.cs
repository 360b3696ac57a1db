using System.IO.Compression;

namespace Daldevel.Compression
{
    /// <summary>
    /// Reads files inside zip archives.
    /// </summary>
    public static class ZipHelper
    {
        /// <summary>
        /// The text of a file inside a zip archive; null when the archive has no such file.
        /// </summary>
        public static string GetFileInZipFile(string zipFile, string fileName)
        {
            using var archive = ZipFile.OpenRead(zipFile);
            var entry = archive.GetEntry(fileName);
            if (entry == null)
            {
                return null;
            }

            using var reader = new StreamReader(entry.Open());
            return reader.ReadToEnd();
        }
    }
}
