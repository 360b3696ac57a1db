/*
 * Wraps a POSIX shared memory object as an IMemoryBuffer: one side creates it by name and maps it
 * read-write, and another side opens the same name and maps it read-only. Creating runs shm_open
 * with exclusive create, then ftruncate to set the size, then mmap. Opening runs a read-only
 * shm_open and then mmap. Both paths close the descriptor once the memory is mapped, because the
 * mapping stays valid without it. shm_open and shm_unlink are tried in libc first and fall back to
 * librt, with a static flag that records the switch for the whole process.
 */
using System;
using System.Runtime.InteropServices;
using static Mono.Unix.Native.Syscall;
using Mono.Unix;
using Mono.Unix.Native;

namespace Daldevel.NativeSessions
{
    public class SharedMemoryBuffer : IMemoryBuffer
    {
        /// <summary>
        /// Set only by NewInstanceCreate, so only the creating side removes the name on Dispose and
        /// readers leave it in place.
        /// </summary>
        private bool unlink;

        /// <summary>
        /// These are passed straight to shm_open, so they must equal the platform's flag values; 64
        /// and 128 are the Linux values for O_CREAT and O_EXCL.
        /// </summary>
        private const int O_RDONLY = 0;
        private const int O_WRONLY = 1;
        private const int O_RDWR = 2;
        private const int O_CREAT = 64;
        private const int O_EXCL = 128;

        [DllImport("libc", EntryPoint = "shm_open", CallingConvention = CallingConvention.Cdecl)]
        static private extern int libc_shm_open(string name, int openFlags, uint mode);

        [DllImport("librt.so.1", EntryPoint = "shm_open", CallingConvention = CallingConvention.Cdecl)]
        static private extern int librt_shm_open(string name, int openFlags, uint mode);

        [DllImport("libc", EntryPoint = "close", CallingConvention = CallingConvention.Cdecl)]
        static private extern int close(int fd);

        [DllImport("librt.so.1", EntryPoint = "shm_unlink", CallingConvention = CallingConvention.Cdecl)]
        static private extern int librt_shm_unlink(string name);

        [DllImport("libc", EntryPoint = "shm_unlink", CallingConvention = CallingConvention.Cdecl)]
        static private extern int libc_shm_unlink(string name);

        [DllImport("libc", EntryPoint = "ftruncate", CallingConvention = CallingConvention.Cdecl)]
        private static extern int ftruncate(int fd, long length);

        private SharedMemoryBuffer()
        {
            Lock = new object();
        }

        /// <summary>
        /// Shared by every instance and by both wrappers. Once a failed libc call sets it to true,
        /// it is never reset.
        /// </summary>
        private static bool UseLibrt { get; set; } = false;
        public IntPtr Handle { get; private set; } = IntPtr.Zero;
        public object Lock { get; }
        public String Name { get; private set; } = null;
        public int Size { get; private set; } = 0;

        public static IMemoryBuffer NewInstanceCreate(string name, int size)
        {
            if (size <= 0)
                return null;

            // shm_open names start with a slash, so a name such as "frames" becomes "/frames".
            SharedMemoryBuffer buffer = new SharedMemoryBuffer()
            {
                Size = size,
                unlink = true,
                Name = "/" + name
            };

            // O_EXCL makes this fail when the name already exists, so two creators cannot share
            // one name.
            int fd = CreateSharedBuffer(buffer.Name, buffer.Size);
            if (fd < 0)
                return null;

            // Maps the whole requested size, which ftruncate in CreateSharedBuffer has already
            // given the object.
            buffer.Handle = mmap(IntPtr.Zero, (ulong)size, MmapProts.PROT_WRITE | MmapProts.PROT_READ, MmapFlags.MAP_SHARED, fd, 0);

            if (buffer.Handle == Syscall.MAP_FAILED)
                return null;

            Syscall.close(fd);

            return buffer;
        }

        public static IMemoryBuffer NewInstanceRead(string name, int size)
        {
            if (size <= 0)
                return null;

            // Sets no unlink here. The size is not read from the object, so the caller must pass
            // the size the creator used.
            SharedMemoryBuffer buffer = new SharedMemoryBuffer()
            {
                Size = size,
                Name = "/" + name
            };

            int fd = OpenSharedBuffer(buffer.Name);
            if (fd < 0)
                return null;

            // Read-only protection matches the O_RDONLY open, so any write through this Handle
            // faults.
            buffer.Handle = mmap(IntPtr.Zero, (ulong)size, MmapProts.PROT_READ, MmapFlags.MAP_SHARED, fd, 0);

            if (buffer.Handle == Syscall.MAP_FAILED)
                return null;

            Syscall.close(fd);

            return buffer;
        }

        /// <summary>
        /// Unlinking removes only the name. Mappings already held by other processes stay valid
        /// until they unmap. The unlink result is ignored. Runs under Lock, so that a reader holding
        /// it finishes first.
        /// </summary>
        public void Dispose()
        {
            lock (Lock)
            {
                if (Handle != IntPtr.Zero)
                {
                    munmap(Handle, (ulong)Size);
                    Handle = IntPtr.Zero;
                    Size = 0;
                }

                if (unlink)
                {
                    DestroySharedBuffer(Name);
                }
            }
        }

        /// <summary>
        /// The default mode 384 is octal 0600, which gives read and write access to the owning user
        /// only.
        /// </summary>
        static private int shm_open_wrapper(string name, int openFlag = O_CREAT | O_EXCL | O_RDWR, uint mode = 384)
        {
            int ret = 0;

            if (UseLibrt)
            {
                ret = librt_shm_open(name, openFlag, mode);
            }
            else
            {
                // Any exception from the libc call, such as a missing entry point, switches to
                // librt and retries once. The retry takes the librt branch, so an exception there
                // reaches the caller.
                try
                {
                    ret = libc_shm_open(name, openFlag, mode);
                }
                catch
                {
                    UseLibrt = true;
                    return shm_open_wrapper(name, openFlag, mode);
                }
            }

            return ret;
        }

        /// <summary>
        /// Uses the same libc-then-librt fallback as shm_open_wrapper and shares its UseLibrt flag.
        /// </summary>
        static private int shm_unlink_wrapper(string name)
        {
            int ret = 0;

            if (UseLibrt)
            {
                ret = librt_shm_unlink(name);
            }
            else
            {
                try
                {
                    ret = libc_shm_unlink(name);
                }
                catch
                {
                    UseLibrt = true;
                    return shm_unlink_wrapper(name);
                }
            }

            return ret;
        }

        static private int CreateSharedBuffer(String name, int size)
        {
            int fd = shm_open_wrapper(name, O_CREAT | O_EXCL | O_RDWR, 384);
            if (fd < 0)
            {
                return -1;
            }

            // A newly created object has length 0, and ftruncate gives it the requested size. If
            // that fails, the descriptor is closed before -1 is returned.
            if (ftruncate(fd, size) != 0)
            {
                close(fd);
                return -1;
            }

            return fd;
        }

        static private void DestroySharedBuffer(String name)
        {
            shm_unlink_wrapper(name);
        }

        static private int OpenSharedBuffer(String name)
        {
            int fd = shm_open_wrapper(name, O_RDONLY, 384);
            if (fd < 0)
            {
                return -1;
            }

            return fd;
        }
    }
}
