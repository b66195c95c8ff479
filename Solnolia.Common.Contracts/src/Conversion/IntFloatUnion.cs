/*
 * Shares four bytes between an int and a float, so writing one reads back the other's raw bits.
 */
using System.Runtime.InteropServices;

namespace Solnolia.Common.Contracts.Conversion
{
    [StructLayout(LayoutKind.Explicit)]
    public struct IntFloatUnion
    {
        [FieldOffset(0)]
        public int intValue;

        [FieldOffset(0)]
        public float floatValue;
    }
}
