/*
 * Writes a string variable's compiled record from its "StringVariable" XML property sheet. OnSave
 * writes three ints: the id StringMgr returns for the decoded text, the resource runtime id and
 * the length. base.OnSave then appends the data-source reference. Each property re-reads the XML
 * node on every access, and GetLocalDataValue returns the base64-decoded text itself.
 */
#nullable enable
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;
using Solnolia.JVWorkspaceModel.ResourceManagement;
using System.Xml;

namespace Solnolia.JVERCompilerDotNet.Items.Objects.Variables;

/// <summary>
/// Represents a string variable object
/// </summary>
public class StringVariable : VariableBase
{
    public StringVariable(XmlNode xmlNode) : base(xmlNode)
    {
        Version = 4;
    }

    public override void OnSave(CompilerStreamWriter writer)
    {
        // The order of these writes sets the record layout, and base.OnSave must come last so that
        // the source reference follows the string fields.
        writer.Write(Value);
        writer.Write(ResourceID);
        writer.Write(Length);

        base.OnSave(writer);
    }

    public override void OnSaveNewerProperties(CompilerStreamWriter writer)
    {
        // no implementation needed
    }

    /// <summary>
    /// The stored text is base64-decoded first, then passed with this object's m_nRID to
    /// StringMgr.GetRID, and the int it returns is what gets written.
    /// </summary>
    protected int Value => StringMgr.GetRID(Compiler.This.DecodeBase64(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='StringVariable']/", "Value")), m_nRID);

    protected int ResourceID
    {
        get
        {
            var resourceId = XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='StringVariable']/", "ResourceID");
            // A null or empty resource id is written as -1 without any lookup.
            if (ResourceMgr.IsEmptyOrNullId(resourceId)) return -1;

            // Find the reference id - 0 for the first resource referenced in the J9 file, 1 for the second, and so on...
            var refId = ResourceMgr.GetRuntimeId(resourceId);
            // An unresolved id is still returned and written as InvalidJverId, and warning 1016 is
            // logged with this object's RID and the raw resource id.
            if (refId == ResourceHandlingConstants.InvalidJverId)
            {
                //only warning, maintain backward compatibility 
                WarningLogger.Log(1016, m_nRID, resourceId);
            }
            return refId;
        }
    }

    /// <summary>
    /// Parsed with JVConvert.toInt from the sheet's "Length" property.
    /// </summary>
    protected int Length => JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='StringVariable']/", "Length"));

    public override string GetLocalDataValue() => Compiler.This.DecodeBase64(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='StringVariable']/", "Value"));
}
