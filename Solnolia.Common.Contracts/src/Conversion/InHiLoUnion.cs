/*
 * Overlays a uint with two ushorts; on little-endian hardware 0x00010002 reads as High 1, Low 2.
 */
using System.Runtime.InteropServices;

namespace Solnolia.Common.Contracts.Conversion
{
    [StructLayout(LayoutKind.Explicit)]
    public struct InHiLoUnion
    {
        [FieldOffset(0)]
        public uint Number;

        [FieldOffset(0)]
        public ushort  Low;

        [FieldOffset(2)]
        public ushort High;
    }
}
