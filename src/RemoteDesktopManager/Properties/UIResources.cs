/*
 * English menu and column texts as static read-only properties, each returning a literal. CopyOfX
 * is a format string: with "Server1" it gives "Copy of Server1".
 */
namespace Daldevel.RemoteDesktopManager.Properties
{
    /// <summary>
    /// The texts of the program's menus.
    /// </summary>
    public static class UIResources
    {
        public static string BatchActionResults => "Batch action results";

        public static string CopyOfX => "Copy of {0}";

        public static string Entry => "Entry";

        public static string Message => "Message";

        public static string mnuAutomaticAutofillWeb => "Automatic autofill (web)";

        public static string Status => "Status";
    }
}
