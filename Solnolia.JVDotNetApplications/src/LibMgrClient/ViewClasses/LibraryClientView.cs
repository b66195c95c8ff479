/*
 * A COM-visible Windows Forms user control shows a library manager: a search panel sits in the top
 * half of a horizontal split container, and a WPF component list view, held in an ElementHost,
 * fills the bottom half. Events from the list view and the search panel's tree view go to handlers
 * here. The handlers change library contents through ClientLibraryManager, CommandHandler and the
 * LibraryManager singleton, write the library file, and then refresh the list with
 * CreateImageViewSelection and select the composite in the tree. Pasted or dropped files are tried
 * first as SVG and then as raster images. Each file becomes control XML that passes the
 * demo-version check and the shared InternalCreateNewControl dialog path. Library-change
 * notifications and the demo-state event are also handled here, and OnLoad sizes the splitter and
 * restores the preview size selection from client state.
 */
namespace Solnolia.JVDotNetApplications.LibMgrClient.ViewClasses
{
    using Solnolia.Common.JetViewSystem.Library.Commands;
    using Solnolia.Common.JetViewSystem.Library.DataClasses;
    using Solnolia.Common.JetViewSystem.Library.LibraryManager;
    using Solnolia.Controls.UserControls.Library;
    using Solnolia.JVDotNetApplications.LibMgrClient.Classes;
    using Svg;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows.Forms;
    using System.Windows.Forms.Integration;
    using Controls.Dialogs.Library;

    /// <summary>
    /// COM clients create the control under this ProgId and class GUID. Because
    /// ClassInterfaceType.None generates no class interface, COM reaches it only through the
    /// interfaces it implements, such as ILibraryClientView.
    /// </summary>
    [
    ComVisible(true),
    ProgId("JVDotNetApplications.LibraryClientView"),
    Guid("885CCF9B-EED0-4047-A3F6-072EDCB0D3A2"),
    ClassInterface(ClassInterfaceType.None)
    ]
    public sealed class LibraryClientView : UserControl, ILibraryClientView
    {
        #region Fields

        /// <summary>
        /// Hosts the WPF JVLibComponentListView in the lower split panel. SetComponents reaches the
        /// list view through this host's Child, not through the property.
        /// </summary>
        internal ElementHost ElementHost;

        private IContainer components;

        /// <summary>
        /// Horizontal splitter. Panel1 (top) holds SearchView and Panel2 holds ElementHost. OnLoad
        /// fixes the top panel so resizing only changes the list area.
        /// </summary>
        private SplitContainer LibMgrContainer;

        #endregion

        #region Public Properties

        #region Controls

        internal JVLibComponentListView JVLibComponentListView { get; private set; }

        internal SearchView SearchView { get; private set; }

        internal JVLibTreeView TreeView { get; private set; }

        internal ComboBoxTree ComboboxTree { get; set; }

        #endregion

        #region State

        /// <summary>
        /// Created in the constructor with a back reference to this view. It supplies client state
        /// (demo flag, preview size), the clipboard handler, the author and company context, and
        /// list refreshes. Dispose sets it to null, which the demo-state handler checks for.
        /// </summary>
        internal ClientLibraryManager ClientLibraryManager { get; private set; }
        #endregion

        #endregion

