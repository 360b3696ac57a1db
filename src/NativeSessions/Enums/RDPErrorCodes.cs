/*
 * Names for RDP disconnect and error codes, so an integer code, such as one passed to
 * ErrorCodeReceived, can be cast and compared against them.
 */
namespace Daldevel.NativeSessions.Enums
{
    public enum RDPErrorCodes
    {
        RpcInitiatedDisconnect = 0x00000001,
        RpcInitiatedLogoff = 0x00000002,
        IdleTimeout = 0x00000003,
        DisconnectedByOtherConnection = 0x00000005,
        RpcInitiatedDisconnectByUser = 0x0000000B,
        LogoffByUser = 0x0000000C,
        ConnectionFailed = 0x00020006,
        ClientTerminated = 0x1BADB002,
        TLSConnectionFailed = 0x00020008,
        GraphicsSubsystemFailed = 0x0000112F
    }
}
