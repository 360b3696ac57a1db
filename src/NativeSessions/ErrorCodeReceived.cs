/*
 * Callback carrying an integer error code, comparable with the RDPErrorCodes values.
 */
namespace Daldevel.NativeSessions
{
    public delegate void ErrorCodeReceived(int code);
}
