/*
 * Static key-state helpers over user32. IsKeyDown and IsKeyToggled decode GetKeyState, the state
 * tracked for the calling thread's message queue, into Down and Toggled flags. WaitForKeyUp polls
 * GetAsyncKeyState, the current physical state, until the key is released or a timeout passes.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace Solnolia.Common.Components.KeyboardHandling {
    public abstract class Keyboard {
        [Flags]
        private enum KeyStates {
            None = 0,
            Down = 1,
            Toggled = 2
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        private static extern short GetKeyState(int keyCode);

        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        private static extern short GetAsyncKeyState(int keyCode);

        private static KeyStates GetKeyState(Keys key) {
            KeyStates keyState = KeyStates.None;

            // The short widens to int with its sign. For example, -127 (0xFF81) has bit 0x8000 and
            // bit 1 set, which gives Down|Toggled.
            short retVal = GetKeyState((int)key);

            //If the high-order bit is 1, the key is down
            //otherwise, it is up.
            if ((retVal & 0x8000) == 0x8000)
                keyState |= KeyStates.Down;

            //If the low-order bit is 1, the key is toggled.
            if ((retVal & 1) == 1)
                keyState |= KeyStates.Toggled;

            return keyState;
        }

        public static bool IsKeyDown(Keys key) {
            return KeyStates.Down == (GetKeyState(key) & KeyStates.Down);
        }

        public static bool IsKeyToggled(Keys key) {
            return KeyStates.Toggled == (GetKeyState(key) & KeyStates.Toggled);
        }

        // Detta kaldes Debouncing :)
        public static bool WaitForKeyUp(Keys key, int nTimeout) {
            // A negative value means the high bit is set and the key is held. A key that is
            // already up skips the wait and returns true at once.
            if (GetAsyncKeyState((int)key) < 0) {
                // The timeout becomes an absolute TickCount deadline. For example, nTimeout 500 at
                // tick 10000 polls every 100 ms until tick 10500.
                nTimeout += Environment.TickCount;
                while (GetAsyncKeyState((int)key) < 0 &&
                       nTimeout > Environment.TickCount) {
                    Thread.Sleep(100);
                }
            }
            // The last read decides the result: false means the key was still held when the
            // deadline passed.
            return GetAsyncKeyState((int)key) >= 0;
        }
    }
}
