using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ImportExportManager
    {
        private static readonly List<ISessionImportAddOn> importAddOns = new List<ISessionImportAddOn>();

        /// <summary>
        /// The registered import add-ons.
        /// </summary>
        public static ISessionImportAddOn[] ImportAddOns => importAddOns.ToArray();

        /// <summary>
        /// Registers an import add-on.
        /// </summary>
        public static void RegisterAddOn(ISessionImportAddOn addOn, bool isAddOn)
        {
            importAddOns.Add(addOn);
        }
        public static ImportResult ImportFromRDMString(string group, string text)
        {
            throw new NotImplementedException();
        }
    }
}
