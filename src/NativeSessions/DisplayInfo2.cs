using System.Runtime.InteropServices;

namespace Daldevel.NativeSessions;
/// <summary>
/// Pack = 1 with sequential layout must match the native structure byte for byte.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct DisplayInfo2
{
    public ushort version;
    public ushort globalDisplayWidth;    // Overall virtual display area being controlled (ex: the rectangle containing all display bounding boxes)
    public ushort globalDisplayHeight;
    public ushort globalBackingWidth;    // The drawable area by the controlled display - Scaled display size or native resolution (e.g. Retina resolution)
    public ushort globalBackingHeight;
    public int displayId;
    public uint displayFlags;
    public ushort numberOfDisplays;
    /// <summary>
    /// Always marshalled as exactly 25 entries, whatever numberOfDisplays says.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 25)]
    public Display2[] displays;
}
