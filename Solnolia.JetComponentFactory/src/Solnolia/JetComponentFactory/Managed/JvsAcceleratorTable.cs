/*
 * Converts a native Win32 accelerator table, given by handle, into a managed lookup from WinForms
 * key combinations to command ids, and offers static tests that classify keystrokes as
 * modifier-only, menu-activating or cut/copy/paste. LoadAcceleratorsW copies the native entries
 * through CopyAcceleratorTableW into unmanaged memory, decodes each entry's modifier flags and
 * virtual key into a Keys value, and fills the dictionary. It remembers the handle it loaded so
 * that a repeated load of the same handle is skipped. The lookup methods read only the dictionary,
 * which starts empty until a load fills it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Diagnostics;

namespace Solnolia.JetComponentFactory.Managed
{
    public class JvsAcceleratorTable : IDisposable
    {
        /// <summary>
        /// Bit values of the native entry's modifier byte; only these three bits are decoded, and
        /// any other bits are ignored.
        /// </summary>
        [Flags]
        private enum acceleratorFlags : byte
        {
            FSHIFT = 0x04,
            FCONTROL = 0x08,
            FALT = 0x10
        }

        /// <summary>
        /// Managed mirror of one native accelerator entry; sequential layout keeps the field order
        /// for PtrToStructure, and its marshaled size is the stride used to walk the copied array.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct Accel
        {
            public byte fVirt;
            public ushort key;
            public ushort cmd;
        }

        [DllImport("user32.dll")]
        private static extern int CopyAcceleratorTableW(IntPtr hAccelSrc, IntPtr lpAccelDst, int cAccelEntries);

        /// <summary>
        /// Handle of the table last recorded as loaded; zero means nothing is loaded.
        /// </summary>
        private IntPtr _hAccel = IntPtr.Zero;
        /// <summary>
        /// Maps a key combination (modifiers OR'ed with the virtual key) to its command id; when a
        /// combination is duplicated, the first definition stays.
        /// </summary>
        private Dictionary<Keys, UInt16> _accelerators = null;

        public JvsAcceleratorTable()
        {
            _accelerators = new Dictionary<Keys, UInt16>();
        }

        private void ResetHandle()
        {
            _hAccel = IntPtr.Zero;
        }

        #region IDisposable Members

        /// <summary>
        /// When calledFromDispose is true, forgets the remembered handle, so AcceleratorsLoaded()
        /// reports false afterwards.
        /// </summary>
        protected virtual void Dispose(bool calledFromDispose)
        {
            if (calledFromDispose)
            {
                ResetHandle();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion // IDiposable Members

        /// <summary>
        /// Returns an int so that -1 can mean "no entry" outside the 0–65535 range of command ids.
        /// </summary>
        public int GetCommandId(Keys key)
        {
            UInt16 commandId = 0;
            if (_accelerators.TryGetValue(key, out commandId) == true)
            {
                return commandId;
            }
            return -1;
        }

        /// <summary>
        /// Same lookup without a sentinel; commandId is 0 when the result is false.
        /// </summary>
        public bool TryGetCommandId(Keys key, out UInt16 commandId)
        {
            return _accelerators.TryGetValue(key, out commandId);
        }

        public bool ContainsCommand(Keys key)
        {
            return _accelerators.ContainsKey(key);
        }

        public void TraceAccelerators()
        {
            Trace.WriteLine("");
            Trace.WriteLine("Acceleratorlist (Items: " + _accelerators.Count + ")");
            Trace.Indent();
            foreach (Keys key in _accelerators.Keys)
            {
                Trace.WriteLine(key);
            }
            Trace.Unindent();
            Trace.WriteLine("");
        }

        /// <summary>
        /// With a zero handle, asks whether any table is loaded; otherwise asks whether this exact
        /// handle is the loaded one, e.g. after loading handle A, passing B gives false.
        /// </summary>
        public bool AcceleratorsLoaded(IntPtr hAccel)
        {
            if (hAccel == IntPtr.Zero)
            {
                return (_hAccel != IntPtr.Zero);
            }

            return (_hAccel == hAccel);
        }

        public bool AcceleratorsLoaded()
        {
            return (_hAccel != IntPtr.Zero);

        }

        /// <summary>
        /// Returns true when the handle is already loaded, the table is empty, or its entries were
        /// decoded; returns false for a zero handle or when the second copy reports a different
        /// count.
        /// </summary>
        public bool LoadAcceleratorsW(IntPtr hAccel)
        {
            if (hAccel == IntPtr.Zero) return false;
            if (AcceleratorsLoaded(hAccel))
            {
                return true;
            }

            // A null buffer with a zero count asks only for the number of entries, which sizes the
            // buffer below.
            int length = CopyAcceleratorTableW(hAccel, IntPtr.Zero, 0);
            if (length < 1)
            {
                // An empty table is recorded as loaded without touching the dictionary.
                _hAccel = hAccel;
                GC.KeepAlive(this);
                return true;
            }

            int accelSize = Marshal.SizeOf(typeof(Accel));
            // The buffer holds length entries of accelSize bytes each and is released in the
            // finally block on every path after allocation.
            IntPtr accelerators = Marshal.AllocHGlobal(length * accelSize);
            try
            {
                int copiedLength = CopyAcceleratorTableW(hAccel, accelerators, length);
                if (copiedLength != length)
                {
                    GC.KeepAlive(this);
                    return false;
                }
                // Cleared only after a complete copy, so a count mismatch above keeps the earlier
                // mappings.
                _accelerators.Clear();
                Keys key = Keys.None;
                for (int i = 0; i < length; i++)
                {
                    // Each entry is read at offset i * accelSize, e.g. with a marshaled size of 6
                    // bytes, entry 2 starts 12 bytes in.
                    Accel accelerator = (Accel)Marshal.PtrToStructure(IntPtr.Add(accelerators, i * accelSize), typeof(Accel));
                    // Reset per entry so that modifiers from the previous entry do not carry over.
                    key = Keys.None;
                    //Document: http://msdn.microsoft.com/en-us/library/windows/desktop/ms646309(v=vs.85).aspx
                    if ((accelerator.fVirt & (byte)acceleratorFlags.FSHIFT) == (byte)acceleratorFlags.FSHIFT)
                    {
                        key |= Keys.Shift;
                    }
                    if ((accelerator.fVirt & (byte)acceleratorFlags.FCONTROL) == (byte)acceleratorFlags.FCONTROL)
                    {
                        key |= Keys.Control;
                    }
                    if ((accelerator.fVirt & (byte)acceleratorFlags.FALT) == (byte)acceleratorFlags.FALT)
                    {
                        key |= Keys.Alt;
                    }
                    // The virtual key fills the low bits, e.g. fVirt with FCONTROL (0x08) and key
                    // 0x43 gives Keys.Control | Keys.C.
                    key |= (Keys)accelerator.key;
                    // A combination already present keeps its first command; the later one is only
                    // written to the trace.
                    if (_accelerators.ContainsKey(key) == true)
                    {
                        Trace.WriteLine("Accelerator: " +
                            key.ToString() + " defined twice for Command: " +
                            _accelerators[key] + " and " +
                            accelerator.cmd);
                    }
                    else
                    {
                        _accelerators.Add(key, accelerator.cmd);
                    }
                }
                // The handle is recorded only when the dictionary ended up with at least one
                // mapping.
                if (_accelerators.Count > 0)
                {
                    _hAccel = hAccel;
                    GC.KeepAlive(this);
                    return true;
                }
            }
            finally
            {
                Marshal.FreeHGlobal(accelerators);
            }
            GC.KeepAlive(this);
            return false;

        }

        /// <summary>
        /// True only for exactly Ctrl+C, Ctrl+V or Ctrl+X; extra modifiers, e.g. Ctrl+Shift+C, give
        /// false.
        /// </summary>
        public static bool IsCutCopyPasteCommand(Keys key)
        {
            switch (key)
            {
                case Keys.Control | Keys.C:
                case Keys.Control | Keys.V:
                case Keys.Control | Keys.X:
                    {
                        return true;
                    }
                default:
                    {
                        return false;
                    }
            }
        }

        /// <summary>
        /// Treats a lone Alt press, or F10 with no modifiers, as menu activation.
        /// </summary>
        public static bool IsMenuCommand(Keys key)
        {
            if (IsOnlyAltPressed(key) == true)
            {
                return true;
            }

            return (key == Keys.F10);
        }

        /// <summary>
        /// Matches the Alt modifier bit alone, an Alt key code alone, or an Alt key code together
        /// with the Alt bit, so both forms of a lone Alt press are recognized.
        /// </summary>
        public static bool IsOnlyAltPressed(Keys key)
        {

            switch (key)
            {
                case Keys.Alt:
                case Keys.Menu:
                case Keys.LMenu:
                case Keys.RMenu:
                case Keys.Menu | Keys.Alt:
                case Keys.LMenu | Keys.Alt:
                case Keys.RMenu | Keys.Alt:
                    {
                        return true;
                    }
                default:
                    {
                        return false;
                    }
            }
        }

        /// <summary>
        /// Same matching scheme as IsOnlyAltPressed, applied to the Shift bit and Shift key codes.
        /// </summary>
        public static bool IsOnlyShiftPressed(Keys key)
        {
            switch (key)
            {
                case Keys.Shift:
                case Keys.ShiftKey:
                case Keys.LShiftKey:
                case Keys.RShiftKey:
                case Keys.ShiftKey | Keys.Shift:
                case Keys.LShiftKey | Keys.Shift:
                case Keys.RShiftKey | Keys.Shift:
                    {
                        return true;
                    }
                default:
                    {
                        return false;
                    }
            }
        }

        public static bool IsOnlyControlPressed(Keys key)
        {
            switch (key)
            {
                case Keys.Control:
                case Keys.ControlKey:
                case Keys.LControlKey:
                case Keys.RControlKey:
                case Keys.ControlKey | Keys.Control:
                case Keys.LControlKey | Keys.Control:
                case Keys.RControlKey | Keys.Control:
                    {
                        return true;
                    }
                default:
                    {
                        return false;
                    }
            }
        }

        /// <summary>
        /// True when the key is any lone modifier as defined by the three helpers, e.g.
        /// Keys.ShiftKey | Keys.Shift is true, while Keys.Shift | Keys.A is false.
        /// </summary>
        public static bool OnlyModifierPressed(Keys key)
        {
            if (IsOnlyAltPressed(key) || IsOnlyShiftPressed(key) || IsOnlyControlPressed(key))
            {
                return true;
            }
            return false;
        }

    }
}