        #region ctor
        /// <summary>
        /// Order matters here. InitializeComponent must run first because the split panels are used
        /// as parents below, and TreeView and ComboboxTree are only available once SearchView has
        /// been created.
        /// </summary>
        public LibraryClientView()
        {
            this.InitializeComponent();
            // Opaque plus AllPaintingInWmPaint and UserPaint skip background erasing. Double
            // buffering keeps the full repaint that ResizeRedraw forces on every resize from
            // flickering.
            SetStyle(
                ControlStyles.Opaque |
                ControlStyles.DoubleBuffer |
                ControlStyles.OptimizedDoubleBuffer |
                ControlStyles.Selectable |
                ControlStyles.ContainerControl |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.ResizeRedraw |
                ControlStyles.UserPaint, true);

            ClientLibraryManager = new ClientLibraryManager() { LibraryClientView = this };
            // The handler checks InvokeRequired, so this notification may arrive on a thread other
            // than the UI thread.
            LibraryManager.Instance.OnLibraryChanged += LibraryManager_OnLibraryChanged;

            JVLibComponentListView = new JVLibComponentListView();
            JVLibComponentListView.OnShowLibCompositeContent += JVLibComponentListView_OnShowLibCompositeContent;
            JVLibComponentListView.OnShowLibControlDetails += JVLibComponentListView_OnShowLibControlDetails;
            JVLibComponentListView.OnCreateNewLibraryControl += JVLibComponentListView_OnCreateNewLibraryControl;
            JVLibComponentListView.OnDeleteLibControl += JVLibComponentListView_OnDeleteLibControl;
            JVLibComponentListView.OnShowKeywordSet += JVLibComponentListView_OnShowKeywordSet;
            JVLibComponentListView.OnClipboardCut += JVLibComponentListView_OnClipboardCut;
            JVLibComponentListView.OnClipboardCopy += JVLibComponentListView_OnClipboardCopy;
            JVLibComponentListView.OnClipboardPaste += JVLibComponentListView_OnClipboardPaste;
            JVLibComponentListView.OnCreateNewLibraryControlFromFiles += JVLibComponentListView_OnCreateNewLibraryControlFromFiles;

            // The minimum width is 240, and the minimum height is whatever height the WPF list
            // view reports as desired when the host is created.
            ElementHost = new ElementHost
            {
                Parent = this.LibMgrContainer.Panel2,
                Dock = DockStyle.Fill,
                Child = JVLibComponentListView,
                MinimumSize = new Size(240, (int)JVLibComponentListView.DesiredSize.Height)
            };

            SearchView = new SearchView(this) { Parent = this.LibMgrContainer.Panel1, Dock = DockStyle.Fill };

            this.TreeView = SearchView.TreeView;
            this.ComboboxTree = SearchView.ComboboxTree;
            this.TreeView.OnShowLibCompositeContent += TreeView_OnShowLibCompositeContent;

        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Invoke is synchronous, so the raising thread waits until the user has answered the
        /// dialog on the UI thread. Yes reloads the library, rebuilds the list and selects it in
        /// both trees. No marks the in-memory library as modified and writes it, so its current
        /// content replaces the file on disk.
        /// </summary>
        private void LibraryManager_OnLibraryChanged(object sender, FileSystemEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => LibraryManager_OnLibraryChanged(sender, e)));
                return;
            }

            // The changed path must map to a known library. If GetLibrary gives null here, the
            // Name access on the next line throws.
            var library = LibraryManager.Instance.GetLibrary(e.FullPath);
            var message = string.Format("Library '{0}' has changed by another process. \nDo you want to load the changed library?", library.Name);

            if (MessageBox.Show(this, message, Solnolia.Common.Contracts.Environment.JVEnvironment.AppName, MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                CommandHandler.Load(library, true).Execute();
                ClientLibraryManager.CreateImageViewSelection(library);
                this.TreeView.SelectComposite(library);
                this.ComboboxTree.Select(library);
                return;
            }

            library.IsModified = true;
            CommandHandler.Write(library).Execute();
        }

        /// <summary>
        /// The list is refreshed to the parent of the first selected item. The selection must
        /// therefore be non-empty, or index 0 throws.
        /// </summary>
        private void JVLibComponentListView_OnDeleteLibControl(object sender, JVLibComponentListView.JVLibComponentViewSelectedItemsEventArgs e)
        {
            ClientLibraryManager.Remove(e.SelectedLibComponents);
            ClientLibraryManager.CreateImageViewSelection(e.SelectedLibComponents[0].Parent);
        }

        private void TreeView_OnShowLibCompositeContent(object sender, JVLibTreeView.JVTreeViewSelectedItemEventArgs e)
        {
            ClientLibraryManager.CreateImageViewSelection(e.SelectedLibComsite);
        }

