/*
 * Framebuffer encoding choices whose explicit numeric values match the RFB encoding numbers.
 */
namespace Daldevel.NativeSessions
{
    public enum Encoding
    {
        Raw = 0,        
        Hextile = 5,
        ZLib = 6,
        Tight = 7,
        Zrle = 16
    }
}
