namespace Daldevel.RemoteDesktopManager.Properties
{
    public static class MsgResources
    {
        public static string BatchActionCouldNotBeExecuted { get; set; }
        public static string UnableToFindTheSelectedTemplate { get; set; }
        public static string FileNotFound { get; set; }
        public static string NothingToCopyToTtheClipboard { get; set; }
        public static string UnableToFindTheGoogleChromeApplicationMakeSureItSInstalled { get; set; }
        public static string XIsNotSupportedOnTheXPlatform { get; set; }
        public static string UnableToFindTheFirefoxApplicationMakeSureItSInstalled { get; set; }
        public static string UnableToFindTheXApplicationMakeSureItSInstalled { get; set; }
        public static string UnableToExecuteTheWebBrowserX { get; set; }
        public static string TheLengthOfTheTextYoureAboutToTypeMightCausePerformanceIssuesDoYouWantToContinue { get; set; }
        public static string UnableToExecuteTheMacroCrLfCrLf { get; set; }
        public static string UnableToFindAWindowContainingTheTitleX { get; set; }
        public static string AFolderOfTheSameNameAlreadyExistsAreYouSureYouWantToContinue { get; set; }
        public static string YouCannotMoveAParentFolderToItsChildFolder { get; set; }
    }
}
