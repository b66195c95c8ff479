/*
 * Compiles a numeric variable. It reads the value and the data type from the NumberVariable
 * property sheet of the variable's XML node on every access, and writes them ahead of the base
 * class's data.
 */
using Solnolia.JVERCompilerDotNet.Utils;
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;

namespace Solnolia.JVERCompilerDotNet.Items.Objects.Variables
{
    public class NumberVariable : VariableBase
    {
        public NumberVariable(XmlNode xmlNode)
            : base(xmlNode)
        {
            // Sets the inherited Version to 4 for records written by this type.
            Version = 4;
        }

        public override void OnSave(CompilerStreamWriter writer)
        {
            // The order is DataType, then Value, then the base data; this order is the record
            // layout, so reordering changes what readers decode.
            writer.Write(DataType);
            writer.Write(Value);
            base.OnSave(writer);
        }
        public override void OnSaveNewerProperties(CompilerStreamWriter writer)
        {
            //Nothing to do!
        }


        // <PropertySheet Name="NumberVariable">
        //     <Property DISPID="Value">1234.00000000</Property>
        //     <Property DISPID="UseAbsoluteRLAddress">False</Property>
        //     <Property DISPID="DataType">3</Property>
        //     <Property DISPID="NameRID">10005</Property>
        //     <Property DISPID="PeerType">0</Property>
        // </PropertySheet>

        protected double Value
        {
            get { return JVConvert.toDouble(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='NumberVariable']/", @"Value")); }
        }

        protected int DataType
        {
            get
            {
                var sDataType = XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='NumberVariable']/", @"DataType");
                // A missing or empty DataType becomes 0 rather than being passed to the converter.
                return !string.IsNullOrEmpty(sDataType) ? JVConvert.toInt(sDataType) : 0;
            }
        }

        public override string GetLocalDataValue()
        {
            // Returns the raw Value text, unparsed, for example 1234.00000000 as written in the
            // sheet.
            return XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='NumberVariable']/", @"Value");
        }
    }
}
