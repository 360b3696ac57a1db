/*
 * Four flags that choose what copying an entry carries along; each defaults to false.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public class ConnectionCopyParameters
    {
        public bool ChangeID { get; set; }
        public bool ResolveVariables { get; set; }
        public bool IncludePasswordHistory { get; set; }
        public bool IncludeSubConnections { get; set; }
    }
}
