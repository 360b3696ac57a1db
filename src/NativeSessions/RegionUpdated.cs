/*
 * Dirty-rectangle notification; VNCSession forwards native region updates to it unchanged.
 */
namespace Daldevel.NativeSessions
{
    public delegate void RegionUpdated(int x, int y, int width, int height);
}
