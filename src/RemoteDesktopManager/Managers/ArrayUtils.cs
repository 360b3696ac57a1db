namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Helpers for arrays.
    /// </summary>
    public static class ArrayUtils
    {
        /// <summary>
        /// An empty array of strings.
        /// </summary>
        public static string[] Empty => Array.Empty<string>();

        /// <summary>
        /// Whether the array is null or has no item.
        /// </summary>
        public static bool IsNullOrEmpty<T>(T[] array)
        {
            return array == null || array.Length == 0;
        }
    }
}
