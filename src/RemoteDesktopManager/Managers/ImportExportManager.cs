using Daldevel.RemoteDesktopManager.Business;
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
        /// <summary>
        /// Adds the entries of an RDMExport text into the folder of the data source; their own
        /// folders go below it. Throws when the text is not an RDMExport.
        /// </summary>
        public static ImportResult ImportFromRDMString(string group, string text)
        {
            var export = (RDMExport)SerializationManager.LoadObjectFromString(text, typeof(RDMExport));
            var added = export.Connections ?? Array.Empty<Connection>();
            var dataSource = ConnectionManager.DataSource;

            dataSource.BeginBatch();
            try
            {
                foreach (var connection in added)
                {
                    connection.Group = string.IsNullOrEmpty(connection.Group) ? group : string.IsNullOrEmpty(group) ? connection.Group : group + "\\" + connection.Group;
                    ConnectionManager.SaveConnection(dataSource, connection, null, false, false);
                }
            }
            finally
            {
                dataSource.EndBatch();
            }

            return new ImportResult { Added = added };
        }
    }
}