        /// <summary>
        /// Opens the keyword set dialog modally with the client state, the list's root and keyword
        /// set, the clicked component and the path separator from a fresh context. Nothing is
        /// refreshed afterwards.
        /// </summary>
        private void JVLibComponentListView_OnShowKeywordSet(object sender, JVLibComponentListView.JVLibComponentViewSelectedItemContextEventArgs e)
        {
            var form = new KeywordSetView
            {
                LibMgrViewState = ClientLibraryManager.ClientState,
                Root = e.ListViewData.Root,
                KeywordSet = e.ListViewData.KeywordSet,
                SelectedComponent = e.LibComponent,
                PathSeparator = ClientLibraryManager.CreateContext().PathSeparator
            };

            form.ShowDialog(this);

        }

        #region Clipboard operations

        /// <summary>
        /// The parent is read before Remove so the refresh target is fixed no matter what removal
        /// does to the components. The clipboard data is set with the cut flag before the items
        /// leave the library.
        /// </summary>
        void JVLibComponentListView_OnClipboardCut(object sender, JVLibComponentListView.JVLibComponentViewSelectedItemsEventArgs e)
        {
            var parent = e.SelectedLibComponents[0].Parent;
            ClientLibraryManager.ClipboardHandler.SetClipboardDataObject(e.SelectedLibComponents, true);
            ClientLibraryManager.Remove(e.SelectedLibComponents);
            ClientLibraryManager.CreateImageViewSelection(parent);
        }

        void JVLibComponentListView_OnClipboardCopy(object sender, JVLibComponentListView.JVLibComponentViewSelectedItemsEventArgs e)
        {
            ClientLibraryManager.ClipboardHandler.SetClipboardDataObject(e.SelectedLibComponents, false);
        }

        /// <summary>
        /// The clipboard handler's own format is tried first on the target composite. File drop
        /// lists are only imported when that returns false. A successful paste selects and shows
        /// the target, but only if it is a composite.
        /// </summary>
        void JVLibComponentListView_OnClipboardPaste(object sender, JVLibComponentListView.JVLibComponentListViewItemEventArgs e)
        {
            var result = ClientLibraryManager.ClipboardHandler.GetClipboardDataObject(e.LibComponent as JVLibComposite, this);

            if (result)
            {
                var composite = e.LibComponent as JVLibComposite;
                if (composite != null)
                {
                    this.TreeView.SelectComposite(composite);
                    ClientLibraryManager.CreateImageViewSelection(composite);
                }
            }
            else if (Clipboard.ContainsFileDropList())
            {

                // Each file is tried as SVG first, and `continue` skips the raster attempt when
                // AddSvgData returns normally. That also happens when AddSvgData returns early
                // without adding anything. If the SVG attempt throws, a warning is traced and the
                // file is retried as a bitmap.
                foreach (var fileName in Clipboard.GetFileDropList())
                {
                    try
                    {
                        AddSvgData(fileName, e.LibComponent as JVLibComposite);
                        continue;
                    }
                    catch (Exception ex)
                    {
                        Solnolia.JVWorkspaceModel.Model.Instance.TraceEvent(Common.Contracts.Enum.JVTraceEventType.Warning, 0, $"Failed to import svg graphic {fileName}: {ex}");
                    }

                    try
                    {
                        AddImageData(fileName, e.LibComponent as JVLibComposite);
                    }
                    catch (Exception ex)
                    {
                        Solnolia.JVWorkspaceModel.Model.Instance.TraceEvent(Common.Contracts.Enum.JVTraceEventType.Warning, 0, $"Failed to import image {fileName}: {ex}");
                    }
                }
            }
        }

