namespace Daldevel.NativeSessions
{
    public struct Display2
    {
        public uint displayId;
        public int Width;
        public int Height;
    }
}
