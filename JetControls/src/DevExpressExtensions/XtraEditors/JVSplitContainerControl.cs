/*
 * Saves and restores the splitter position of a split container in the layout file that the
 * JVLayoutReader and JVLayoutWriter bases open for a given project file name. ReadLayout and
 * WriteLayout each create a short-lived reader or writer bound to this control. Entries sit under
 * an element for the GUID and then under a serializer element named after the control. Layouts are
 * keyed by both the GUID and the control's Name, so two controls with the same name under one GUID
 * share one entry.
 */
using System.ComponentModel;
using System.Xml.Linq;
using DevExpress.XtraEditors;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Controls.DevExpressExtensions.JVBaseClasses;

namespace Solnolia.Controls.DevExpressExtensions.XtraEditors
{
    public class JVSplitContainerControl : SplitContainerControl
    {
        public JVSplitContainerControl()
        {
            InitializeComponent();
        }

        public void ReadLayout(string projectFullFileName, System.Guid guid)
        {
            var reader = new JVSplitContainerControlLayoutReader(this, projectFullFileName);
            reader.ReadLayout(guid);
        }

        public void WriteLayout(string projectFullFileName, System.Guid guid)
        {
            var writer = new JVSplitContainerControlLayoutWriter(this, projectFullFileName);
            writer.WriteLayout(guid);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        private IContainer components;

        #endregion
    }

    internal class JVSplitContainerControlLayoutReader : JVLayoutReader
    {
        private readonly SplitContainerControl _splitContainerControl;

        internal JVSplitContainerControlLayoutReader(SplitContainerControl splitContainerControl, string projectFullFileName)
            : base(projectFullFileName)
        {
            _splitContainerControl = splitContainerControl;
        }

        /// <summary>
        /// Each missing piece (no layout file, no element for the GUID, no serializer element for
        /// this control, no integer splitter property) ends the read and leaves the current
        /// SplitterPosition unchanged.
        /// </summary>
        internal override void ReadLayout(System.Guid guid)
        {
            if (!LoadLayoutFile())
            {
                return;
            }
            XElement guidElement = SelectGuidElement(guid);
            if (guidElement == null)
            {
                return;
            }
            XElement serializerElement = SelectSerializerElement(guidElement, ResXML.JETVIEWSOFTSERIALIZER, _splitContainerControl.Name);
            if (serializerElement == null)
            {
                return;
            }
            int? splitterPosition = GetIntPropertyValue(serializerElement, ResXML.SPLITTERPOSITION);
            if (splitterPosition.HasValue)
            {
                _splitContainerControl.SplitterPosition = splitterPosition.Value;
            }
        }
    }

    internal class JVSplitContainerControlLayoutWriter : JVLayoutWriter
    {
        private readonly SplitContainerControl _splitContainerControl;

        internal JVSplitContainerControlLayoutWriter(SplitContainerControl splitContainerControl, string projectFullFileName)
            : base(projectFullFileName)
        {
            _splitContainerControl = splitContainerControl;
        }

        internal override void WriteLayout(System.Guid guid)
        {
            // A missing GUID element is created, so a first write for a new GUID still has a
            // parent to hold its entry.
            XElement guidElement = SelectGuidElement(guid) ?? CreateGuidElement(guid);
            XElement serializerElement = SelectSerializerElement(guidElement, ResXML.JETVIEWSOFTSERIALIZER, _splitContainerControl.Name);
            // Any existing entry for this control is removed and rebuilt, so it holds one
            // property, the current position, and duplicates do not build up.
            if (serializerElement != null)
            {
                serializerElement.Remove();
            }
            serializerElement = CreateSerializerElement(guidElement, ResXML.JETVIEWSOFTSERIALIZER, _splitContainerControl.Name);
            // The property text is the position, and its name attribute is the same
            // splitter-position key that the reader passes to GetIntPropertyValue.
            var propertyElement =
                new XElement(ResXML.PROPERTY, _splitContainerControl.SplitterPosition);
            propertyElement.SetAttributeValue(
                ResXML.NAME, ResXML.SPLITTERPOSITION);
            serializerElement.Add(propertyElement);
            SaveLayoutFile();
        }
    }
}
