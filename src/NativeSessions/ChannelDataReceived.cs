/*
 * Callback receiving a named channel's text data; IRDPSession exposes it set-only.
 */
namespace Daldevel.NativeSessions
{
    public delegate void ChannelDataReceived(string channelName, string data);
}
