namespace Daldevel.RemoteDesktopManager.Business
{
    public class RDMExport
    {
        public int Version { get; set; }
        public Connection[] Connections { get; set; }
        public string DatabaseID { get; set; }
        public RDMExport()
        {
        }
    }
}
