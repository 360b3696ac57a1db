namespace Daldevel.NativeSessions
{
    /// <summary>
    /// One display of an ARD server, as the native display info lays it out (12 bytes).
    /// </summary>
    public struct Display2
    {
        public uint displayId;
        public int Width;
        public int Height;
    }
}
