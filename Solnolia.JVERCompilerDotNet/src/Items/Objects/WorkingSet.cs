using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Xml;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Items.Objects.Events;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;
using Solnolia.Common.Contracts.Conversion;

namespace Solnolia.JVERCompilerDotNet.Items.Objects
{
    /// <summary>
    /// A working set is valid only while it has a non-zero type and an RID of 0 or more; a missing
    /// path sets the RID to 0 and a failed load sets it to -1.
    /// </summary>
    [DebuggerDisplay("RID={m_nRID}, Path={m_sFilePath}")]
    public class WorkingSet : ObjectsBase
    {
        protected XmlElement m_xmlMaskRoot;
        protected string m_sFilePath = "";
        protected XmlDocument m_xmlMaskDoc = new XmlDocument();
        protected List<ISerialize> m_listProxies = new List<ISerialize>();

        /// <summary>
        /// default constructor
        /// </summary>
        /// <param name="xmlNode"></param>
        public WorkingSet(XmlNode xmlNode) : base(xmlNode)
        {
            // check for empty mask definition
            XmlNode xmlClass = m_xmlNode.SelectSingleNode("PropertySheet/Property[@Name='Path']/Value");
            if (xmlClass == null)
            {
                ErrorLogger.Log(2301, RID);
                // An RID of 0 still counts as valid in IsValid, so Create still runs, and the
                // missing file is then reported as error 2303.
                m_nRID = 0; // no valid RID
                return;
            }
            string strPath = xmlClass.InnerText;
            // An empty path is handled like a missing one, because MakeAbsolutePath would
            // otherwise get nothing to resolve.
            if (strPath.Length < 1)
            {
                ErrorLogger.Log(2301, RID);
                m_nRID = 0; // no valid RID
                return;
            }

            // evaluate path to file
            m_sFilePath = JetFileUtils.MakeAbsolutePath(ProjectMgr.Instance.ProjectFile, strPath);
        }

        /// <summary>
        /// return the validity state of this working set
        /// </summary>
        public override bool IsValid
        {
            // RID -1 marks a mask file that could not be found or loaded, so CreateMaskEvents and
            // CreateProxies do nothing for it.
            get { return (Type != 0) && (RID > -1); }
        }

        /// <summary>
        /// method to create the data of this item
        /// </summary>
        public void Create()
        {
            // check for existance
            if (!File.Exists(m_sFilePath))
            {
                ErrorLogger.Log(2303, RID, m_sFilePath);
                // This RID of -1 makes IsValid false and skips the later event and proxy creation,
                // because m_xmlMaskRoot stays null.
                m_nRID = -1; // no valid RID
                return;
            }

            // load into the xml document
            try
            {
                m_xmlMaskDoc.Load(m_sFilePath);
            }
            catch
            {
                ErrorLogger.Log(2304, RID, m_sFilePath);
                m_nRID = -1; // no valid RID
                return;
            }
            // Every mask property getter reads from this root and falls back to a default while it
            // is null, so the root must be set before they are used.
            m_xmlMaskRoot = m_xmlMaskDoc.DocumentElement;

            // the active mask
            if (ProjectMgr.Instance.IsJVERMultiDisplay)
            {
                // Multi-display projects need both the ActiveMask and the ActiveMaskExtended
                // entry; single-display projects check only ActiveMask. Both are reported but do
                // not stop the build.
                if (ActiveMaskID == -1)
                {
                    ErrorLogger.Log(3620, RID);
                }
                if (ActiveMaskExtended == -1)
                {
                    ErrorLogger.Log(3621, RID);
                }
            }
            else
            {
                if (ActiveMaskID == -1)
                {
                    ErrorLogger.Log(3605, RID);
                }
            }

            // create mask specific items
            CreateMaskEvents();
            // Events are created before proxies, and both read from m_xmlMaskRoot, so the document
            // must already be loaded at this point.
            CreateProxies();
            CreateActiveTagList();
        }

        /// <summary>
        /// path to the mask
        /// </summary>
        public string FilePath
        {
            get { return m_sFilePath; }
        }

        /// <summary>
        /// name to the mask
        /// </summary>
        public string FileName
        {
            get { return Path.GetFileName(m_sFilePath); }
        }

        /// <summary>
        /// active mask
        /// </summary>
        public int ActiveMaskID
        {
            get
            {
                // -1 is the value Create checks for to report a missing active mask.
                if (m_xmlMaskRoot == null) return -1;

                string strValue = XmlUtils.GetXmlProperty(m_xmlMaskRoot, "PropertySheets/PropertySheet[@Name='General']/", "ActiveMask");
                return strValue.toInt();
            }
        }

        /// <summary>
        /// active mask (extended)
        /// </summary>
        public int ActiveMaskExtended
        {
            get
            {
                if (m_xmlMaskRoot == null) return -1;

                string strValue = XmlUtils.GetXmlProperty(m_xmlMaskRoot, "PropertySheets/PropertySheet[@Name='General']/", "ActiveMaskExtended");
                return strValue.toInt();
            }
        }

        /// <summary>
        /// background color
        /// </summary>
        public Color BackColor
        {
            get
            {
                if (m_xmlMaskRoot == null) return System.Drawing.Color.LightGray;
                string strValue = XmlUtils.GetXmlProperty(m_xmlMaskRoot, "PropertySheets/PropertySheet[@Name='General']/", "BackColor");
                return strValue.toColor();
            }
        }