        /// <summary>
        /// Renders the SVG to a bitmap for the preview and embeds the raw file bytes as base64 in
        /// the control XML. The control is sized to fit a 100 by 100 box while keeping the aspect
        /// ratio.
        /// </summary>
        private void AddSvgData(string fileName, JVLibComposite libComposite)
        {
            var svgDoc = SvgDocument.Open(fileName);

            if (svgDoc == null)
            {
                return;
            }

            var bitmap = svgDoc.Draw();
            byte[] data;
            using (var fsSource = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                using (var ms = new MemoryStream())
                {
                    fsSource.CopyTo(ms);
                    data = ms.ToArray();
                }
            }
            var fileInfo = new FileInfo(fileName);
            // Strips the extension from the file name, so "logo.svg" becomes "logo".
            var objectName = fileInfo.Name.Substring(0, fileInfo.Name.Length - fileInfo.Extension.Length);

            string base64Data = Convert.ToBase64String(data);
            // A 200 by 50 document gives ratio 0.25, and width >= height, so the result is 100 by
            // 25. A 50 by 200 document gives ratio 4, so the width becomes 100 / 4 = 25 and the
            // result is 25 by 100. A zero or negative dimension leaves the default 100 by 100.
            double rectWidth = 100, rectHeight = 100;
            if (svgDoc.Width > 0 && svgDoc.Height > 0)
            {
                float ratio = svgDoc.Height / (float)svgDoc.Width;
                if (svgDoc.Width >= svgDoc.Height)
                {
                    rectHeight = rectWidth * ratio;
                }
                else
                {
                    rectWidth = rectHeight / ratio;
                }
            }
            var result = new StringBuilder(@"<JVS-Control Version=""3.0"" ProductVersion=""5.2.0.3852"" TopLevelID=""32000"">");

            // SecurityElement.Escape replaces <, >, &, quotes and apostrophes, because the object
            // name goes into an XML attribute value.
            result.AppendFormat(@"<Objects><Object Class=""CSVGControl"" Name=""SVG Control"" ObjectName=""{0}"" JVS-ID=""32000"">", System.Security.SecurityElement.Escape(objectName));
            result.Append(@"<PropertySheet Name=""SVGControl"">");
            result.Append(@"<Property Name=""ControlType""><Value>0</Value></Property>");
            result.Append(@"<Property Name=""Base64Data_1"">");
            result.AppendFormat(@"<Value><![CDATA[{0}]]></Value>", base64Data);
            result.Append(@"</Property>");
            result.AppendFormat(@"<Property Name=""Source""><Value><![CDATA[{0}]]></Value></Property>", fileName);
            result.Append(@"<Property Name=""ResourceID""><Value><![CDATA[]]></Value></Property>");
            result.Append(@"<Property Name=""OverrideColorActive""><Value>0</Value></Property>");
            result.Append(@"<Property Name=""FSColorObjectID""><Value>-1</Value></Property>");
            result.Append(@"<Property Name=""OverrideBackColorActive""><Value>0</Value></Property>");
            result.Append(@"<Property Name=""FSBackColorObjectID""><Value>-1</Value></Property>");
            result.AppendFormat(@"<Property Name=""Width""><Value>{0}</Value></Property>", rectWidth);
            result.AppendFormat(@"<Property Name=""Height""><Value>{0}</Value></Property>", rectHeight);
            result.Append(@"<Property Name=""Visible""><Value>1</Value></Property>");
            result.Append(@"<Property Name=""Opacity""><Value>1.000000</Value></Property>");
            result.Append(@"<Property Name=""Locked""><Value>0</Value></Property></PropertySheet>");
            result.Append(@"<PropertySheet Name=""UserLevel""><Property Name=""Enable""><Value>255</Value></Property>");
            result.Append(@"<Property Name=""Visible""><Value>255</Value></Property></PropertySheet></Object></Objects></JVS-Control>");

            // This check also runs again inside InternalCreateNewControl. Doing it here returns
            // before the preview bytes are built when creation is refused.
            if (!ClientLibraryManager.ClientState.AllowDemoVersionCreation(libComposite, result.ToString()))
            {
                return;
            }

            var bitmapData = JVLibControl.GetPictureData(bitmap);
            InternalCreateNewControl(libComposite, result.ToString(), bitmapData);
        }

