using System;
using System.Runtime.InteropServices;

namespace Daldevel.NativeSessions
{
    /// <summary>
    /// Process-private unmanaged memory. It is freed only by Dispose, and the contents start out
    /// uninitialized.
    /// </summary>
    public class UnmanagedMemoryBuffer : IMemoryBuffer
    {
        private UnmanagedMemoryBuffer()
        {
            Lock = new object();
        }

        public int Size { get; private set; }
        public IntPtr Handle { get; private set; }
        public object Lock { get; private set; }

        /// <summary>
        /// Handle is reset to zero, so a second Dispose returns early and does not free the memory
        /// twice. Runs under Lock, so that a reader holding it finishes first.
        /// </summary>
        public void Dispose()
        {
            lock (Lock)
            {
                if (Handle == IntPtr.Zero)
                    return;

                Marshal.FreeHGlobal(Handle);
                Handle = IntPtr.Zero;
                Size = 0;
            }
        }

        public static IMemoryBuffer NewInstance(int size)
        {
            // A size of zero or less returns null rather than an empty buffer.
            if (size <= 0)
                return null;

            UnmanagedMemoryBuffer buffer = new UnmanagedMemoryBuffer()
            {
                Size = size,
                Handle = Marshal.AllocHGlobal(size)
            };

            if (buffer.Handle != IntPtr.Zero)
                return buffer;

            return null;
        }
    }
}
