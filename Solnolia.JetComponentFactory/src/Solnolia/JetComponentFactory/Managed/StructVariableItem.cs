using System;
using Solnolia.JetComponentFactory.Native;

namespace Solnolia.JetComponentFactory.Managed
{
    /// <summary>
    /// Item wrapper for a native structure variable in an object pool.
    /// </summary>
    public class StructVariableItem : VariableItem, IEquatable<StructVariableItem>
    {
        /// <summary>
        /// Shared sentinel with no native variable and no pool, returned by Get when id is 0 or the
        /// pool is null.
        /// </summary>
        public static new unsafe StructVariableItem Empty = new StructVariableItem(null, null);

        public unsafe StructVariableItem(INativeVariable* pNativeVariable, ObjectPool objectPool)
            : base(pNativeVariable, objectPool)
        {
        }

        /// <summary>
        /// Empty for id 0 or a null pool; null when loading fails or the id belongs to another type.
        /// </summary>
        public static new StructVariableItem Get(uint id, ObjectPool objectPool)
        {
            if (id < 1 || objectPool == null)
            {
                return Empty;
            }

            return objectPool.WaitUntilLoaded() ? objectPool.GetObjectPoolItemById(id) as StructVariableItem : null;
        }

        public virtual bool Equals(StructVariableItem other)
        {
            return base.Equals(other);
        }
    }
}
