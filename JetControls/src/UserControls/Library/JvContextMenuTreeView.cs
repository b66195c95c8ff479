/*
 * Builds the right-click menu for the library tree control JVLibTreeView. The constructor stores
 * that tree control, and Initialize creates eleven items: nine menu entries and two separators.
 * InitandCreateContextMenu then adds the items in display order, sets their names, shortcuts and
 * localized labels, and wires each Click to a handler on the tree control.
 * OnContextMenuItemClicked matches a clicked MenuItem to an entry by its Name and fires that
 * entry's click, so both routes end in the same tree-control handler.
 */
using Solnolia.Controls.ViewClasses.JVContextMenuStrip;
using System.Drawing;
using System.Windows.Forms;

namespace Solnolia.Controls.UserControls.Library {

  /// <summary>
  /// Context menu for a tree view
  /// </summary>
  internal sealed class JvContextMenuTreeView : JvContextMenuStrip {

    /// <summary>
    /// Every entry's Click handler is a method on this control, so it must be non-null by the time
    /// InitandCreateContextMenu runs.
    /// </summary>
    private JVLibTreeView ParentControl { get; set; }

    /// <summary>
    /// Context menu entry for creating new libraries
    /// </summary>
    public ToolStripMenuItem NewLibrary { get; private set; }
    /// <summary>
    /// Context menu entry for creating new directories
    /// </summary>
    public ToolStripMenuItem NewDirectory { get; private set; }
    /// <summary>
    /// Context menu entry for deleting a selected file or directory
    /// </summary>
    public ToolStripMenuItem Delete { get; private set; }
    /// <summary>
    /// Context menu entry for cutting a selected file or directory
    /// </summary>
    public ToolStripMenuItem Cut { get; private set; }
    /// <summary>
    /// Context menu entry for copying a selected file or directory
    /// </summary>
    public ToolStripMenuItem Copy { get; private set; }
    /// <summary>
    /// Context menu entry for pasting a previously copied or cut file or directory
    /// </summary>
    public ToolStripMenuItem Paste { get; private set; }
    /// <summary>
    /// Context menu entry for exporting the whole library
    /// </summary>
    public ToolStripMenuItem ExportLib { get; private set; }
    /// <summary>
    /// Context menu entry for importing the whole library
    /// </summary>
    public ToolStripMenuItem ImportLib { get; private set; }
    /// <summary>
    /// Context menu entry for exporting the selected element to a new library
    /// </summary>
    public ToolStripMenuItem ExportToNewLib { get; private set; }

    /// <summary>
    /// Separator
    /// </summary>
    public ToolStripSeparator ToolStripSeparator2 { get; private set; }

    /// <summary>
    /// Separator
    /// </summary>
    public ToolStripSeparator ToolStripSeparator3 { get; private set; }

    /// <summary>
    /// Initialize a new instance of the context menu wich used for the
    /// tree explorer (library management).
    /// </summary>
    /// <param name="parentControl">Reference to the tree control</param>
    public JvContextMenuTreeView(JVLibTreeView parentControl) {

      // Assigned before Initialize because InitandCreateContextMenu subscribes to methods on this
      // control and returns false while it is null.
      this.ParentControl = parentControl;

      this.Initialize();
    }

    /// <summary>
    /// All items are created here before InitandCreateContextMenu, which adds them to Items and
    /// sets their properties. If the parent control is null, construction fails with an
    /// ApplicationException instead of leaving a half-built menu.
    /// </summary>
    private void Initialize() {
      this.NewLibrary = new ToolStripMenuItem();
      this.NewDirectory = new ToolStripMenuItem();
      this.Delete = new ToolStripMenuItem();
      this.ExportToNewLib = new ToolStripMenuItem();
      this.ToolStripSeparator3 = new ToolStripSeparator();
      this.ImportLib = new ToolStripMenuItem();
      this.ExportLib = new ToolStripMenuItem();
      this.ToolStripSeparator2 = new ToolStripSeparator();
      this.Cut = new ToolStripMenuItem();
      this.Copy = new ToolStripMenuItem();
      this.Paste = new ToolStripMenuItem();

      // In the shown code, InitandCreateContextMenu returns false only when ParentControl is null.
      if (!this.InitandCreateContextMenu()) {
        throw new System.ApplicationException("Cannot create and initialize JVContextMenu_TreeView");
      }
    }

