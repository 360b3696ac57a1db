using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// A data source over one file in the RDMExport format: the entries are read into the engine
    /// when it opens, and the file is written again after each change, or once for a batch.
    /// </summary>
    public class BaseConnectionDataSource
    {
        private int batchDepth;

        /// <summary>
        /// Opens the data file, making an empty one when it does not exist.
        /// </summary>
        public BaseConnectionDataSource(string fileName)
        {
            FileName = fileName;

            if (File.Exists(fileName))
            {
                var export = (RDMExport)SerializationManager.LoadObjectFromFile(fileName, typeof(RDMExport));
                ID = export.DatabaseID;
                Engine.Connections = export.Connections;
            }

            if (string.IsNullOrEmpty(ID))
            {
                ID = Guid.NewGuid().ToString();
            }

            if (!File.Exists(fileName))
            {
                Save();
            }
        }

        /// <summary>
        /// The entries of the data source.
        /// </summary>
        public ConnectionEngine Engine { get; } = new ConnectionEngine();

        public string FileName { get; }

        /// <summary>
        /// The data source's id, kept in its file.
        /// </summary>
        public string ID { get; private set; }

        /// <summary>
        /// Holds the writes until the matching EndBatch.
        /// </summary>
        public void BeginBatch()
        {
            batchDepth++;
        }

        /// <summary>
        /// Ends a batch; the outermost one writes the file once.
        /// </summary>
        public void EndBatch()
        {
            if (batchDepth > 0 && --batchDepth == 0)
            {
                Save();
            }
        }

        /// <summary>
        /// The passwords are kept with the entries in the data file, so the entry already holds them.
        /// </summary>
        public void ResolvePasswords(Connection connection)
        {
        }

        /// <summary>
        /// Writes the entries to the data file, unless a batch is open.
        /// </summary>
        public void Save()
        {
            if (batchDepth == 0)
            {
                SerializationManager.SaveObjectToFile(FileName, new RDMExport { Version = 2, Connections = Engine.Connections, DatabaseID = ID });
            }
        }
    }
}
