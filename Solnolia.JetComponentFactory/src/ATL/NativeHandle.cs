/*
 * Sequential four-byte value type whose static Release hands a pointer to it to
 * Module1.ReleaseNativeHandle.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ATL
{
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    public struct NativeHandle
    {
        [SpecialName]
        public unsafe static void Release(NativeHandle* handle)
        {
            Module1.ReleaseNativeHandle(handle);
        }
    }
}