        /// <summary>
        /// background image
        /// </summary>
        public int BackGroundImage
        {
            get
            {
                if (m_xmlMaskRoot == null) return 0;
                string strValue = XmlUtils.GetXmlProperty(m_xmlMaskRoot, "PropertySheets/PropertySheet[@Name='Image']/", "ObjectID");
                return strValue.toInt();
            }
        }

        /// <summary>
        /// overridden method to create the events of this item
        /// </summary>
        protected override void CreateEvents()
        {
            // events are created on the mask
        }

        /// <summary>
        /// create the mask events
        /// </summary>
        protected void CreateMaskEvents()
        {
            // IsValid ensures m_xmlMaskRoot was loaded before it is queried below.
            if (IsValid == false) return;

            // any events ?
            XmlNode xmlNode = m_xmlMaskRoot.SelectSingleNode("Events");
            if (xmlNode == null) return;

            // events
            foreach (XmlNode xmlEvent in xmlNode.ChildNodes)
            {
                Event objEvent = new Event(xmlEvent, this);
                if (objEvent.IsValid)
                {
                    m_listEvents.Add(objEvent);

                    // Create active variables source list if linux device OnDataChange event
                    if (ProjectMgr.Instance.IsJVERLinux)
                    {
                        // Only OnDataChange conditions add variables, and only the first variable
                        // of each condition with an RID above 0 is taken; Contains keeps each RID
                        // from being added twice.
                        if (objEvent.Name == "OnDataChange")
                        {
                            foreach (Event conditionalEvent in objEvent.ConditionalEvents)
                            {
                                if (conditionalEvent.Condition.Variables != null && conditionalEvent.Condition.Variables.Count >= 1)
                                {
                                    int rid = conditionalEvent.Condition.Variables[0].RID.toInt();
                                    if (rid > 0 && !m_listActiveVarSourceItems.Contains(rid))
                                    {
                                        m_listActiveVarSourceItems.Add(rid);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// create the proxy list
        /// </summary>
        protected void CreateProxies()
        {
            if (IsValid == false) return;

            // get pointer to items
            XmlNodeList nodeList = m_xmlMaskRoot.SelectNodes("Components/Component");
            if (nodeList != null)
            {
                foreach (XmlNode xmlNode in nodeList)
                {
                    Proxy objItem = new Proxy(this, xmlNode);
                    if (objItem.IsValid)
                    {
                        m_listProxies.Add(objItem);
                    }
                }
            }

            // check for a second page frame
            int nPageFrameCount = 0;
            // Only the first PageFrame proxy is kept. Each later one is logged and removed, and i
            // is moved back so the next element, which shifts into slot i, is not skipped.
            for(int i = 0; i < m_listProxies.Count; ++i)
            {
                Proxy objProxy = m_listProxies[i] as Proxy;
                if (objProxy == null) continue;

                // Every proxy in the list passed its IsValid check when it was added, and
                // ReferencedObject is read from it here with no null check.
                if (objProxy.ReferencedObject.Type == ObjectType.PageFrame)
                {
                    ++nPageFrameCount;
                    if(nPageFrameCount > 1)
                    {
                        ErrorLogger.Log(3401, RID, objProxy.ReferencedObject.RID);
                        m_listProxies.RemoveAt(i);
                        --i;
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// create the active Tag List
        /// </summary>
        protected void CreateActiveTagList()
        {
        }

        /// <summary>
        /// save this item to an stream
        /// </summary>
        /// <param name="writer"></param>
        public override void Save(CompilerStreamWriter writer)
        {
            // The closing objWriter.Close() must come after every write, because the fields in
            // between belong to this object's block.
            ObjectWriter objWriter = new ObjectWriter(writer, this, 2);
            CollectionWriter collWriter = new CollectionWriter(writer);

            // The write order below sets the binary layout that the device expects, so it must not
            // be changed.
            collWriter.WriteItems(m_listProxies, CollectionType.Proxies);
            collWriter.WriteItems(EventSerializeItems, CollectionType.Events);
            writer.Write(BackColor.toColorRef());
            writer.Write(BackGroundImage);

            // Do not write for controller - so as to support older tool for controllers.
            if (ProjectMgr.Instance.IsJVERLinux == false && m_listActiveVarSourceItems.Count > 0)
            {
                collWriter.WriteRIDList(m_listActiveVarSourceItems, CollectionType.TagItems, false);
            }

            writer.Write(ActiveMaskID);
            // The newer properties must follow the older fields, because they are appended after
            // them.
            SaveOpacity(writer);

            // save newer version specific items
            OnSaveNewerProperties(writer);

            objWriter.Close();
        }

        /// <summary>
        /// override the saving of properties introduced 
        /// in newer versions
        /// </summary>
        /// <param name="writer"></param>
        public override void OnSaveNewerProperties(CompilerStreamWriter writer)
        {
            CollectionWriter collWriter = new CollectionWriter(writer);
            writer.Write(ActiveMaskExtended);

            if (ProjectMgr.Instance.IsJVERLinux && m_listActiveVarSourceItems.Count > 0)
            {
                collWriter.WriteRIDList(m_listActiveVarSourceItems, CollectionType.VariableItems, false);
            }
        }
    }
}
