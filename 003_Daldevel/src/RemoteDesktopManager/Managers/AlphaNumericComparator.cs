using System.Globalization;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class AlphaNumericComparator
    {
        public static int Compare(string a, string b, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