        /// <summary>
        /// The Bitmap constructor throws for files that are not images, and the import callers
        /// catch that. The base64 payload is the original file bytes, not the decoded bitmap. Width
        /// and Height come from the bitmap's pixel size, and Path holds only the file name.
        /// </summary>
        internal void AddImageData(string fileName, JVLibComposite libComposite)
        {
            using (var bitmap = new Bitmap(fileName))
            {
                byte[] data;
                using (var fsSource = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    using (var ms = new MemoryStream())
                    {
                        fsSource.CopyTo(ms);
                        data = ms.ToArray();
                    }
                }
                var fileInfo = new FileInfo(fileName);

                var objectName = fileInfo.Name.Substring(0, fileInfo.Name.Length - fileInfo.Extension.Length);

                string base64Data = Convert.ToBase64String(data);

                var result = @"<?xml version=""1.0"" encoding=""utf-16""?>";
                result += @"<JVS-Control Version=""3.0"" ProductVersion=""5.2.0.3860"" TopLevelID=""9000"">";
                result += string.Format(@"<Objects><Object Class=""CImage"" Name=""Image"" ObjectName=""{0}"" JVS-ID=""9000"">", System.Security.SecurityElement.Escape(objectName));
                result += @"<PropertySheet Name=""Image""><Property Name=""Path"">";
                result += string.Format(@"<Value><![CDATA[{0}]]></Value>", fileInfo.Name);
                result += @"</Property><Property Name=""Base64Encoded"">";
                result += string.Format(@"<Value><![CDATA[{0}]]></Value>", base64Data);
                result += @"</Property><Property Name=""ResourceID""><Value></Value></Property>";
                result += @"<Property Name=""Retain Aspect Ratio""><Value>0</Value></Property>";

                var transparent = false;
                var transColor = Color.DeepPink;

                // Only pixel formats that carry alpha are scanned, and every other format counts
                // as opaque. The scan goes column by column and stops at the first pixel whose
                // alpha is below 255. That pixel's RGB with alpha 0 becomes the transparent
                // colour. For example, the pixel (128, 10, 20, 30) gives ToArgb 0x000A141E =
                // 660510.
                if (bitmap.PixelFormat == PixelFormat.Format32bppArgb ||
                    bitmap.PixelFormat == PixelFormat.Format32bppPArgb ||
                    bitmap.PixelFormat == PixelFormat.Format16bppArgb1555 ||
                    bitmap.PixelFormat == PixelFormat.Format64bppArgb ||
                    bitmap.PixelFormat == PixelFormat.Format64bppPArgb)
                {
                    //Check pixels wether transparent or not
                    for (int i = 0; i < bitmap.Width; ++i)
                    {
                        for (int j = 0; j < bitmap.Height; ++j)
                        {
                            var color = bitmap.GetPixel(i, j);
                            if (color.A < 255)
                            {
                                // Wir haben ein transparentes Bild
                                transparent = true;
                                transColor = Color.FromArgb(0, color.R, color.G, color.B);
                                break;
                            }
                        }

                        if (transparent)
                            break;
                    }
                }

                // The transparent branch writes the colour found in the scan. Otherwise fixed
                // values are written.
                if (transparent)
                {
                    var colorValue = transColor.ToArgb();
                    result += @"<Property Name=""Transparency""><Value>1</Value></Property>";
                    result += string.Format(@"<Property Name=""TransColor""><Value>{0}</Value></Property>", colorValue);
                }
                else
                {
                    result += @"<Property Name=""Transparency""><Value>0</Value></Property>";
                    result += @"<Property Name=""TransColor""><Value>3273</Value></Property>";
                }

                result += @"<Property Name=""ControlType""><Value>0</Value></Property>";

                // BitPerPixel is always written as 24, whatever the source pixel format.
                result += string.Format(@"<Property Name=""BitPerPixel""><Value>{0}</Value></Property>", 24);
                result += @"<Property Name=""IsFlashing""><Value>0</Value></Property>";
                result += @"<Property Name=""Encoding""><Value>0</Value></Property>";
                result += @"<Property Name=""Extended""><Value>0</Value></Property>";
                result += string.Format(@"<Property Name=""Width""><Value>{0}</Value></Property>", bitmap.Width);
                result += string.Format(@"<Property Name=""Height""><Value>{0}</Value></Property>", bitmap.Height);
                result += @"<Property Name=""Visible""><Value>1</Value></Property>";
                result += @"<Property Name=""Locked""><Value>0</Value></Property>";
                result += @"</PropertySheet>";
                result += @"<PropertySheet Name=""UserLevel"">";
                result += @"<Property Name=""Enable""><Value>255</Value></Property>";
                result += @"<Property Name=""Visible""><Value>255</Value></Property>";
                result += @"</PropertySheet></Object></Objects></JVS-Control>";
                if (!ClientLibraryManager.ClientState.AllowDemoVersionCreation(libComposite, result))
                {
                    return;
                }

                // This must stay inside the using block, because the bitmap is disposed at the
                // block's end.
                var bitmapData = JVLibControl.GetPictureData(bitmap);
                InternalCreateNewControl(libComposite, result, bitmapData);
            }
        }

