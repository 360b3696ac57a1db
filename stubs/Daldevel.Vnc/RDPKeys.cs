namespace Daldevel.Vnc
{
    /// <summary>
    /// X11 keysym values of the modifier keys that a VNC session can replace.
    /// </summary>
    public static class RDPKeys
    {
        public const uint XK_Shift_L = 0xffe1;
        public const uint XK_Control_L = 0xffe3;
        public const uint XK_Alt_L = 0xffe9;
        public const uint XK_Super_L = 0xffeb;
    }
}
