namespace Daldevel.NativeSessions
{
    /// <summary>
    /// VNCSession holds Lock while native code draws into the memory at Handle; Dispose takes it too.
    /// </summary>
    public interface IMemoryBuffer
    {
        int Size { get; }
        IntPtr Handle { get; }
        object Lock { get; }
        public void Dispose();
    }
}
