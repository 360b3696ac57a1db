/*
 * Pairs a native cursor pointer with its Gdk cursor and an optional memory buffer.
 */
namespace Daldevel.NativeSessions;

public struct RDPCursor
{
    public IntPtr data;
    public Gdk.Cursor cursor;
    public IMemoryBuffer? buffer;
}
