using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ImportExportManager
    {
        public static void RegisterAddOn(ISessionImportAddOn addOn, bool isAddOn)
        {
            throw new NotImplementedException();
        }
        public static ImportResult ImportFromRDMString(string group, string text)
        {
            throw new NotImplementedException();
        }
    }
}
