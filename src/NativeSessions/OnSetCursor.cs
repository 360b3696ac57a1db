/*
 * Callback that selects a previously delivered cursor by its long id.
 */
namespace Daldevel.NativeSessions
{
    public delegate void OnSetCursor(long id);
}
