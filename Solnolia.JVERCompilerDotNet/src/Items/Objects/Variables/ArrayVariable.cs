using System.Xml;
using Solnolia.JVERCompilerDotNet.Utils;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;

namespace Solnolia.JVERCompilerDotNet.Items.Objects.Variables
{
    class ArrayVariable : VariableBase
    {
        /// <summary>
        /// default constructor
        /// </summary>
        /// <param name="xmlNode"></param>
        public ArrayVariable(XmlNode xmlNode) : base(xmlNode)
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
        /// save (JVER V7.4 SP2) newer version specific items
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
                string strValue = XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='ArrayVariable']/", "Value");
                return strValue.toInt();
            }
        }

        /// <summary>
        /// the string local data value
        /// </summary>
        public override string GetLocalDataValue()
        {
            // The local data value has its own LocalDataValue property, separate from Value.
            return XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='ArrayVariable']/", "LocalDataValue");
        }
    }
}
