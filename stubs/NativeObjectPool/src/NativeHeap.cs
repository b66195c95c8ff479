// Stand-in for the host program's native object pool library (not in this repository): the native
// objects that Solnolia.JetComponentFactory reaches through INative* pointers.
// A "native pointer" here is an opaque handle: a unique address below 2 GB that is never read or
// written, only used as the key of the managed object behind it, so 32-bit casts of it stay valid.
using System;
using System.Collections.Generic;

namespace Solnolia.JetComponentFactory.Native
{
    internal static class NativeHeap
    {
        private static readonly object _sync = new object();
        private static readonly Dictionary<IntPtr, object> _objects = new Dictionary<IntPtr, object>();
        private static long _next = 0x00100000;

        public static IntPtr Add(object target)
        {
            lock (_sync)
            {
                IntPtr ptr = new IntPtr(_next);
                _next += 0x10;
                _objects.Add(ptr, target);
                return ptr;
            }
        }

        public static T Get<T>(IntPtr ptr) where T : class
        {
            lock (_sync)
            {
                object target;
                return _objects.TryGetValue(ptr, out target) ? target as T : null;
            }
        }

        public static void Remove(IntPtr ptr)
        {
            lock (_sync)
            {
                _objects.Remove(ptr);
            }
        }
    }
}
