/*
 * An empty class with no members of its own.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public class TerminalConnection
    {
    }
}
