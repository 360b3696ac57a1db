namespace Daldevel.RemoteDesktopManager.Properties
{
    public static class UIResources
    {
        public static string mnuAutomaticAutofillWeb { get; set; }
    }
}
