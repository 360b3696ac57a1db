/*
 * The outcome of a batch action, numbered Fail 0, Error 1 and Success 2.
 */
namespace Daldevel.RemoteDesktopManager
{
    public enum BatchActionResultStatus
    {
        Fail,
        Error,
        Success,
    }
}
