/*
 * Parameterless notification exposed by IRDPSession as OnDisconnectionCompleted.
 */
namespace Daldevel.NativeSessions
{
    public delegate void OnDisconnectionCompleted();
}
