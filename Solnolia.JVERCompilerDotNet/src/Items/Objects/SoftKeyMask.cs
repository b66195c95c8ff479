/*
 * Compiles a soft key mask whose content lives in a separate XML file. The constructor resolves
 * the file path against the project file. Create, called afterwards, loads the file and builds
 * events and soft key proxies from its root. Save writes the proxies, events, back color and
 * opacity inside an ObjectWriter record with version 1.
 */
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Xml;
using Color = System.Drawing.Color;

namespace Solnolia.JVERCompilerDotNet.Items.Objects
{
    [DebuggerDisplay("RID={m_nRID}, Path={m_sFilePath}")]
    public class SoftKeyMask : ObjectsBase
    {
        private readonly string _filePath = "";

        private readonly XmlDocument _xmlMaskDoc = new XmlDocument();

        private XmlElement _xmlMaskRoot;

        private readonly List<ISerialize> _listSoftKeyProxies = new List<ISerialize>();

        /// <summary>
        /// Only the path is resolved here. An absent or empty Path value logs 2301 and zeroes
        /// m_nRID, and the file is not opened until Create.
        /// </summary>
        public SoftKeyMask(XmlNode xmlNode) : base(xmlNode)
        {
            XmlNode xmlPath = m_xmlNode.SelectSingleNode("PropertySheet/Property[@Name='Path']/Value");

            if (xmlPath == null)
            {
                ErrorLogger.Log(2301, RID);
                m_nRID = 0;
                return;
            }

            string path = xmlPath.InnerText;

            if (path.Length < 1)
            {
                ErrorLogger.Log(2301, RID);
                m_nRID = 0;
                return;
            }

            _filePath = JetFileUtils.MakeAbsolutePath(ProjectMgr.Instance.ProjectFile, path);

        }

        /// <summary>
        /// Call this after construction. A missing file logs 2603 and unreadable XML logs 2304;
        /// both zero m_nRID and stop before events or proxies are built.
        /// </summary>
        public void Create()
        {
            if (!File.Exists(_filePath))
            {
                ErrorLogger.Log(2603, RID, _filePath);
                m_nRID = 0;
                return;
            }

            try
            {
                _xmlMaskDoc.Load(_filePath);
            }
            catch
            {
                ErrorLogger.Log(2304, RID, _filePath);
                m_nRID = 0;
                return;
            }

            // Stored before the calls below, because each of them queries _xmlMaskRoot.
            _xmlMaskRoot = _xmlMaskDoc.DocumentElement;

            CreateMaskEvents();
            CreateSoftKeyProxyList();
            CreateActiveTagList();
        }

        public string FilePath => _filePath;
        public string FileName => Path.GetFileName(_filePath);

        /// <summary>
        /// Stays light gray until Create has loaded a root element.
        /// </summary>
        public Color BackColor
        {
            get
            {
                if (_xmlMaskRoot == null)
                {
                    return Color.LightGray;
                }

                return XmlUtils.GetXmlProperty(_xmlMaskRoot,
                        "PropertySheets/PropertySheet[@Name='General']/", "BackColor")
                    .toColor();
            }
        }


        /// <summary>
        /// Left empty because events come from the mask file through CreateMaskEvents, not from the
        /// object node.
        /// </summary>
        protected override void CreateEvents()
        {
        }

        protected void CreateMaskEvents()
        {
            if (!IsValid)
            {
                return;
            }

            XmlNode xmlEvents = _xmlMaskRoot.SelectSingleNode("Events");

            if (xmlEvents == null)
            {
                return;
            }

            foreach (XmlNode xmlEvent in xmlEvents.ChildNodes)
            {
                Items.Objects.Events.Event evt = new Items.Objects.Events.Event(xmlEvent, this);

                if (evt.IsValid)
                {
                    m_listEvents.Add(evt);
                }
            }
        }

        protected void CreateSoftKeyProxyList()
        {
            if (!IsValid)
            {
                return;
            }

            XmlNodeList xmlProxies = _xmlMaskRoot.SelectNodes("Components/Component");

            if (xmlProxies == null)
            {
                return;
            }

            foreach (XmlNode xmlProxy in	xmlProxies)
            {
                SoftKeyProxy proxy = new SoftKeyProxy(this, xmlProxy);

                if (proxy.IsValid)
                {
                    // Nur wenn im soft key proy auch ein ZIeLobjekt gefunden wurde,
                    // wird der Proxy in die gültige Proxyliste eingetragen.
                    _listSoftKeyProxies.Add(proxy);
                }
            }
        }

        protected void CreateActiveTagList()
        {
            // wird nicht benötigt, da die Maske die Variablen (Tags) nicht
            // selbst anfordert, sondern die Objekte (hier softkey) innerhalb
            // der Maske die Tags von der Veriable holen.
        }


        /// <summary>
        /// The write order is the record layout: soft key proxies, events, back color as a color
        /// ref, opacity, then the newer properties.
        /// </summary>
        public override void Save(CompilerStreamWriter writer)
        {
            ObjectWriter objectWriter = new ObjectWriter(writer, this, 1);

            CollectionWriter collectionWriter = new CollectionWriter(writer);

            collectionWriter.WriteItems(_listSoftKeyProxies, CollectionType.SoftKeyProxies);
            collectionWriter.WriteItems(EventSerializeItems, CollectionType.Events);

            writer.Write(BackColor.toColorRef());

            SaveOpacity(writer);

            OnSaveNewerProperties(writer);

            objectWriter.Close();
        }

        /// <summary>
        /// Writes nothing, so the soft key mask record ends after the opacity.
        /// </summary>
        public override void OnSaveNewerProperties(CompilerStreamWriter writer)
        {
        }
    }
}
