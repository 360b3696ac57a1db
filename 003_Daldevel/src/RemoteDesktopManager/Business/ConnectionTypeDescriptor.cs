namespace Daldevel.RemoteDesktopManager.Business
{
    public class ConnectionTypeDescriptor
    {
        public string SubType { get; set; }
        public string Name { get; set; }
        public string[] GetMissingAddOnID(Connection connection)
        {
            throw new NotImplementedException();
        }
    }
}
