using System.Globalization;
using System.Text.RegularExpressions;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class AlphaNumericComparator
    {
        /// <summary>
        /// Compares two names with their runs of digits taken as numbers ("A2" before "A10") and
        /// the rest by the culture, ignoring case.
        /// </summary>
        public static int Compare(string a, string b, CultureInfo culture)
        {
            string[] partsA = Regex.Split(a ?? string.Empty, "([0-9]+)");
            string[] partsB = Regex.Split(b ?? string.Empty, "([0-9]+)");
            for (int i = 0; i < partsA.Length && i < partsB.Length; i++)
            {
                string numberA = partsA[i].TrimStart('0');
                string numberB = partsB[i].TrimStart('0');
                int result = i % 2 == 0 ? string.Compare(partsA[i], partsB[i], culture, CompareOptions.IgnoreCase)
                    : numberA.Length != numberB.Length ? numberA.Length.CompareTo(numberB.Length)
                    : string.CompareOrdinal(numberA, numberB);
                if (result != 0)
                {
                    return result;
                }
            }
            return partsA.Length.CompareTo(partsB.Length);
        }
    }
}
