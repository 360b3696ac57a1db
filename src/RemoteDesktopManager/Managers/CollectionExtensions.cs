namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Extension methods on arrays and sequences used across the managers.
    /// </summary>
    public static class CollectionExtensions
    {
        /// <summary>
        /// True when the array is null or has no element.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this T[] source)
        {
            return source == null || source.Length == 0;
        }

        /// <summary>
        /// True when the array has no element (null counts as empty).
        /// </summary>
        public static bool IsEmpty<T>(this T[] source)
        {
            return source == null || source.Length == 0;
        }

        /// <summary>
        /// An array holding only this item.
        /// </summary>
        public static T[] ToSingleArray<T>(this T item)
        {
            return new[] { item };
        }

        /// <summary>
        /// The array itself, or an empty array for null.
        /// </summary>
        public static T[] OrEmpty<T>(this T[] source)
        {
            return source ?? Array.Empty<T>();
        }

        /// <summary>
        /// Runs the action on each element of the sequence.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }
    }
}
