using System.ComponentModel;
using Solnolia.JetComponentFactory.Native;

namespace Solnolia.JetComponentFactory.Managed
{
    /// <summary>
    /// Managed representation of a native XY graph; its items are kept as XML.
    /// </summary>
    public class XYGraphItem : ObjectPoolItem
    {
        public unsafe XYGraphItem(INativeBaseObject* pNative, ObjectPool objectPool)
            : base(pNative, objectPool)
        {
        }

        /// <summary>
        /// The graph's settings and item list as XML.
        /// </summary>
        [Browsable(false)]
        public string XMLData
        {
            get { return GetNativeValue<string>("XMLData", ""); }
        }
    }
}
