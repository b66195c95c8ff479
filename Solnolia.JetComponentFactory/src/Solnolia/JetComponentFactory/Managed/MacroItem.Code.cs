using System.Collections.Generic;
using System.ComponentModel;

namespace Solnolia.JetComponentFactory.Managed
{
    public partial class MacroItem
    {
        /// <summary>
        /// The macro script.
        /// </summary>
        [Browsable(false)]
        public string Code
        {
            get { return GetNativeValue<string>("Code", ""); }
            set { SetNativeValue("Code", value); }
        }

        /// <summary>
        /// The extern variables of the macro, comma separated.
        /// </summary>
        [Browsable(false)]
        public string ExternVariables
        {
            get { return GetNativeValue<string>("ExternVariables", ""); }
            set { SetNativeValue("ExternVariables", value); }
        }

        /// <summary>
        /// The local variables of the macro; a copy, so changes take effect only when set.
        /// </summary>
        [Browsable(false)]
        public List<string> LocalVariables
        {
            get { return new List<string>(GetNativeValue<List<string>>("LocalVariables", new List<string>())); }
            set { SetNativeValue("LocalVariables", (value == null) ? new List<string>() : new List<string>(value)); }
        }

        /// <summary>
        /// Observes the property changes of the objects the macro references.
        /// </summary>
        private void ConnectToDependingObjects()
        {
            foreach (ObjectPoolItem item in this._objectPool.GetNativeChildObjects(this))
            {
                item.PropertyChanged += new PropertyChangedEventHandler(this.OnDependingObjectPropertyChanged);
                this._connectedObjects.Add(item);
            }
        }
    }
}
