/*
 * Holds one variable read from an XML element: its ObjectID and Name attributes, its inner text as
 * a string and, for the Number type, that text converted to a double. The caller chooses the type;
 * it is not read from the element. ToString returns Name, so a list shows variables by name.
 */
namespace Solnolia.Controls.DataClasses
{
    using System.Runtime.InteropServices;
    using System.Xml;

    using Solnolia.Common.Contracts.Conversion;

    [ComVisible(false)]
    public class JVOPVariable
    {
        public enum VarType
        {
            Unknown,

            Number,

            String
        }

        #region Constructors

        /// <summary>
        /// Erzeugt eine Variable aus dem übergebenen XML-Knoten
        /// </summary>
        public JVOPVariable(XmlElement node, VarType type)
        {
            // A null node leaves every property at its default: Type Unknown, ObjectID 0, Name and
            // StringValue null, NumValue 0.
            if (node == null)
            {
                return;
            }

            this.Type = type;
            this.ObjectID = JVConvert.toInt(node.GetAttribute("ObjectID"));
            this.Name = JVConvert.toString(node.GetAttribute("Name"));
            this.StringValue = node.InnerText;
            if (this.Type == VarType.Number)
            {
                this.NumValue = JVConvert.toDouble(node.InnerText);
            }
            else
            {
                this.NumValue = 0;
            }
        }

        #endregion Constructors

        #region Public Properties

        public string Name { get; set; }

        public VarType Type { get; set; }

        public int ObjectID { get; set; }

        public string StringValue { get; set; }

        public double NumValue { get; set; }

        #endregion Public Properties

        #region Public Methods

        public override string ToString()
        {
            return this.Name;
        }

        #endregion Public Methods
    }
}
