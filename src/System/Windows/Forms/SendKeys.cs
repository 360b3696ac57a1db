/*
 * Presses one named key through the shared keyboard simulator, in the style of the Windows Forms
 * SendKeys API. Send removes every brace, upper-cases the rest and matches it against a fixed list
 * of key names and aliases. A match sends a single KeyPress; anything else is only logged as a
 * warning, so plain text, modifier combinations and repeat counts are not typed.
 */
using System;
using System.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;

namespace System.Windows.Forms
{
    #region Class SendKeys

    public class SendKeys
    {
        public static void Send(string keys)
        {
            // Braces are removed anywhere in the string, so "{enter}" and "ent{er}" both become
            // "ENTER"; a null argument makes Where throw ArgumentNullException.
            char[] specialChars = new char[] { '{', '}' };

            string text = new string(keys.Where(c => !specialChars.Contains(c)).ToArray());

            // Upper-casing makes the match case-insensitive, and ToUpper follows the current
            // culture.
            text = text.ToUpper();

            // NOOP marks no match and decides between sending and logging below.
            VirtualKeyCode code = VirtualKeyCode.NOOP;

            switch (text)
            {
                case "CTRL":
                    // Ctrl and Alt map to the left-hand keys, LCONTROL and LMENU, and are sent as
                    // a lone key press, not held down for a following key.
                    code = VirtualKeyCode.LCONTROL;
                    break;
                case "ALT":
                    code = VirtualKeyCode.LMENU;
                    break;
                case "BKSP":
                case "BACKSPACE":
                // Three spellings of Backspace map to one code; DEL/DELETE and INS/INSERT are
                // handled the same way.
                case "BS":
                    code = VirtualKeyCode.BACK;
                    break;
                case "CAPSLOCK":
                    code = VirtualKeyCode.CAPITAL;
                    break;
                case "DEL":
                case "DELETE":
                    code = VirtualKeyCode.DELETE;
                    break;
                case "DOWN":
                    code = VirtualKeyCode.DOWN;
                    break;
                case "END":
                    code = VirtualKeyCode.END;
                    break;
                case "ENTER":
                // "~" is an alias for Enter, matching only when it is the whole string after brace
                // removal.
                case "~":
                    code = VirtualKeyCode.RETURN;
                    break;
                case "ESC":
                    code = VirtualKeyCode.ESCAPE;
                    break;
                case "HOME":
                    code = VirtualKeyCode.HOME;
                    break;
                case "INS":
                case "INSERT":
                    code = VirtualKeyCode.INSERT;
                    break;
                case "LEFT":
                    code = VirtualKeyCode.LEFT;
                    break;
                case "RIGHT":
                    code = VirtualKeyCode.RIGHT;
                    break;
                case "TAB":
                    code = VirtualKeyCode.TAB;
                    break;
                case "UP":
                    code = VirtualKeyCode.UP;
                    break;
                // Function keys F1 to F16 are supported; F17 and above fall through to the
                // warning.
                case "F1":
                    code = VirtualKeyCode.F1;
                    break;
                case "F2":
                    code = VirtualKeyCode.F2;
                    break;
                case "F3":
                    code = VirtualKeyCode.F3;
                    break;
                case "F4":
                    code = VirtualKeyCode.F4;
                    break;
                case "F5":
                    code = VirtualKeyCode.F5;
                    break;
                case "F6":
                    code = VirtualKeyCode.F6;
                    break;
                case "F7":
                    code = VirtualKeyCode.F7;
                    break;
                case "F8":
                    code = VirtualKeyCode.F8;
                    break;
                case "F9":
                    code = VirtualKeyCode.F9;
                    break;
                case "F10":
                    code = VirtualKeyCode.F10;
                    break;
                case "F11":
                    code = VirtualKeyCode.F11;
                    break;
                case "F12":
                    code = VirtualKeyCode.F12;
                    break;
                case "F13":
                    code = VirtualKeyCode.F13;
                    break;
                case "F14":
                    code = VirtualKeyCode.F14;
                    break;
                case "F15":
                    code = VirtualKeyCode.F15;
                    break;
                case "F16":
                    code = VirtualKeyCode.F16;
                    break;
                // ADD, SUBTRACT, MULTIPLY and DIVIDE map to the numeric keypad's arithmetic keys.
                case "ADD":
                    code = VirtualKeyCode.ADD;
                    break;
                case "SUBTRACT":
                    code = VirtualKeyCode.SUBTRACT;
                    break;
                case "MULTIPLY":
                    code = VirtualKeyCode.MULTIPLY;
                    break;
                case "DIVIDE":
                    code = VirtualKeyCode.DIVIDE;
                    break;
            }

            if (code != VirtualKeyCode.NOOP)
            {
                SendKeyManager.KeyboardSimulator.KeyPress(code);
            }
            else
            {
                // Logs the original argument, so the message keeps its braces and case.
                LogManager.LogDebug($"Unsupported key code: {keys}", DebugLevel.Warning);
            }
        }
    }

    #endregion
}
