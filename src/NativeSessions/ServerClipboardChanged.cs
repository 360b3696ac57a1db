/*
 * Carries server clipboard text, which VNCSession may truncate to the reported length.
 */
namespace Daldevel.NativeSessions
{
    public delegate void ServerClipboardChanged(string? text);
}
