/*
 * Base for compiled variables. It reads the "VariableSource" property sheet at construction into
 * at most one of a tag source or an OPC UA source. On Linux targets it also builds a Linux data
 * source from that source. GetVariableDataSource checks the Linux source first, then the tag
 * source, then OPC UA. OnSave writes one int identifying the source, and StringVariable calls it
 * after its own fields.
 */
#nullable enable
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Items.Objects.Variables;

/// <summary>
/// Base Class object to represent all objects stored in an variable (i.e. int, float, string var)
/// </summary>
public abstract class VariableBase : ObjectsBase, IVariableBase
{
    private VariableTagSource? _varTagSource;
    private VariableOpcUaSource? _varOpcUaSource;
    private ILinuxDataSource? _varLinuxDataSource;

    public abstract override void OnSaveNewerProperties(CompilerStreamWriter writer);

    public DataSourceLocation ComType { get; set; }

    protected VariableBase(XmlNode xmlNode) : base(xmlNode)
    {
        InitSource(xmlNode);
    }

    /// <summary>
    /// All three sources are cleared first, so a later call replaces whatever an earlier call
    /// built.
    /// </summary>
    protected void InitSource(XmlNode xmlNode)
    {
        _varTagSource = null;
        _varOpcUaSource = null;
        _varLinuxDataSource = null;

        XmlNode? pSrcSheet = xmlNode.SelectSingleNode("PropertySheet[@Name='VariableSource']");
        // Without a source sheet ComType is left unchanged and no source exists.
        if (pSrcSheet == null)
            return;

        ComType = DataSourceLocation.None;

        var sLoc = XmlUtils.GetXmlProperty(pSrcSheet, "", "Location");
        // A missing Location reads as DataSourceLocation.None.
        if (!string.IsNullOrEmpty(sLoc))
            ComType = (DataSourceLocation)JVConvert.toInt(sLoc);

        // Any Location value other than these three cases leaves all sources null.
        switch (ComType)
        {
            case DataSourceLocation.OpcUa:
                _varOpcUaSource = new VariableOpcUaSource();
                _varOpcUaSource.Create(this, pSrcSheet);
                // An invalid OPC UA source is dropped before the Linux check, so no Linux source
                // is built from it.
                if (!_varOpcUaSource.IsValid)
                {
                    _varOpcUaSource = null;
                }

                if (_varOpcUaSource != null && ProjectMgr.Instance.IsJVERLinux)
                {
                    _varLinuxDataSource = ProjectMgr.Instance.LinuxComFactory.CreateDataSource(RID, _varOpcUaSource);
                }
                break;

            case DataSourceLocation.TagSource:
                _varTagSource = new VariableTagSource(this, pSrcSheet);
                // The same applies to an invalid tag source.
                if (!_varTagSource.IsValid)
                {
                    _varTagSource = null;
                }

                if (_varTagSource != null && ProjectMgr.Instance.IsJVERLinux)
                {
                    _varLinuxDataSource = ProjectMgr.Instance.LinuxComFactory.CreateDataSource(RID, _varTagSource);
                }
                break;

            case DataSourceLocation.None:
                // On Linux a Linux data source is still created, with a null underlying source.
                if (ProjectMgr.Instance.IsJVERLinux)
                {
                    _varLinuxDataSource = ProjectMgr.Instance.LinuxComFactory.CreateDataSource(RID, null); 
                }
                break;
        }
    }

    public bool HasTagSource
    {
        get
        {
            // The tag source must also report TagSource as its own ComType.
            if (_varTagSource != null && _varTagSource.ComType == DataSourceLocation.TagSource)
                return true;
            else
                return false;
        }
    }

    public VariableTagSource? VarTagSource => _varTagSource;

    public bool HasOpcUaSource
    {
        get
        {
            if (_varOpcUaSource != null && _varOpcUaSource.IsValid)
                return true;
            else
                return false;
        }
    }

    public VariableOpcUaSource? VarOpcUaSource => _varOpcUaSource;

    public IVariableDataSource? GetVariableDataSource()
    {
        // Only a null check is made here, not HasLinuxDataSource, so an existing Linux source wins
        // even when it is not valid.
        if (_varLinuxDataSource != null)
        {
            return _varLinuxDataSource.VariableDataSource;
        }

        if (HasTagSource) return _varTagSource;
        if (HasOpcUaSource) return _varOpcUaSource;

        return null;
    }

    public bool HasLinuxDataSource
    {
        get
        {
            if (_varLinuxDataSource != null && _varLinuxDataSource.IsValid)
                return true;
            else
                return false;
        }
    }

    public ILinuxDataSource? VarLinuxDataSource => _varLinuxDataSource;

    public override void OnSave(CompilerStreamWriter writer)
    {
        // Linux targets always write 0, whatever source the variable has.
        if (ProjectMgr.Instance.IsJVERLinux)
        {
            writer.Write(0); // is Local  DataSoure / no Data source ...
        }
        else if (HasTagSource)
        {
            // The tag's RID is set by the VarSourceTag constructor through SourceTagRID.
            writer.Write(_varTagSource.SourceTagRID);
        }
        else if (HasOpcUaSource)
        {
            writer.Write(_varOpcUaSource.RID);
        }
        else
        {
            writer.Write(0);
        }
    }

    /// <summary>
    /// Returns an empty string by default. String and struct variables override it to return their
    /// stored Value.
    /// </summary>
    public virtual string GetLocalDataValue() => "";
}
