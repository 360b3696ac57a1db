/*
 * Groups batch actions; General is 0 and Web is 1.
 */
namespace Daldevel.RemoteDesktopManager
{
    public enum BatchActionCategory
    {
        General,
        Web,
    }
}
