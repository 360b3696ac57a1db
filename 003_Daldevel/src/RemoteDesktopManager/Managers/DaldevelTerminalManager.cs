using Daldevel.RemoteDesktopManager.Business;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class DaldevelTerminalManager
    {
        public static bool IsTerminalScriptSupported(Connection connection)
        {
            throw new NotImplementedException();
        }
        public static void ExecuteTerminalScript(Connection connection, TerminalMacro[] macros, int delay, IBaseEmbeddedView view)
        {
            throw new NotImplementedException();
        }
    }
}
