namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Loads and saves the user's options in the descriptor's option file.
    /// </summary>
    public static class OptionManager
    {
        private static Options options;

        /// <summary>
        /// The options, loaded from the option file on first use; defaults when it is missing or
        /// cannot be read.
        /// </summary>
        public static Options Options
        {
            get { return options ??= LoadOptions(); }
            set { options = value; }
        }

        /// <summary>
        /// Reads the options from the option file again.
        /// </summary>
        public static Options LoadOptions()
        {
            try
            {
                if (File.Exists(FileManager.CurrentOptionFileName))
                {
                    return options = (Options)SerializationManager.LoadObjectFromFile(FileManager.CurrentOptionFileName, typeof(Options));
                }
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);
            }

            return options = new Options();
        }

        /// <summary>
        /// Writes the options to the option file; with showError, a failure is shown to the user.
        /// </summary>
        public static void SaveOptions(bool showError)
        {
            try
            {
                SerializationManager.SaveObjectToFile(FileManager.CurrentOptionFileName, Options);
            }
            catch (Exception ex)
            {
                LogManager.LogError(ex);

                if (showError)
                {
                    Kernel.UIService.ShowErrorMessage(ex.Message);
                }
            }
        }
    }
}
