namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Entries written as text with the id of the data source they come from: the form of the
    /// data file and of entries copied to the clipboard.
    /// </summary>
    public class RDMExport
    {
        public int Version { get; set; }

        public Connection[] Connections { get; set; }

        public string DatabaseID { get; set; }
    }
}
