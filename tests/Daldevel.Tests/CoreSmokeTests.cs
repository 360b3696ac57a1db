using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace Daldevel.Tests
{
    public class CoreSmokeTests
    {
        [Fact]
        public void DataSourceRoundTrip()
        {
            GtkFixture.Start();
            var c = new Connection { Name = "a", ConnectionType = ConnectionType.Web, Group = "X\\Y" };
            ConnectionManager.SaveConnection(ConnectionManager.DataSource, c, null, false, false);
            var reopened = new BaseConnectionDataSource(FileManager.DataSourceFileName);
            Assert.Equal("X\\Y", reopened.Engine.FindConnection(c.ID).Group);
            Assert.Equal(ConnectionManager.DataSource.ID, reopened.ID);
            OptionManager.Options.QuickConnectPrefix = "p";
            OptionManager.SaveOptions(false);
            Assert.Equal("p", OptionManager.LoadOptions().QuickConnectPrefix);
            Assert.Equal(5, ThreadManager.InvokeAndReturn(() => 5, false, false));
        }
    }
}
