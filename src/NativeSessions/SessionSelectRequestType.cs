/*
 * Request types that VNCSession casts to uint and passes only in ARD mode.
 */
namespace Daldevel.NativeSessions
{
    public enum SessionSelectRequestType
    {
        AskToShare = 0,
        Share = 1,
        Virtual = 2
    }
}
