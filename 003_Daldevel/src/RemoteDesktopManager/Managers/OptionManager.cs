namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class OptionManager
    {
        public static Options Options { get; set; }
        public static void SaveOptions(bool x)
        {
            throw new NotImplementedException();
        }
    }
}