    private bool InitandCreateContextMenu() {

      if (this.ParentControl == null)
        return false;

      // _TVcontextMenu
      this.BackgroundImageLayout = ImageLayout.None;
      this.ImageScalingSize = new Size(-1, -1);

      // The order here sets the display order, which differs from the creation order in
      // Initialize. The menu shows the creation and export-to-new-library entries, a separator,
      // import and export of the whole library, a second separator, and then cut, copy and paste.
      this.Items.AddRange(new ToolStripItem[] {
        this.NewLibrary,
        this.NewDirectory,
        this.Delete,
        this.ExportToNewLib,
        this.ToolStripSeparator3,
        this.ImportLib,
        this.ExportLib,
        this.ToolStripSeparator2,
        this.Cut,
        this.Copy,
        this.Paste
      });

      // OnContextMenuItemClicked finds entries by these Name strings, and String.Equals compares
      // them case-sensitively. Renaming an item therefore breaks that lookup unless the sender
      // uses the new name.
      this.Name = "TVcontextMenuStrip";
      this.RenderMode = ToolStripRenderMode.System;
      this.ShowImageMargin = false;
      this.ShowCheckMargin = false;
      this.Size = new Size(236, 236);

      // newLibrary
      this.NewLibrary.Name = "newLibrary";
      this.NewLibrary.ShortcutKeys = Keys.L | Keys.Shift | Keys.Control;
      this.NewLibrary.Size = new Size(235, 22);
      this.NewLibrary.Text = Common.DataTypes.Resources.ResLibMgrClient.JvContextMenuTreeView_InitandCreateContextMenu_Create_New_Library;
      this.NewLibrary.Click += this.ParentControl.NewLibraryClick;

      // newDirectory
      this.NewDirectory.Name = "newDirectory";
      this.NewDirectory.ShortcutKeys = Keys.D | Keys.Shift | Keys.Control;
      this.NewDirectory.Size = new Size(235, 22);
      this.NewDirectory.Text = Common.DataTypes.Resources.ResLibMgrClient.JvContextMenuTreeView_InitandCreateContextMenu_Create_New_Directory;
      this.NewDirectory.Click += this.ParentControl.NewDirectoryClick;

      // Delete
      this.Delete.Name = "Delete";
      this.Delete.ShortcutKeys = Keys.Delete;
      this.Delete.Size = new Size(235, 22);
      // The label reuses the resource string keyed for the image view's menu; Cut, Copy and Paste
      // below do the same.
      this.Delete.Text = Common.DataTypes.Resources.ResLibMgrClient.JvContextMenuImageView_InitandCreateContextMenu_Delete;
      this.Delete.Click += this.ParentControl.DeleteClick;

      // ExportToNewLib
      this.ExportToNewLib.Name = "ExportToNewLib";
      this.ExportToNewLib.ShortcutKeys = Keys.B | Keys.Shift | Keys.Control;
      this.ExportToNewLib.Size = new Size(235, 22);
      this.ExportToNewLib.Text = Common.DataTypes.Resources.ResLibMgrClient.JvContextMenuTreeView_InitandCreateContextMenu_Export_To_New_Library;
      this.ExportToNewLib.Click += this.ParentControl.ExportToNewLibClick;
      
      // toolStripSeparator3
      this.ToolStripSeparator3.Name = "toolStripSeparator3";
      this.ToolStripSeparator3.Size = new Size(232, 6);

      // ImportLib
      this.ImportLib.Name = "ImportLib";
      this.ImportLib.ShortcutKeys = Keys.A | Keys.Shift | Keys.Control | Keys.Alt;
      this.ImportLib.Size = new Size(235, 22);
      this.ImportLib.Text = Common.DataTypes.Resources.ResLibMgrClient.JvContextMenuTreeView_InitandCreateContextMenu_Import_Library;
      this.ImportLib.Click += this.ParentControl.ImportLibClick;

      // ExportLib
      this.ExportLib.Name = "ExportLib";
      // These flags are OR-ed key-code bits: RButton (2), ShiftKey (16) and Space (32) add up to
      // 50, which is Keys.D2. With the modifiers, the shortcut is Ctrl+Shift+2.
      this.ExportLib.ShortcutKeys = Keys.RButton | Keys.ShiftKey | Keys.Space |Keys.Shift| Keys.Control;
      this.ExportLib.Size = new Size(235, 22);
      this.ExportLib.Text = Common.DataTypes.Resources.ResLibMgrClient.JvContextMenuTreeView_InitandCreateContextMenu_Export_Library;
      this.ExportLib.Click += this.ParentControl.ExportLibClick;

      // toolStripSeparator2
      this.ToolStripSeparator2.Name = "toolStripSeparator2";
      this.ToolStripSeparator2.Size = new Size(232, 6);

      // cut
      this.Cut.Name = "cut";
      // Unlike the entries above, Cut, Copy and Paste get no ShortcutKeys.
      this.Cut.Size = new Size(235, 22);
      this.Cut.Text = Common.DataTypes.Resources.ResLibMgrClient.JvContextMenuImageView_InitandCreateContextMenu_Cut;
      this.Cut.Click += this.ParentControl.CutClick;

      // copy
      this.Copy.Name = "copy";
      this.Copy.Size = new Size(235, 22);
      this.Copy.Text = Common.DataTypes.Resources.ResLibMgrClient.JvContextMenuImageView_InitandCreateContextMenu_Copy;
      this.Copy.Click += this.ParentControl.CopyClick;

      // paste
      this.Paste.Name = "paste";
      this.Paste.Size = new Size(235, 22);
      this.Paste.Text = Common.DataTypes.Resources.ResLibMgrClient.JvContextMenuImageView_InitandCreateContextMenu_Paste;
      this.Paste.Click += this.ParentControl.PasteClick;

      return true;
    }

