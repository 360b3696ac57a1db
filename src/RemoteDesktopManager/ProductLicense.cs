/*
 * An otherwise empty class that holds the nested ProductNames enum.
 */
namespace Daldevel.RemoteDesktopManager
{
    public class ProductLicense
    {
        public enum ProductNames
        {
            RemoteDesktopManager,
        }
    }
}
