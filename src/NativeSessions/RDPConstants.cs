/*
 * Holds numeric flag and code values for pointer input, keyboard input, keycode families and Apple
 * keyboard layouts as public static readonly fields, so callers read them without an instance. The
 * flag values are single bits that callers combine with OR and test with AND. The Apple section
 * adds a lookup table that maps a position to one of three layout types. Because the fields are
 * readonly rather than const, they are set when the type initializes and cannot appear in switch
 * case labels or attribute arguments.
 */
using Daldevel.RemoteDesktopManager;
using System.Runtime.CompilerServices;

namespace Daldevel.NativeSessions
{
    public class RDPConstants
    {
        /// <summary>
        /// Has no state to set up: every member is static, so an instance adds nothing.
        /// </summary>
        public RDPConstants() { }
        // Pointer flags

        public static readonly int PTRFLAGS_WHEEL_NEGATIVE = 256;
        /// <summary>
        /// Pointer flags combine by OR, so a wheel event with PTRFLAGS_WHEEL_NEGATIVE set is 512 |
        /// 256 = 768.
        /// </summary>
        public static readonly int PTRFLAGS_WHEEL = 512;
        public static readonly int PTRFLAGS_MOVE = 2048;
        public static readonly int PTRFLAGS_LBUTTON = 4096;
        public static readonly int PTRFLAGS_MBUTTON = 16384;
        /// <summary>
        /// The right button is 8192 and the middle button is 16384, so the order here is not the
        /// bit order.
        /// </summary>
        public static readonly int PTRFLAGS_RBUTTON = 8192;
        /// <summary>
        /// OR-ed with a button bit to mark a press, so a left button press is 4096 | 32768 = 36864.
        /// </summary>
        public static readonly int PTRFLAGS_DOWN = 32768;

        /// <summary>
        /// The X flags are a separate set from the pointer flags. PTR_XFLAGS_DOWN has the same
        /// value as PTRFLAGS_DOWN, 32768, but it goes with the X button bits.
        /// </summary>
        public static readonly int PTR_XFLAGS_BUTTON1 = 1;
        public static readonly int PTR_XFLAGS_BUTTON2 = 2;
        public static readonly int PTR_XFLAGS_DOWN = 32768;

        // Keyboard flags

        public static readonly int KBD_SYNC_SCROLL_LOCK = 0x00000001;
        /// <summary>
        /// These are lock-state bits, one per lock key, so Num Lock and Caps Lock together give 0x2
        /// | 0x4 = 0x6.
        /// </summary>
        public static readonly int KBD_SYNC_NUM_LOCK = 0x00000002;
        public static readonly int KBD_SYNC_CAPS_LOCK = 0x00000004;
        public static readonly int KBD_SYNC_KANA_LOCK = 0x00000008;

        /// <summary>
        /// Down and release are separate bits, and EXTENDED can be OR-ed with either, as in 0x8000
        /// | 0x0100 = 0x8100.
        /// </summary>
        public static readonly int KBD_FLAGS_DOWN = 0x4000;
        public static readonly int KBD_FLAGS_RELEASE = 0x8000;
        public static readonly int KBD_FLAGS_EXTENDED = 0x0100;

        /// <summary>
        /// Has the same value as KBD_FLAGS_EXTENDED but is typed ushort.
        /// </summary>
        public static readonly ushort KBDEXT = 0x0100;

        // Keycode types

        public static readonly uint KEYCODE_TYPE_APPLE = 1;      // Apple keyboard
        /// <summary>
        /// Keycode family identifiers start at 1, so a value of 0 matches none of them.
        /// </summary>
        public static readonly uint KEYCODE_TYPE_EVDEV = 2;      // evdev keyboard
        public static readonly uint KEYCODE_TYPE_XKB = 3;        // xkb keyboard

        // Apple keyboard

        /* The Apple keyboard type. */
        public static readonly int APPLE_KEYBOARD_TYPE_ANSI = 0;
        /// <summary>
        /// The three layout values run from 0 to 2, and they are the only values stored in
        /// APPLE_KEYBOARDS.
        /// </summary>
        public static readonly int APPLE_KEYBOARD_TYPE_ISO = 1;
        public static readonly int APPLE_KEYBOARD_TYPE_JIS = 2;

        /// <summary>
        /// The entries read the layout fields declared above it. Static initializers run in textual
        /// order, so if those fields were moved below this array, every entry would read 0, the
        /// ANSI value. The table is read by position and has no bounds check of its own. Readonly
        /// only fixes the array reference, so its entries can still be overwritten.
        /// </summary>
        public static readonly int[] APPLE_KEYBOARDS = {
          APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI,
          APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI,
          APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI,
          APPLE_KEYBOARD_TYPE_ISO,
          APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI,
          APPLE_KEYBOARD_TYPE_ISO, APPLE_KEYBOARD_TYPE_JIS,
          APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ISO, APPLE_KEYBOARD_TYPE_JIS,
          APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ISO, APPLE_KEYBOARD_TYPE_JIS,
          APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ISO, APPLE_KEYBOARD_TYPE_JIS,
          APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_JIS, APPLE_KEYBOARD_TYPE_JIS,
          APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ISO, APPLE_KEYBOARD_TYPE_JIS,
          APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI,
          APPLE_KEYBOARD_TYPE_ISO, APPLE_KEYBOARD_TYPE_JIS,
          APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI,
          APPLE_KEYBOARD_TYPE_ISO, APPLE_KEYBOARD_TYPE_JIS,
          APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI,
          APPLE_KEYBOARD_TYPE_ISO, APPLE_KEYBOARD_TYPE_JIS,
          APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI,
          APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI,
          APPLE_KEYBOARD_TYPE_ISO, APPLE_KEYBOARD_TYPE_JIS,
          APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ISO, APPLE_KEYBOARD_TYPE_JIS,
          APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ISO, APPLE_KEYBOARD_TYPE_JIS,
          APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ISO,
          APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ISO,
          APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ISO,
          APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ISO, APPLE_KEYBOARD_TYPE_JIS,
          APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI,
          APPLE_KEYBOARD_TYPE_ISO,
          APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI,
          APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI,
          APPLE_KEYBOARD_TYPE_ISO,
          APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI,
          APPLE_KEYBOARD_TYPE_ANSI, APPLE_KEYBOARD_TYPE_ANSI
        };

        /* These constants are from CGEventTypes.h in Mac OS X
           development tools framework. */
        public static readonly uint APPLE_VK_ANSI_Grave = 50;
        public static readonly uint APPLE_VK_ISO_Section = 10;

        public static readonly uint APPLE_VK_CapsLock = 57;
    }
}
