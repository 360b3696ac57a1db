namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Where the program's binaries and files are.
    /// </summary>
    public static class FileManager
    {
        /// <summary>
        /// The folder of the program's binaries.
        /// </summary>
        public static string ApplicationDirectory => AppContext.BaseDirectory;

        /// <summary>
        /// The program's folder: the descriptor's sub directory under the user's data folder.
        /// </summary>
        public static string ApplicationDataDirectory
        {
            get
            {
                var subDirectory = ApplicationManager.Descriptor.LocalApplicationSubDirectory.Replace('\\', Path.DirectorySeparatorChar);
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), subDirectory);
            }
        }

        /// <summary>
        /// The option file in the program's folder.
        /// </summary>
        public static string CurrentOptionFileName => Path.Combine(ApplicationDataDirectory, ApplicationManager.Descriptor.OptionFileName);

        /// <summary>
        /// The layout file in the program's folder.
        /// </summary>
        public static string CurrentOptionLayoutFileName => Path.Combine(ApplicationDataDirectory, ApplicationManager.Descriptor.OptionLayoutFileName);

        /// <summary>
        /// The data file of the data source in the program's folder.
        /// </summary>
        public static string DataSourceFileName => Path.Combine(ApplicationDataDirectory, ApplicationManager.Descriptor.OptionBaseFileName + ApplicationManager.Descriptor.DefaultExtension);

        /// <summary>
        /// The log file in the program's folder.
        /// </summary>
        public static string LogFileName => Path.Combine(ApplicationDataDirectory, ApplicationManager.Descriptor.OptionBaseFileName + ".log");
    }
}
