// Stand-in for the Unity engine: the keyboard, driven by the host (HoldKey is the host's entry, not Unity's).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Percent = 37, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
        Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        RightAlt = 307, LeftAlt = 308, RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312,
        AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6,
        JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13,
        JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19
    }

    public static class Input
    {
        static readonly Dictionary<KeyCode, int> remaining = new Dictionary<KeyCode, int>();
        static HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> previous = new HashSet<KeyCode>();

        /// <summary>Host entry: the key is down for the next <paramref name="frames"/> frames.</summary>
        public static void HoldKey(KeyCode key, int frames = 1)
        {
            remaining.TryGetValue(key, out var r);
            remaining[key] = Math.Max(r, frames);
        }

        /// <summary>Keys held this frame (the Rewired stand-in's keyboard reads them).</summary>
        public static IEnumerable<KeyCode> HeldKeys => held;

        internal static void BeginFrame()
        {
            previous = held;
            held = new HashSet<KeyCode>(remaining.Where(kv => kv.Value > 0).Select(kv => kv.Key));
            foreach (var k in remaining.Keys.ToList())
                if (--remaining[k] <= 0) remaining.Remove(k);
        }

        internal static void Reset() { remaining.Clear(); held.Clear(); previous.Clear(); }

        /// <summary>
        /// Only keys queued through HoldKey are ever down; no device is read, unlike Unity's Input.
        /// </summary>
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !previous.Contains(key);
        public static bool GetKeyUp(KeyCode key) => previous.Contains(key) && !held.Contains(key);
    }
}
