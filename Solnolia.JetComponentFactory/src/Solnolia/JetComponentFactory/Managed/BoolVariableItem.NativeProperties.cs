/*
 * Exposes a boolean variable's native object pointer and its Value. Value is read and written by
 * name through the native value accessors, and is shown in the property grid under General.
 */
using System.ComponentModel;
using Solnolia.Common.Components.ComponentModel;
using Solnolia.JetComponentFactory.Native;

namespace Solnolia.JetComponentFactory.Managed
{
    public partial class BoolVariableItem
    {
        [Browsable(false)]
        public unsafe INativeBoolVariable* NativeBoolVariable
        {
            get { return (INativeBoolVariable*)NativeObjectPtr; }
        }

        [Browsable(true)]
        [PropertyOrderAttribute(10)]
        [DisplayName("Value")]
        [Description("Current Value of variable.")]
        [Category("General")]
        public bool Value
        {
            get { return GetNativeValue<bool>("Value", false); }
            set { SetNativeValue("Value", value); }
        }
    }
}
