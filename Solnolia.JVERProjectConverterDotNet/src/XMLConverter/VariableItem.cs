/*
 * Turns one tag element of a communication service file into an object pool variable. The
 * constructor swaps a tag database reference for its register source, reads the name, type and dim
 * attributes from the source text, and parses the name as a controller address into kind, number,
 * bit and indirect flag. Any failure sets LastError and returns early, leaving the remaining
 * fields at their defaults. The constructor leaves ObjectID at 0, so the caller sets it before
 * WriteToXML writes it, with the parsed address, as one Object node.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.JetViewSystem.TagDbFile.CompilerHelper;
using Solnolia.JVERProjectConverterDotNet.Singletons;

namespace Solnolia.JVERProjectConverterDotNet.XMLConverter
{
    /// <summary>
    /// One tag of a communication service file (.jcs) as a variable of the object pool. The tag's
    /// source, e.g. "&lt;JW:DTAG name='R100' type='REAL'&gt;" or a tag database reference
    /// "&lt;JW:DTAG name='%[Plant].Speed'&gt;", gives the controller address; a tag with a dimension
    /// becomes a variable block, every other one a number variable.
    /// </summary>
    public class VariableItem
    {
        /// <summary>
        /// Matches key='value' pairs with any spacing around the equals sign, and a value cannot
        /// contain a single quote. For "name='R100' type='REAL'" it yields name R100 and type REAL.
        /// </summary>
        private static readonly Regex AttributeRegex = new Regex(@"(?<key>\w+)\s*=\s*'(?<value>[^']*)'", RegexOptions.IgnoreCase);
        /// <summary>
        /// An optional P prefix marks indirect addressing, one letter gives the kind, then the
        /// number and an optional bit after a dot. "PR100" is indirect register 100, and "B200.7"
        /// is kind B, number 200, bit 7.
        /// </summary>
        private static readonly Regex AddressRegex = new Regex(@"^(?<indirect>P)?(?<kind>[A-Z])(?<number>\d+)(\.(?<bit>\d+))?$", RegexOptions.IgnoreCase);

        private readonly Guid _hardwareGuid;
        private readonly int _updateIntervalInMs;
        private readonly string _group;
        /// <summary>
        /// Stays Unknown whenever the constructor returns before the kind switch picks a type.
        /// </summary>
        private readonly Jet32DataTypes _jet32Type = Jet32DataTypes.Unknown;
        private readonly int _number;
        private readonly int _bitNumber;
        private readonly bool _indirect;
        /// <summary>
        /// The dim attribute text as written; a non-empty value later makes the tag a variable
        /// block.
        /// </summary>
        private readonly string _dimensions = string.Empty;

        public VariableItem(XmlNode tagNode, Guid hardwareGuid, int updateIntervalInMs, string group)
        {
            _hardwareGuid = hardwareGuid;
            _updateIntervalInMs = updateIntervalInMs;
            _group = group;
            Name = XmlUtils.GetXmlNodeAttribute(tagNode, ResXML.NAME);
            TagSource = XmlUtils.GetPropertyValue(tagNode, ResXML.SOURCE) ?? string.Empty;
            Type = ObjectType.variable;
            LastError = string.Empty;

            // A tag database reference is replaced by the register source of its tag database item.
            string source = TagSource;
            Match tagDbMatch = TagDbTagValidator.TagDbSourceValidator.Match(source);
            if (tagDbMatch.Success)
            {
                Group nameSpace = TagDbTagValidator.GetNamespaceGroup(tagDbMatch);
                Group name = TagDbTagValidator.GetNameGroup(tagDbMatch);
                source = TagDBManager.Instance.CreateTagSourceString(tagDbMatch, nameSpace, name, TagDBManager.Instance.GetTagSource(nameSpace.Value, name.Value));
                // A null source ends the constructor here with LastError set, before any attribute
                // is read.
                if (source == null)
                {
                    LastError = string.Format("Cannot find the tag database item of the tag {0}: {1}", Name, TagSource);
                    return;
                }
            }

            string address = null;
            string type = string.Empty;
            foreach (Match attribute in AttributeRegex.Matches(source))
            {
                // Keys are lowercased, so "Name", "NAME" and "name" all match. A later name or dim
                // attribute overrides an earlier one, while only the first type attribute is kept.
                string key = attribute.Groups["key"].Value.ToLowerInvariant();
                if (key == "name")
                    address = attribute.Groups["value"].Value.Trim();
                else if (key == "type" && type.Length == 0)
                    type = attribute.Groups["value"].Value.Trim().ToUpperInvariant();
                else if (key == "dim")
                    _dimensions = attribute.Groups["value"].Value.Trim();
            }

            // A source without a name attribute gives an empty address, which fails the pattern
            // and sets LastError.
            Match addressMatch = AddressRegex.Match(address ?? string.Empty);
            if (!addressMatch.Success)
            {
                LastError = string.Format("Invalid source of the tag {0}: {1}", Name, TagSource);
                return;
            }

            _indirect = addressMatch.Groups["indirect"].Success;
            _number = JVConvert.toInt(addressMatch.Groups["number"].Value);
            _bitNumber = addressMatch.Groups["bit"].Success ? JVConvert.toInt(addressMatch.Groups["bit"].Value) : 0;
            // The pattern ignores case, so the kind letter is uppercased before the switch and
            // "r100" is handled like "R100".
            switch (char.ToUpperInvariant(addressMatch.Groups["kind"].Value[0]))
            {
                case 'R':
                    // Only registers use the type attribute: REAL gives Float, STRING gives
                    // String, and anything else, including no type at all, gives Integer.
                    _jet32Type = type == "REAL" ? Jet32DataTypes.Float : type == "STRING" ? Jet32DataTypes.String : Jet32DataTypes.Integer;
                    break;
                case 'F':
                    _jet32Type = Jet32DataTypes.Flag;
                    break;
                case 'I':
                    _jet32Type = Jet32DataTypes.Input;
                    break;
                case 'O':
                    _jet32Type = Jet32DataTypes.Output;
                    break;
                case 'B':
                    _jet32Type = Jet32DataTypes.RegisterBit;
                    break;
                // Letters the pattern accepts but no case handles, such as the X of "X5", end up
                // here.
                default:
                    LastError = string.Format("Invalid source of the tag {0}: {1}", Name, TagSource);
                    return;
            }

            // Reached only when the address parsed, so a tag whose source failed stays a plain
            // variable even with a dim attribute.
            if (!string.IsNullOrEmpty(_dimensions))
                Type = ObjectType.variableBlock;
        }

        public uint ObjectID { get; set; }

        public string Name { get; private set; }

        public ObjectType Type { get; private set; }

        /// <summary>The source as written in the communication service file.</summary>
        public string TagSource { get; private set; }

        /// <summary>Empty, or why the source could not be read; the variable is still written.</summary>
        public string LastError { get; private set; }

        /// <summary>
        /// Appends the variable to the objects of the object pool document, with a VariableSource
        /// sheet that points to the controller address of the tag.
        /// </summary>
        public void WriteToXML(XmlDocument xmlDoc, PlatformType ePlatform)
        {
            // Reuses the first Objects element under the root and creates it only when it is
            // absent, so successive calls add every variable to the same list.
            XmlNode objectsNode = xmlDoc.DocumentElement.SelectSingleNode(ResXML.OBJECTS);
            if (objectsNode == null)
            {
                objectsNode = xmlDoc.CreateElement(ResXML.OBJECTS);
                xmlDoc.DocumentElement.AppendChild(objectsNode);
            }

            string className = JVConvert.GetClassNameFromType(Type);
            XmlNode objectNode = xmlDoc.CreateElement(ResXML.OBJECT);
            objectsNode.AppendChild(objectNode);
            XmlUtils.AddNodeAttribute(objectNode, ResXML.CLASS, className);
            XmlUtils.AddNodeAttribute(objectNode, ResXML.JVSID, ObjectID.ToString(CultureInfo.InvariantCulture));
            XmlUtils.AddNodeAttribute(objectNode, ResXML.OBJECTNAME, Name);
            XmlUtils.AddNodeAttribute(objectNode, ResXML.PINNED, ResXML.FALSE);
            XmlUtils.SetPropertyValue(objectNode, ResXML.GROUP, _group, false);

            // The sheet is named like the class without its leading "C".
            XmlNode variableSheet = XmlUtils.CreateAndAppendPropertySheet(objectNode, className.Substring(1));
            // Only a plain variable gets a DataType property; a variable block's own sheet stays
            // empty.
            if (Type == ObjectType.variable)
                XmlUtils.CreateAndAppendProperty(variableSheet, ResXML.DATATYPE, "1", false);

            XmlNode sourceSheet = XmlUtils.CreateAndAppendPropertySheet(objectNode, ResXML.VARIABLESOURCE);
            XmlUtils.CreateAndAppendProperty(sourceSheet, ResXML.LOCATION, ((int)DataSourceLocation.TagSource).ToString(CultureInfo.InvariantCulture), false);
            XmlUtils.CreateAndAppendProperty(sourceSheet, ResXML.HARDWAREGUID, _hardwareGuid.ToString(), false);
            XmlUtils.CreateAndAppendProperty(sourceSheet, ResXML.UPDATEINTERVAL, _updateIntervalInMs.ToString(CultureInfo.InvariantCulture), false);
            XmlUtils.CreateAndAppendProperty(sourceSheet, ResXML.USETAGDBLINK, ResXML.FALSE, false);
            // The type is written as its enum number, so a source that could not be read writes
            // the number of Unknown.
            XmlUtils.CreateAndAppendProperty(sourceSheet, ResXML.TYPE, ((int)_jet32Type).ToString(CultureInfo.InvariantCulture), false);
            XmlUtils.CreateAndAppendProperty(sourceSheet, ResXML.NUMBER, _number.ToString(CultureInfo.InvariantCulture), false);
            XmlUtils.CreateAndAppendProperty(sourceSheet, ResXML.BITNUMBER, _bitNumber.ToString(CultureInfo.InvariantCulture), false);
            XmlUtils.CreateAndAppendProperty(sourceSheet, ResXML.INDIRECT, _indirect ? ResXML.TRUE : ResXML.FALSE, false);
            if (!string.IsNullOrEmpty(_dimensions))
                XmlUtils.CreateAndAppendProperty(sourceSheet, ResXML.DIMENSIONS, _dimensions, false);
        }
    }
}
