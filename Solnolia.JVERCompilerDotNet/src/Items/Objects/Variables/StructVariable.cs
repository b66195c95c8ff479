/*
 * Writes a struct variable's compiled record, which is only the integer "Value" from its
 * "StructVariable" property sheet. OnSave does not call base.OnSave, so no data-source reference
 * follows it. GetLocalDataValue returns the same property as unparsed text.
 */
#nullable enable
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Utils;
using System.Xml;

namespace Solnolia.JVERCompilerDotNet.Items.Objects.Variables;

/// <summary>
/// Represents a structured variable object
/// </summary>
internal class StructVariable : VariableBase
{
    public StructVariable(XmlNode xmlNode) : base(xmlNode)
    {
        Version = 4;
    }

    public override void OnSave(CompilerStreamWriter writer)
    {
        writer.Write(Value);
    }

    public override void OnSaveNewerProperties(CompilerStreamWriter writer)
    {
        // no implementation needed
    }

    /// <summary>
    /// Parsed with JVConvert.toInt, while GetLocalDataValue below returns the raw string.
    /// </summary>
    protected int Value => JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='StructVariable']/", "Value"));

    public override string GetLocalDataValue() => XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='StructVariable']/", "Value");
}
