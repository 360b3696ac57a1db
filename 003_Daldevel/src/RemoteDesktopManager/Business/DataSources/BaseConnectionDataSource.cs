using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class BaseConnectionDataSource
    {
        public ConnectionEngine Engine { get; set; }
        public void BeginBatch()
        {
            throw new NotImplementedException();
        }
        public void EndBatch()
        {
            throw new NotImplementedException();
        }
        public void ResolvePasswords(Connection connection)
        {
            throw new NotImplementedException();
        }
    }
}
