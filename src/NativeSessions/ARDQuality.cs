/*
 * Quality levels numbered from one: Low 1, Medium 2, High 3, Full 4.
 */
namespace Daldevel.NativeSessions
{
    public enum ARDQuality
    {
        Low = 1,
        Medium,
        High,
        Full
    }
}
