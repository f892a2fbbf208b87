// Stand-in for the Unity engine (UnityEngine): Input (keys, mouse, touches, axes) fed by the host through StandIn.InputState.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Percent = 37, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
        Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        LeftCurlyBracket = 123, Pipe = 124, RightCurlyBracket = 125, Tilde = 126, Delete = 127,
        Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263, Keypad8 = 264, Keypad9 = 265,
        KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        RightAlt = 307, LeftAlt = 308, RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312,
        AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329,
        JoystickButton0 = 330, JoystickButton1 = 331, JoystickButton2 = 332, JoystickButton3 = 333
    }

    public partial class Input
    {
        public static bool GetKey(KeyCode key) => StandIn.InputState.IsHeld(key);
        public static bool GetKeyDown(KeyCode key) => StandIn.InputState.IsDown(key);
        /// <summary>
        /// An axis name that the host has not set and that is not Horizontal or Vertical reads as 0
        /// here, unlike Unity, which throws an ArgumentException for an axis that is not set up.
        /// Every nonzero value is also snapped to its sign, so a host axis of 0.3 gives 1, while
        /// Unity's raw value for an analog stick keeps its size.
        /// </summary>
        public static float GetAxisRaw(string axisName) { float v = StandIn.InputState.Axis(axisName); return v > 0 ? 1f : v < 0 ? -1f : 0f; }
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static Vector3 mousePosition => StandIn.InputState.MousePosition;
    }
}

namespace StandIn
{
    // What the host feeds into Input: held keys, one-frame presses, mouse and axes.
    public static partial class InputState
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_PendingDown = new HashSet<KeyCode>(), s_PendingUp = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_ReleaseAfterFrame = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);
        public static Vector3 MousePosition;

        public static void Reset()
        {
            s_Held.Clear(); s_PendingDown.Clear(); s_PendingUp.Clear(); s_Down.Clear(); s_Up.Clear(); s_ReleaseAfterFrame.Clear();
            s_Axes.Clear(); MousePosition = Vector3.zero;
        }

        // A press that lasts one frame: down in the next frame, released (up) in the frame after.
        public static void Press(KeyCode key) { Hold(key); s_ReleaseAfterFrame.Add(key); }
        public static void Hold(KeyCode key) { if (s_Held.Add(key)) s_PendingDown.Add(key); }
        public static void Release(KeyCode key) { if (s_Held.Remove(key)) s_PendingUp.Add(key); }
        public static void SetMouse(Vector2 position) { MousePosition = new Vector3(position.x, position.y, 0); }
        public static void SetMouseButton(int button, bool down) { if (down) Hold(KeyCode.Mouse0 + button); else Release(KeyCode.Mouse0 + button); }

        internal static bool IsHeld(KeyCode k) => s_Held.Contains(k) || s_Up.Contains(k) && s_Down.Contains(k);
        internal static bool IsDown(KeyCode k) => s_Down.Contains(k);

        internal static void BeginFrame()
        {
            s_Down.Clear(); s_Up.Clear();
            foreach (var k in s_PendingDown) s_Down.Add(k);
            foreach (var k in s_PendingUp) s_Up.Add(k);
            s_PendingDown.Clear(); s_PendingUp.Clear();
        }
        internal static void EndFrame()
        {
            s_Down.Clear(); s_Up.Clear();
            if (s_ReleaseAfterFrame.Count > 0)
            {
                foreach (var k in s_ReleaseAfterFrame) Release(k);
                s_ReleaseAfterFrame.Clear();
            }
        }

        public static bool TryKey(string name, out KeyCode key)
        {
            key = KeyCode.None;
            if (string.IsNullOrEmpty(name)) return false;
            var n = name.Trim();
            switch (n.ToLowerInvariant())
            {
                case "escape": case "esc": key = KeyCode.Escape; return true;
                case "space": key = KeyCode.Space; return true;
                case "enter": case "return": key = KeyCode.Return; return true;
                case "up": key = KeyCode.UpArrow; return true;
                case "down": key = KeyCode.DownArrow; return true;
                case "left": key = KeyCode.LeftArrow; return true;
                case "right": key = KeyCode.RightArrow; return true;
                case "backspace": key = KeyCode.Backspace; return true;
                case "tab": key = KeyCode.Tab; return true;
                case "left shift": key = KeyCode.LeftShift; return true;
                case "right shift": key = KeyCode.RightShift; return true;
                case "left ctrl": key = KeyCode.LeftControl; return true;
                case "right ctrl": key = KeyCode.RightControl; return true;
                case "mouse 0": key = KeyCode.Mouse0; return true;
                case "mouse 1": key = KeyCode.Mouse1; return true;
            }
            if (n.Length == 1 && char.IsDigit(n[0])) { key = KeyCode.Alpha0 + (n[0] - '0'); return true; }
            if (n.Length == 1 && char.IsLetter(n[0])) { key = KeyCode.A + (char.ToLowerInvariant(n[0]) - 'a'); return true; }
            return Enum.TryParse(n, true, out key);
        }

        internal static float Axis(string name)
        {
            if (s_Axes.TryGetValue(name, out var v)) return v;
            float r = 0;
            switch (name)
            {
                case "Horizontal":
                    if (IsHeld(KeyCode.RightArrow) || IsHeld(KeyCode.D)) r += 1;
                    if (IsHeld(KeyCode.LeftArrow) || IsHeld(KeyCode.A)) r -= 1;
                    break;
                case "Vertical":
                    if (IsHeld(KeyCode.UpArrow) || IsHeld(KeyCode.W)) r += 1;
                    if (IsHeld(KeyCode.DownArrow) || IsHeld(KeyCode.S)) r -= 1;
                    break;
            }
            return r;
        }
    }
}
