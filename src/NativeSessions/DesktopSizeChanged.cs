/*
 * Resize notification with new width and height; VNCSession raises it after reallocating its
 * buffer.
 */
namespace Daldevel.NativeSessions
{
    public delegate void DesktopSizeChanged(int width, int height);
}
