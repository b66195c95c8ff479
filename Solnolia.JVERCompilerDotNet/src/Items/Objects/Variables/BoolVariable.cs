using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.JVERCompilerDotNet.Utils;
using Solnolia.Common.Contracts.Xml;

namespace Solnolia.JVERCompilerDotNet.Items.Objects.Variables
{
    class BoolVariable : VariableBase
    {
        /// <summary>
        /// default constructor
        /// </summary>
        /// <param name="xmlNode"></param>
        public BoolVariable(XmlNode xmlNode) : base(xmlNode)
        {
            Version = 4;
        }

        /// <summary>
        /// save this item to an stream
        /// </summary>
        /// <param name="writer"></param>
        public override void OnSave(CompilerStreamWriter writer)
        {
            // The numeric value is written before the base fields.
            writer.Write(Value);

            base.OnSave(writer);
        }

        /// <summary>
        /// save (V7.4 SP2) newer version specific items
        /// </summary>
        /// <param name="writer"></param>
        public override void OnSaveNewerProperties(CompilerStreamWriter writer)
        {

        }

        /// <summary>
        /// the Value-Property
        /// </summary>
        protected int Value
        {
            get
            {
                string strValue = XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='BoolVariable']/", "Value");
                return strValue.toInt();
            }
        }

        /// <summary>
        /// the string local data value
        /// </summary>
        public override string GetLocalDataValue()
        {
            // Unlike ArrayVariable, the local data value reuses the Value property, so it is
            // returned as the raw string.
            return XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='BoolVariable']/", "Value");
        }
    }
}
