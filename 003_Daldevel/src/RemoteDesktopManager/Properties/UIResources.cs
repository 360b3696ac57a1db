namespace Daldevel.RemoteDesktopManager.Properties
{
    /// <summary>
    /// The texts of the program's menus.
    /// </summary>
    public static class UIResources
    {
        public static string mnuAutomaticAutofillWeb => "Automatic autofill (web)";
    }
}
