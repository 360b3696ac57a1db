using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Daldevel.NativeSessions
{
    /// <summary>
    /// This class is meant to make unmanaged memory handling safer.
    /// This class makes a null-terminated UTF-8 string from a managed string,
    /// allocates global memory to it, and disposes of it when the object
    /// falls out of scope or gets garbage collected
    /// </summary>
    public class Utf8StringContainer : IDisposable
    {
        /// <summary>
        /// A null string gives a zero handle and allocates nothing.
        /// </summary>
        public Utf8StringContainer(string? str)
        {
            if (str == null)
            {
                Handle = IntPtr.Zero;
                return;
            }
            var stringAsArray = System.Text.Encoding.UTF8.GetBytes(str);
            // One extra byte holds the terminating zero; for example, "é" is 2 UTF-8 bytes, so 3
            // are allocated.
            Handle = Marshal.AllocHGlobal(stringAsArray.Length + 1);
            Marshal.Copy(stringAsArray, 0, Handle, stringAsArray.Length);
            Marshal.WriteByte(Handle + stringAsArray.Length, 0);
        }

        public IntPtr Handle { get; protected set; }

        public static implicit operator IntPtr(Utf8StringContainer? container)
        {
            if (container == null)
            {
                return IntPtr.Zero;
            }

            return container.Handle;
        }

        /// <summary>
        /// Every conversion allocates unmanaged memory, which is freed only by Dispose.
        /// </summary>
        public static implicit operator Utf8StringContainer(string? str)
        {
            return new Utf8StringContainer(str);
        }

        /// <summary>
        /// Deallocates unmanaged memory
        /// </summary>
        public virtual void Dispose()
        {
            // Zeroing the handle makes a second Dispose call do nothing.
            if (Handle != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(Handle);
                Handle = IntPtr.Zero;
            }
        }
    }
}
