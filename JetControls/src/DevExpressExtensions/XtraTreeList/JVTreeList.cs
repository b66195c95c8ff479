using DevExpress.XtraTreeList;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Solnolia.Controls.DevExpressExtensions.XtraTreeList
{
    [ToolboxItem(true)]
    public class JVTreeList : TreeList
    {

        /// <summary>
        /// Read the layout of the TreeList from the Project file (*.jvproj)
        /// </summary>
        /// <param name="projectFullFileName">Name of the project file</param>
        /// <param name="guid">Guid of the project or a user control</param>
        public void ReadLayout(string projectFullFileName, Guid guid)
        {
            // Does nothing when the file does not load, the GUID has no element, or no serializer
            // element carries this tree list's Name.
            JVTreeListLayoutReader reader = new JVTreeListLayoutReader(this, projectFullFileName);
            reader.ReadLayout(guid);
        }

        /// <summary>
        /// Write the layout of the TreeList to the Project file (*.jvproj)
        /// </summary>
        /// <param name="projectFullFileName">Name of the project file</param>
        /// <param name="guid">Guid of the project or a user control</param>
        public void WriteLayout(string projectFullFileName, Guid guid)
        {
            JVTreeListLayoutWriter writer = new JVTreeListLayoutWriter(this, projectFullFileName);
            writer.WriteLayout(guid);
        }
    }

    internal class JVTreeListLayoutReader : JVBaseClasses.JVLayoutReader
    {
        private readonly TreeList _treeList;

        ///<summary>
        /// Erstellt einen Reader für das .jvproj Projekt.
        /// </summary>
        internal JVTreeListLayoutReader(TreeList treeList, string projectFullFileName) : base(projectFullFileName)
        {
            _treeList = treeList;
        }

        internal override void ReadLayout(Guid guid)
        {
            if (LoadLayoutFile())
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    XElement guidElement = SelectGuidElement(guid);
                    if (guidElement != null)
                    {
                        XElement serializerElement = SelectSerializerElement(guidElement, Solnolia.Common.DataTypes.Resources.ResXML.XTRASERIALIZER, _treeList.Name);
                        if (serializerElement != null)
                        {
                            // The element is written to memory and rewound, because
                            // RestoreLayoutFromStream reads from the current position.
                            serializerElement.Save(stream);
                            stream.Seek(0, SeekOrigin.Begin);
                            _treeList.RestoreLayoutFromStream(stream);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// One serializer element per control Name under each GUID element. Renaming the tree list
    /// orphans its stored layout.
    /// </summary>
    internal class JVTreeListLayoutWriter : JVBaseClasses.JVLayoutWriter
    {
        private readonly TreeList _treeList;

        ///<summary>
        /// Erstellt einen Writer für das .jvproj Projekt.
        /// </summary>
        internal JVTreeListLayoutWriter(TreeList treeList, string projectFullFileName) : base(projectFullFileName)
        {
            _treeList = treeList;
        }

        internal override void WriteLayout(Guid guid)
        {
            using (Stream stream = new MemoryStream())
            {
                _treeList.SaveLayoutToStream(stream);
                // Rewound so XElement.Load reads the layout just written, from the start.
                stream.Seek(0, SeekOrigin.Begin);
                // Get the GUID element or create a new one.
                XElement guidElement = SelectGuidElement(guid) ?? CreateGuidElement(guid);
                XElement serializerElement = SelectSerializerElement(guidElement, Solnolia.Common.DataTypes.Resources.ResXML.XTRASERIALIZER, _treeList.Name);
                // Overwrite existing serializer element, so the element has to be removed first.
                if (serializerElement != null)
                {
                    // Removed first so the GUID element never holds two serializer elements with
                    // the same Name.
                    serializerElement.Remove();
                }
                serializerElement = XElement.Load(stream);
                guidElement.Add(serializerElement);
                // The name attribute is set after loading, because the lookup in the reader
                // matches on it.
                serializerElement.SetAttributeValue(Solnolia.Common.DataTypes.Resources.ResXML.NAME, _treeList.Name);
            }
            // Runs after the stream is disposed. The layout now lives only in the XML tree.
            SaveLayoutFile();
        }
    }
}
