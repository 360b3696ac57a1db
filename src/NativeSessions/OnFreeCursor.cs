/*
 * Cursor release callback taking a cursor id and returning a native pointer.
 */
using System;

namespace Daldevel.NativeSessions
{
    public delegate IntPtr OnFreeCursor(long id);
}
