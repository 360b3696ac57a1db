/*
 * Fixed-layout pixel description for native interop: bit depth, byte order, the true-color flag,
 * and the maximum and shift for each channel.
 */
using System;
using System.Runtime.InteropServices;

namespace Daldevel.NativeSessions
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PixelFormat
    {
        public byte bitsPerPixel;
        public byte depth;
        public byte bigEndian;
        public byte trueColor;
        public UInt16 redMax;
        public UInt16 greenMax;
        public UInt16 blueMax;
        public byte redShift;
        public byte greenShift;
        public byte blueShift;
        /// <summary>
        /// Pack = 1 with three inline padding bytes gives a 16-byte struct.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] padding;
    }
}
