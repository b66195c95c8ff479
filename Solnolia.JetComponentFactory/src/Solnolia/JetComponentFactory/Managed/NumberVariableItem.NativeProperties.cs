/*
 * Exposes a number variable's native pointer, its numeric type and its value through the native
 * value accessors, by property name. The grid never shows the enum itself. It edits
 * TypeOfNumVarString, which maps between display text and NumberType.
 */
using System;
using System.ComponentModel;
using Solnolia.Common.Components.ComponentModel;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.JetComponentFactory.Native;

namespace Solnolia.JetComponentFactory.Managed
{
    public partial class NumberVariableItem
    {
        [Browsable(false)]
        public unsafe INativeNumberVariable* NativeNumberVariable
        {
            get { return (INativeNumberVariable*)NativeObjectPtr; }
        }

        [Browsable(false)]
        public NumberType TypeOfNumVar
        {
            get { return GetNativeValue<NumberType>("TypeOfNumVar", NumberType.Int32); }
            set { SetNativeValue("TypeOfNumVar", value); }
        }

        /// <summary>
        /// TypeOfNumVar as its description ("int", "dword", ...).
        /// </summary>
        [Category("General")]
        [PropertyOrderAttribute(10)]
        [DisplayName("Data Type")]
        [Description("DataType of Number variable.")]
        [Browsable(true)]
        [PropertyJetTypeList("NumVarType", "ToString")]
        [TypeConverter(typeof(JetTypeListConverter))]
        public string TypeOfNumVarString
        {
            get { return JVConvert.ToEnumDescription(TypeOfNumVar); }
            set
            {
                // Accepts either the description or the enum member name, such as "Int32". Members
                // are tried in declaration order and the first match wins. A string that matches
                // neither leaves the type unchanged, without an error.
                foreach (NumberType numberType in Enum.GetValues(typeof(NumberType)))
                {
                    if (JVConvert.ToEnumDescription(numberType) == value || numberType.ToString() == value)
                    {
                        TypeOfNumVar = numberType;
                        return;
                    }
                }
            }
        }

        [DisplayName("Value")]
        [PropertyOrderAttribute(11)]
        [Browsable(true)]
        [Category("General")]
        [Description("Current Value of variable.")]
        public double Value
        {
            // This property always handles the value as a double, whatever TypeOfNumVar holds.
            get { return GetNativeValue<double>("Value", 0.0); }
            set { SetNativeValue("Value", value); }
        }
    }
}
