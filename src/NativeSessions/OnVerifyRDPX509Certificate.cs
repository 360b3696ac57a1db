/*
 * Certificate check callback given certificate data, hostname, port and flags; returns bool.
 */
using System;

namespace Daldevel.NativeSessions
{
    public delegate bool OnVerifyRDPX509Certificate(String data, String hostname, short port, uint flags);
}
