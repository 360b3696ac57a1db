using System.Collections;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class ConnectionEngine
    {
        public void SplitGroup(string group, Hashtable a, Hashtable b, List<Connection> list)
        {
            throw new NotImplementedException();
        }
        public Connection[] FindConnectionsInGroup(string group, bool excludeGroup, string filter = "")
        {
            throw new NotImplementedException();
        }
        public Connection FindConnectionGroup(string group, bool x)
        {
            throw new NotImplementedException();
        }
        public Connection FindConnection(Guid id)
        {
            throw new NotImplementedException();
        }
        public Connection FindConnection(string id)
        {
            throw new NotImplementedException();
        }
        public Connection[] FindSubConnections(Connection connection)
        {
            throw new NotImplementedException();
        }
        public Connection[] Connections { get; set; }
    }
}
