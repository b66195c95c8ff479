/*
 * Base class for compiled display objects. It is built from an XML object node. It links child
 * objects already known to the object compiler, reads visibility and opacity from the property
 * sheet, and creates the object's events and dynamics. Save then writes all of this to a
 * CompilerStreamWriter in a fixed sequence, calling two hooks that subclasses fill in. Subclass
 * constructors set Version and the property-sheet name in their own bodies, which run after Init,
 * so those values reach the save hooks but not Init. The variable-source IDs collected from
 * dynamics are gathered across the child tree by CollectActiveItems.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Solnolia.JVWorkspaceModel.ResourceManagement;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using System.Xml;
using Solnolia.JVERCompilerDotNet.Items.Objects.Events;
using Solnolia.JVERCompilerDotNet.Items.Objects.Variables;
using Solnolia.JVERCompilerDotNet.Items.Dynamics;
using Solnolia.Common.DataTypes.Resources;
namespace Solnolia.JVERCompilerDotNet.Items.Objects
{
    /// <summary>
    /// Subclasses must implement OnSaveNewerProperties and may override OnSave; Save calls both, so
    /// their writes land inside the object record opened by ObjectWriter.
    /// </summary>
    [DebuggerDisplay("RID={RID}, Type={Type},Name={Name}")]
    public abstract class ObjectsBase : ISerialize
    {
        protected ObjectsBase m_parent;
        protected ObjectType m_Type = ObjectType.Invalid;

        protected XmlNode m_xmlNode;
        protected UserLevel UserLevel;
        /// <summary>
        /// Stays 0 until Init reads the JVS-ID attribute; IsValid and CreateEvents require it to be
        /// positive.
        /// </summary>
        protected int m_nRID = 0;
        /// <summary>
        /// The style RIDs below are -1 when no child of that style type exists; Init stores the RID
        /// of the last such child found.
        /// </summary>
        protected int m_nRIDLineStyle = -1;
        protected int m_nRIDFillStyle = -1;
        protected int m_nRIDFontStyle = -1;
        protected List<ObjectsBase> m_listChilds = new List<ObjectsBase>();
        protected List<Event> m_listEvents = new List<Event>();
        /// <summary>
        /// Variable-source IDs referenced by dynamics or added later. AddToActiveVarSourceItem
        /// keeps them positive and unique; Save writes them and CollectActiveItems resolves them.
        /// </summary>
        protected List<int> m_listActiveVarSourceItems = new List<int>();
        /// <summary>
        /// Holds only the dynamics that passed IsValid, in creation order, which is the order Save
        /// writes them.
        /// </summary>
        protected List<ISerialize> m_listDynamics = new List<ISerialize>();

        protected bool m_bVisible = true;
        protected DynBargraph m_dynBargraph;
        protected DynTextIO m_dynTextIO;
        protected DynVisible m_dynVisible;
        protected DynColorChange m_dynColorChange;
        protected DynMove m_dynMoveX;
        protected DynMove m_dynMoveY;
        protected DynScale m_dynScaleX;
        protected DynScale m_dynScaleY;
        protected DynRotation m_dynRotation;

        /// <summary>
        /// Init resets this to 1.0 before any XML is read, so unparsed objects save as fully
        /// opaque.
        /// </summary>
        protected float m_opacity = 0.0f;

        protected bool m_bIsVectorPlatform = false;
        /// <summary>
        /// Sheet name inserted into the XPath used by the GetProperty helpers; it is null until the
        /// subclass constructor body assigns it.
        /// </summary>
        protected string m_strXmlPropSheetName;

        /// <summary>
        /// Passed to ObjectWriter in Save; subclasses assign it after the base constructor has
        /// returned.
        /// </summary>
        protected int Version { get; set; }
        public bool IsVectorPlatform { get { return m_bIsVectorPlatform; } }

        public abstract void OnSaveNewerProperties(CompilerStreamWriter writer);

        /// <summary>
        /// Without XML, Init stops after setting the parent, opacity and platform flag, so no
        /// children, type, events or dynamics are created and Type stays Invalid.
        /// </summary>
        protected ObjectsBase()
        {
            Init(null, null);
        }

        protected ObjectsBase(XmlNode xmlNode)
        {
            Init(xmlNode, null);
        }

        protected ObjectsBase(XmlNode xmlNode, ObjectsBase parent)
        {
            Init(xmlNode, parent);
        }

        protected virtual void Init(XmlNode xmlNode, ObjectsBase parent)
        {
            m_parent = parent;
            m_opacity = 1.0f;
            // The platform flag is captured once per object here; WriteNumericValue instead
            // queries ProjectMgr on every call.
            m_bIsVectorPlatform = ProjectMgr.Instance.IsJVER_STX_Vector;
            if (xmlNode == null)
                return;

            m_xmlNode = xmlNode;
            m_nRID = JVConvert.toInt(XmlUtils.GetXmlNodeAttribute(m_xmlNode, "JVS-ID"));

            // create childs
            XmlNodeList listChilds = m_xmlNode.SelectNodes("Objects/Object");
            if (listChilds != null)
            {
                int nChildRID;
                ObjectsBase objectBase;
                ObjectType childType;
                foreach (XmlNode childNode in listChilds)
                {
                    nChildRID = JVConvert.toInt(XmlUtils.GetXmlNodeAttribute(childNode, "JVS-ID"));
                    // Children without a positive JVS-ID are ignored before any lookup.
                    if (nChildRID <= 0)
                        continue;
                    // Children are resolved by ID rather than built here, so a child is attached
                    // only if ObjectCompiler.This already knows it; unknown IDs are skipped
                    // without an error.
                    objectBase = ObjectCompiler.This.GetObjectByID(nChildRID);
                    if (objectBase != null)
                    {
                        childType = objectBase.Type;
                        switch (childType)
                        {
                            case ObjectType.LineStyle:
                                m_nRIDLineStyle = nChildRID;
                                break;

                            case ObjectType.FillStyle:
                                m_nRIDFillStyle = nChildRID;
                                break;

                            case ObjectType.FontStyle:
                                m_nRIDFontStyle = nChildRID;
                                break;
                        }
                        // Style children are kept in the child list as well, so Save writes them
                        // as references too.
                        m_listChilds.Add(objectBase);
                    }
                }
            }

            // The type comes from the Class attribute and is set after the children are linked;
            // the child loop does not depend on the parent's own type.
            SetType(XmlUtils.GetXmlNodeAttribute(m_xmlNode, "Class"));

            UserLevel = new UserLevel(m_xmlNode);

            // Style, container and reference-like types skip property-sheet parsing, so they keep
            // m_bVisible true and opacity 1.0.
            if (m_Type != ObjectType.LineStyle &&
                m_Type != ObjectType.FillStyle &&
                m_Type != ObjectType.FontStyle &&
                m_Type != ObjectType.Group &&
                m_Type != ObjectType.Distribution &&
                m_Type != ObjectType.Spread &&
                m_Type != ObjectType.SharedDataView &&
                m_Type != ObjectType.PredefinedObject &&
                m_Type != ObjectType.Folder &&
                m_Type != ObjectType.Reference)
            {
                XmlNode propertySheet;

                // Platform-specific controls look up their sheet by the control type name from
                // PlatformMgr; all other types use the default property sheet.
                if (m_Type == ObjectType.PlatformSpecific)
                    propertySheet = XmlUtils.GetPropertySheet(m_xmlNode, PlatformMgr.GetControlTypeName(this));
                else
                    propertySheet = xmlNode.SelectSingleNode(ResXML.PROPERTYSHEET);
                
                if (propertySheet != null)
                {
                    string strVisible = XmlUtils.GetXmlProperty(propertySheet, "Visible");
                    // A missing or empty Visible property counts as visible.
                    if (string.IsNullOrEmpty(strVisible))
                        m_bVisible = true;
                    else
                        m_bVisible = JVConvert.toBool(strVisible);

                    // LINUX: the opacity value is only present, when it is enabled in the properties dialog.
                    string strOpacity = XmlUtils.GetXmlProperty(propertySheet, "Opacity");
                    // Opacity is used only when the value is present and the platform enables the
                    // Opacity option; otherwise the value falls back to 1.0 below.
                    if (string.IsNullOrEmpty(strOpacity) == false && PlatformMgr.IsEnabled(this, "General[@Name='Opacity']", false))
                    {
                        // The value is clamped to 0..1, with 1.0 as the parse fallback. For
                        // example, "1.5" becomes 1.0, "-0.2" becomes 0.0 and "0.4" stays 0.4.
                        m_opacity = JVConvert.toFloat(strOpacity, 1.0f);

                        // limit view
                        if (m_opacity > 1.0f)
                            m_opacity = 1.0f;
                        else if (m_opacity < 0.0f)
                            m_opacity = 0.0f;
                    }
                    else
                    {
                        m_opacity = 1.0f;
                    }
                }
            }

            // Events and dynamics are built last because CreateEvents tests IsValid, which needs
            // the type and RID set above.
            CreateEvents();
            CreateDynamics();
        }

        public virtual bool IsValid
        {
            get
            {
                // Both conditions are required: a known type and a positive RID read from JVS-ID.
                return Type != ObjectType.Invalid && RID > 0;
            }
        }

        public ObjectType Type
        {
            get
            {
                return m_Type;
            }
        }

        public string Name
        {
            get
            {
                return XmlUtils.GetXmlNodeAttribute(m_xmlNode, "ObjectName");
            }
        }

        public string Class
        {
            get
            {
                return XmlUtils.GetXmlNodeAttribute(m_xmlNode, "Class");
            }
        }

        protected int GetPropertyInt(string strProp, int defaultValue)
        {
            // Builds a relative path such as PropertySheet[@Name='Rectangle']/ from the subclass
            // sheet name, then converts the property to int, returning defaultValue when
            // conversion fails.
            return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", strProp), defaultValue);
        }

        protected int GetPropertyInt(string strProp)
        {
            return GetPropertyInt(strProp, 0);
        }

        protected string GetPropertyString(string strProp)
        {
            return XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", strProp);
        }

        /// <summary>
        /// Returns -1 for an empty or null resource ID. An ID with no runtime mapping logs warning
        /// 1016 with this object's RID, and the invalid ID is still returned.
        /// </summary>
        protected int GetResourceID()
        {
            String sResID = GetPropertyString("ResourceID");
            if (ResourceMgr.IsEmptyOrNullId(sResID))
                return -1;
            int nResID = ResourceMgr.GetRuntimeId(sResID);
            if (nResID == ResourceHandlingConstants.InvalidJverId)
            {
                WarningLogger.Log(1016, m_nRID, sResID);
            }
            return nResID;
        }

        public int RID
        {
            get
            {
                return m_nRID;
            }
        }

        public int RIDLineStyle
        {
            get
            {
                return m_nRIDLineStyle;
            }
        }

        public int RIDFillStyle
        {
            get
            {
                return m_nRIDFillStyle;
            }
        }

        public int RIDFontStyle
        {
            get
            {
                return m_nRIDFontStyle;
            }
        }

        public virtual bool Visible { get { return m_bVisible; } }

        protected void SetType(string sClass)
        {
            m_Type = JVConvert.GetTypeFromClass(sClass);
        }
        /// <summary>
        /// Public overload that lets callers replace the type derived from the Class attribute.
        /// </summary>
        public void SetType(ObjectType type)
        {
            m_Type = type;
        }

        protected virtual void CreateEvents()
        {
            // Invalid objects get no events. Style, shared-data-view and predefined objects are
            // also excluded below.
            if (IsValid == false)
                return;

            switch (m_Type)
            {
                case ObjectType.LineStyle:
                case ObjectType.FillStyle:
                case ObjectType.FontStyle:
                case ObjectType.SharedDataView:
                case ObjectType.PredefinedObject:
                    return;
            }
            // Get the Event node
            XmlNode xmlNodeEvent = m_xmlNode.SelectSingleNode("Events");
            if (xmlNodeEvent == null)
                return;

            // Each child element of the Events node becomes an Event; only those reporting IsValid
            // are kept for saving.
            foreach (XmlNode xmlEvent in xmlNodeEvent.ChildNodes)
            {
                Event newEvent = new Event(xmlEvent, this);
                if (newEvent.IsValid)
                    m_listEvents.Add(newEvent);
            }
        }

        /// <summary>
        /// Each dynamic is read from its own property sheet. Valid ones are appended to
        /// m_listDynamics and, except Visible, add their variable sources to
        /// m_listActiveVarSourceItems. Invalid single-axis dynamics leave their field null.
        /// </summary>
        protected void CreateDynamics()
        {
            // bargraph
            XmlNode dynNode = m_xmlNode.SelectSingleNode("PropertySheet[@Name='Bargraph']");
            if (dynNode != null)
            {
                m_dynBargraph = new DynBargraph(dynNode, this);
                if (m_dynBargraph.IsValid)
                {
                    m_listDynamics.Add(m_dynBargraph);
                    m_dynBargraph.AddToActiveVarSourceItems(m_listActiveVarSourceItems);
                }
                else
                    m_dynBargraph = null;
            }

            // textio
            dynNode = m_xmlNode.SelectSingleNode("PropertySheet[@Name='TextIOEx']/DynIOEx[@Active='1']/DynIOItems");
            if (dynNode != null)
            {
                m_dynTextIO = new DynTextIO(dynNode, this);
                if (m_dynTextIO.IsValid)
                {
                    m_listDynamics.Add(m_dynTextIO);
                    m_dynTextIO.AddToActiveVarSourceItems(m_listActiveVarSourceItems);
                }
                else
                    m_dynTextIO = null;
            }

            // visible
            dynNode = m_xmlNode.SelectSingleNode("PropertySheet[@Name='Visible']");
            if (dynNode != null)
            {
                m_dynVisible = new DynVisible(dynNode, this);
                if (m_dynVisible.IsValid)
                    m_listDynamics.Add(m_dynVisible);
                else
                    m_dynVisible = null;
            }

            // color change
            dynNode = m_xmlNode.SelectSingleNode("PropertySheet[@Name='ColorChange']");
            if (dynNode != null)
            {
                m_dynColorChange = new DynColorChange(dynNode, this);
                if (m_dynColorChange.IsValid)
                {
                    m_listDynamics.Add(m_dynColorChange);
                    m_dynColorChange.AddToActiveVarSourceItems(m_listActiveVarSourceItems);
                }
                else
                    m_dynColorChange = null;
            }

            // move
            dynNode = m_xmlNode.SelectSingleNode("PropertySheet[@Name='Move']");
            if (dynNode != null)
            {
                // Move and Scale build an X and a Y dynamic from the same sheet. Each axis is
                // added on its own when valid, and both fields keep their instance even when
                // invalid.
                m_dynMoveX = new DynMove(dynNode, this, DynamicType.MoveX);
                if (m_dynMoveX.IsValid)
                {
                    m_listDynamics.Add(m_dynMoveX);
                    m_dynMoveX.AddToActiveVarSourceItems(m_listActiveVarSourceItems);
                }

                m_dynMoveY = new DynMove(dynNode, this, DynamicType.MoveY);
                if (m_dynMoveY.IsValid)
                {
                    m_listDynamics.Add(m_dynMoveY);
                    m_dynMoveY.AddToActiveVarSourceItems(m_listActiveVarSourceItems);
                }

                // An error is logged only when neither axis is valid; a single valid axis is
                // accepted silently.
                if (m_dynMoveX.IsValid == false && m_dynMoveY.IsValid == false)
                {
                    ErrorLogger.Log(2401, RID);
                }
            }

            // scale
            dynNode = m_xmlNode.SelectSingleNode("PropertySheet[@Name='Scale']");
            if (dynNode != null)
            {
                m_dynScaleX = new DynScale(dynNode, this, DynamicType.ScaleX);
                if (m_dynScaleX.IsValid)
                {
                    m_listDynamics.Add(m_dynScaleX);
                    m_dynScaleX.AddToActiveVarSourceItems(m_listActiveVarSourceItems);
                }

                m_dynScaleY = new DynScale(dynNode, this, DynamicType.ScaleY);
                if (m_dynScaleY.IsValid)
                {
                    m_listDynamics.Add(m_dynScaleY);
                    m_dynScaleY.AddToActiveVarSourceItems(m_listActiveVarSourceItems);
                }

                if (m_dynScaleX.IsValid == false && m_dynScaleY.IsValid == false)
                {
                    ErrorLogger.Log(2402, RID);
                }
            }

            // rotation
            dynNode = m_xmlNode.SelectSingleNode("PropertySheet[@Name='Rotation']");
            if (dynNode != null)
            {
                m_dynRotation = new DynRotation(dynNode, this);
                if (m_dynRotation.IsValid)
                {
                    m_listDynamics.Add(m_dynRotation);
                    m_dynRotation.AddToActiveVarSourceItems(m_listActiveVarSourceItems);
                }
                else
                {
                    // Unlike Bargraph, TextIO, Visible and ColorChange, an invalid Rotation sheet
                    // is reported as an error.
                    ErrorLogger.Log(2403, RID);
                    m_dynRotation = null;
                }
            }
        }

        public List<Event> Events
        {
            get
            {
                return m_listEvents;
            }
        }

        public void AddToActiveVarSourceItem(int nVarSourceItemID)
        {
            // Non-positive IDs and duplicates are ignored, keeping the list unique for Save and
            // CollectActiveItems.
            if (nVarSourceItemID > 0)
            {
                if (m_listActiveVarSourceItems.Contains(nVarSourceItemID) == false)
                {
                    m_listActiveVarSourceItems.Add(nVarSourceItemID);
                }
            }
        }

        public virtual void CollectActiveItems(List<VarSourceTag> listTags, List<VariableOpcUaSource> listOpcUaItems)
        {
            foreach (int rid in m_listActiveVarSourceItems)
            {
                // An ID is first treated as a tag when it lies in 1..VarTagSourceMgr.MaxID and a
                // tag list was given. Otherwise it is tried as an OPC UA item up to
                // VarOpcUaSourceMgr.MaxID. Contains keeps both output lists free of duplicates
                // across the whole tree.
                if (rid > 0 && rid <= VarTagSourceMgr.MaxID && listTags != null)
                {
                    VarSourceTag tag = VarTagSourceMgr.GetTagFromRID(rid);
                    if (tag != null)
                    {
                        if (listTags.Contains(tag) == false)
                        {
                            listTags.Add(tag);
                        }
                    }
                }
                else if (rid > 0 && rid <= VarOpcUaSourceMgr.MaxID && listOpcUaItems != null)
                {
                    VariableOpcUaSource item = VarOpcUaSourceMgr.GetItemFromRID(rid);
                    if (item != null)
                    {
                        if (listOpcUaItems.Contains(item) == false)
                        {
                            listOpcUaItems.Add(item);
                        }
                    }
                }
            }

            // Recursion lets one call on a root object collect the sources of every descendant
            // into the same two lists.
            foreach (ObjectsBase obj in m_listChilds)
                obj.CollectActiveItems(listTags, listOpcUaItems);
        }

        /// <summary>
        /// Vector projects write the value as a double and all others as an int, so the record
        /// layout depends on the project platform.
        /// </summary>
        protected void WriteNumericValue(string value, CompilerStreamWriter writer)
        {
            if (ProjectMgr.Instance.IsJVER_STX_Vector)
            {
                writer.Write(JVConvert.toDouble(value));
            }
            else
            {
                writer.Write(JVConvert.toInt(value));
            }
        }

        protected List<ISerialize> EventSerializeItems
        {
            get
            {
                // A new list is built on every access because List<Event> cannot be passed where
                // List<ISerialize> is expected.
                List<ISerialize> list = new List<ISerialize>();
                foreach (Event evt in m_listEvents)
                    list.Add(evt);
                return list;
            }
        }

        /// <summary>
        /// Empty by default; subclasses write their type-specific fields here, after the common
        /// data and before opacity.
        /// </summary>
        public virtual void OnSave(CompilerStreamWriter writer)
        {
        }

        /// <summary>
        /// The write order defines the record layout a reader expects: visibility, child
        /// references, events, user levels, dynamics, optional source IDs, subclass data, opacity,
        /// then newer properties. Reordering or skipping a step shifts every later field.
        /// </summary>
        public virtual void Save(CompilerStreamWriter writer)
        {
            // The ObjectWriter is created before any field is written and closed as the last step,
            // so everything in between belongs to this object's record.
            ObjectWriter objectWriter = new ObjectWriter(writer, this, Version);

            // Write the visible 
            writer.Write((m_bVisible) ? 1 : 0);

            // Write the references
            CollectionWriter collectionWriter = new CollectionWriter(writer);
            // Children are written as references, not as full objects.
            collectionWriter.WriteReferences(m_listChilds);

            // Write the events
            collectionWriter.WriteItems(EventSerializeItems, CollectionType.Events);

            // Write webbased user levels
            if (UserLevel != null)
                UserLevel.Save(writer);

            // Write dynamics
            collectionWriter.WriteItems(m_listDynamics, CollectionType.Dynamics);

            // collect RIDs for communication coords of communication connections (SetControlCommStatus, GetControlCommStatus)
            // Linux does not support this features, so we don't need this information.
            if (ProjectMgr.Instance.IsJVERLinux == false)
            {
                // The ID list is written only on non-Linux targets and only when non-empty, so its
                // presence in the stream varies by platform and content.
                if (m_listActiveVarSourceItems.Count > 0)
                {
                    collectionWriter.WriteRIDList(m_listActiveVarSourceItems, CollectionType.TagItems, false);
                }
            }

            OnSave(writer);

            // Opacity sits between OnSave and OnSaveNewerProperties, so subclass fields added in
            // OnSaveNewerProperties follow it.
            SaveOpacity(writer);

            OnSaveNewerProperties(writer);

            objectWriter.Close();
        }

        protected void SaveOpacity(CompilerStreamWriter writer)
        {
            writer.Write(m_opacity);
        }
    }
}
