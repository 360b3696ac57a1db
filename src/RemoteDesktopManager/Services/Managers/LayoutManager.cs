/*
 * Loads and saves one layout object of any type to the single options layout file through
 * SerializationManager. All failures are logged silently and never thrown to the caller.
 */
using Daldevel.RemoteDesktopManager.Managers;
using System;
using System.IO;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Services.Managers
{
    public static class LayoutManager
    {
        public static T LoadLayout<T>()
        {
            // A missing file skips deserialization and yields default(T), which is null for
            // reference types.
            if (File.Exists(FileManager.CurrentOptionLayoutFileName))
            {
                try
                {
                    // Every T shares the same file path, so loading a type other than the one last
                    // saved fails here and falls through to default.
                    return (T)SerializationManager.LoadObjectFromFile(FileManager.CurrentOptionLayoutFileName, typeof(T));
                }
                catch (Exception ex)
                {

                    LogManager.LogSilentError(ex, true);
                }
            }
            return default;
        }

        public static void SaveLayout<T>(T obj)
        {
            try
            {
                // On failure the exception is logged and the caller gets no signal that the save
                // did not happen.
                SerializationManager.SaveObjectToFile(FileManager.CurrentOptionLayoutFileName, obj);
            }
            catch (Exception ex)
            {

                LogManager.LogSilentError(ex, true);
            }

        }
    }
}
