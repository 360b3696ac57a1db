/*
 * Delivers a new cursor by id: native image data, position, size and hotspot.
 */
using System;

namespace Daldevel.NativeSessions
{
    public delegate void OnNewCursor(long id, IntPtr data, uint x, uint y, uint w, uint h, uint hotX, uint hotY);
}
