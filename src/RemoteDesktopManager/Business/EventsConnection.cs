/*
 * Holds an entry's macro password typed after connecting, as plain string.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public class EventsConnection
    {
        public string AfterConnectionTypingMacroPassword { get; set; }
    }
}
