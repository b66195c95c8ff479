using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.Customization;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Controls.DevExpressExtensions.JVBaseClasses;
using Solnolia.Controls.DevExpressExtensions.XtraGrid.Views.Grid.Customization;

namespace Solnolia.Controls.DevExpressExtensions.XtraGrid.Views.Grid
{
    [ToolboxItem(true)]
    public class JVGridView : GridView
    {        
        /// <summary>
        /// Used as the registration key that JVGridControl.CreateDefaultView looks up.
        /// </summary>
        protected override string ViewName
        {
            get { return typeof(JVGridView).Name; }
        }

        /// <summary>
        /// The owner for the cutomization form
        /// If set to null, the <see cref="BaseView.OwnerForm"/> from Xtra is used instead.
        /// </summary>
        public IWin32Window CustomizationFormOwner
        {
            get;
            set;
        }

        public JVGridView() : this(null)
        {
        }

        public JVGridView(GridControl grid) : base(grid)
        {
            CustomizationFormOwner = null;
        }

        ///<summary>
        /// This method is used to show the grid customization.
        /// - For setting the Owner of the for cuztomization form use the other <see cref="ShowCustomization(IWin32Window)"/>
        /// - For fully working in non focus mode use the FloatForm2 PopupObserverForm. 
        /// </summary>
        public void ShowCustomization(Point location)
        {
            // Reset so an owner from an earlier ShowCustomization(IWin32Window) call is not
            // reused.
            CustomizationFormOwner = null;
            ColumnsCustomization(location);
        }

        /// <summary>
        /// This method is used to show the grid customization.
        /// - For working fully as non focus form pass FloatForm2 PopupObserverForm as Owner parameter.
        /// </summary>
        public void ShowCustomization(IWin32Window parent)
        {
            CustomizationFormOwner = parent;
            // EmptyPoint leaves the form position to the grid, since only the owner is given.
            ColumnsCustomization(BaseViewInfo.EmptyPoint);
        }

        /// <summary>
        /// Read the layout of the GridView from the Project file (*.jvproj)
        /// </summary>
        /// <param name="projectFullFileName">Name of the project file</param>
        /// <param name="guid">Guid of the project or a user control</param>
        public void ReadLayout(string projectFullFileName, Guid guid)
        {
            JVGridViewLayoutReader reader = new JVGridViewLayoutReader(this, projectFullFileName);
            reader.ReadLayout(guid);
        }

        /// <summary>
        /// Write the layout of the GridView to the Project file (*.jvproj)
        /// </summary>
        /// <param name="projectFullFileName">Name of the project file</param>
        /// <param name="guid">Guid of the project or a user control</param>
        public void WriteLayout(string projectFullFileName, Guid guid)
        {
            JVGridViewLayoutWriter writer = new JVGridViewLayoutWriter(this, projectFullFileName);
            writer.WriteLayout(guid);
        }

        /// <summary>
        /// Called by the grid when customization opens. It reads CustomizationFormOwner as set by
        /// the last ShowCustomization call.
        /// </summary>
        protected override CustomizationForm CreateCustomizationForm()
        {
            if (CustomizationFormOwner != null)
            {
                return new JVCustomizationForm(this, CustomizationFormOwner);                
            }
            return new JVCustomizationForm(this);
        }
    }

    internal class JVGridViewLayoutReader : JVLayoutReader
    {
        private readonly GridView _gridView;

        ///<summary>
        /// Erstellt einen Reader für das .jvproj Projekt.
        /// </summary>
        internal JVGridViewLayoutReader(GridView gridView, string projectFullFileName) : base(projectFullFileName)
        {
            _gridView = gridView;
        }

        internal override void ReadLayout(Guid guid)
        {
            // Does nothing when the file does not load, the GUID is absent, or no serializer
            // element carries the view's Name.
            if (LoadLayoutFile())
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    XElement guidElement = SelectGuidElement(guid);
                    if (guidElement != null)
                    {
                        XElement serializerElement = SelectSerializerElement(guidElement, ResXML.XTRASERIALIZER, _gridView.Name);
                        if (serializerElement != null)
                        {
                            // Written to memory and rewound, because RestoreLayoutFromStream reads
                            // from the current position.
                            serializerElement.Save(stream);
                            stream.Seek(0, SeekOrigin.Begin);
                            _gridView.RestoreLayoutFromStream(stream);
                        }
                    }
                }
            }
        }
    }

    internal class JVGridViewLayoutWriter : JVLayoutWriter
    {
        private readonly GridView _gridView;

        ///<summary>
        /// Erstellt einen Writer für das .jvproj Projekt.
        /// </summary>
        internal JVGridViewLayoutWriter(GridView gridView, string projectFullFileName) : base(projectFullFileName)
        {
            _gridView = gridView;
        }

        internal override void WriteLayout(Guid guid)
        {
            using (Stream stream = new MemoryStream())
            {
                _gridView.SaveLayoutToStream(stream);
                // Rewound so XElement.Load parses the layout just saved, from its start.
                stream.Seek(0, SeekOrigin.Begin);
                // Get the GUID element or create a new one.
                XElement guidElement = SelectGuidElement(guid) ?? CreateGuidElement(guid);
                XElement serializerElement = SelectSerializerElement(guidElement, ResXML.XTRASERIALIZER, _gridView.Name);
                // Overwrite existing serializer element, so the element has to be removed first.
                if (serializerElement != null)
                {
                    // Removed so the GUID element keeps a single serializer element for this view
                    // Name.
                    serializerElement.Remove();
                }
                serializerElement = XElement.Load(stream);
                guidElement.Add(serializerElement);
                // Set after loading, because the reader finds the element by this name. Renaming
                // the view loses its saved layout.
                serializerElement.SetAttributeValue(ResXML.NAME, _gridView.Name);
            }
            SaveLayoutFile();
        }
    }
}
