/*
 * Win32 UI-state and key constants stored as UInt16; UISF_HIDEACCEL and UIS_CLEAR are both 0x2.
 */
using System;

namespace Solnolia.Controls.Utilities
{
    public static class MfcConstants
    {
        public const UInt16 UISF_HIDEACCEL = 0x2;
        public const UInt16 UIS_CLEAR = 0x2;
        public const UInt16 VK_MENU = 0x12;
    }
}
