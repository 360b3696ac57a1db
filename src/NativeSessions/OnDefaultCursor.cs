/*
 * Parameterless callback exposed by IRDPSession as its OnDefaultCursor notification.
 */
namespace Daldevel.NativeSessions
{
    public delegate void OnDefaultCursor();
}