        #endregion

        /// <summary>
        /// Handle request to generate a new control for a specific library
        /// </summary>
        private void JVLibComponentListView_OnCreateNewLibraryControl(object sender, JVLibComponentListView.JVLibComponentListViewCreateNewLibraryControlEventArgs e)
        {
            // The list view supplies the preview bitmap, the control XML and the target composite
            // in the event.
            var bitmapData = JVLibControl.GetPictureData(e.Bitmap);
            InternalCreateNewControl(e.LibComposite, e.ControlXml, bitmapData);
        }

        /// <summary>
        /// Shared creation path for list view requests and imported files. It checks the demo
        /// limit, builds a control stamped with the context's author and company, and opens the
        /// configuration dialog in add mode. If the dialog is cancelled, the control is dropped and
        /// nothing is added or written.
        /// </summary>
        internal void InternalCreateNewControl(JVLibComposite parent, string jvsXml, byte[] bmpData)
        {
            if (!ClientLibraryManager.ClientState.AllowDemoVersionCreation(parent, jvsXml))
            {
                return;
            }

            var ctx = ClientLibraryManager.CreateContext();

            var control = new JVLibControl()
            {
                Parent = parent,
                Author = ctx.Author,
                Company = ctx.Company,
                PictureData = bmpData,
                ControlData = jvsXml
            };


            var editForm = new JvLibControlConfiguration
            {
                LibMgrViewState = ClientLibraryManager.ClientState,
                Component = control,
                IsAddNewObjectToLibrary = true
            };
            if (editForm.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            // The dialog may choose a different target, so the control is re-parented to NewParent
            // before it is added, written and reported.
            var newParent = editForm.NewParent;
            control.Parent = newParent;
            CommandHandler.AddComponents(newParent, new List<JVLibComponent> { control }, false).Execute();
            CommandHandler.Write(newParent.Library).Execute();
            // The file path of the written library is passed to LibraryManager after the write has
            // finished.
            LibraryManager.Instance.OnLibraryFileChangedByWriter(newParent.Library.File.FilePathName);
            
            this.ClientLibraryManager.CreateImageViewSelection(newParent);
            this.TreeView.SelectComposite(newParent);
        }

        /// <summary>
        /// Uses the same SVG-then-image fallback as pasting, but failures only go to
        /// Trace.WriteLine instead of the workspace trace event.
        /// </summary>
        private void JVLibComponentListView_OnCreateNewLibraryControlFromFiles(object sender, JVLibComponentListView.JVLibComponentListViewCreateNewLibraryControlsFromFilesEventArgs e)
        {
            foreach (var fileName in e.FileNames)
            {
                try
                {
                    AddSvgData(fileName, e.LibComposite);
                    continue;
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(ex);
                }

                try
                {
                    AddImageData(fileName, e.LibComposite);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(ex);
                }
            }
        }

        /// <summary>
        /// Only controls have a details dialog, and composites are ignored. On OK the component is
        /// moved to NewParent even when it is unchanged. The library written is the one the
        /// component reports after the move.
        /// </summary>
        private void JVLibComponentListView_OnShowLibControlDetails(object sender, JVLibComponentListView.JVLibComponentListViewItemEventArgs e)
        {
            if (!(e.LibComponent is JVLibControl))
            {
                return;
            }

            var config = new JvLibControlConfiguration
            {
                LibMgrViewState = ClientLibraryManager.ClientState,
                Component = e.LibComponent,
                IsAddNewObjectToLibrary = false
            };
            if (config.ShowDialog(this) == DialogResult.OK)
            {
                LibraryManager.Instance.Move(config.NewParent, new List<JVLibComponent> { e.LibComponent });
                CommandHandler.Write(e.LibComponent.Library).Execute();
                this.ClientLibraryManager.CreateImageViewSelection(config.NewParent);
                this.TreeView.SelectComposite(config.NewParent);
            }
        }

        /// <summary>
        /// Only composites can be opened. The list shows their content and the tree selects them.
        /// </summary>
        private void JVLibComponentListView_OnShowLibCompositeContent(object sender, JVLibComponentListView.JVLibComponentListViewItemEventArgs e)
        {
            var libComposite = e.LibComponent as JVLibComposite;

            if (libComposite == null)
            {
                return;
            }

            ClientLibraryManager.CreateImageViewSelection(libComposite);
            this.TreeView.SelectComposite(libComposite);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Callable from any thread. Off the UI thread it queues itself with BeginInvoke and
        /// returns before the list is updated. The type check makes it do nothing if the host's
        /// child is not a JVLibComponentListView.
        /// </summary>
        public void SetComponents(ListViewData data)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action<ListViewData>(SetComponents), data);
            }
            else
            {
                if (ElementHost.Child is JVLibComponentListView listView)
                {
                    listView.SetJvLibComponents(data);
                }
            }
        }
        #endregion

        #region Overrides

        /// <summary>
        /// When disposing, settings are saved, the tree references are dropped, and the host,
        /// search view, manager and designer components are disposed and cleared.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Solnolia.JVDotNetApplications.Properties.Settings.Default.Save();
                TreeView = null;
                ComboboxTree = null;

                if (ElementHost != null)
                {
                    ElementHost.Dispose();
                    ElementHost = null;
                }
                if (SearchView != null)
                {
                    SearchView.Dispose();
                    SearchView = null;
                }
                if (ClientLibraryManager != null)
                {
                    ClientLibraryManager.Dispose();
                    ClientLibraryManager = null;
                }

                if (components != null)
                {
                    components.Dispose();
                }
            }

            // Runs only while the manager is still set. It copies the list view's preview size
            // selection into the client state and the LibSelectionType setting, then saves the
            // settings.
            if (ClientLibraryManager != null)
            {
                //Save state of previewsize selection
                this.ClientLibraryManager.ClientState.PreviewSizeSelection = (int)JVLibComponentListView.SelectionType;
                Solnolia.JVDotNetApplications.Properties.Settings.Default.LibSelectionType = this.ClientLibraryManager.ClientState.PreviewSizeSelection;
                Solnolia.JVDotNetApplications.Properties.Settings.Default.Save();
            }

            base.Dispose(disposing);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The top panel cannot be smaller than the search view. The splitter sits 3 pixels
            // below it, and the top panel is fixed and locked so extra height goes to the list.
            LibMgrContainer.Panel1MinSize = SearchView.MinimumSize.Height;
            LibMgrContainer.Panel2MinSize = 25;
            LibMgrContainer.SplitterDistance = SearchView.MinimumSize.Height + 3;
            LibMgrContainer.FixedPanel = FixedPanel.Panel1;
            LibMgrContainer.IsSplitterFixed = true;
            // For example, a search minimum height of 120, a splitter width of 4 and zero margins
            // give a container minimum height of 120 + 150 + 4 = 274. That leaves at least 150
            // pixels for the list.
            LibMgrContainer.MinimumSize = new Size(
                SearchView.MinimumSize.Width + LibMgrContainer.Margin.Horizontal,
                SearchView.MinimumSize.Height + 150 + LibMgrContainer.SplitterWidth + LibMgrContainer.Margin.Vertical);
            this.MinimumSize = new Size(60, LibMgrContainer.MinimumSize.Height + this.Margin.Vertical);

            // The initial width is at least 300. The height is the search view's preferred height
            // plus 150 plus the splitter width.
            int splitterWidth = Math.Max(300, SearchView.PreferredSize.Width);
            int splitterHeight = SearchView.PreferredSize.Height + 150 + LibMgrContainer.SplitterWidth;

            LibMgrContainer.ClientSize = new Size(splitterWidth, splitterHeight);
            // Re-applied after ClientSize changes, so the top panel again ends at the search
            // view's minimum height plus 3.
            LibMgrContainer.SplitterDistance = SearchView.MinimumSize.Height + 3;

            // Pass previous selected PreviewSize state to the controls
            JVLibComponentListView.SelectionType = (TrippleStateButton.SelectionType)this.ClientLibraryManager.ClientState.PreviewSizeSelection;
            // Subscribes first, then sets the current demo flag and fires the licence-changed call
            // so it reflects that flag.
            Solnolia.Common.Contracts.Environment.JVEnvironment.DemoStateChanged += JVEnvironment_DemoStateChanged;
            ClientLibraryManager.ClientState.DemoVersion = Solnolia.Common.Contracts.Environment.JVEnvironment.IsDemo;
            ClientLibraryManager.ClientState.FireJVSLicenceChanged();
        }

        /// <summary>
        /// Ensures the "cannot check" message box appears at most once for each view instance.
        /// </summary>
        private bool _errorMsgShown;

        /// <summary>
        /// Copies the environment's demo flag into the client state. If reading it throws, the
        /// error is traced and the state falls back to demo mode, unless the manager or its state
        /// is already gone.
        /// </summary>
        private void JVEnvironment_DemoStateChanged(object sender, EventArgs e)
        {
            try
            {
                if (ClientLibraryManager != null && ClientLibraryManager.ClientState != null)
                {
                    bool demo = Solnolia.Common.Contracts.Environment.JVEnvironment.IsDemo;
                    ClientLibraryManager.ClientState.DemoVersion = demo;
                }
                else if (!_errorMsgShown)
                {
                    _errorMsgShown = true;
                    MessageBox.Show(this, "Cannot check for demo-version",
                        "Version checker", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("CheckForDemoVersion Error: " + ex);
                if (ClientLibraryManager == null || ClientLibraryManager.ClientState == null)
                {
                    return;
                }

                ClientLibraryManager.ClientState.DemoVersion = true;
            }
        }

        /// <summary>
        /// Closes the combobox tree's drop-down form before base resize handling, so an open
        /// drop-down does not stay in place while the layout changes.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            if (this.SearchView != null && this.SearchView.ComboboxTree != null)
            {
                this.SearchView.ComboboxTree.CloseTreeViewForm();
            }

            base.OnResize(e);
        }
        #endregion

        /// <summary>
        /// Selects the composite only in the search view's combobox tree, not in the tree view.
        /// </summary>
        internal void Select(JVLibComposite composite)
        {
            this.SearchView.ComboboxTree.Select(composite);
        }

        #region Component Designer generated code

        /// <summary>
        /// Designer layout. OnLoad later replaces Panel1MinSize, Panel2MinSize and SplitterDistance
        /// with values derived from the search view.
        /// </summary>
        private void InitializeComponent()
        {
            this.LibMgrContainer = new SplitContainer();
            ((ISupportInitialize)this.LibMgrContainer).BeginInit();
            this.LibMgrContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // LibMgrContainer
            // 
            this.LibMgrContainer.Dock = DockStyle.Fill;
            this.LibMgrContainer.Location = new Point(0, 0);
            this.LibMgrContainer.Margin = new Padding(0);
            this.LibMgrContainer.Name = "LibMgrContainer";
            this.LibMgrContainer.Orientation = Orientation.Horizontal;
            this.LibMgrContainer.Panel1MinSize = 50;
            this.LibMgrContainer.Panel2MinSize = 0;
            this.LibMgrContainer.Size = new Size(261, 378);
            this.LibMgrContainer.SplitterDistance = 184;
            this.LibMgrContainer.TabIndex = 0;
            // 
            // LibraryClientView
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CausesValidation = false;
            this.Controls.Add(this.LibMgrContainer);
            this.Margin = new Padding(0);
            this.Name = "LibraryClientView";
            this.Size = new Size(261, 378);
            ((ISupportInitialize)this.LibMgrContainer).EndInit();
            this.LibMgrContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
