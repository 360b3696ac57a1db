/*
 * VNC certificate check taking raw data and size; VNCSession returns its integer result to native
 * code.
 */
using System;

namespace Daldevel.NativeSessions
{
    public delegate int VerifyCertificate(IntPtr data, int size);
}
