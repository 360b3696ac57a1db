/*
 * English message texts as static read-only properties. Each one returns a literal from an
 * expression body, so there is no resource lookup and no culture switch. Texts holding {0} or {1}
 * are composite format strings meant for string.Format; the others are shown as they are.
 */
namespace Daldevel.RemoteDesktopManager.Properties
{
    /// <summary>
    /// The program's messages.
    /// </summary>
    public static class MsgResources
    {
        public static string AFolderOfTheSameNameAlreadyExistsAreYouSureYouWantToContinue => "A folder of the same name already exists. Are you sure you want to continue?";

        public static string BatchActionCouldNotBeExecuted => "The batch action could not be executed.";

        /// <summary>
        /// string.Format(FileNotFound, "a.txt") gives "File not found: a.txt".
        /// </summary>
        public static string FileNotFound => "File not found: {0}";

        public static string NothingToCopyToTtheClipboard => "Nothing to copy to the clipboard.";

        public static string TheLengthOfTheTextYoureAboutToTypeMightCausePerformanceIssuesDoYouWantToContinue => "The length of the text you're about to type might cause performance issues. Do you want to continue?";

        public static string UnableToConnectToX => "Unable to connect to {0}.";

        /// <summary>
        /// Ends with two platform newlines ("\n\n" on Linux), so any detail appended after it
        /// begins after a blank line.
        /// </summary>
        public static string UnableToExecuteTheMacroCrLfCrLf => "Unable to execute the macro." + Environment.NewLine + Environment.NewLine;

        public static string UnableToExecuteTheWebBrowserX => "Unable to execute the web browser {0}.";

        public static string UnableToFindAWindowContainingTheTitleX => "Unable to find a window containing the title {0}.";

        public static string UnableToFindTheFirefoxApplicationMakeSureItSInstalled => "Unable to find the Firefox application. Make sure it's installed.";

        public static string UnableToFindTheGoogleChromeApplicationMakeSureItSInstalled => "Unable to find the Google Chrome application. Make sure it's installed.";

        public static string UnableToFindTheSelectedTemplate => "Unable to find the selected template.";

        public static string UnableToFindTheXApplicationMakeSureItSInstalled => "Unable to find the {0} application. Make sure it's installed.";

        /// <summary>
        /// Two placeholders: string.Format(it, "RDP", "Linux") gives "RDP is not supported on the
        /// Linux platform."
        /// </summary>
        public static string XIsNotSupportedOnTheXPlatform => "{0} is not supported on the {1} platform.";

        public static string YouCannotMoveAParentFolderToItsChildFolder => "You cannot move a parent folder to its child folder.";
    }
}