    /// <summary>
    /// Lets a click arriving through the base strip's item-clicked path reach the same handlers as
    /// a direct click on the entries. The method raises the matching entry's Click, which runs the
    /// wired ParentControl handler.
    /// </summary>
    protected override void OnContextMenuItemClicked(object sender, System.EventArgs args) {

      // Only a sender of the classic System.Windows.Forms.MenuItem type is handled; a
      // ToolStripMenuItem or any other sender returns here with no effect.
      if (!(sender is MenuItem item)) {
        return;
      }

      // TreeView ContextMenu
      if (string.IsNullOrWhiteSpace(item.Name)) {
        return;
      }

      // The checks run in sequence and the first name match wins. For example, a MenuItem named
      // "cut" reaches the Cut branch, and Cut.PerformClick raises Cut.Click, which calls
      // ParentControl.CutClick. A name matching no entry, or differing only in case, falls through
      // every check and does nothing.
      if (this.NewLibrary.Name.Equals(item.Name)) {
        this.NewLibrary.PerformClick();
        return;
      }
      if (this.NewDirectory.Name.Equals(item.Name)) {
        this.NewDirectory.PerformClick();
        return;
      }
      if (this.Delete.Name.Equals(item.Name)) {
        this.Delete.PerformClick();
        return;
      }
      if (this.Cut.Name.Equals(item.Name)) {
        this.Cut.PerformClick();
        return;
      }
      if (this.Copy.Name.Equals(item.Name)) {
        this.Copy.PerformClick();
        return;
      }
      if (this.Paste.Name.Equals(item.Name)) {
        this.Paste.PerformClick();
        return;
      }
      if (this.ExportLib.Name.Equals(item.Name)) {
        this.ExportLib.PerformClick();
        return;
      }
      if (this.ImportLib.Name.Equals(item.Name)) {
        this.ImportLib.PerformClick();
        return;
      }
      if (this.ExportToNewLib.Name.Equals(item.Name)) {
        this.ExportToNewLib.PerformClick();
      }
    }
  }
}
