/*
 * Code-behind for a WPF list of library entries (folders, controls and an optional ".." entry)
 * that turns user gestures into events for a host to handle. SetJvLibComponents stores the
 * ListViewData and rebuilds the bound JVLibComponentList; that stored data later supplies the drop
 * target, the paste target and the read-only state. Double clicks, drags out of an item, drops
 * onto the list and context-menu commands each resolve the items involved and raise one of the
 * public events. The host does the actual work, such as navigating, deleting or creating controls.
 * Commands that act on selection read ImageListBox.SelectedItems; the configuration and keyword
 * commands instead use the item captured when the context menu opened.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Solnolia.Common.Components.Imaging;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Extensions;
using Solnolia.Common.JetViewSystem.Library.DataClasses;
using Solnolia.Controls.GuiThread;
using Solnolia.Controls.Properties;
using Solnolia.JVWorkspaceModel;

namespace Solnolia.Controls.UserControls.Library
{
    public partial class JVLibComponentListView
    {
        /// <summary>
        /// Defaults to true, so delete, cut and paste count as enabled until SetJvLibComponents
        /// first derives them from the library's read-only flag.
        /// </summary>
        public static readonly DependencyProperty IsDeleteEnabledProperty =
            DependencyProperty.Register("IsDeleteEnabled", typeof(bool), typeof(JVLibComponentListView), new PropertyMetadata(true));

        public static readonly DependencyProperty IsCutEnabledProperty =
            DependencyProperty.Register("IsCutEnabled", typeof(bool), typeof(JVLibComponentListView), new PropertyMetadata(true));

        public static readonly DependencyProperty IsPasteEnabledProperty =
            DependencyProperty.Register("IsPasteEnabled", typeof(bool), typeof(JVLibComponentListView), new PropertyMetadata(true));

        public bool IsDeleteEnabled
        {
            get => (bool)GetValue(IsDeleteEnabledProperty);
            set => SetValue(IsDeleteEnabledProperty, value);
        }

        public bool IsCutEnabled
        {
            get => (bool)GetValue(IsCutEnabledProperty);
            set => SetValue(IsCutEnabledProperty, value);
        }

        public bool IsPasteEnabled
        {
            get => (bool)GetValue(IsPasteEnabledProperty);
            set => SetValue(IsPasteEnabledProperty, value);
        }

        #region Events

        // Event
        public event EventHandler<JVLibComponentListViewItemEventArgs> OnShowLibCompositeContent;

        // Event
        public event EventHandler<JVLibComponentListViewItemEventArgs> OnShowLibControlDetails;

        // Event
        public event EventHandler<JVLibComponentViewSelectedItemsEventArgs> OnDeleteLibControl;

        // Event
        public event EventHandler<JVLibComponentViewSelectedItemContextEventArgs> OnShowKeywordSet;

        // Event
        public event EventHandler<JVLibComponentViewSelectedItemsEventArgs> OnClipboardCut;

        // Event
        public event EventHandler<JVLibComponentViewSelectedItemsEventArgs> OnClipboardCopy;

        // Event
        public event EventHandler<JVLibComponentListViewItemEventArgs> OnClipboardPaste;

        // Event
        public event EventHandler<JVLibComponentListViewCreateNewLibraryControlEventArgs> OnCreateNewLibraryControl;

        // Event
        public event EventHandler<JVLibComponentListViewCreateNewLibraryControlsFromFilesEventArgs>
            OnCreateNewLibraryControlFromFiles;

        #endregion // Events

        /// <summary>
        /// Rebuilt wholesale by SetJvLibComponents; because it is observable, each Clear and Add is
        /// reported to the bound list.
        /// </summary>
        public ObservableCollection<JVLibComponentListViewItem> JVLibComponentList { get; set; }

        private ListViewData _listViewData;
        /// <summary>
        /// Captured by ContextMenuLibControl_OnOpened from the item under the pointer, and null
        /// when the menu opened over empty space; the configuration and keyword commands read it
        /// later.
        /// </summary>
        private JVLibComponent _lastLibComponentForContextMenu;

        public JVLibComponentListView()
        {
            InitializeComponent();

            JVLibComponentList = new ObservableCollection<JVLibComponentListViewItem>();

            _listViewData = null;

            DataContext = this; // For ItemsSource="{Binding JVLibComponentList}">
        }

        /// <summary>
        /// Holds no state of its own and forwards to the preview size selector, so reading it
        /// reflects whatever the user last picked there.
        /// </summary>
        public TrippleStateButton.SelectionType SelectionType
        {
            get => PreviewSizeSelector.CurrentSelectionType;
            set => PreviewSizeSelector.CurrentSelectionType = value;
        }

        /// <summary>
        /// data must not be null: the null-conditional read only guards the read-only lookup, and
        /// data.HasFolderUpItem is dereferenced directly.
        /// </summary>
        public void SetJvLibComponents(ListViewData data)
        {
            _listViewData = data;

            // A missing Root or Library is treated as writable, so all three flags end up true.
            var isReadOnly = false;
            var library = _listViewData?.Root?.Library;
            if (library != null)
            {
                isReadOnly = library.IsReadOnly;
            }

            // The chained assignment gives all three flags the same value, e.g. a read-only
            // library sets each one to false.
            IsDeleteEnabled = IsCutEnabled = IsPasteEnabled = !isReadOnly;

            JVLibComponentList.Clear(); // This will remove all displayed elements
            // The ".." entry goes first and carries data.Root, so a double click on it can
            // navigate to Root.Parent.
            if (data.HasFolderUpItem)
            {
                JVLibComponentList.Add(new JVLibComponentListViewItem("..",
                    ImageUtils.GetBitmapSource(Properties.Resources.folder48Up),
                    JVLibComponentListViewItem.ItemType.DirectoryUp, data.Root));
            }

            // Source order is kept; directories get the fixed folder icon, and every other
            // component is shown with its own Picture.
            foreach (var lib in data.JVLibComponentList)
            {
                if (lib is JVLibDirectory)
                {
                    JVLibComponentList.Add(new JVLibComponentListViewItem(lib.Name,
                        ImageUtils.GetBitmapSource(Properties.Resources.folder48),
                        JVLibComponentListViewItem.ItemType.JvLibDirectory, lib));
                }
                else
                {
                    JVLibComponentList.Add(new JVLibComponentListViewItem(lib.Name,
                        ImageUtils.GetBitmapSource(lib.Picture),
                        JVLibComponentListViewItem.ItemType.JvLibComponent, lib));
                }
            }
        }

        /// <summary>
        /// Double-click dispatch: senders that aren't a ListBoxItem holding a
        /// JVLibComponentListViewItem are ignored, and the item's Type picks navigation or a
        /// details request.
        /// </summary>
        private void ImageListBoxItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is ListBoxItem listBoxItem))
            {
                return;
            }

            if (!(listBoxItem.Content is JVLibComponentListViewItem item))
            {
                return;
            }

            switch (item.Type)
            {
                case JVLibComponentListViewItem.ItemType.DirectoryUp:
                    // The ".." entry stores the current root, so its Parent is the folder one
                    // level up; a null Parent is dropped by FireShowLibCompositeContent.
                    FireShowLibCompositeContent(item.JVLibComponent.Parent);
                    break;
                case JVLibComponentListViewItem.ItemType.JvLibDirectory:
                    FireShowLibCompositeContent(item.JVLibComponent as JVLibDirectory);
                    break;
                case JVLibComponentListViewItem.ItemType.JvLibComponent:
                    // The as-cast yields null if the component isn't a JVLibControl, and
                    // FireShowLibControlDetails then does nothing.
                    FireShowLibControlDetails(item.JVLibComponent as JVLibControl);
                    break;

                default:
                    // Reached only for a Type value outside the three ItemType members.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Raises nothing when no handler is attached or the target is null, so callers can pass
        /// unchecked casts.
        /// </summary>
        private void FireShowLibCompositeContent(JVLibComposite jvLibComposite)
        {
            if (OnShowLibCompositeContent == null || jvLibComposite == null)
            {
                return;
            }

            OnShowLibCompositeContent(this, new JVLibComponentListViewItemEventArgs(jvLibComposite));
        }

        private void FireShowLibControlDetails(JVLibControl jvLibControl)
        {
            if (OnShowLibControlDetails == null || jvLibControl == null)
            {
                return;
            }

            OnShowLibControlDetails(this, new JVLibComponentListViewItemEventArgs(jvLibControl));
        }

        /// <summary>
        /// Starts a drag from an item's image, but only for items whose component is a
        /// JVLibControl; folders and other entries return early.
        /// </summary>
        private void ItemViewBox_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is Viewbox viewbox))
            {
                return;
            }

            var libItem = viewbox.DataContext as JVLibComponentListViewItem;
            var controlData = libItem?.JVLibComponent as JVLibControl;
            if (controlData == null)
            {
                return;
            }

            // The item under the pointer is selected before the drag starts, so the selection
            // matches the dragged item.
            if (e.OriginalSource is DependencyObject)
            {
                if (ItemsControl.ContainerFromElement(ImageListBox, e.OriginalSource as DependencyObject) is ListBoxItem
                    listBoxItem)
                {
                    ImageListBox.SelectedItem = listBoxItem;
                    listBoxItem.IsSelected = true;
                }
            }

            var dataObject = new DataObject();

            // The text payload is the control's ControlData; the second entry is a marker format
            // whose value equals its name, so a receiver can tell the drag came from this list.
            dataObject.SetText(controlData.ControlData);
            dataObject.SetData("LibMgrClientDataObject", "LibMgrClientDataObject");

            // DoDragDrop blocks until the drag operation ends.
            DragDrop.DoDragDrop(viewbox, dataObject, DragDropEffects.All);
        }

        /// <summary>
        /// False when no data has been set, when there is no root, or when the root's library is
        /// read-only.
        /// </summary>
        private bool CanDrop()
        {
            return _listViewData?.Root != null && !_listViewData.Root.Library.IsReadOnly;
        }

        /// <summary>
        /// Shared by DragOver and DragEnter: a read-only or empty target shows the None effect
        /// explicitly, while plain JetViewSoft XML or file drops show Copy.
        /// </summary>
        private void ImageListBox_OnDragOverOrEnter(object sender, DragEventArgs e)
        {
            if (e.Data == null)
            {
                return;
            }

            if (!CanDrop())
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                return;
            }

            if (e.Data.GetDataPresent("JetViewSoft-DragInfo-XML") ||
                e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effects = DragDropEffects.Copy;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Formats are tried in a fixed order, managed XML, then plain XML, then files, so data
        /// that carries both XML formats takes the managed path.
        /// </summary>
        private void ImageListBox_OnDrop(object sender, DragEventArgs e)
        {
            if (e.Data == null)
            {
                return;
            }

            if (!CanDrop())
            {
                return;
            }

            if (e.Data.GetDataPresent("JetViewSoft-DragInfo-Managed-XML"))
            {
                DropJVSDataObjectFormatManaged(e.Data);
            }
            else if (e.Data.GetDataPresent("JetViewSoft-DragInfo-XML"))
            {
                DropJVSDataObjectFormat(e.Data);
            }
            else if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                DropFiles(e.Data);
            }
        }

        /// <summary>
        /// Managed format: the drag payload is an identifier string that is resolved through the
        /// GUI thread's callback sink into the component XML, and the preview comes from a separate
        /// PNG stream.
        /// </summary>
        private void DropJVSDataObjectFormatManaged(IDataObject data)
        {
            // Well try to extract it with the known and used function in GuiThread
            if (!(data is DataObject dataObject))
            {
                return;
            }

            var libComposite = _listViewData.Root;

            var temp = data.GetData("JetViewSoft-DragInfo-Managed-XML") as string;

            // convert to BSTR
            var id = Marshal.StringToBSTR(temp);
            // The identifier travels as a BSTR, and the XML comes back as a BSTR that is copied
            // into a managed string before anything is freed.
            var componentStream = GuiThread.GuiThread.JVSCallbackSink.getComponentStream(id);
            temp = Marshal.PtrToStringBSTR(componentStream);

            // release BSTRs
            Marshal.FreeBSTR(id);
            // This side frees both BSTRs, the returned one included, after the copy into temp, so
            // temp stays valid.
            Marshal.FreeBSTR(componentStream);

            // Without the PNG stream no control is created, even when the XML was resolved.
            var memstream = data.GetData("PngMemoryStream") as MemoryStream;

            if (memstream == null)
            {
                return;
            }

            // The bitmap is disposed as soon as FireCreateControlEvent returns, so handlers must
            // copy it if they keep it.
            using (var new_bitmap = new Bitmap(memstream))
            {
                FireCreateControlEvent(libComposite, temp, new_bitmap);
            }
        }

        /// <summary>
        /// Plain format: the XML is read from the memory stream by GuiThread.GetJvsComponentXml,
        /// and the preview comes from the data object's image.
        /// </summary>
        private void DropJVSDataObjectFormat(IDataObject data)
        {
            if (!(data is DataObject dataObject))
            {
                return;
            }

            var libComposite = _listViewData.Root;

            var memstream = data.GetData("JetViewSoft-DragInfo-XML") as MemoryStream;

            var controlXml = GuiThread.GuiThread.GetJvsComponentXml(memstream);

            var bitmapSource = dataObject.GetImage();

            // A missing image is traced as an error and the drop is abandoned, since a library
            // control needs a preview.
            using (var bitmap = bitmapSource != null ? ImageUtils.GetBitmap(bitmapSource) : null)
            {
                if (bitmap == null)
                {
                    Model.Instance.TraceEvent(JVTraceEventType.Error, 0,
                        "Drag drop into library failed, cannot generate image for preview");
                    return;
                }

                // The image is redrawn onto a same-sized bitmap cleared to the system window
                // colour, so transparent areas take the window background instead of staying
                // see-through.
                using (var new_bitmap = new Bitmap(bitmap.Width, bitmap.Height))
                {
                    var graphics = Graphics.FromImage(new_bitmap);
                    graphics.Clear(System.Drawing.SystemColors.Window);
                    graphics.DrawImage(bitmap, 0, 0);

                    // As in the managed path, this bitmap is disposed when the event returns.
                    FireCreateControlEvent(libComposite, controlXml, new_bitmap);
                }
            }
        }

        /// <summary>
        /// Any null argument, for example XML that could not be extracted, makes this a silent
        /// no-op.
        /// </summary>
        private void FireCreateControlEvent(JVLibComposite libComposite, string controlXml, Bitmap bitmap)
        {
            if (libComposite == null || controlXml == null || bitmap == null)
            {
                return;
            }

            if (OnCreateNewLibraryControl != null)
            {
                OnCreateNewLibraryControl(this,
                    new JVLibComponentListViewCreateNewLibraryControlEventArgs(bitmap, controlXml, libComposite));
            }
        }

        /// <summary>
        /// File drops pass the whole path array and the current root to the host, which decides
        /// what each file becomes.
        /// </summary>
        private void DropFiles(IDataObject data)
        {
            if (_listViewData.Root == null)
            {
                return;
            }

            var draggedFiles = (string[])data.GetData(DataFormats.FileDrop);
            // An empty drop array raises nothing.
            if (OnCreateNewLibraryControlFromFiles != null && draggedFiles.Length > 0)
            {
                OnCreateNewLibraryControlFromFiles(this,
                    new JVLibComponentListViewCreateNewLibraryControlsFromFilesEventArgs(draggedFiles,
                        _listViewData.Root));
            }
        }

        /// <summary>
        /// Records which item the menu belongs to by hit-testing the mouse position inside
        /// ImageListBox and taking the DataContext of the visual that was hit.
        /// </summary>
        private void ContextMenuLibControl_OnOpened(object sender, RoutedEventArgs e)
        {
            var curMouseLocation = Mouse.GetPosition(ImageListBox);
            var hitTestResult = VisualTreeHelper.HitTest(ImageListBox, curMouseLocation);
            var visuallyHittenElement = hitTestResult?.VisualHit as FrameworkElement;
            var libComponentItem = visuallyHittenElement?.DataContext as JVLibComponentListViewItem;
            _lastLibComponentForContextMenu = libComponentItem?.JVLibComponent;

            var cmenu = sender as ContextMenu;
            if (cmenu == null)
            {
                return;
            }

            var libIsReadOnly = false;
            if (_lastLibComponentForContextMenu != null)
            {
                libIsReadOnly = _lastLibComponentForContextMenu.Library.IsReadOnly;
            }
        }

        /// <summary>
        /// Collects components in SelectedItems order and skips entries that aren't list items; a
        /// selected ".." entry contributes the current root composite itself.
        /// </summary>
        private List<JVLibComponent> GetSelectedLibComponents()
        {
            var selectedComponentList = new List<JVLibComponent>();
            foreach (var item in ImageListBox.SelectedItems)
            {
                if (!(item is JVLibComponentListViewItem jvLibComponentItem))
                {
                    continue;
                }

                selectedComponentList.Add(jvLibComponentItem.JVLibComponent);
            }

            return selectedComponentList;
        }

        /// <summary>
        /// Asks for confirmation before raising OnDeleteLibControl, and nothing happens without a
        /// handler or a selection.
        /// </summary>
        private void ContextMenu_Delete(object sender, RoutedEventArgs e)
        {
            var selectedLibComponentList = GetSelectedLibComponents();
            if (OnDeleteLibControl == null || selectedLibComponentList.Count == 0)
            {
                return;
            }

            // One item shows its description and path; several show only a count, e.g. "3
            // Components".
            var dialogMessage = selectedLibComponentList.Count == 1
                ? $"{selectedLibComponentList[0].ToDescription()}:{Environment.NewLine}{selectedLibComponentList[0].Path}"
                : $"{selectedLibComponentList.Count} Components";

            // No is the default button, so pressing Enter cancels.
            var dialogResult = MessageBox.Show(dialogMessage, "Confirm delete",
                MessageBoxButton.YesNo,
                MessageBoxImage.Question, MessageBoxResult.No);

            if (dialogResult != MessageBoxResult.Yes)
            {
                return;
            }

            OnDeleteLibControl(this, new JVLibComponentViewSelectedItemsEventArgs(selectedLibComponentList));
        }

        /// <summary>
        /// Acts on the item under the pointer when the menu opened, not on the selection, and only
        /// when that item is a JVLibControl.
        /// </summary>
        private void ContextMenu_ControlConfiguration(object sender, RoutedEventArgs e)
        {
            JVLibComponent libComponent = _lastLibComponentForContextMenu;

            if (libComponent is JVLibControl)
            {
                FireShowLibControlDetails(libComponent as JVLibControl);
            }
        }

        /// <summary>
        /// Passes the whole view data and the captured item, which is null when the menu opened
        /// over empty space.
        /// </summary>
        private void ContextMenu_KeyWordSetOverView(object sender, RoutedEventArgs e)
        {
            JVLibComponent libComponent = _lastLibComponentForContextMenu;

            OnShowKeywordSet?.Invoke(this, new JVLibComponentViewSelectedItemContextEventArgs(_listViewData, libComponent));
        }

        /// <summary>
        /// Cut and copy differ only in the event they raise; both need a handler and at least one
        /// selected component.
        /// </summary>
        private void ContextMenu_Cut(object sender, RoutedEventArgs e)
        {
            var selectedLibComponentList = GetSelectedLibComponents();
            if (OnClipboardCut == null || selectedLibComponentList.Count == 0)
            {
                return;
            }

            OnClipboardCut(this, new JVLibComponentViewSelectedItemsEventArgs(selectedLibComponentList));
        }

        private void ContextMenu_Copy(object sender, RoutedEventArgs e)
        {
            var selectedLibComponentList = GetSelectedLibComponents();
            if (OnClipboardCopy == null || selectedLibComponentList.Count == 0)
            {
                return;
            }

            OnClipboardCopy(this, new JVLibComponentViewSelectedItemsEventArgs(selectedLibComponentList));
        }

        /// <summary>
        /// Paste always targets the current root folder, whatever is selected or under the pointer.
        /// </summary>
        private void ContextMenu_Paste(object sender, RoutedEventArgs e)
        {
            if (OnClipboardPaste == null || _listViewData == null)
            {
                return;
            }

            OnClipboardPaste(this, new JVLibComponentListViewItemEventArgs(_listViewData.Root));
        }

        #region Event Args

        /// <summary>
        /// Carries the single component a navigation, details or paste request refers to.
        /// </summary>
        public class JVLibComponentListViewItemEventArgs : EventArgs
        {
            public JVLibComponent LibComponent { get; private set; }

            public JVLibComponentListViewItemEventArgs(JVLibComponent jvLibComponent)
            {
                LibComponent = jvLibComponent;
            }
        }

        /// <summary>
        /// Pairs the view data with the component under the context menu, which may be null.
        /// </summary>
        public class JVLibComponentViewSelectedItemContextEventArgs : EventArgs
        {
            public ListViewData ListViewData { get; private set; }

            public JVLibComponent LibComponent { get; private set; }

            public JVLibComponentViewSelectedItemContextEventArgs(ListViewData listViewData, JVLibComponent libComponent)
            {
                ListViewData = listViewData;
                LibComponent = libComponent;
            }
        }

        /// <summary>
        /// Holds the list built by GetSelectedLibComponents directly, not a copy.
        /// </summary>
        public class JVLibComponentViewSelectedItemsEventArgs : EventArgs
        {
            public List<JVLibComponent> SelectedLibComponents { get; private set; }

            public JVLibComponentViewSelectedItemsEventArgs(List<JVLibComponent> libComponents)
            {
                SelectedLibComponents = libComponents;
            }
        }

        /// <summary>
        /// Bitmap lives only for the duration of the event call, because the drop code disposes it
        /// afterwards.
        /// </summary>
        public class JVLibComponentListViewCreateNewLibraryControlEventArgs : EventArgs
        {
            public Bitmap Bitmap { get; private set; }

            public string ControlXml { get; private set; }

            public JVLibComposite LibComposite { get; private set; }

            public JVLibComponentListViewCreateNewLibraryControlEventArgs(Bitmap bitmap, string controlXml,
                JVLibComposite libComposite)
            {
                Bitmap = bitmap;
                ControlXml = controlXml;
                LibComposite = libComposite;
            }
        }

        /// <summary>
        /// FileNames is the FileDrop array as received, with at least one entry when raised from
        /// DropFiles.
        /// </summary>
        public class JVLibComponentListViewCreateNewLibraryControlsFromFilesEventArgs : EventArgs
        {
            public string[] FileNames { get; private set; }

            public JVLibComposite LibComposite { get; private set; }

            public JVLibComponentListViewCreateNewLibraryControlsFromFilesEventArgs(string[] files,
                JVLibComposite libComposite)
            {
                FileNames = files;
                LibComposite = libComposite;
            }
        }

        /// <summary>
        /// A handler can veto a rename: MustBeCanceled starts false and SetMustBeCanceled sets it
        /// to true with no way back, while ErrorMessage can hold the reason.
        /// </summary>
        public class JVLibComponentListViewRenameLibraryControlEventArgs : EventArgs
        {
            public string NewName { get; private set; }

            public JVLibControl LibControl { get; private set; }

            public bool MustBeCanceled { get; private set; }

            public void SetMustBeCanceled()
            {
                MustBeCanceled = true;
            }

            public string ErrorMessage { get; set; }

            public JVLibComponentListViewRenameLibraryControlEventArgs(string newName, JVLibControl libControl)
            {
                NewName = newName;
                LibControl = libControl;
                MustBeCanceled = false;
            }
        }

        #endregion

        #region JVLibComponentListViewItem

        /// <summary>
        /// Row model for the bound list: Name stays settable, while picture, type and component are
        /// fixed at construction.
        /// </summary>
        public class JVLibComponentListViewItem
        {
            public string Name { get; set; }

            public BitmapSource Picture { get; private set; }

            public ItemType Type { get; private set; }

            public JVLibComponent JVLibComponent { get; private set; }

            public JVLibComponentListViewItem(string name, BitmapSource bitmapSource, ItemType itemType,
                JVLibComponent jvLibComponent)
            {
                Name = name;
                Picture = bitmapSource;
                Type = itemType;
                JVLibComponent = jvLibComponent;
            }


            /// <summary>
            /// DirectoryUp leads to the root's parent, JvLibDirectory opens that folder, and
            /// JvLibComponent requests control details.
            /// </summary>
            public enum ItemType
            {
                DirectoryUp,
                JvLibDirectory,
                JvLibComponent
            }
        }

        #endregion
    }
}
