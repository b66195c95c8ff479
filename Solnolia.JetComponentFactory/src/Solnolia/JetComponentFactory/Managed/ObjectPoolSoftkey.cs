using System.ComponentModel;
using Solnolia.JetComponentFactory.Native;

namespace Solnolia.JetComponentFactory.Managed
{
    /// <summary>
    /// Managed representation of a native soft key; like <see cref="ObjectPoolButton"/> it has a hot key.
    /// </summary>
    public class ObjectPoolSoftkey : ObjectPoolItem
    {
        public unsafe ObjectPoolSoftkey(INativeButton* pNative, ObjectPool objectPool)
            : base((INativeBaseObject*)pNative, objectPool)
        {
        }

        /// <summary>
        /// Hot key of the soft key (key code in the low, key flags in the high word).
        /// </summary>
        [Browsable(false)]
        public int HotKey
        {
            get { return GetNativeValue<int>("HotKey", 0); }
        }
    }
}
