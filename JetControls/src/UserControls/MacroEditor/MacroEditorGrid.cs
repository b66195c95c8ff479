/*
 * Edits one macro as a grid of rows and writes the rows back to the bound MacroItem. On most
 * platforms a row pairs a result name with a command line. On ISO platforms a row holds an XML
 * command with id, subid and parameters. The host calls Init, then SetHeader and SetMacroCode.
 * Loading parses the macro's Code into a DataTable, pads it to a default row count and makes it
 * the grid source, while each committed cell change posts SaveCode, which turns the table back
 * into code through GetMacroCode. PropertyChanged events from the bound macro and event reload the
 * grid or refresh labels, and the macro's Editor property together with a per-instance GUID keeps
 * an editor from reloading its own writes. Paste, row insert and append, and removing empty rows
 * work on a table copy and push the prior table as one undo step, and undo and redo swap whole
 * DataTable copies that carry the same change handlers as the live table.
 */
namespace Solnolia.Controls.UserControls.MacroEditor
{
    #region Using Directives
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Resources;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;
    using DevExpress.Utils;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraEditors.Repository;
    using DevExpress.XtraEditors.ViewInfo;
    using DevExpress.XtraGrid;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Views.Base;
    using DevExpress.XtraGrid.Views.Grid;
    using DevExpress.XtraGrid.Views.Grid.ViewInfo;
    using JetComponentFactory.Base;
    using JetComponentFactory.Managed;
    using JVWorkspaceModel;
    using JVWorkspaceModel.Hardware;
    using JVWorkspaceModel.Workspace;
    using JVWorkspaceModel.Workspace.Project;
    using Common.Contracts.Conversion;
    using Common.Contracts.Enum;
    using Common.Components.KeyboardHandling;
    using Common.DataTypes.JetViewSystem;
    using Common.DataTypes;
    using Common.DataTypes.Resources;
    using Common.JetViewSystem.Display;
    using Common.JetViewSystem.Platforms;
    using Controls.Dialogs;
    using Controls.Dialogs.ButtonHotKeys;
    using Controls.Dialogs.ISOMacroEditor;
    using Controls.Dialogs.MacroCmdDialogs;
    using Controls.Properties;
    using Common.JetViewSystem.ObjectPool;
    using Common.JetViewSystem.ObjectPool.ISOMacro;
    using Solnolia.Common.Components;
    #endregion Using Directives

    /// <summary>
    ///     Represents the MacroEditorGrid class.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("5E359A97-8A90-4827-B778-2200A622BF4B")]
    [ProgId("JetControls.MacroEditorGrid")]
    public partial class MacroEditorGrid : UserControl, IMacroEditorGrid, IEquatable<MacroEditorGrid>
    {
        /// <summary>
        /// contains the default number of rows to display in an empty grid
        /// </summary>
        private const int DefaultGridRowCount = 25;

        /// <summary>
        /// Clipboard format name for copied rows. Init appends a platform suffix to it, and Copy,
        /// Paste and CanPaste all use the resulting name, so data copied in an editor of one
        /// platform group is not offered for pasting in an editor of another group.
        /// </summary>
        private string _clipbordDataFormat = @"JVSMacroEditor";

        /// <summary>
        /// stores the avalable commands which can be added to the macro
        /// </summary>
        private readonly SortedDictionary<string, int> _dictCommands = new SortedDictionary<string, int>();

#pragma warning disable IDE0044 // Add readonly modifier
        /// <summary>
        /// sink interface to the host
        /// </summary>
        private IMacroEditorSink? _callbackSink = null;
#pragma warning restore IDE0044 // Add readonly modifier
        /// <summary>
        /// The Macro which is editited
        /// </summary>
        private MacroItem? _macro = null;

        /// <summary>
        /// The EventItem which is editited
        /// </summary>
        private EventItem? _event = null;

        /// <summary>
        /// the current keycode
        /// </summary>
        private int _currentKeyCode;

        /// <summary>
        /// contains true if the key enter is pressed down
        /// </summary>
        private bool _keyEnterIsDown = false;

        /// <summary>
        /// contains true if soon show the popup window
        /// </summary>
        private bool _beginShowingPopup = false;

        /// <summary>
        /// typeof (bool) lock flag for showing a popup window
        /// </summary>
        private bool _isLockUpdate = false;

        /// <summary>
        /// typeof (bool) lock flag for undo stack atachment when sth is changed internally
        /// </summary>
        private bool _lockUndo = false;

        /// <summary>
        /// type of (bool) indicator if the grid has focus
        /// </summary>
        private bool _gridHasFocus = false;

        /// <summary>
        /// type of (bool) indicator if local variable edit has focus
        /// </summary>
        private bool _editLocalVarsHasFocus = false;

        /// <summary>
        /// type of (bool) indicator if control has focus
        /// </summary>
        private bool _controlHasFocus = false;

        /// <summary>
        /// type of (bool) indicator if the contents of the editor is modified or not
        /// </summary>
        private bool _modified = false;

        /// <summary>
        /// type of (bool) indicator if save macro data is locked
        /// </summary>
        private bool _lockSaveToMacro = false;

        /// <summary>
        /// contains the current list of local vars
        /// </summary>
        private List<string> _listLocalVars = new List<string>();

        /// <summary>
        /// File item given to Init directly or looked up there from a GUID. The read-tag, write-tag
        /// and navigation dialogs receive it. It stays null when Init gets Guid.Empty or when the
        /// model returns something that is not a JVFileItem.
        /// </summary>
        private JVFileItem? _maskItem;

        /// <summary>
        /// contains the current list of command parameters
        /// </summary>
        private List<string> _listParams = new List<string>();

        /// <summary>
        /// contains a comma seperated string of extern variables
        /// </summary>
        private string _externVariables = @"";

        /// <summary>
        /// contains the undo stack associated to the containing DataTable of the grids data
        /// </summary>
        private readonly Stack<DataTable> _stackUndo = new Stack<DataTable>();

        /// <summary>
        /// contains the redo stack assiciated to the containing DataTable of the grids contain
        /// </summary>
        private readonly Stack<DataTable> _stackRedo = new Stack<DataTable>();

        /// <summary>
        /// contains all undo stack and redo stack DataTable objects so we are able 
        /// to free DataTable events if these are released
        /// </summary>
        private readonly List<DataTable> _allUndoRedoObjects = new List<DataTable>();

        /// <summary>
        /// the current platform type
        /// </summary>
        private PlatformType _platformType;

        /// <summary>
        /// Copy of the header flag given to Init. SetMacroCode reads it to decide whether the macro
        /// selection at the top, either the combo box or the name label, is filled before the code
        /// is loaded.
        /// </summary>
        private bool _isEventHeaderVisible = true;

        /// <summary>
        /// Cache of ISO command display names keyed by "id.subid", for example "3.1".
        /// GetCmdNameFromId and UpdateCommandLookupData fill it, and IsValidCommand searches its
        /// values on ISO platforms. Both command-list rebuilds clear it together with
        /// _dictCommands, so stale names from another platform do not survive a rebuild.
        /// </summary>
        private readonly Dictionary<string, string> _dictCacheISOCommandNames = new Dictionary<string, string>();

        /// <summary>
        /// Cell to refocus on the next SetFocus call, with X as the visible column index and Y as
        /// the row handle. ShowCmdDialog and RemoveEmptyRows set it before they change the grid.
        /// SetFocus passes it to SetCellFocus and then resets it to (-1,-1), which SetCellFocus
        /// reads as the current row and the first column.
        /// </summary>
        private Point _savedFocus = new Point(-1,-1);

        /// <summary>
        /// Identity of this editor instance, created once when the control is constructed and never
        /// changed. Equals and GetHashCode use only this value, so two editors bound to the same
        /// macro still tell each other apart.
        /// </summary>
        private readonly System.Guid _guid = Guid.NewGuid();

        /// <summary>
        /// Initializes a new instance of the MacroEditorGrid class.
        /// </summary>
        public MacroEditorGrid()
        {
            // The designer-created controls exist only after InitializeComponent, so every handler
            // below is attached after that call. The remaining handlers, for the combo box,
            // buttons, popups and context menu, are named in the designer file.
            this.InitializeComponent();
            this.gridView.KeyDown += this.GridViewKeyDown;
            this.gridView.KeyUp += this.GridViewKeyUp;
            this.gridView.PopupMenuShowing += this.GridViewPopupMenuShowing;
            // These four focus flags feed HasFocus. The grid flag alone decides CanCopy, CanPaste,
            // CanCut, CanUndo, CanRedo, CanInsertRow and CanDeleteRow, so those commands are
            // offered only while the grid view itself holds the focus.
            this.gridView.GotFocus += (s, e) => this._gridHasFocus = true;
            this.gridView.LostFocus += (s, e) => this._gridHasFocus = false;
            this.GotFocus += (s, e) => this._controlHasFocus = true;
            this.LostFocus += (s, e) => this._controlHasFocus = false;
            // Each committed cell value posts a SaveCode, so the macro's Code follows the grid as
            // long as saving to the macro is not locked.
            gridView.CellValueChanged += GridViewOnCellValueChanged;
        }

        /// <summary>
        /// Saves the local variables into the macro object
        /// </summary>
        protected void SaveLocalVariables()
        {
            // Returns without writing while saving is locked or no macro is bound.
            // SaveExternVariables and SaveCode use the same two guards, and SaveAll lifts the lock
            // around its calls.
            if (_lockSaveToMacro) return;
            if (_macro is null) return;
            // Editor is set to this grid before the value is assigned, so the property change the
            // macro reports back reaches OnPropertyChanged marked as coming from this editor and
            // does not reload the grid.
            _macro.Editor = this;
            _macro.LocalVariables = _listLocalVars;
        }

        /// <summary>
        /// Saves the extern variables into the macro object
        /// </summary>
        protected void SaveExternVariables()
        {
            // Guarded like the other save methods: a locked save or a missing macro writes
            // nothing.
            if (_lockSaveToMacro) return;
            if (_macro is null) return;
            _macro.Editor = this;
            // Writes the raw extern-variable string, the same text that the ExternVariables
            // property parses as XML, without any change.
            _macro.ExternVariables = _externVariables;
        }

        /// <summary>
        /// Saves the macro script code into the macro object
        /// </summary>
        protected void SaveCode()
        {
            // Does nothing while saving is locked or no macro is set. An open cell editor is
            // committed first, so its text is part of the saved code.
            if (_lockSaveToMacro) return;
            if (_macro is null) return;
            if (gridView.PostEditor() && gridView.UpdateCurrentRow())
            {
                gridView.CloseEditor();
            }
            // Editor is set to this grid before the macro changes. OnPropertyChanged uses it to
            // skip reloading the grid from its own change.
            _macro.Editor = this;
            // GetMacroCode posts the open editor again. On ISO platforms it returns the XML form,
            // and on other platforms the result-and-command line form.
            _macro.Code = this.GetMacroCode();
        }

        /// <summary>
        /// Saves all changes
        /// </summary>
        public void SaveAll()
        {
            // The current lock value is kept and restored afterwards. A grid created without the
            // event header therefore stays locked for later implicit saves, and only this explicit
            // call writes to the macro.
            bool lockUpdate = _lockSaveToMacro;
            _lockSaveToMacro = false;
            this.SaveLocalVariables();
            this.SaveExternVariables();
            this.SaveCode();
            _lockSaveToMacro = lockUpdate;
        }

        /// <summary>
        /// Gets the currently edited project
        /// </summary>
        public JVProjectItem Project
        {
            get
            {
                // The project is looked up again on every access from the GUID that the host sink
                // reports, so this property needs the sink set by Init. IsISO, IsSTX, the command
                // lists and many dialogs go through here, so each use asks the sink again.
                return Model.Instance.GetProjectFromGuid(this._callbackSink.GetProjectGuid());
            }
        }

        /// <summary>
        /// Handler for MacroCodeChangedByReferencedObject, attached and detached by SetMacro
        /// together with PropertyChanged. The event arguments are not read. Only the sender must be
        /// a MacroItem, and the grid is then rebuilt by the ISO loader or the line loader,
        /// depending on the project platform.
        /// </summary>
        private void MacroOnMacroCodeChangedByReferencedObject(object sender, MacroCodeChangedByReferencedObjectEventArgs macroCodeChangedByReferencedObjectEventArgs)
        {
            MacroItem? macro = sender as MacroItem;
            if (macro is null) return;

                 // Another object changed the macro code, so the grid is reloaded from it. The
                 // grid's Editor check does not apply here.
                 if (this.IsISO) this.LoadISOCodeIntoGrid();
            else this. LoadCodeIntoGrid();
        }

        /// <summary>
        /// Receives PropertyChanged from the bound macro and from the bound event. SetMacro and
        /// SetEvent attach and detach it. A Name or ObjectId change refreshes the label, Code
        /// reloads the grid, LocalVariables and ExternVariables refresh the cached copies, and an
        /// event's KeyCode updates the hot key display.
        /// </summary>
        public void OnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // MacroEditorGrid controls property changed of macro?
            if (sender is MacroItem)
            {
                string propertyName = args.PropertyName;

                // Property names are matched without case, so a notification naming "objectid"
                // refreshes the label just like "ObjectId".
                if (propertyName.Equals(@"Name", StringComparison.OrdinalIgnoreCase) ||
                    propertyName.Equals(@"ObjectId", StringComparison.OrdinalIgnoreCase))
                {
                    // The name label is updated for every editor, including the one that made the
                    // change.
                    this.UpdateMacroName(sender as MacroItem);
                }

                // The owning editor does not reload its own changes, which would reset the grid
                // and its focus. Other editors on the same macro still reload.
                if ((sender as MacroItem).Editor is MacroEditorGrid editor && editor.Equals(this)) return;

                // if changed code update the grid also
                if (propertyName.Equals(@"Code", StringComparison.OrdinalIgnoreCase))
                {
                    // The loader is picked from the project platform at the time of the change,
                    // not from how the grid was first filled. The reload detaches the old table
                    // and builds a new one, and the undo stacks are left as they are.
                    if (this.IsISO)
                        this.LoadISOCodeIntoGrid();
                    else
                        this.LoadCodeIntoGrid();
                }

                // keep local variables up to date
                if (propertyName.Equals(@"LocalVariables", StringComparison.OrdinalIgnoreCase))
                {
                    // The macro's list replaces the cached one and is written to the popup as
                    // text. UpdateVariableLookupData then rebuilds the cached list from that popup
                    // text, trimmed and sorted, refills the result lookup and posts a save.
                    if (_macro != null)
                    {
                        this._listLocalVars = _macro.LocalVariables;
                        this.popupContainerVariables.EditValue = JVConvert.toString(this._listLocalVars);
                        this.UpdateVariableLookupData();
                    }
                }
                // keep extern variables up to date
                else if (propertyName.Equals(@"ExternVariables", StringComparison.OrdinalIgnoreCase) && this._macro != null)
                {
                    // Only the cached string changes here. The extern variables are not shown
                    // anywhere, so the new value takes effect the next time a dialog or
                    // GetExternVariables reads it.
                    this._externVariables = this._macro.ExternVariables;
                }
            }

            // reflect hot key changes of the current event
            if (sender is EventItem && this._event is not null && sender.Equals(this._event))
            {
                string propertyName = args.PropertyName;

                // A hot key change on the event is shown here without marking the editor modified.
                if (propertyName.Equals(@"KeyCode", StringComparison.OrdinalIgnoreCase))
                {
                    this._currentKeyCode = this._event.KeyCode.Value;
                    this.labelHotKey.Text = this.ToHotkeyDisplayName(this._event.KeyCode.Value);
                }
            }
        }

        /// <summary>
        /// Sets the updating event
        /// </summary>
        /// <param name="ptrEvent">IntPtr pointer shoing to the updating event</param>
        public void SetEvent(IntPtr ptrEvent)
        {
            // A pointer the pool cannot resolve to an EventItem leaves the editor with no bound
            // event, and so does IntPtr.Zero. In every case the old event is detached first, so it
            // stops updating the hot key label.
            EventItem? tmpEvent = null;
            if (ptrEvent != IntPtr.Zero)
            {
                var objectPool = this.GetObjectPool();
                // when error occurs, the result may be null!
                tmpEvent = objectPool?.GetObjectPoolItem(ptrEvent) as EventItem;
            }

            // free events to avoid memory leaks
            if (this._event is not null)
            {
                this._event.PropertyChanged -= this.OnPropertyChanged;
            }

            // From here on, KeyCode changes of this event update the hot key label through
            // OnPropertyChanged. The parameter dialogs read its Parameters through
            // GetEventParamOrExternVariables, and the navigation dialog reads its Name.
            this._event = tmpEvent;

            if (this._event is not null)
            {
                this._event.PropertyChanged += this.OnPropertyChanged;
            }
        }

        /// <summary>
        /// Sets the current macro
        /// </summary>
        protected void SetMacro(MacroItem? macro)
        {
            // Binding the same macro again, or null while nothing is bound, returns at once.
            // Repeated calls with one macro therefore do not attach its handlers a second time.
            if (macro is null && this._macro is null) return;
            if (macro is not null && this._macro is not null && macro.Equals(this._macro)) return;

            // The old macro is detached first, so after the switch it no longer refreshes or
            // reloads this grid.
            if (this._macro is not null)
            {
                this._macro.PropertyChanged -= this.OnPropertyChanged;
                this._macro.MacroCodeChangedByReferencedObject -= this.MacroOnMacroCodeChangedByReferencedObject;
            }

            this._macro = macro;

            // Both handlers are attached to the new macro, so from now on its property changes and
            // code changes from referenced objects reach this editor.
            if (this._macro is not null)
            {
                this._macro.PropertyChanged += this.OnPropertyChanged;
                this._macro.MacroCodeChangedByReferencedObject += this.MacroOnMacroCodeChangedByReferencedObject;
            }
        }

        /// <summary>
        /// Initializes the editor control
        /// </summary>
        /// <param name="sink">Sink interface</param>
        /// <param name="bShowEventHeader">true if the headre should be displayed, false otherwise</param>
        public void Init(IMacroEditorSink sink, Guid guidMask, bool bShowEventHeader)
        {
            // A Guid.Empty mask id leaves the mask item null. Otherwise the item is fetched from
            // the model, and a result that is not a JVFileItem also gives null. The second Init
            // overload then does the real setup.
            _maskItem = null;
            if (guidMask != Guid.Empty)
            {
                _maskItem = Model.Instance.GetItemFromGuid(guidMask) as JVFileItem;
            }
            this.Init(sink, _maskItem, bShowEventHeader);
        }

        /// <summary>
        /// Initializes the editor control
        /// </summary>
        /// <param name="sink">Sink interface</param>
        /// <param name="bShowEventHeader">true if the headre should be displayed, false otherwise</param>
        public void Init(
            IMacroEditorSink sink,
            JVFileItem? maskItem,
            bool        bShowEventHeader)
        {
            this.repositoryItemPopupContainerEdit.TextEditStyle = TextEditStyles.HideTextEditor;
            _maskItem        = maskItem;
            _callbackSink    = sink;
            _isEventHeaderVisible = bShowEventHeader;
            // Without the event header, changes are not written into the macro object by the Save
            // methods. SaveAll lifts the lock for a single explicit save.
            _lockSaveToMacro = !bShowEventHeader;
            // A platform-specific clipboard format means copied rows can be pasted only into an
            // editor of the same platform group. Init appends to the current format name, so each
            // further call adds another suffix.
            switch (this.Project.Platform)
            {
                // JVER and STX004 share the _JVER suffix, so rows copied in either can be pasted
                // into the other's editor.
                case PlatformType.JVER:
                case PlatformType.STX004:
                    this._clipbordDataFormat += @"_JVER";
                    break;
                case PlatformType.STX003:
                    this._clipbordDataFormat += @"_STX-S";
                    break;

                // STXGDI and STXVNC use the same _STX-JVER suffix as the STC1000 and STX group
                // below, so these seven platforms share one clipboard format.
                case PlatformType.STXGDI:
                case PlatformType.STXVNC:
                    this._clipbordDataFormat += @"_STX-JVER";
                    break;

                case PlatformType.STC1000:
                case PlatformType.STX750:
                case PlatformType.STX950:
                case PlatformType.STX1000:
                case PlatformType.STX1100:
                    this._clipbordDataFormat += @"_STX-JVER";
                    break;

                // Any other platform gets the _ISO suffix only when it is an ISO platform.
                // Otherwise the base format name is kept without a suffix.
                default:
                    if (PlatformIdentification.IsISOPlatform(this.Project.Platform, false))
                    {
                        this._clipbordDataFormat += @"_ISO";
                    }
                    break;
            }
            // ISO layout: the hot key panel, the macro combo box and the local and extern variable
            // controls are hidden. The macro is shown by name in a label, with buttons to add,
            // replace or edit it.
            if (this.IsISO)
            {
                this.panelHotKey.Visible = false;
                this.comboBoxMacro.Visible = false;
                this.btnAddMacro.Visible = true;
                this.btnReplace.Visible = true;
                this.btnEditMacro.Visible = true;
                this.labelSelectMacro.Text = Solnolia.Controls.Properties.Resources.MacroEditorGrid_Init_Macro_;
                this.labelCurrentMacro.Visible = true;
                // The select label takes the position and height of the current-macro label, so
                // both sit on one row.
                this.labelSelectMacro.Top = this.labelCurrentMacro.Top;
                this.labelSelectMacro.Height = this.labelCurrentMacro.Height;
                this.labelLocalVars.Visible = false;
                this.popupContainerVariables.Visible = false;
                this.btnExtVars.Visible = false;
                // The macro header is placed one pixel below the event panel, and the outer header
                // grows to hold both.
                this.panelMacroHeader.Top = this.panelEvent.Bottom + 1;
                // The header height follows the single label row. For example, a label at top 8
                // and 19 high gives 8 + 19 + 16 = 35.
                this.panelMacroHeader.Height = this.labelCurrentMacro.Height + this.labelCurrentMacro.Top * 2;
                // The outer header height is the sum of the event panel and the single-row macro
                // header.
                this.panelHeader.Height = this.panelMacroHeader.Height + this.panelEvent.Height;
                this.gridControl.Top = this.panelHeader.Bottom + 1;
                // The grid fills the outer panel below the header, leaving a 10-pixel margin.
                this.gridControl.Height = this.panelOuter.Height - this.panelHeader.Height - 10;
                // ISO macros have no result column, so column 0 is hidden. VisibleColumns[0] then
                // refers to the command column.
                this.gridView.Columns[0].Visible = false;
            }
            else if (bShowEventHeader == false)
            {
                // Layout without the event header: the event panel, hot key and macro selection
                // are hidden. The local-variable label, popup and extern button are moved to the
                // top of a 32-pixel header, and the grid fills the rest.
                this.panelEvent.Visible = false;
                this.panelHotKey.Visible = false;
                this.labelSelectMacro.Visible = false;
                this.comboBoxMacro.Visible = false;
                this.btnAddMacro.Visible = false;
                this.btnReplace.Visible = false;
                this.btnEditMacro.Visible = false;
                this.labelLocalVars.Top = 8;
                this.popupContainerVariables.Top = 5;
                this.btnExtVars.Top = 5;
                this.panelMacroHeader.Top = 0;
                this.panelMacroHeader.Height = 32;
                this.panelHeader.Height = 32;
                this.gridControl.Top = this.panelHeader.Bottom + 1;
                // The same 10-pixel bottom margin as in the ISO layout.
                this.gridControl.Height = this.panelOuter.Height - this.panelHeader.Height - 10;
            }
            else if (this.IsSTX)
            {
                // STX/JVER layout with the header: the macro is shown as a label in the combo
                // box's place instead of as a choice. The label starts empty until SetMacroCode or
                // OnPropertyChanged names the macro.
                this.comboBoxMacro.Visible = false;
                this.labelCurrentMacro.Visible = true;
                this.labelSelectMacro.Top = this.labelCurrentMacro.Top;
                this.labelSelectMacro.Height = this.labelCurrentMacro.Height;
                this.labelCurrentMacro.Left = this.comboBoxMacro.Left;
                this.labelCurrentMacro.Text = @"";
                this.labelLocalVars.Visible = true;
                this.popupContainerVariables.Visible = true;
                this.btnExtVars.Visible = true;
            }
            // Runs for every layout. It builds the command picker and the variable popups from the
            // platform that Project reports at this moment.
            this.InitLookupEditor();
        }

        /// <summary>
        /// Evaluated anew on each read through Project and the host sink, so it always follows the
        /// project's current platform.
        /// </summary>
        protected bool IsISO
        {
            get
            {
                return PlatformIdentification.IsISOPlatform(this.Project.Platform, true);
            }
        }

        /// <summary>
        /// Also evaluated on each read. It selects the STX/JVER paths in SetMacroCode and the
        /// layout branch in Init.
        /// </summary>
        protected bool IsSTX
        {
            get
            {
                return PlatformIdentification.IsSTXJVERPlatform(Project.Platform, false);
            }
        }

        /// <summary>
        /// Releases the sink interface
        /// </summary>
        public void ReleaseSink()
        {
            // Project reads the sink, so members that use Project need a later Init to set a sink
            // again after this call.
            this._callbackSink = null;
        }

        /// <summary>
        /// Gets the project obejct pool
        /// </summary>
        /// <returns>The project object pool</returns>
        public ObjectPool? GetObjectPool()
        {
            // Null when there is no project or no object pool manager. Both are fetched again for
            // the return value, and the pool is found by the project's GUID.
            if (Project is null || NativeComponents.GetObjectPoolMgr() is null)
            {
                return null;
            }
            return NativeComponents.GetObjectPoolMgr().GetProjectObjectPool(Project.Guid);
        }

        /// <summary>
        /// Shows or hides the editor
        /// </summary>
        public void ShowEditor(bool bShow)
        {
            // Hiding also unbinds the event and the macro, so a hidden editor receives no property
            // notifications. Showing again binds nothing, and the host must call SetEvent and
            // SetMacroCode to load content.
            this.panelOuter.Visible = bShow;
            if (bShow) return;
            else
            {
                this.SetEvent(IntPtr.Zero);
                this.SetMacro(null);
            }
        }

        public void LockUpdate(bool bLock)
        {
            // While the lock is set, SetModifiedFlag changes only the local flag, and the macro
            // combo box ignores selection changes. SetMacroCode sets and clears the same field
            // around a load.
            this._isLockUpdate = bLock;
        }

        /// <summary>
        /// Clears all undo objects
        /// </summary>
        public void ResetUndo()
        {
            // Called before a new macro is loaded, so no undo step can bring back a table of
            // another macro. Every snapshot listed in _allUndoRedoObjects loses its DataTable
            // handlers, and the list is emptied.
            this._stackUndo.Clear();
            this._stackRedo.Clear();
            foreach (DataTable dt in this._allUndoRedoObjects)
            {
                this.DetachDataTableEvents(dt);
            }
            this._allUndoRedoObjects.Clear();
        }

        /// <summary>
        /// Sets the modified flag
        /// </summary>
        /// <param name="modified">true if modified, false otherwise</param>
        public void SetModifiedFlag(bool modified)
        {
            // The local flag always takes the new value, whether it is true or false.
            this._modified = modified;
            if (_maskItem is not null)
            {
                _ = _maskItem.Project;
            }

            // Only a change to true is passed on, to Project.IsModified and to the host through
            // ChangeModified. Nothing is passed on while LockUpdate or SetMacroCode holds the
            // update lock, and a change to false is never passed on.
            if (!this._isLockUpdate && modified && this.Project != null)
            {
                this.Project.IsModified = true;
                this._callbackSink.ChangeModified(true);
            }
        }

        /// <summary>
        /// Gets the modified flag
        /// </summary>
        /// <returns>true if modified, false otherwise</returns>
        public bool GetModifiedFlag()
        {
            return this._modified;
        }

        /// <summary>
        /// return true if the control has focus otherwise false
        /// </summary>
        public bool HasFocus()
        {
            // The combo box is asked directly through ContainsFocus, because no focus flag is
            // tracked for it.
            return this._controlHasFocus || this._gridHasFocus || this._editLocalVarsHasFocus || (this.comboBoxMacro != null && this.comboBoxMacro.ContainsFocus);
        }

        /// <summary>
        /// Sets the header information
        /// </summary>
        /// <param name="sObjectName">The name of the object</param>
        /// <param name="sEventName">The event name</param>
        /// <param name="nObjectID">The object id</param>
        /// <param name="sEventAttributes">The event attributes</param>
        /// <param name="sEventParameters">The event parameters</param>
        public void SetHeader(String sObjectName, String sEventName, UInt32 nObjectID, String sEventAttributes, String sEventParameters, Int32 nKeyCode)
        {
            // The event parameters feed the variable lists of the command dialogs, together with
            // the local and extern variables.
            this._listParams = JVConvert.FromStringToList(sEventParameters);

            // display the text fragments in the head line label
            this.rtfHeader.Clear();

            // All four fonts use the family of the current selection at 8 points. Only the bold
            // one differs in style, and the parameter text is set apart by its dark blue colour.
            Font defaultFont = new Font(this.rtfHeader.SelectionFont.FontFamily,
                                            8.0f,
                                            FontStyle.Regular);


            Font boldFont = new Font(rtfHeader.SelectionFont.FontFamily,
                8.0f,
                FontStyle.Bold);

            // attributes font
            Font italicRegularFont = new Font(this.rtfHeader.SelectionFont.FontFamily,
                        8.0f,
                        FontStyle.Regular);



            // blue & regular
            Font blueRegularFont = new Font(rtfHeader.SelectionFont.FontFamily,
                8.0f,
                FontStyle.Regular);

            // Text is appended piece by piece, each piece after setting the selection font. For
            // example, object Button1, event OnClick, no attributes and parameters a,b give
            // "Button1: OnClick(a,b)", with the event name in bold.
            rtfHeader.SelectionFont = defaultFont;
            rtfHeader.AppendText(sObjectName + @": ");

            rtfHeader.SelectionFont = boldFont;
            rtfHeader.AppendText(sEventName);

            // The attribute block is written only for a non-empty string, as [attributes] right
            // after the event name.
            if (!string.IsNullOrEmpty(sEventAttributes))
            {
                rtfHeader.SelectionFont = defaultFont;
                rtfHeader.AppendText(@"[");
                rtfHeader.SelectionFont = italicRegularFont;
                rtfHeader.AppendText(sEventAttributes);
                rtfHeader.SelectionFont = defaultFont;
                rtfHeader.AppendText(@"]");
            }

            // The colour is set to black before the parentheses, so only the parameter list
            // appears in dark blue. The parentheses are written even when the parameter text is
            // empty, giving "()".
            rtfHeader.SelectionColor = Color.Black;
            rtfHeader.SelectionFont = defaultFont;
            rtfHeader.AppendText(@"(");
            rtfHeader.SelectionColor = Color.DarkBlue;
            rtfHeader.SelectionFont = blueRegularFont;
            rtfHeader.AppendText(sEventParameters);
            rtfHeader.SelectionColor = Color.Black;
            rtfHeader.SelectionFont = defaultFont;
            rtfHeader.AppendText(@")");

            // The key code is kept as given for GetKeyCode and the hot key dialog, while the label
            // shows its name. A code of 0 shows an empty label.
            this._currentKeyCode = nKeyCode;
            this.labelHotKey.Text = this.ToHotkeyDisplayName(nKeyCode);
        }

        /// <summary>
        /// Returns the hotkey name for the given key code
        /// </summary>
        /// <param name="nKeyCode">The key code</param>
        /// <returns>The key name for the given key code</returns>
        protected String ToHotkeyDisplayName(Int32 nKeyCode)
        {
            // A key code of 0 means no hot key and gives an empty name without asking the platform
            // template. A template answer of "None", in any case, is also shown as empty.
            if (nKeyCode != 0)
            {
                string hotKeyName = JVPlatformTemplate.FromKeyCodeToName(this.Project.PlatformType, nKeyCode);
                if (hotKeyName.Equals(@"None", StringComparison.OrdinalIgnoreCase))
                {
                    return @"";
                }
                return hotKeyName;
            }

            return @"";
        }

        /// <summary>
        /// Sets all macro data
        /// </summary>
        /// <param name="sLocals">Comma seperated string of local variables</param>
        /// <param name="sExternVariables">Comma seperated string of extern variables</param>
        public void SetMacroCode(Int32 nMacroObjectId, String sLocals, String sExternVariables)
        {
            // The update lock keeps the loading steps from marking the project modified and from
            // acting on combo box selection changes. The undo history of the previous macro is
            // dropped before anything is loaded.
            this._isLockUpdate = true;
            this.ResetUndo();
            // ISO macros keep no separate locals or extern variables, so those arguments are
            // ignored.
            if (IsISO)
            {
                // For ISO Project, the Locals and ExternVariable are not used.
                this.InitISOMacroContent(nMacroObjectId);
            }
            else
            {
                if (this._isEventHeaderVisible)
                {
                    if (IsSTX)
                    {
                        // On STX/JVER the macro is shown as a name label, so only the label is set
                        // from the pool item with this id. Other platforms refill the combo box
                        // from the host's list and select the given id.
                        ObjectPool? projectObjectPool = this.GetObjectPool();
                        if (projectObjectPool is not null)
                        {
                            MacroItem? macro = projectObjectPool.GetObjectPoolItemById((uint)nMacroObjectId) as MacroItem;
                            this.UpdateMacroName(macro);
                        }
                    }
                    else
                        this.SetMacroChoiceList(this.GetMacroChoiceList(), nMacroObjectId);
                }

                // Variables and code are loaded on non-ISO platforms whether or not the header is
                // visible.
                this.InitMacroContent(nMacroObjectId, sLocals, sExternVariables);
            }
            this._isLockUpdate = false;
        }

        /// <summary>
        /// Sets the available macro selection
        /// </summary>
        /// <param name="sItems">comma seperated list of macro objects in format "ID - NAME"</param>
        /// <param name="nSelectedMaxroID">Prefixed ID number</param>
        public void SetMacroChoiceList(String sItems, Int32 nSelectedMaxroID)
        {
            // The list is emptied even when the new item string is empty, and then nothing is
            // selected.
            this.comboBoxMacro.Items.Clear();
            if (String.IsNullOrEmpty(sItems))
            {
                return;
            }

            int nCurrentSelected = -1;
            // Items are separated by newlines. Each item is split at its first '-' only, so names
            // may contain dashes: "12 - Tank-A" gives the id text "12 " and the trimmed name
            // "Tank-A". Items without a dash are skipped.
            string[] macroItems = sItems.Split('\n');
            foreach (string item in macroItems)
            {
                string[] data = item.Split(new[] { '-' }, 2);
                if (data.Length == 2)
                {
                    Macro macro = new Macro(JVConvert.toInt(data[0]), data[1].Trim());
                    // The index is taken before the item is added, so it is the position the item
                    // will have in the combo box.
                    if (macro.ObjectID == nSelectedMaxroID)
                        nCurrentSelected = this.comboBoxMacro.Items.Count;
                    this.comboBoxMacro.Items.Add(macro);
                }
            }
            // If no item has the given ID, the index stays -1 and nothing is selected.
            this.comboBoxMacro.SelectedIndex = nCurrentSelected;
        }

        /// <summary>
        /// Returns the extern variables as comma seperated string
        /// </summary>
        /// <returns>The extern variables as comma seperated string</returns>
        public String GetExternVariables()
        {
            return this._externVariables;
        }

        /// <summary>
        /// Returns the object id of the current macro
        /// </summary>
        public Int32 GetMacroID()
        {
            // Returns -1 when no macro is bound. Otherwise the unsigned object id is cast to int.
            if (this._macro is null)
            {
                return -1;
            }
            return (int)this._macro.ObjectId;
        }

        /// <summary>
        /// Returns the key code
        /// </summary>
        /// <returns>The key code</returns>
        public Int32 GetKeyCode()
        {
            return this._currentKeyCode;
        }

        /// <summary>
        /// Creates the macro code
        /// </summary>
        /// <returns>The macor code for all macro lines</returns>
        public string GetISOMacroCode()
        {
            StringBuilder sb = new StringBuilder();

            // The XML has a Macro root whose Commands element holds one Command element per filled
            // row. LoadISOCodeIntoGrid reads the same Commands/Command path back.
            string finalCodeString = @"<Macro>";
            finalCodeString += "<Commands>";
            sb.Append(finalCodeString);

            DataTable? dt = this.gridControl.DataSource as DataTable;

            // Without a grid table, or with an empty one, the result is only the empty Macro and
            // Commands frame.
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    int id = JVConvert.toInt(row[@"id"]);
                    string cmdName = JVConvert.toString(row[@"Command"]);
                    // Rows without a positive id or without command text are left out. This drops
                    // the padding rows, whose command text is empty, and rows reset to id 0 after
                    // a cancelled dialog.
                    if (id >= 1 && !string.IsNullOrEmpty(cmdName))
                    {
                        int subId = JVConvert.toInt(row[@"subid"]);
                        string commandData = JVConvert.toString(row[@"ParameterXmlNode"]);
                        // The stored Params XML is inserted as is. For id 3 and subid 1 the
                        // element is <Command id="3" subid="1">, then the Params text, then the
                        // closing tag.
                        sb.Append(String.Format("<Command id=\"{0}\" subid=\"{1}\">{2}</Command>", id, subId, commandData));
                    }
                }
            }
            sb.Append("</Commands>");
            sb.Append("</Macro>");

            return sb.ToString();
        }

        /// <summary>
        /// Creates the macro code
        /// </summary>
        /// <returns>The macor code for all macro lines</returns>
        public String GetMacroCode()
        {
            // An open cell editor is posted first, so text the user is still typing is part of the
            // generated code.
            if (this.gridView.PostEditor() && this.gridView.UpdateCurrentRow())
            {
                this.gridView.CloseEditor();
            }
            
            // ISO macros are serialised as XML by GetISOMacroCode. The rest of this method builds
            // the line form.
            if (IsISO)
                return this.GetISOMacroCode();
                
            DataTable? dt = this.gridControl.DataSource as DataTable;
            // A missing or empty table gives an empty string, with no separators at all.
            if (dt == null || dt.Rows.Count < 1)
            {
                return String.Empty;
            }

            String code = String.Empty;
            foreach (DataRow row in dt.Rows)
            {
                String sResult = JVConvert.toString(row[@"Result"]).Trim();
                // Both values are trimmed, and rows without a command are left out. The output
                // follows the format ExtractCode reads: result, newline, command, then a blank
                // line.
                String sCmd    = JVConvert.toString(row[@"Command"]).Trim();

                if (!String.IsNullOrEmpty(sCmd))
                {
                    // For example, rows ("x", "READ()") and ("", "CLOSE()") give
                    // x\nREAD()\n\n\nCLOSE()\n\n. ExtractCode splits this back into the same two
                    // result and command pairs.
                    code += sResult + "\n" + sCmd + "\n\n";
                }
            }
            return code;
        }

        public String GetLocalVariables()
        {
            // Text form of the cached local list, as passed to the host by BtnExtVarsClick.
            return JVConvert.toString(this._listLocalVars);
        }

        public String GetParams()
        {
            // Text form of the event parameters that SetHeader parsed.
            return JVConvert.toString(this._listParams);
        }

        /// <summary>
        /// Collects the names of called STX functions for the CALLSTXFUNCTIONEX dialog. Names from
        /// this grid's command column come first, then names from the stored code of the project's
        /// other macros. Each name is kept once, in the order found, and names that differ only in
        /// case are kept as separate entries.
        /// </summary>
        public List<string> GetAllCallSTXFunctionNamesEx()
        {
            var functionNameList = new List<string>();

            // Without a grid table the method returns at once, so the other macros are not read
            // either.
            DataTable? dt = this.gridControl.DataSource as DataTable;
            if ( dt == null)
                return functionNameList;

            foreach (DataRow row in dt.Rows)
            {
                string Cmd = JVConvert.toString(row[@"Command"]).Trim();
                string functionName = Macro.ExtractSTXCallNameEx(Cmd);
                if (!string.IsNullOrEmpty(functionName) && !functionNameList.Contains(functionName))
                    functionNameList.Add(functionName);
            }

            // read further names from other stx macros:
            Collection<ObjectPoolItem> macroItems = Project.ObjectPool.GetAllMacros();
            // The bound macro is skipped, because its lines were already read from the grid above.
            foreach (var item in macroItems)
            {
                MacroItem? macro = item as MacroItem;
                if (macro != null && !macro.Equals(_macro))
                {
                    // The code of other macros is split with the same block rules as the grid
                    // loader, and only the command halves are searched for function names.
                    string code = macro.Code;
                    List<string> localVars = new List<string>();
                    // Other macros are parsed with a separate local list, so their result names do
                    // not become local variables of this macro.
                    ExtractCode(code, out List<string> results, out List<string> commands, ref localVars);
                    foreach (string line in commands)
                    {
                        string functionName = Macro.ExtractSTXCallNameEx(line);
                        if (!string.IsNullOrEmpty(functionName) && !functionNameList.Contains(functionName))
                            functionNameList.Add(functionName);
                    }
                }
            }
            return functionNameList;
        }

        /// <summary>
        /// Macro code is a run of blocks separated by a blank line ("\n\n"). Each block holds the
        /// result on its first line and the command on its second. For example,
        /// "x\nREAD()\n\n\nCLOSE()" gives the results x and "" and the commands READ() and CLOSE().
        /// </summary>
        private void ExtractCode(string code, out List<string> results, out List<string> commands, ref List<string> localvars)
        {
            results = new List<string>();
            commands = new List<string>();

            // Each pass removes one block and its separator from the front of the code, so the
            // loop ends once nothing is left.
            while (code.Length > 0)
            {
                string sCodeLine;

                int nPos = code.IndexOf("\n\n", StringComparison.Ordinal);
                // A separator at position 0 counts as "not found", so the rest of the code is
                // handled as one final block.
                if (nPos > 0)
                {
                    // Two characters are skipped past the separator. A third newline, as after a
                    // row with an empty result, stays at the front of the next block and becomes
                    // its empty first line.
                    sCodeLine = code.Substring(0, nPos);
                    code = code.Substring(nPos + 2);
                }
                else
                {
                    sCodeLine = code;
                    code = "";
                }

                String[] lines = sCodeLine.Split('\n');
                // Blocks that do not split into exactly two lines are skipped without any message,
                // so they leave no row and no command.
                if (lines.Length == 2)
                {
                    // result
                    if (lines[0].Trim() != "")
                    {
                        // Names are compared without case. A result "Count" after "count" adds
                        // nothing, and the spelling seen first is the one kept.
                        bool inList = false;
                        foreach (string var in localvars)
                        {
                            if (var.Equals(lines[0], StringComparison.OrdinalIgnoreCase))
                            {
                                inList = true;
                            }
                        }

                        // new local variable found
                        if (!inList)
                        {
                            localvars.Add(lines[0]);
                        }
                    }

                    // Result and command go into parallel lists of equal length, including rows
                    // whose result is empty, so index i of both lists describes one row.
                    results.Add(lines[0]);
                    commands.Add(lines[1]);
                }
            }
        }

        /// <summary>
        /// Sets a command-line
        /// </summary>
        /// <param name="nHandle">The current line handle</param>
        /// <param name="sCommand">The command line text</param>
        public void SetCommand(Int32 nHandle, string sCommand)
        {
            // An empty command is ignored, so the dialogs cannot clear a cell through this method.
            // The same text as before is also ignored, which leaves the modified state untouched.
            if (this.gridView is null || string.IsNullOrEmpty(sCommand)) { return; }
            if (sCommand.Equals(this.gridView.GetRowCellValue(nHandle, "Command")))
            {
                return;
            }

            // The write goes through the grid view to the DataTable, so the table's ColumnChanging
            // handler marks the editor modified and records the state before the write as an undo
            // step.
            this.gridView.SetRowCellValue(nHandle, @"Command", sCommand);
            // SetFocus returns to the cell that ShowCmdDialog saved, or else to the current row.
            this.SetFocus();

            if (this.Project is null)
            {
                return;
            }
            // The project is marked modified directly, without calling the host's ChangeModified.
            this.Project.IsModified = true;
        }

        /// <summary>
        /// Sets the focus to the main editor control
        /// </summary>
        public void SetFocus()
        {
            // Point.IsEmpty is true only for (0,0). The reset value (-1,-1) therefore takes this
            // branch, and SetCellFocus reads -1,-1 as the current row and the first column.
            if(!_savedFocus.IsEmpty)
            {
                SetCellFocus(_savedFocus.Y, _savedFocus.X);
            }
            else
            {
                SetCellFocus();
            }
            // The saved cell is used once. Later calls focus the current row until a dialog or
            // RemoveEmptyRows saves a cell again.
            _savedFocus.X = -1; _savedFocus.Y=-1;
        }

        /// <summary>
        /// Copies the selected commands to clipbord
        /// </summary>
        public void Copy()
        {
            // Copying needs grid focus and at least one selected cell. Otherwise the clipboard is
            // left unchanged.
            if (!this.CanCopy())
            {
                return;
            }

            // The clipboard object records the project platform together with a fixed version
            // string.
            MacroEditorClipboardData data = new MacroEditorClipboardData(this.Project.Platform, @"5.7.2.7013");
            GridCell[] cells = this.gridView.GetSelectedCells();
            // Each selected cell adds its whole row, with result and command trimmed, under its
            // row handle. When both cells of a row are selected, the row is passed once for each
            // of them.
            foreach (GridCell cell in cells)
            {
                String sResult = JVConvert.toString(this.gridView.GetRowCellValue(cell.RowHandle, @"Result")).Trim();
                String sCmd    = JVConvert.toString(this.gridView.GetRowCellValue(cell.RowHandle, @"Command")).Trim();
                data.AddRow(cell.RowHandle, sResult, sCmd);
            }

            // The data is stored under the platform-specific format name set in Init, so CanPaste
            // in an editor of another platform group finds nothing to paste.
            Clipboard.SetData(this._clipbordDataFormat, data);
        }

        /// <summary>
        /// Returns true if the selection is copyable otherwise false
        /// </summary>
        /// <returns>true if the selection can be copied otherwise false</returns>
        public bool CanCopy()
        {
            // CanCut, CanInsertRow and CanDeleteRow use these same two checks.
            if (!this._gridHasFocus)
            {
                return false;
            }

            GridCell[] cells = this.gridView.GetSelectedCells();
            if (cells == null || cells.Length < 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Pastes the clipboard data at the current line command position
        /// </summary>
        public void Paste()
        {
            if (!this.CanPaste())
            {
                return;
            }

            // The clipboard object is read back under the same format name. Anything that is not a
            // MacroEditorClipboardData stops the paste before the table is touched.
            MacroEditorClipboardData data = Clipboard.GetData(this._clipbordDataFormat) as MacroEditorClipboardData;
            if (data == null)
            {
                return;
            }

            DataTable? dt = gridControl.DataSource as DataTable;
            if (dt == null)
            {
                return;
            }

            // Data-source index of the focused row. After the paste the focus returns to this
            // index, in the command column.
            int nCurSel = this.gridView.GetFocusedDataSourceRowIndex();

            // insert empty rows to paste
            // calculate empty End rows
            int nEmptyEnd = 0;
            // Counts the empty rows from the focused row downward, up to the first filled row. For
            // example, with the focus on row 3, rows 3 to 5 empty and row 6 filled, the count is
            // 3. These rows are overwritten instead of being pushed down.
            for (int i = nCurSel; i < dt.Rows.Count; i++)
            {
                // GetRowCellValue takes a row handle, while i counts data rows from the focused
                // data-source index. Both match only while the grid is not sorted or filtered, and
                // the designer file turns off sorting and filtering in the grid.
                if (this.gridView.GetRowCellValue(i, @"Result").ToString().Trim() != "") break;
                if (this.gridView.GetRowCellValue(i, @"Command").ToString().Trim() != "") break;
                ++nEmptyEnd;
            }

            // All row inserts happen on a copy. The untouched original is pushed to the undo stack
            // afterwards, so one undo returns to the state before the paste.
            DataTable? cloneDt = dt.Copy();
            // Position of the focused row in the original table. The copy keeps the same row
            // order, so the same index applies to it.
            int selectedPos = dt.Rows.IndexOf(this.gridView.GetFocusedDataRow());

            // When the empty rows outnumber the clipboard rows, the count is negative and nothing
            // is inserted.
            for (int i = 0; i < data.RowCount - nEmptyEnd; i++)
            {
                // No handlers are attached to cloneDt yet, so creating rows here neither sets the
                // modified flag nor takes undo snapshots.
                DataRow newRow = cloneDt.NewRow();

                newRow[@"Result"] = String.Empty;
                newRow[@"Command"] = String.Empty;
                // Each insert is made at the same position. The empty rows stack up at the focused
                // row and push the existing rows down.
                cloneDt.Rows.InsertAt(newRow, selectedPos);
            }

            // rowIndex counts clipboard rows. Continuing the example, 5 clipboard rows minus 3
            // empty rows insert 2 new rows at index 3, and the clipboard rows fill indexes 3 to 7.
            // The filled row that was at 6, now at 8, keeps its content.
            int rowIndex = 0;
            // Clipboard rows are written one after another from selectedPos on. The loop ends as
            // soon as GetRowValue has no more data, so rows past the pasted block keep their
            // content.
            foreach (DataRow row in cloneDt.Rows)
            {
                // IndexOf is called for each row. Rows before selectedPos are only skipped, so
                // lines above the focus stay untouched.
                int index = cloneDt.Rows.IndexOf(row);
                if (index >= selectedPos)
                {
                    String commandNumber = @"";
                    String commandLine = @"";
                    if (!data.GetRowValue(rowIndex++, ref commandNumber, ref commandLine))
                    {
                        break;
                    }

                    // The clipboard's first value goes to Result and the second to Command. Each
                    // target row is overwritten, whatever it held before.
                    row[@"Result"] = commandNumber;
                    row[@"Command"] = commandLine;
                }
            }
            // The copy needs the DataTable handlers before it becomes the grid source, or later
            // cell edits would not be tracked for undo or modified state.
            this.AttachDataTableEvents(cloneDt);
            // The lock keeps handler-driven snapshots out while the data source is swapped. The
            // single snapshot of the old table below then stands for the whole paste.
            this._lockUndo = true;
            this.gridControl.DataSource = cloneDt;
            this.gridControl.RefreshDataSource();
            this.AddToUndoRedoStack(dt, this._stackUndo);
            // Any new edit makes the redo history invalid, so it is dropped.
            this._stackRedo.Clear();
            this._lockUndo = false;
            // The focus returns to the data index read before the paste, in the command column,
            // with the cell editor opened.
            this.SetCellFocus(nCurSel, 1);
        }

        /// <summary>
        /// Requires grid focus, a selection, and data under this editor's clipboard format. The
        /// data itself is not read until Paste runs.
        /// </summary>
        public bool CanPaste()
        {
            if (!this._gridHasFocus)
            {
                return false;
            }

            GridCell[] cells = this.gridView.GetSelectedCells();
            if (cells == null || cells.Length < 1)
            {
                return false;
            }

            if (!Clipboard.ContainsData(this._clipbordDataFormat))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Cut copies first, then clears the selected cells. Rows are not removed, so the line
        /// positions stay the same.
        /// </summary>
        public void Cut()
        {
            this.Copy();
            // The cells are cleared with a single undo snapshot for all of them, taken before the
            // first cell changes.
            this.DeleteSelection(false);
        }

        public bool CanCut()
        {
            if (!this._gridHasFocus)
            {
                return false;
            }

            GridCell[] cells = this.gridView.GetSelectedCells();
            if (cells == null || cells.Length < 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Undo and redo are offered only while the grid has focus, even when the stacks are not
        /// empty.
        /// </summary>
        public bool CanUndo()
        {
            if (!this._gridHasFocus || this.gridView == null)
            {
                return false;
            }
            return this._stackUndo.Count > 0;
        }

        public bool CanRedo()
        {
            if (!this._gridHasFocus || this.gridView == null)
            {
                return false;
            }
            return this._stackRedo.Count > 0;
        }

        /// <summary>
        /// Swaps the grid source with the top undo table and moves the table being shown to the
        /// redo stack. Tables are swapped whole, so restoring costs no per-cell work.
        /// </summary>
        public void Undo()
        {
            if (!this.CanUndo())
            {
                return;
            }

            // The focused data-row index is read before the source is swapped and restored
            // afterwards. The cursor then stays on the same line number, not on the same content.
            int nCurSel = this.gridView.GetFocusedDataSourceRowIndex();

            DataTable? currentDt = gridControl.DataSource as DataTable;
            var restoreDt = this._stackUndo.Pop();
            // The popped table already carries the change handlers from AddToUndoRedoStack, so
            // edits on it are tracked just as on a freshly loaded table.
            this.gridControl.DataSource = restoreDt;
            this.gridControl.RefreshDataSource();
            // The table that was shown goes to the redo stack as is. It already has its handlers,
            // so edits to it after a later redo are still tracked.
            this._stackRedo.Push(currentDt);

            // Column 1 is the command column in the line layout. In ISO mode it is moved to the
            // only visible column.
            this.SetCellFocus(nCurSel, 1);
        }

        /// <summary>
        /// Mirrors Undo: the top redo table is shown and the current table is pushed back onto the
        /// undo stack.
        /// </summary>
        public void Redo()
        {
            if (!this.CanRedo())
            {
                return;
            }

            // As in Undo, the cursor keeps its line number across the swap, not its content.
            int nCurSel = this.gridView.GetFocusedDataSourceRowIndex();

            DataTable? currentDt = this.gridControl.DataSource as DataTable;
            var restoreDt = this._stackRedo.Pop();
            this.gridControl.DataSource = restoreDt;
            this.gridControl.RefreshDataSource();
            // The shown table is pushed directly, without AddToUndoRedoStack, so there is no
            // duplicate check and no extra copy.
            this._stackUndo.Push(currentDt);

            this.SetCellFocus(nCurSel, 1);
        }

        /// <summary>
        /// Focuses a cell, with -1 for the current row or the first column. A current row outside
        /// the table is treated as row 0. Without a table, 25 rows are assumed.
        /// </summary>
        protected void SetCellFocus(int nRow = -1, int nCol = -1, bool bShowEditor = true)
        {
            if (this.gridView == null || this.gridControl == null)
            {
                return;
            }

            // The view is focused first, so the later ShowEditor call opens the editor in a
            // focused grid.
            this.gridView.Focus();

            // The row count only bounds the current focus. An nRow passed by the caller is not
            // checked against it.
            int nRowCount = DefaultGridRowCount;
            DataTable? dt = this.gridControl.DataSource as DataTable;
            if (dt != null)
            {
                nRowCount = dt.Rows.Count;
            }

            // For example, with 25 rows and a focused index of 30, row 0 is used when nRow is -1.
            int nCurentHandle = this.gridView.GetFocusedDataSourceRowIndex();
            if (nCurentHandle < 0 || nCurentHandle >= nRowCount)
            {
                nCurentHandle = 0;
            }

            if (nRow < 0) nRow = nCurentHandle;
            if (nCol < 0) nCol = 0;

            // nRow is used as a row handle. Callers pass data-source indexes, which match handles
            // here because the grid has no sorting or filtering.
            this.gridView.FocusedRowHandle = nRow;
            // nCol indexes visible columns. In ISO mode only one column is visible, so a larger
            // index is moved to the last visible column.
            if (nCol >= this.gridView.VisibleColumns.Count) nCol = this.gridView.VisibleColumns.Count - 1;
            this.gridView.FocusedColumn = this.gridView.VisibleColumns[nCol];
            if (bShowEditor)
            {
                // With bShowEditor false, as after loading, the focus moves without opening the
                // cell editor or its popup.
                this.gridView.ShowEditor();
            }
        }

        /// <summary>
        /// Same checks as CanCopy: grid focus and at least one selected cell.
        /// </summary>
        protected bool CanInsertRow()
        {
            if (!this._gridHasFocus)
            {
                return false;
            }

            GridCell[] cells = this.gridView.GetSelectedCells();
            if (cells == null || cells.Length < 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Inserts one empty row above the focused row. The table is changed on a copy and the old
        /// table is kept as one undo step.
        /// </summary>
        private void InsertRow()
        {
            int nCurSel = this.gridView.GetFocusedDataSourceRowIndex();
            DataTable? dt = this.gridControl.DataSource as DataTable;
            if (dt == null)
            {
                return;
            }
            DataTable? cloneDt = dt.Copy();
            // The empty row is inserted at the focused position, pushing the focused row and
            // everything below it down by one. For example, with the focus on row 4, the new row
            // takes index 4 and the old row 4 moves to 5.
            int selectedPos = dt.Rows.IndexOf(this.gridView.GetFocusedDataRow());

            // The row is created on the copy, which has no handlers yet, so it is not recorded.
            // The single undo step comes from pushing dt below.
            DataRow newRow = cloneDt.NewRow();

            newRow[@"Result"] = String.Empty;
            newRow[@"Command"] = String.Empty;
            cloneDt.Rows.InsertAt(newRow, selectedPos);
            // The handlers are attached after the insert and before the copy becomes the grid
            // source, so only later edits are tracked.
            this.AttachDataTableEvents(cloneDt);
            this._lockUndo = true;
            this.gridControl.DataSource = cloneDt;
            this.gridControl.RefreshDataSource();
            this.AddToUndoRedoStack(dt, this._stackUndo);
            this._stackRedo.Clear();
            this._lockUndo = false;

            // The focus stays on the same index, which now holds the new empty row, in the command
            // column.
            this.SetCellFocus(nCurSel, 1);
        }

        /// <summary>
        /// Adds an empty row at the end, on a copy, with the same single-snapshot undo pattern as
        /// InsertRow.
        /// </summary>
        private void AddRow(bool moveFocus)
        {
            int nCurSel = this.gridView.GetFocusedDataSourceRowIndex();
            DataTable? dt = this.gridControl.DataSource as DataTable;
            if (dt == null)
            {
                return;
            }
            DataTable? cloneDt = dt.Copy();

            DataRow newRow = cloneDt.NewRow();

            newRow[@"Result"] = String.Empty;
            newRow[@"Command"] = String.Empty;
            // Rows.Add appends after every row, including the padding rows, so the table grows
            // past the default row count.
            cloneDt.Rows.Add(newRow);
            this.AttachDataTableEvents(cloneDt);
            this._lockUndo = true;
            this.gridControl.DataSource = cloneDt;
            this.gridControl.RefreshDataSource();
            this.AddToUndoRedoStack(dt, this._stackUndo);
            this._stackRedo.Clear();
            this._lockUndo = false;
            if (moveFocus)
            {
                // The new last data row is turned into a row handle before focusing, because
                // SetCellFocus expects a handle.
                int nRowIndex = this.gridView.GetRowHandle(cloneDt.Rows.Count - 1);
                this.SetCellFocus(nRowIndex, 1);
            }
            else
            {
                this.SetCellFocus(nCurSel, 1);
            }
        }

        /// <summary>
        /// Same checks as CanCopy. DeleteSelection only clears cells and keeps the rows.
        /// </summary>
        protected bool CanDeleteRow()
        {
            if (!this._gridHasFocus)
            {
                return false;
            }

            GridCell[] cells = this.gridView.GetSelectedCells();
            if (cells == null || cells.Length < 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The save is posted rather than run directly. CellValueChanged fires while the grid is
        /// still inside the edit, and SaveCode posts the editor and closes it again.
        /// </summary>
        private void GridViewOnCellValueChanged(object sender, CellValueChangedEventArgs cellValueChangedEventArgs)
        {
            // BeginInvoke needs a created window handle. The call runs after the current event
            // chain has finished on the UI thread.
            BeginInvoke(new Action(SaveCode));
        }

        /// <summary>
        /// Loaders, structural edits and AddToUndoRedoStack call this once for each new table,
        /// before it is shown or stored, so every table that can become the grid source reports its
        /// edits.
        /// </summary>
        protected void AttachDataTableEvents(DataTable? dt)
        {
            if (dt is null) return;
            // ColumnChanging is the event used, not ColumnChanged, so the handler runs while the
            // old value is still in the row.
            dt.ColumnChanging += this.OnDataTableColumnChanged;
            dt.TableNewRow += this.OnDataTableNewRow;
            dt.RowChanged += this.OnDataTableRowChanged;
            dt.RowDeleted += this.OnDataTableRowDeleted;
        }

        /// <summary>
        /// Removes the same four handlers. The loaders call it on the table they replace, and
        /// ResetUndo calls it on each stored snapshot.
        /// </summary>
        protected void DetachDataTableEvents(DataTable? dt)
        {
            if (dt is null) return;
            dt.ColumnChanging -= this.OnDataTableColumnChanged;
            dt.TableNewRow -= this.OnDataTableNewRow;
            dt.RowChanged -= this.OnDataTableRowChanged;
            dt.RowDeleted -= this.OnDataTableRowDeleted;
        }

        /// <summary>
        /// Every column change marks the editor as modified, even while _lockUndo is set. The lock
        /// only stops the undo snapshot, so bulk edits still reach the host.
        /// </summary>
        protected void OnDataTableColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            this.SetModifiedFlag(true);

            // Bulk operations set _lockUndo and take one snapshot themselves before they edit.
            // Without this guard, each cell they clear would add its own undo step.
            if (this._lockUndo)
            {
                return;
            }

            // The snapshot is taken of the current grid source, which is the same table as the
            // sender when the edit comes from the grid.
            DataTable? dt = this.gridControl.DataSource as DataTable;
            if (dt == null)
            {
                return;
            }
            // ColumnChanging fires before the value is in the table, so this snapshot holds the
            // state before the edit. Edits from the grid also clear the redo stack.
            this.AddToUndoRedoStack(dt, this._stackUndo);
            this._stackRedo.Clear();
        }

        private void OnDataTableRowDeleted(object sender, DataRowChangeEventArgs e)
        {
        }

        private void OnDataTableRowChanged(object sender, DataRowChangeEventArgs e)
        {
        }

        /// <summary>
        /// TableNewRow fires when NewRow is called on the table, before the row is added. Code that
        /// builds a new row on an attached table therefore marks the editor modified and takes an
        /// undo snapshot.
        /// </summary>
        protected void OnDataTableNewRow(object sender, DataTableNewRowEventArgs e)
        {
            this.SetModifiedFlag(true);

            DataTable? dt = this.gridControl.DataSource as DataTable;
            if (dt == null)
            {
                return;
            }
            // The snapshot is taken before the new row exists in the table, so undo returns to the
            // table without it.
            this.AddToUndoRedoStack(dt, this._stackUndo);
            this._stackRedo.Clear();
        }


        /// <summary>
        /// Pushes a detached copy of the table, so later edits to the live grid cannot change the
        /// stored snapshot. A push is skipped when the table has the same content as the top of the
        /// stack, so repeated events for one edit leave a single undo step.
        /// </summary>
        protected void AddToUndoRedoStack(DataTable? dt, Stack<DataTable> stack)
        {
            if (dt is null || stack is null) return;

            // if the previous action is teh same data pattern, then return
            if (stack.Count > 0)
            {
                // Only the top entry is compared. An equal table further down the stack does not
                // stop the push.
                DataTable? prevData = stack.Peek();
                if (this.IsEqualDataTable(dt, prevData))
                {
                    return;
                }
            }

            // The copy gets the same DataTable handlers as the live table. After undo or redo puts
            // it back as the grid source, its edits are again marked as modified and recorded for
            // undo. It is also listed in _allUndoRedoObjects so ResetUndo can detach those
            // handlers.
            DataTable? cloneDt = dt.Copy();
            this.AttachDataTableEvents(cloneDt);

            stack.Push(cloneDt);

            this._allUndoRedoObjects.Add(cloneDt);
        }

        /// <summary>
        /// Two tables count as equal when both are null, or when they have the same column and row
        /// counts and every cell matches as a trimmed string. For example, "a " and "a" are equal,
        /// so a change that only adds whitespace creates no undo step.
        /// </summary>
        protected bool IsEqualDataTable(DataTable? dt1, DataTable? dt2)
        {
            if (dt1 == null && dt2 == null)
            {
                return true;
            }

            if (dt1 != null && dt2 == null || dt1 == null && dt2 != null)
            {
                return false;
            }

            if (dt1.Columns.Count != dt2.Columns.Count)
            {
                return false;
            }

            if (dt1.Rows.Count != dt2.Rows.Count ||
                dt1.Columns.Count != dt2.Columns.Count)
            {
                return false;
            }

            // Columns are looked up by name from dt1 in dt2, so both tables must share column
            // names. Tables pushed here are copies of the grid source, so they always have the
            // same columns.
            for (int i = 0; i < dt1.Rows.Count; i++)
            {
                foreach (DataColumn column in dt1.Columns)
                {
                    if (!JVConvert.toString(dt1.Rows[i][column.ColumnName]).Trim().Equals
                            (JVConvert.toString(dt2.Rows[i][column.ColumnName]).Trim()))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        #region ISO
        /// <summary>
        /// Any event bound before this call is dropped, so hot key updates from an earlier event
        /// stop. The macro is then bound by its id from the project pool.
        /// </summary>
        protected void InitISOMacroContent(Int32 nMacroObjectId)
        {
            this.SetEvent(IntPtr.Zero);
            this.SetMacro(null);

            ObjectPool? projectObjectPool = this.GetObjectPool();
            // Without a pool no macro is bound, and the grid keeps its previous table.
            if (projectObjectPool is null)
            {
                return;
            }

            // An id that does not give a MacroItem binds nothing, and the grid also keeps its
            // previous table.
            this.SetMacro(projectObjectPool.GetObjectPoolItemById((uint)nMacroObjectId) as MacroItem);

            if (this._macro is null)
            {
                return;
            }

            this.UpdateMacroName(this._macro);
            this.LoadISOCodeIntoGrid();
            // Row 0 and column 1, which SetCellFocus moves to the single visible ISO column,
            // without opening an editor.
            this.SetCellFocus(0, 1, false);
        }

        protected void InitMacroContent(Int32 nMacroObjectId, String sLocals, String sExternVariables)
        {
            // The extern variables are stored before the pool lookup, so they change even when no
            // macro is found.
            this._externVariables = sExternVariables;

            ObjectPool? projectObjectPool = this.GetObjectPool();
            if (projectObjectPool is null)
            {
                return;
            }

            this.SetMacro(projectObjectPool.GetObjectPoolItemById((uint)nMacroObjectId) as MacroItem);

            if (this._macro is null)
            {
                return;
            }

            // The locals come from the argument, not from the macro. The popup gets the same text,
            // and UpdateVariableLookupData then rebuilds the list from the popup.
            this._listLocalVars = JVConvert.FromStringToList(sLocals);
            this.popupContainerVariables.EditValue = sLocals;

            this.UpdateVariableLookupData();
            // Loading may add result names to the locals, and when it does they are sorted and
            // shown at once.
            this.LoadCodeIntoGrid();
            this.SetCellFocus(0, 1, false);
        }

        /// <summary>
        /// Rebuilds the grid from the XML form of an ISO macro. Each Command element becomes a row
        /// that keeps id, subid and the raw Params XML in hidden columns, and its display text is
        /// built from the template name and the parameter values.
        /// </summary>
        protected void LoadISOCodeIntoGrid()
        {
            if (this._macro is null)
            {
                return;
            }

            DataTable? dt = this.gridControl.DataSource as DataTable;
            if (dt != null)
            {
                // The replaced table loses its handlers, so it no longer marks this editor
                // modified or records undo steps.
                this.DetachDataTableEvents(dt);
            }

            // Result and Command are shown in the grid. ParameterXmlNode, id and subid carry the
            // data that GetISOMacroCode writes back.
            DataTable? newDt = new DataTable();
            newDt.Columns.Add("Result", typeof(string));
            newDt.Columns.Add("Command", typeof(string));
            newDt.Columns.Add("ParameterXmlNode", typeof(string));
            newDt.Columns.Add("id", typeof(int));
            newDt.Columns.Add("subid", typeof(int));

            // An empty code string gives a table of padding rows only.
            string code = this._macro.Code;
            if (!string.IsNullOrEmpty(code))
            {
                XmlDocument doc = new XmlDocument();
                // LoadXml throws on code that is not well-formed XML. Nothing here catches it, so
                // the exception goes to the caller.
                doc.LoadXml(code);
                if (doc.DocumentElement != null)
                {
                    // The path is relative to the document element, and the root name is not
                    // checked. For example, <Macro><Commands><Command .../></Commands></Macro>
                    // gives one row for each Command element.
                    XmlNodeList? commands = doc.DocumentElement.SelectNodes(@"Commands/Command");
                    if (commands != null)
                    {
                        foreach (XmlNode commandNode in commands)
                        {
                            if (commandNode is XmlElement)
                            {
                                // GetAttribute gives an empty string for a missing attribute, and
                                // that text is converted by JVConvert.toInt.
                                int id    = JVConvert.toInt((commandNode as XmlElement).GetAttribute(@"id"));
                                int subId = JVConvert.toInt((commandNode as XmlElement).GetAttribute(@"subid"));
                                DataRow newRow = newDt.NewRow();
                                newRow[@"id"   ] = id;
                                newRow[@"subid"] = subId;
                                // The name comes from the cached template names. An id pair
                                // without a template shows the unknown-command text followed by
                                // the parameters.
                                string cmdName = GetCmdNameFromId(id, subId);

                                // Only the first Params child is kept. Without one,
                                // ParameterXmlNode stays unset in the new row.
                                XmlNode? paramNode = commandNode.SelectSingleNode(@"Params");
                                if (paramNode != null)
                                {
                                    newRow[@"ParameterXmlNode"] = paramNode.OuterXml;
                                }

                                // The display text is NAME(p1=v1,p2=v2), built from the Param
                                // elements in document order with trimmed inner text. A command
                                // without Params is shown as NAME().
                                cmdName += @"(";
                                bool isFirst = true;
                                XmlNodeList? paramNodes = commandNode.SelectNodes(@"Params/Param");
                                if (paramNodes != null)
                                {
                                    foreach (XmlNode node in paramNodes)
                                    {
                                        if (node is XmlElement)
                                        {
                                            string paramName = (node as XmlElement).GetAttribute(@"Name");
                                            string paramDefault = node.InnerText.Trim();
                                            if (isFirst)
                                            {
                                                cmdName += paramName + @"=" + paramDefault;
                                            }
                                            else
                                            {
                                                cmdName += @"," + paramName + @"=" + paramDefault;
                                            }

                                            isFirst = false;
                                        }
                                    }
                                }
                                cmdName += @")";

                                newRow[@"Command"] = cmdName;

                                newDt.Rows.Add(newRow);
                            }
                        }
                    }
                }
            }
            // The table is padded with empty rows before the handlers are attached. The padding
            // rows therefore neither mark the editor modified nor add undo steps.
            this.EnsureDefaultNumberOfRows(newDt);
            this.AttachDataTableEvents(newDt);
            // The undo stacks are left as they are. SetMacroCode clears them before a first load.
            this.gridControl.DataSource = newDt;
            this.gridControl.RefreshDataSource();

        }

        #endregion

        /// <summary>
        /// Loading code can add local variables from the result names. When it does, the sorted
        /// list is written back to the popup and the lookup, so new names can be picked at once.
        /// </summary>
        protected void LoadCodeIntoGrid()
        {
            if (this._macro is null)
            {
                return;
            }

            DataTable? dt = this.gridControl.DataSource as DataTable;
            if (dt != null)
            {
                this.DetachDataTableEvents(dt);
            }

            DataTable? newDt = new DataTable();
            newDt.Columns.Add("Result", typeof(string));
            newDt.Columns.Add("Command", typeof(string));


            // The count is taken before ExtractCode, because that call may append to
            // _listLocalVars. A larger count afterwards means new names were found.
            int oldCount = this._listLocalVars.Count;

            // The cached local list is passed by reference, so names found in result cells are
            // appended to it directly.
            ExtractCode(this._macro.Code,   out List<string> results, out List<string> commands,
                ref this._listLocalVars);

            bool newLocalVarsAdded = this._listLocalVars.Count > oldCount;

            // Each parsed block becomes one row, in order. ExtractCode always fills both lists
            // together, so they have the same length.
            for (int i = 0; i < results.Count; i++)
            {
                DataRow newRow = newDt.NewRow();
                newRow[@"Result"] = results[i];
                newRow[@"Command"] = commands[i];
                newDt.Rows.Add(newRow);
            }

            if (newLocalVarsAdded)
            {
                this._listLocalVars.Sort();
                this.popupContainerVariables.EditValue = JVConvert.toString(this._listLocalVars);
                this.UpdateVariableLookupData();
            }

            // As in the ISO loader, the padding rows are added before the handlers are attached,
            // so they are not recorded as edits.
            this.EnsureDefaultNumberOfRows(newDt);
            this.AttachDataTableEvents(newDt);
            this.gridControl.DataSource = newDt;
            this.gridControl.RefreshDataSource();
        }

        /// <summary>
        /// Pads the table to DefaultGridRowCount rows. A table that already has that many or more
        /// is left as it is, so a longer macro is never shortened.
        /// </summary>
        protected void EnsureDefaultNumberOfRows(DataTable? dt = null)
        {
            // With no table given, the current grid source is padded. Without a grid, or without a
            // table as its source, nothing happens.
            if (dt is null)
            {
                if (this.gridControl is null)
                {
                    return;
                }
                dt = this.gridControl.DataSource as DataTable;
                if (dt is null)
                {
                    return;
                }
            }
            // For example, with 10 macro lines, 15 empty rows are added so that 25 rows are shown.
            for (int rowIndex = dt.Rows.Count; rowIndex < MacroEditorGrid.DefaultGridRowCount; rowIndex++)
            {
                // Padding rows set only Result and Command. On an ISO table their id, subid and
                // ParameterXmlNode stay unset.
                DataRow newRow = dt.NewRow();
                newRow[@"Result"] = @"";
                newRow[@"Command"] = @"";
                dt.Rows.Add(newRow);
            }
        }

        protected String GetMacroChoiceList()
        {
            // Without a sink the choice list is empty, and SetMacroChoiceList then leaves the
            // combo box empty.
            if (this._callbackSink != null)
                return this._callbackSink.GetMacroList();
            else
                return @"";
        }

        /// <summary>
        /// User selections switch the macro. Changes made during SetMacroCode are ignored because
        /// of the update lock. STX/JVER platforms pass the switch to the host; on other platforms
        /// the chosen macro is loaded here with its stored variables.
        /// </summary>
        private void ComboBoxMacroSelectedIndexChanged(object sender, EventArgs e)
        {
            if (this._isLockUpdate || this.IsISO)
            {
                return;
            }

            Macro selectedMacro = this.comboBoxMacro.SelectedItem as Macro;
            if (selectedMacro is null)
            {
                return;
            }

            // On STX/JVER platforms the host is only told the new id. Nothing is loaded into this
            // editor here.
            if (PlatformIdentification.IsSTXJVERPlatform(Project.Platform, false))
            {
                _callbackSink.ChangeCurrentMacro(selectedMacro.ObjectID);
                return;
            }
            else
            {
                string localvars = string.Empty;
                string externVars = string.Empty;
                ObjectPool? pool = GetObjectPool();
                // The variables stored with the chosen macro are passed on. A missing pool or
                // macro gives empty strings, and InitMacroContent then binds nothing.
                MacroItem? macro = pool?.GetObjectPoolItemById((uint)selectedMacro.ObjectID) as MacroItem;
                if (macro is not null)
                {
                    localvars = JVConvert.toString(macro.LocalVariables);
                    externVars = macro.ExternVariables;
                }

                this.InitMacroContent(selectedMacro.ObjectID, localvars, externVars);
                // Switching the macro marks the editor modified and, outside the update lock, the
                // project too.
                this.SetModifiedFlag(true);
            }
        }

        /// <summary>
        /// A new hot key is stored only while an event is bound. Without one, the label and the
        /// modified flag still change, but the stored key code stays the same.
        /// </summary>
        private void BtnBrowseHotKeyClick(object sender, EventArgs e)
        {
            // The dialog starts from the current key code and the project's platform type.
            DlgSelectHotKey dlg = new DlgSelectHotKey(new Hotkey(this._currentKeyCode, Project.PlatformType));
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // Choosing the same key again changes nothing, not even the modified flag.
                if (dlg.HotKey.Value != this._currentKeyCode)
                {
                    if (this._event is not null)
                    {
                        this._currentKeyCode = dlg.HotKey.Value;
                    }
                    this.labelHotKey.Text = JVPlatformTemplate.FromKeyCodeToName(this.Project.PlatformType, this._currentKeyCode);
                    this.SetModifiedFlag(true);
                }
            }
        }

        /// <summary>
        /// Opens a external variables editor
        /// </summary>
        private void BtnExtVarsClick(object sender, EventArgs e)
        {
            if (this._callbackSink is null || this._macro is null)
            {
                return;
            }
            // The host builds the dialog input from the macro id, the current extern variable
            // string, the generated code and the locals, so the dialog sees the grid's unsaved
            // lines.
            string sQueryString = this._callbackSink.BuildEditExternVarList(
                (int)this._macro.ObjectId, 
                    this.GetExternVariables(), 
                    this.GetMacroCode(), 
                    this.GetLocalVariables());

            Dialogs.DlgConfigMacroExternVars.DlgConfigMacroExternVars dlg = new Dialogs.DlgConfigMacroExternVars.DlgConfigMacroExternVars(this.Project.Platform, sQueryString);
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                // The dialog result replaces the string even when it is equal. Only a real
                // difference marks the editor modified.
                bool bModified = this._externVariables != dlg.Result;
                this._externVariables = dlg.Result;
                if (bModified)
                {
                    this.SetModifiedFlag(true);
                }
                // Saving still obeys the save lock. Without the event header the result stays in
                // the editor until SaveAll.
                this.SaveExternVariables();
            }
        }

        /// <summary>
        /// Builds the popups for the local variable editor and the command picker. Event handlers
        /// are added with +=, so each call to Init attaches them once more.
        /// </summary>
        protected void InitLookupEditor()
        {
            // The local-variable popup hosts an EditLocalVarListControl in a 300 by 200 pixel
            // popup. Its text is loaded on QueryPopUp and read back on QueryResultValue.
            EditLocalVarListControl ctrl = new EditLocalVarListControl();
            ctrl.Dock = DockStyle.Fill;

            DevExpress.XtraEditors.PopupContainerControl popupCtrl = new DevExpress.XtraEditors.PopupContainerControl();
            popupCtrl.Controls.Add(ctrl);

            this.popupContainerVariables.Properties.PopupControl    = popupCtrl;
            this.popupContainerVariables.Properties.PopupFormSize = new Size(300, 200);
            this.popupContainerVariables.QueryResultValue   += this.PopupContainerVariablesQueryResultValue;
            this.popupContainerVariables.QueryPopUp         += this.PopupContainerVariablesQueryPopUp;

            // Edits in the popup reach PopupContainerVariablesEditValueChanged, which rebuilds the
            // list and the result lookup.
            this.popupContainerVariables.EditValueChanged   += this.PopupContainerVariablesEditValueChanged;

            this.popupContainerVariables.GotFocus           += (s, e) => this._editLocalVarsHasFocus = true;
            this.popupContainerVariables.LostFocus          += (s, e) => this._editLocalVarsHasFocus = false;

            // Both command caches are cleared, so UpdateCommandLookupData reloads them from the
            // platform templates.
            this._dictCommands.Clear();
            this._dictCacheISOCommandNames.Clear();

            DataTable dt = new DataTable();
            dt.Columns.Add(@"Command", typeof(String));

            dt.Columns.Add(@"FullCommand", typeof(String));
            // The ISO table also gets id and subid columns, which the ISO branch of
            // UpdateCommandLookupData fills.
            if (IsISO)
            {
                dt.Columns.Add(@"id", typeof(int));
                dt.Columns.Add(@"subid", typeof(int));
            }

            // The command list must be filled before the picker is created, because InitListBox
            // reads _dictCommands.
            this.UpdateCommandLookupData(dt);

            // The platform is remembered so the picker can tell later whether the ISO command list
            // must be rebuilt.
            this._platformType = Project.Platform;
            CommandSelectorControl commandSelectorControl = new CommandSelectorControl();
            commandSelectorControl.Dock = DockStyle.Fill;
            DevExpress.XtraEditors.PopupContainerControl popupContainerControl = new DevExpress.XtraEditors.PopupContainerControl();
            popupContainerControl.Controls.Add(commandSelectorControl);
            commandSelectorControl.InitListBox(this._dictCommands);
            commandSelectorControl.OnGetTooltipInfo += this.OnGetTooltipInfo;

            // The command column is edited through the picker popup, so QueryPopUp,
            // QueryResultValue and Closed of this repository item drive command selection.
            this.repositoryItemPopupContainerEdit.PopupControl = popupContainerControl;
            this.gridColumnCode.ColumnEdit = this.repositoryItemPopupContainerEdit;

            // A new one-column table becomes the lookup for result cells. UpdateVariableLookupData
            // later fills it with the locals and one empty entry.
            dt = new DataTable();
            dt.Columns.Add(@"Variable", typeof(String));
            this.repositoryItemLookUpEditLocalVars.DataSource = dt;
            this.repositoryItemGridLookUpEdit1View.PopulateColumns(dt);
            this.gridColumnVar.ColumnEdit = this.repositoryItemLookUpEditLocalVars;
            this.repositoryItemLookUpEditLocalVars.DisplayMember = @"Variable";
            this.repositoryItemLookUpEditLocalVars.ValueMember = @"Variable";
            this.repositoryItemLookUpEditLocalVars.CloseUpKey = new KeyShortcut(Keys.Enter);
            this.repositoryItemGridLookUpEdit1View.Columns[0].Caption = Solnolia.Controls.Properties.Resources.MacroEditorGrid_InitLookupEditor_Local_Variables;
        }

        private void RepositoryItemCommandButtonClick(object sender, ButtonPressedEventArgs e)
        {
            // Clicking the cell button on an empty command cell opens the picker. On a filled
            // cell, or on another column, this handler does nothing.
            GridColumn focusedColumn = this.gridView.FocusedColumn;
            if (focusedColumn is not null && focusedColumn.FieldName == @"Command")
            {
                string cmdText = JVConvert.toString(this.gridView.FocusedValue).Trim();
                if (string.IsNullOrEmpty(cmdText))
                {
                    this.gridView.ShowEditor();
                    if (this.gridView.ActiveEditor is PopupContainerEdit popupEdit)
                    {
                        popupEdit.ShowPopup();
                    }
                }
            }
        }

        private void GridViewDoubleClick(object sender, EventArgs e)
        {
            // Double-clicks on the grid and inside the command editor share one handler, which
            // works from the current mouse position rather than the event arguments.
            this.DoHandelDblClick();
        }

        private void RepositoryItemCommandDoubleClick(object sender, EventArgs e)
        {
            this.DoHandelDblClick();
        }

        private void DoHandelDblClick()
        {
            // The mouse position is turned into grid coordinates and tested against the view. Only
            // a double-click on a cell of the command column goes on.
            Point ptGrid = this.gridView.GridControl.PointToClient(Control.MousePosition);
            GridHitInfo hit = this.gridView.CalcHitInfo(ptGrid);

            if (hit is null || !hit.InRowCell || hit.Column != this.gridColumnCode)
            {
                return;
            }

            GridViewInfo info = this.gridView.GetViewInfo() as GridViewInfo;
            if (info is null)
            {
                return;
            }

            GridCellInfo cell = info.GetGridCellInfo(hit);
            if (cell is null)
            {
                return;
            }

            BaseEditViewInfo edit = cell.ViewInfo;
            if (edit is null)
            {
                return;
            }

            // The point is made relative to the cell. For example, a click at (120, 40) on a cell
            // whose bounds start at (80, 30) gives (40, 10) for the editor's hit test.
            Point ptEditHit = new Point(ptGrid.X - cell.Bounds.X, ptGrid.Y - cell.Bounds.Y);
            EditHitInfo hitEdit = edit.CalcHitInfo(ptEditHit);

            // A double-click on the text area of the cell is left to the editor for normal text
            // selection. Only a click elsewhere in the cell, such as on the button, is handled
            // here.
            if (hitEdit is null || hitEdit.HitTest == EditHitTest.MaskBox)
            {
                return;
            }

            // A filled cell opens its parameter dialog. An empty cell, or Ctrl held down, opens
            // the command picker instead.
            if (JVConvert.toString(this.gridView.FocusedValue).Trim() != @"" && 
                !Keyboard.IsKeyDown(Keys.ControlKey))
            {
                // ShowCmdDialog picks the dialog from the trimmed cell text.
                ShowCmdDialog(JVConvert.toString(this.gridView.FocusedValue).Trim());
            }
            else
            {
                // The popup is opened after 100 ms. Opening it inside the double-click handler
                // would let the rest of the mouse sequence close it again.
                Timer t = new Timer { Interval = 100, Enabled = true };
                t.Tick += (s, args) =>
                {
                    t.Enabled = false;
                    this.gridView.ShowEditor();
                    if (this.gridView.ActiveEditor is PopupContainerEdit popupEdit)
                    {
                        popupEdit.ShowPopup();
                    }
                };
            }
        }

        protected void OnGetTooltipInfo(object sender, TooltipInfoEventArgs e)
        {
            // The command picker asks here for a command's picture and gets the same image as the
            // grid tooltip.
            e.TooltipImage = this.GetTooltipImage(e.CommandName);
        }

        /// <summary>
        /// Delete outside edit mode clears the selected cells as one undo step, as the grid's own
        /// key handler does. In edit mode the key is left to the editor.
        /// </summary>
        protected void ColumnLocalVarsEditorKeyDown(object sender, KeyEventArgs e)
        {
            Keys eKeyCode = e.KeyCode;
            if (eKeyCode == Keys.Delete)
            {
                if (!this.gridView.IsEditing)
                {
                    this.DeleteSelection(false);
                    e.Handled = true;
                }
            }
        }

        protected void PopupContainerVariablesQueryPopUp(object sender, CancelEventArgs e)
        {
            // The hosted list control is found among the popup's controls and filled from the
            // edit's current string before the popup opens.
            PopupContainerEdit popupEdit = sender as PopupContainerEdit;
            if (popupEdit is not null)
            {
                foreach (Control ctrl in popupEdit.Properties.PopupControl.Controls)
                {
                    if (ctrl is EditLocalVarListControl)
                    {
                        String sLocalVarString = popupEdit.EditValue as String;
                        (ctrl as EditLocalVarListControl).InitDataSource(sLocalVarString);
                        break;
                    }
                }
            }
        }

        protected void PopupContainerVariablesQueryResultValue(object sender, QueryResultValueEventArgs e)
        {
            // On close, the edit's new value is taken from the list control, as the variable names
            // it now holds.
            PopupContainerEdit popupEdit = sender as PopupContainerEdit;
            if (popupEdit is not null)
            {
                foreach (Control ctrl in popupEdit.Properties.PopupControl.Controls)
                {
                    if (ctrl is EditLocalVarListControl)
                    {
                        e.Value = (ctrl as EditLocalVarListControl).GetVariables();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The popup value is a separated string of names. The list is rebuilt and saved only when
        /// its text form changes, so reopening the popup without edits leaves the modified flag
        /// alone.
        /// </summary>
        protected void PopupContainerVariablesEditValueChanged(object sender, EventArgs e)
        {
            PopupContainerEdit popupEdit = sender as PopupContainerEdit;
            if (popupEdit is not null)
            {
                String oldValue = JVConvert.toString(this._listLocalVars);
                this._listLocalVars = JVConvert.FromStringToList(popupEdit.EditValue);
                if (oldValue != JVConvert.toString(this._listLocalVars))
                {
                    // The result lookup is rebuilt from the new names before the editor is marked
                    // modified.
                    this.UpdateVariableLookupData();
                    this.SetModifiedFlag(true);
                    // Like the save after a cell change, the write to the macro runs after this
                    // event has finished.
                    BeginInvoke(new Action(this.SaveLocalVariables));
                }
            }
        }

        /// <summary>
        /// The lookup always ends with one empty entry. With fewer than 2 rows there are no
        /// variables, and the drop-down is suppressed.
        /// </summary>
        protected void ColumnLocalVarsEditorQueryPopUp(object sender, CancelEventArgs e)
        {
            DataTable dt = this.repositoryItemLookUpEditLocalVars.DataSource as DataTable;
            if (dt is null || dt.Rows.Count < 2)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Deletes the focused value
        /// </summary>
        protected void ColumnCommandEditorKeyDown(object sender, KeyEventArgs e)
        {
            // Same Delete handling as the local-variable column: the selection is cleared only
            // outside edit mode.
            Keys eKeyCode = e.KeyCode;
            if (eKeyCode == Keys.Delete)
            {
                if (!this.gridView.IsEditing)
                {
                    this.DeleteSelection(false);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Closing the picker by selecting a command restores the old cell text and opens the
        /// parameter dialog for the selection. The cell then changes only through the dialog's
        /// result, by way of SetCommand.
        /// </summary>
        protected void ColumnCommandEditorClosed(object sender, ClosedEventArgs e)
        {
            PopupContainerEdit popupEdit = sender as PopupContainerEdit;
            if (popupEdit is null)
            {
                return;
            }

            // The old text comes from the focused grid cell, trimmed. The new text is the value
            // the picker returned.
            String sOldValue = JVConvert.toString(this.gridView.FocusedValue).Trim();
            String sNewValue = JVConvert.toString(popupEdit.EditValue);

            // The drop-down button restores the previous text, or clears the cell when it was
            // empty.
            if (e.CloseMode == PopupCloseMode.ButtonClick)
            {
                if (String.IsNullOrEmpty(sOldValue) && sOldValue.IndexOf('(') < 0)
                    this.gridView.SetFocusedValue(@"");
                else
                    popupEdit.EditValue = sOldValue;
            }

            // Any close mode other than cancel, immediate or button click leaves the cell text
            // unchanged here and hands the chosen value to ShowCmdDialog.
            if (e.CloseMode != PopupCloseMode.Cancel &&
                e.CloseMode != PopupCloseMode.Immediate &&
                e.CloseMode != PopupCloseMode.ButtonClick)
            {
                popupEdit.EditValue = sOldValue;         // restore old value
                this.ShowCmdDialog(sNewValue);
            }
        }

        /// <summary>
        /// Before the picker opens, its list is selected from the text in the cell. A command name
        /// at the start of the text is an exact match and wins; otherwise the first item starting
        /// with the text is chosen; otherwise a search is started.
        /// </summary>
        protected void ColumnCommandEditorQueryPopUp(object sender, CancelEventArgs e)
        {
            PopupContainerEdit popupEdit = sender as PopupContainerEdit;
            if (popupEdit is not null)
            {
                foreach (Control ctrl in popupEdit.Properties.PopupControl.Controls)
                {
                    if (ctrl is CommandSelectorControl)
                    {
                        CommandSelectorControl cmdCtrl = ctrl as CommandSelectorControl;
                        // The search box is cleared and the recent list refreshed each time the
                        // picker opens.
                        cmdCtrl.TextBox.Text = @"";
                        cmdCtrl.InitRecentListBox();

                        // if the platform type changed the command list has to be reloaded
                        if (this._platformType != this.Project.PlatformType && IsISO)
                        {
                            this._platformType = this.Project.PlatformType;
                            this._dictCommands.Clear();
                            this._dictCacheISOCommandNames.Clear();

                            DataTable dt = new DataTable();
                            dt.Columns.Add(@"Command", typeof(String));

                            dt.Columns.Add(@"FullCommand", typeof(String));
                            if (IsISO)
                            {
                                dt.Columns.Add(@"id", typeof(int));
                                dt.Columns.Add(@"subid", typeof(int));
                            }

                            this.UpdateCommandLookupData(dt);
                            cmdCtrl.InitListBox(this._dictCommands);
                        }


                        // An empty cell opens the picker with no preselection.
                        String sCommandText = popupEdit.EditValue as String;
                        if (String.IsNullOrEmpty(sCommandText))
                        {
                            break;
                        }

                        int nIndex = 0;
                        int nExactIndex = -1;
                        int nBestIndex = -1;
                        // The first list item that is a prefix of the cell text counts as exact.
                        // For example, the text NAME(1) and the item NAME give an exact match,
                        // while the text NA only matches NAME as a start and makes it the best
                        // candidate.
                        foreach (string commandListItem in cmdCtrl.ListBox.Items)
                        {
                            // found an exact match
                            if (sCommandText.IndexOf(commandListItem, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                nExactIndex = nIndex;
                                // The list's spelling replaces the cell text, so the search box
                                // shows the command's case.
                                sCommandText = commandListItem;
                                break;
                            }
                            // found a startswith match
                            if (nBestIndex < 0 && commandListItem.StartsWith(sCommandText, StringComparison.OrdinalIgnoreCase))
                            {
                                nBestIndex = nIndex;
                            }
                            ++nIndex;
                        }

                        if (nExactIndex > -1)
                        {
                            cmdCtrl.ListBox.SelectedIndex = nExactIndex;
                            cmdCtrl.TextBox.Text = sCommandText;
                            break;
                        }
                        else if (nBestIndex > -1)
                        {
                            cmdCtrl.ListBox.SelectedIndex = nBestIndex;
                            cmdCtrl.StartSearch(sCommandText, true);
                            break;
                        }

                        cmdCtrl.StartSearch(sCommandText, true);
                        break;
                    }
                }
            }
        }

        protected void ColumnCommandEditorQueryResultValue(object sender, QueryResultValueEventArgs e)
        {
            PopupContainerEdit popupEdit = sender as PopupContainerEdit;
            if (popupEdit is not null)
            {
                foreach (Control ctrl in popupEdit.Properties.PopupControl.Controls)
                {
                    if (ctrl is CommandSelectorControl)
                    {
                        CommandSelectorControl cmdCtrl = ctrl as CommandSelectorControl;
                        // The selected command becomes the edit value and is added to the recent
                        // commands. ColumnCommandEditorClosed then receives it as the new value.
                        e.Value = JVConvert.toString(cmdCtrl.ListBox.SelectedValue);
                        cmdCtrl.UpdateRecentCommands(JVConvert.toString(cmdCtrl.ListBox.SelectedValue));
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// ISO commands are keyed by "id.subid", for example "3.1". The name is NAME.SUBNAME when
        /// subid is greater than -1, otherwise NAME. Results are cached until the command lists are
        /// reloaded.
        /// </summary>
        protected string GetCmdNameFromId(Int32 nID, Int32 nSubID)
        {
            // For example, id 3 and subid -1 give the key "3.-1" and, with a matching template,
            // the bare template name.
            string id = nID.ToString() + "." + nSubID.ToString();
            if (this._dictCacheISOCommandNames.ContainsKey(id))
            {
                return this._dictCacheISOCommandNames[id];
            }

            // On a cache miss the platform's templates are searched in order, and the first one
            // with the same id and subid is cached and returned.
            JVPlatformTemplate ptemp = JVPlatformMgr.GetPlatformTemplate(this.Project.Platform);
            foreach (KeyValuePair<String, ISOCommandTemplate> kvp in ptemp.ISOCommandTemplates)
            {
                ISOCommandTemplate cmdTemp = kvp.Value;
                if (cmdTemp.ID == nID && cmdTemp.SubID == nSubID)
                {
                    if (nSubID > -1)
                        this._dictCacheISOCommandNames[id] = cmdTemp.Name + "." + cmdTemp.SubName;
                    else
                        this._dictCacheISOCommandNames[id] = cmdTemp.Name;

                    return this._dictCacheISOCommandNames[id];
                }
            }
            // Ids without a template give this text. IsValidCommand does not find it, because no
            // cache entry has it as a value.
            return @"<unknown command>";
        }

        /// <summary>
        /// Finds the first template whose NAME or NAME.SUBNAME appears anywhere in cmdName, with
        /// case kept. The template's default parameters are returned as a Params XML fragment, and
        /// false is returned when no template matches.
        /// </summary>
        protected bool GetISOCommandInfoFromName(string cmdName, out int cmdID, out int subID, out string parameter)
        {
            // The outputs are set to 0, 0 and an empty string first, so a caller sees these values
            // when false is returned.
            cmdID = 0;
            subID = 0;
            parameter = @"";

            if (string.IsNullOrEmpty(cmdName))
            {
                return false;
            }

            JVPlatformTemplate? ptemp = JVPlatformMgr.GetPlatformTemplate(this.Project.Platform);
            foreach (KeyValuePair<String, ISOCommandTemplate> kvp in ptemp.ISOCommandTemplates)
            {
                ISOCommandTemplate? cmdTemp = kvp.Value;
                string cmdString = cmdTemp.Name;
                if (cmdTemp.SubID > -1)
                {
                    cmdString += @"." + cmdTemp.SubName;
                }
                // A substring match depends on the order of the templates. A short name that is
                // part of a longer one can match first.
                if (cmdName.IndexOf(cmdString, StringComparison.Ordinal) > -1)
                {
                    cmdID = cmdTemp.ID;
                    subID = cmdTemp.SubID;
                    // For example, a template with parameters a (default 1) and b (default 2)
                    // gives <Params><Param Name="a">1</Param><Param Name="b">2</Param></Params>.
                    // ShowISOCmdDialog stores this in the row before opening its dialog.
                    parameter = @"<Params>";
                    foreach (ISOCommandTemplateParam item in cmdTemp.Params)
                    {
                        parameter += "<Param Name=\"" + item.Name + "\">" + item.Default + "</Param>";
                    }
                    parameter += "</Params>";
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Fills dt and _dictCommands with the commands the platform allows. When an active display
        /// has a template, only the commands it supports are kept. ISO platforms read the ISO
        /// templates every time; other platforms read the templates only while _dictCommands is
        /// empty and reuse it after that.
        /// </summary>
        protected void UpdateCommandLookupData(DataTable dt)
        {
            if (dt == null)
            {
                return;
            }

            // The passed table is emptied first, and each branch refills it with the command
            // names.
            dt.Rows.Clear();

            JVDisplayTemplate dispTemp = null;
            // When the active display's template is found, it filters the commands by name.
            // Without one, every enabled command is kept.
            JVDisplayItem activeDisp = this.Project.HardwareItem.DisplayListItem.ActiveDisplay;
            if (activeDisp is not null)
            {
                JVDisplayTemplates.TryGetTemplateByServiceID_RelativePath(activeDisp.ServiceID_RelativePath, out dispTemp);
            }

            if (IsISO)
            {
                // for ISO platforms read the commands from the ISO command templates
                JVPlatformTemplate piTemp = JVPlatformMgr.GetPlatformTemplate(this.Project.Platform);
                foreach (KeyValuePair<String, ISOCommandTemplate> kvp in piTemp.ISOCommandTemplates)
                {
                    ISOCommandTemplate isoCmd = kvp.Value;

                    string varName;
                    // Sub-commands are named NAME.SUBNAME and plain commands NAME, the same form
                    // GetCmdNameFromId returns.
                    if (isoCmd.SubID > -1)
                    {
                        varName = isoCmd.Name + "." + isoCmd.SubName;
                    }
                    else
                    {
                        varName = isoCmd.Name;
                    }

                    if (isoCmd.Enabled)
                    {
                        // The display filter checks the base name only, so the sub-commands of a
                        // supported command pass with it.
                        if (dispTemp == null || dispTemp.SupportsCommand(isoCmd.Name))
                        {
                            DataRow newRow = dt.NewRow();
                            newRow[@"Command"] = varName;
                            newRow[@"FullCommand"] = varName + @"()";
                            newRow[@"id"]    = isoCmd.ID;
                            newRow[@"subid"] = isoCmd.SubID;
                            // A later template with the same NAME.SUB overwrites the earlier entry
                            // without any error, whereas the non-ISO branch below uses Add, which
                            // throws on a duplicate name.
                            this._dictCommands[varName] = isoCmd.ID;
                            this._dictCacheISOCommandNames[isoCmd.ID.ToString()+"."+isoCmd.SubID.ToString()] = varName;
                            dt.Rows.Add(newRow);
                        }
                    }

                }
                return;
            }
            // The cached _dictCommands is reused. Callers that need a new list must clear it
            // first, as InitLookupEditor and the platform check in ColumnCommandEditorQueryPopUp
            // do.
            if (this._dictCommands.Count < 1)
            {
                // Without a host sink the list stays empty, and the next call tries to load it
                // again.
                if (this._callbackSink is null)
                    return;
                     
                JVPlatformTemplate pTemp = JVPlatformMgr.GetPlatformTemplate(this.Project.Platform);
                if ( pTemp is null) return;

                foreach (JVERTCommandTemplate cmd in pTemp.JVERTCommandTemplates)
                {
                    if (cmd.Enabled)
                    {
                        if (dispTemp == null || dispTemp.SupportsCommand(cmd.Name))
                        {
                            // Dictionary.Add throws if two enabled templates share a name.
                            this._dictCommands.Add(cmd.Name, cmd.ID);

                            DataRow newRow = dt.NewRow();
                            newRow[@"Command"] = cmd.Name;
                            newRow[@"FullCommand"] = cmd.Name + @"()";
                            dt.Rows.Add(newRow);
                        }
                    }
                }
            }
            else
            {
                // The cached names are filtered by the active display on each call, but the
                // dictionary itself keeps all of them.
                foreach (string varName in this._dictCommands.Keys)
                {
                    if (dispTemp == null || dispTemp.SupportsCommand(varName))
                    {
                        DataRow newRow = dt.NewRow();
                        newRow[@"Command"] = varName;
                        newRow[@"FullCommand"] = varName + @"()";
                        dt.Rows.Add(newRow);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the Local variables list
        /// </summary>
        protected void UpdateVariableLookupData()
        {
            // Without the lookup table from InitLookupEditor nothing happens, and the cached list
            // is not touched.
            if (this.repositoryItemLookUpEditLocalVars is null)
            {
                return;
            }

            DataTable? dt = this.repositoryItemLookUpEditLocalVars.DataSource as DataTable;
            if (dt == null)
            {
                return;
            }

            dt.Rows.Clear();
            this._listLocalVars.Clear();

            String tmpVarString = JVConvert.toString(this.popupContainerVariables.EditValue);
            // The popup text is the source here, with ';' treated like ','. For example, "b; a,,c"
            // gives a, b and c, and with the empty entry added below the lookup has four rows.
            String[] vars = tmpVarString.Replace(';', ',').Split(',');

            foreach (String data in vars)
            {
                if (!string.IsNullOrEmpty(data.Trim()))
                {
                    this._listLocalVars.Add(data.Trim());
                }
            }

            DataRow newRow;
            // The names are sorted, so the lookup lists them in order.
            this._listLocalVars.Sort();

            foreach (String variable in this._listLocalVars)
            {
                newRow = dt.NewRow();
                newRow[@"Variable"] = variable.Trim();
                dt.Rows.Add(newRow);
            }

            // A trailing empty entry lets the user clear a result cell with the lookup.
            // ColumnLocalVarsEditorQueryPopUp relies on it and treats fewer than 2 rows as having
            // no variables.
            newRow = dt.NewRow();
            newRow[@"Variable"] = @"";
            dt.Rows.Add(newRow);

            // Saving is posted to the message queue, so the lookup table and the popup value are
            // both updated before the list is written to the macro.
            BeginInvoke(new Action(this.SaveLocalVariables));
        }

        /// <summary>
        /// Return on an empty, unknown or Ctrl-modified command only arms the picker popup, which
        /// GridViewKeyUp then opens. A known command opens its parameter dialog at once.
        /// </summary>
        private void GridViewKeyDown(object sender, KeyEventArgs e)
        {
            Keys eKeyCode = e.KeyCode;
            switch (eKeyCode)
            {
                case Keys.Return:
                    this._keyEnterIsDown = true;
                    // Return with a known command opens its dialog right away. Otherwise the
                    // picker waits for the key-up.
                    string cmdText = JVConvert.toString(this.gridView.GetFocusedValue());
                    if (string.IsNullOrEmpty(cmdText) || e.Control || !this.IsValidCommand(cmdText))
                    {
                        // The popup opens on key-up only if it comes within 2 seconds. The timer
                        // clears the flag afterwards, so a later Return release cannot open a
                        // stale popup.
                        this._beginShowingPopup = true;
                        Timer t = new Timer
                        {
                            Enabled = true,
                            Interval = 2000
                        };
                        t.Tick += (s2, e2) =>
                        {
                            // The sender is read back into t so the timer that fired is the one
                            // disabled.
                            t = s2 as Timer;
                            if (t is not null)
                            {
                                t.Enabled = false;
                            }
                            this._beginShowingPopup = false;
                        };
                    }
                    else
                    {
                        ShowCmdDialog(cmdText);
                    }
                    break;
                case Keys.Delete:
                    if (!this.gridView.IsEditing)
                    {
                        this.DeleteSelection(false);
                        e.Handled = true;
                    }
                    break;
                case Keys.End:
                    // End on a command cell outside edit mode opens the editor and places the
                    // caret after the last character.
                    if (this.gridView.FocusedColumn.FieldName == @"Command")
                    {
                        if (!this.gridView.IsEditing)
                        {
                            gridView.ShowEditor();
                            PopupContainerEdit popupEdit = this.gridView.ActiveEditor as PopupContainerEdit;
                            if (popupEdit != null)
                            {
                                popupEdit.SelectionStart = popupEdit.Text.Length;
                                popupEdit.SelectionLength = 0;
                            }
                        }
                    }
                    break;
                default:
                    // Down on the last visible row adds an empty row instead of doing nothing.
                    // Focus stays on the current row because moveFocus is false.
                    if (this.gridView.IsLastVisibleRow && e.KeyData == Keys.Down)
                    {
                        this.AddRow(false);
                        e.Handled = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// The popup is opened on key-up, not key-down. Otherwise the Return release would reach
        /// the popup and close or confirm it straight away.
        /// </summary>
        private void GridViewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                if (this._keyEnterIsDown && this._beginShowingPopup)
                {
                    this._beginShowingPopup = false;
                    this.gridView.ShowEditor();
                    if (this.gridView.ActiveEditor is PopupContainerEdit popupEdit)
                    {
                        popupEdit.ShowPopup();
                    }
                }
                this._keyEnterIsDown = false;
            }
        }

        /// <summary>
        /// Right-clicking a row first moves focus to it, so the menu actions apply to that row.
        /// Clicks outside rows show no menu.
        /// </summary>
        protected void GridViewPopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            GridView view = sender as GridView;
            if (view is null) return;

            GridHitInfo hitInfo = view.CalcHitInfo(e.Point);

            if (!hitInfo.InRow)
            {
                return;
            }


            view.FocusedRowHandle = hitInfo.RowHandle;
            this.contextMenuGrid.Show(view.GridControl, e.Point);
        }

        /// <summary>
        /// Clears values and never removes rows. With bDeleteFullRow, both cells of every touched
        /// row are cleared; otherwise only the selected cells are cleared. In both cases one undo
        /// snapshot covers the whole operation.
        /// </summary>
        protected void DeleteSelection(bool bDeleteFullRow)
        {
            GridCell[] cells = this.gridView.GetSelectedCells();

            if (bDeleteFullRow)
            {
                // Each touched row is listed once, in ascending handle order, so a row with both
                // cells selected is cleared only once.
                List<Int32> rows = new List<Int32>();
                foreach (GridCell cell in cells)
                {
                    if (!rows.Contains(cell.RowHandle))
                    {
                        rows.Add(cell.RowHandle);
                    }
                }

                rows.Sort();

                DataTable? dt = this.gridControl.DataSource as DataTable;
                if (dt != null)
                {
                    // The snapshot comes before any clearing and redo is dropped, so one undo
                    // restores every cleared row.
                    this.AddToUndoRedoStack(dt, this._stackUndo);
                }

                this._stackRedo.Clear();

                this._lockUndo = true;
                foreach (Int32 nItemIndex in rows)
                {
                    this.gridView.SetRowCellValue(nItemIndex, @"Result", String.Empty);
                    this.gridView.SetRowCellValue(nItemIndex, @"Command", String.Empty);
                }
                this._lockUndo = false;
            }
            else
            {
                // With nothing selected, only the focused cell is cleared. No undo snapshot is
                // taken for it by this method.
                if (cells is null || cells.Length == 0)
                {
                    // SetFocusedValue still goes through the DataTable handler, which takes its
                    // own snapshot because the undo lock is not set here.
                    this.gridView.SetFocusedValue(@"");
                    return;
                }

                DataTable? dt = this.gridControl.DataSource as DataTable;
                if (dt != null)
                {
                    this.AddToUndoRedoStack(dt, this._stackUndo);
                }

                this._stackRedo.Clear();

                this._lockUndo = true;
                foreach (GridCell cell in cells)
                {
                    // Only the selected column is cleared in each row, using the cell's own column
                    // object.
                    this.gridView.SetRowCellValue(cell.RowHandle, cell.Column, String.Empty);
                }
                this._lockUndo = false;
            }
        }

        /// <summary>
        /// Returns true if the Grid contains empty rows
        /// </summary>
        protected bool HasEmptyRows()
        {
            DataTable? dt = this.gridControl.DataSource as DataTable;
            if (dt is null)
            {
                return false;
            }

            SortedDictionary<int, bool> emptyRows = new SortedDictionary<int, bool>();
            int nRow = 0;

            // The loop walks the table once and tracks the first empty row and the first and last
            // filled rows.
            int nFirstEmpty = -1;
            int nFirstNotEmpty = -1;
            int nLastNotEmpty = -1;

            foreach (DataRow data in dt.Rows)
            {
                string sResult = JVConvert.toString(data[@"Result"]).Trim();
                string sCmd = JVConvert.toString(data[@"Command"]).Trim();

                if (sResult == @"" && sCmd == @"")
                {
                    if (nFirstEmpty < 0)
                        nFirstEmpty = nRow;

                    emptyRows[nRow++] = false;
                }
                else
                {
                    if (nFirstNotEmpty < 0)
                        nFirstNotEmpty = nRow;

                    nLastNotEmpty = nRow;
                    emptyRows[nRow++] = true;
                }
            }

            // Rows A, empty, B give a first empty row 1 before the last filled row 2, so the
            // result is true. Rows A, B followed by padding give 2 after 1, so false. A table with
            // no filled row gives false.
            if (nFirstEmpty > -1 && nFirstNotEmpty > -1)
            {
                if (nFirstEmpty < nFirstNotEmpty)
                    return true;

                if (nFirstEmpty < nLastNotEmpty)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Removes all empty rows
        /// </summary>
        protected void RemoveEmptyRows()
        {
            if (!this.HasEmptyRows())
            {
                return;
            }

            DataTable? dt = this.gridControl.DataSource as DataTable;
            if (dt is null)
            {
                return;
            }

            // The focused row is remembered for the next SetFocus. After compaction the same index
            // may hold another line.
            _savedFocus.X = 1;
            _savedFocus.Y = gridView.FocusedRowHandle;

            // Clone copies the columns but no rows, so the new table keeps the same layout.
            DataTable ?cloneDt = dt.Clone();

            foreach (DataRow data in dt.Rows)
            {
                string sResult = JVConvert.toString(data[@"Result"]).Trim();
                string sCmd = JVConvert.toString(data[@"Command"]).Trim();

                if (sResult == @"" && sCmd == @"")
                {
                    continue;
                }

                DataRow newRow = cloneDt.NewRow();

                // ItemArray copies every column, so on ISO tables id, subid and ParameterXmlNode
                // move with the row.
                newRow.ItemArray = data.ItemArray;
                newRow[@"Result"] = data[@"Result"];
                newRow[@"Command"] = data[@"Command"];

                cloneDt.Rows.Add(newRow);
            }

            // For example, A, empty, B plus padding become A and B followed by 23 padding rows.
            this.EnsureDefaultNumberOfRows(cloneDt);
            this.AttachDataTableEvents(cloneDt);

            this._lockUndo = true;
            this.gridControl.DataSource = cloneDt;
            this.gridControl.RefreshDataSource();
            this.AddToUndoRedoStack(dt, this._stackUndo);
            this._stackRedo.Clear();
            this._lockUndo = false;
            // The grid is focused without applying the saved cell. That happens on the next
            // SetFocus.
            this.gridView.Focus();
        }



        /// <summary>
        /// Opens the ISO parameter dialog for the focused row. A row whose id is 0 has no command
        /// yet, so id, subid and default parameters are taken from the chosen name first.
        /// </summary>
        protected void ShowISOCmdDialog(string? sCommand = null)
        {
            // Waits up to 2000 ms for Return to be released, so the key press that opened the
            // dialog does not also reach the modal dialog.
            Keyboard.WaitForKeyUp(Keys.Return, 2000);

            // Without a focused data row there is nothing to edit.
            DataRow row = this.gridView.GetFocusedDataRow();
            if ( row is null) return;

            // The text before editing decides what a cancel does below.
            string oldText = JVConvert.toString(this.gridView.FocusedValue).Trim();

            int id = JVConvert.toInt(row[@"id"]);
            int subId = JVConvert.toInt(row[@"subid"]);
            // ToString on an unset cell gives an empty string, so a padding row passes empty
            // parameter text.
            string commandParam = row[@"ParameterXmlNode"].ToString();
            // The id column is 0 for new or cleared rows. Only then is the command found by name,
            // so editing an existing row keeps its stored id even if the text changes.
            if (id == 0)
            {
                // A null or empty name gives false, so nothing opens on an empty row until a
                // command has been chosen.
                if (!GetISOCommandInfoFromName(sCommand, out id, out subId, out commandParam))
                {
                    return;
                }
                row[@"id"] = id;
                row[@"subid"] = subId;
                row[@"ParameterXmlNode"] = commandParam;
            }

            // For id 3 and subid 1 the dialog gets <Command id="3" subid="1"> with the Params XML
            // inside, the same element form that GetISOMacroCode writes.
            string inputValue = string.Format("<Command id=\"{0}\" subid=\"{1}\">{2}</Command>", id, subId, commandParam);
            DlgISOCommandEditor dlg = new DlgISOCommandEditor(this.Project, inputValue);
            if (dlg.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                XmlDocument doc = new XmlDocument();
                // The dialog result must be well-formed XML. LoadXml throws otherwise, and nothing
                // here catches it.
                doc.LoadXml(dlg.Result);
                if (doc.DocumentElement != null)
                {
                    // The display text is rebuilt from the stored id pair and the returned
                    // parameters, in the NAME(p=v,...) form the loader uses. ChildNodes is used
                    // here, so every element child of Params counts, whatever its name.
                    string newCommandText = GetCmdNameFromId(id, subId) + @"(";
                    XmlNode paramNode = doc.DocumentElement.SelectSingleNode(@"Params");
                    if (paramNode != null)
                    {
                        // The returned Params XML replaces the stored one, so GetISOMacroCode
                        // writes the edited values.
                        row[@"ParameterXmlNode"] = paramNode.OuterXml;
                        bool isFirst = true;
                        foreach (XmlNode node in paramNode.ChildNodes)
                        {
                            if (node is XmlElement)
                            {
                                string paramName    = (node as XmlElement).GetAttribute(@"Name");
                                string paramDefault =  node.InnerText.Trim();
                                if (isFirst)
                                {
                                    newCommandText += paramName + @"=" + paramDefault;
                                }
                                else
                                {
                                    newCommandText += @"," + paramName + @"=" + paramDefault;
                                }

                                isFirst = false;
                            }
                        }
                    }
                    newCommandText += @")";

                    // VisibleColumns[0] is the command column in ISO mode, because Init hides the
                    // result column (Columns[0]) there.
                    this.gridView.SetFocusedRowCellValue(this.gridView.VisibleColumns[0], newCommandText);
                    // The host is told of a change only when the dialog result differs from the
                    // input, compared without case.
                    if (string.Compare(inputValue, dlg.Result, StringComparison.InvariantCultureIgnoreCase) != 0 && this._callbackSink != null)
                    {
                        this._callbackSink.ChangeModified(true);
                    }
                }
            }
            else
            {
                // If the user cancels on a row that was empty, the id, subid and parameters set
                // above are reset. The row then counts as empty again and is not written by
                // GetISOMacroCode.
                if (string.IsNullOrEmpty(oldText))
                {
                    row[@"id"] = 0;
                    row[@"subid"] = 0;
                    row[@"ParameterXmlNode"] = @"";
                    if (this._callbackSink != null)
                    {
                        this._callbackSink.ChangeModified(true);
                    }
                }
            }
        }

        /// <summary>
        /// Calls the parameter dialog for the focused line
        /// </summary>
        protected void ShowCmdDialog(string? sCommand=null)
        {
            // The focused row and the command column are saved, so the SetFocus inside SetCommand
            // returns there after the dialog. On cancel, the saved cell waits for the next
            // SetFocus.
            _savedFocus.X = 1;
            _savedFocus.Y = gridView.FocusedRowHandle;

            if (this.IsISO)
            {
                this.ShowISOCmdDialog(sCommand);
                return;
            }

            //------------ we MUST wait until the kex has been released -----
            Keyboard.WaitForKeyUp(Keys.Return, 2000);

            // With no command given, the text of the focused Command cell is used. If another
            // column has focus, sCommand stays empty and no branch below matches.
            if (String.IsNullOrEmpty(sCommand))
            {
                GridColumn column = this.gridView.FocusedColumn;
                if (column is not null && column.FieldName == @"Command")
                {
                    sCommand = JVConvert.toString(this.gridView.FocusedValue).Trim();
                }
            }

            // On STX/JVER platforms the read and write commands use their own dialogs. Commands
            // that do not match fall through to the shared list below.
            if (PlatformIdentification.IsSTXJVERPlatform(Project.Platform, false))
            {
                {
                    // Both STX dialogs return their line in ReturnValue.
                    if (this.IsCommand(sCommand, ResMacros.READTAG) || IsCommand(sCommand, ResMacros.READVARIABLE))
                    {
                        {
                            DlgCmdReadVariable dlg = new DlgCmdReadVariable(Project, sCommand);
                            if (dlg.ShowDialog(this) == DialogResult.OK)
                            {
                                this.SetCommand(this.gridView.FocusedRowHandle, dlg.ReturnValue);
                            }
                            return;
                        }
                    }
                    else if (IsCommand(sCommand, ResMacros.WRITETAG) || IsCommand(sCommand, ResMacros.WRITEVARIABLE))
                    {
                        {
                            // The STX write dialog gets the variable names as one comma-joined
                            // string, while the non-STX write dialog takes the list form.
                            DlgCmdWriteVariable dlg = new DlgCmdWriteVariable(Project, sCommand, this.GetLocalVarsAndEventParams());
                            if (dlg.ShowDialog(this) == DialogResult.OK)
                                this.SetCommand(this.gridView.FocusedRowHandle, dlg.ReturnValue);
                           return;
                        }
                    }
                }
            }
            else
            {
                    if (this.IsCommand(sCommand, ResMacros.READTAG))
                    {
                        // The tag dialogs also receive the mask item from Init.
                        DlgSelectReadTag dlg = new DlgSelectReadTag(sCommand, Project, this._maskItem);
                        if (dlg.ShowDialog(this) == DialogResult.OK)
                        {
                            this.SetCommand(this.gridView.FocusedRowHandle, dlg.MacroCommandLine);
                        }
                        return;
                    }
                    else if (IsCommand(sCommand, ResMacros.WRITETAG))
                    {
                        DlgSelectWriteTag dlg = new DlgSelectWriteTag(sCommand, this.GetLocalVarsAndEventParamsList(), Project, this._maskItem);
                        if (dlg.ShowDialog(this) == DialogResult.OK)
                            this.SetCommand(this.gridView.FocusedRowHandle, dlg.MacroCommandLine);
                        return;
                    }
            }

            // Checks run in order and the first match wins. IsCommand is a substring test, so a
            // command whose name contains another's name must come before it.
            if (this.IsCommand(sCommand, ResMacros.CALLSTXFUNCTIONEX))
            {
                // The function dialog gets the merged variable list and every called function name
                // from this grid and the project's other macros.
                DlgCreateSTXCommandEx dlg = new DlgCreateSTXCommandEx(
                    sCommand,
                    this.GetLocalVarsAndEventParamsList(),
                    this.GetAllCallSTXFunctionNamesEx(),
                    Project);
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    this.SetCommand(this.gridView.FocusedRowHandle, dlg.MacroCommandLine);
                }
                return;
            }
            else
                if (this.IsCommand(sCommand, ResMacros.CLEARALARMCONTROL))
                {
                    // The project's alarm controls are offered as a list. The command's first
                    // parameter, read as an unsigned number, preselects one and is also the
                    // dialog's last value.
                    Collection<ObjectPoolItem> alarmList = Project.ObjectPool.GetAllAlarmControls();

                    Solnolia.Controls.Dialogs.MacroCmdDialogs.DlgSelectParameter.ListParameter ctrl = new Solnolia.Controls.Dialogs.MacroCmdDialogs.DlgSelectParameter.ListParameter(
                        Solnolia.Controls.Properties.Resources.Object_ID, alarmList)
                    {
                        ListElementName = "AlarmControl",
                        Value = JVConvert.ToUInt(Solnolia.Controls.Dialogs.MacroCmdDialogs.DlgSelectParameter.SelectParamDlg.ParseFirstParam(sCommand))
                    };


                    var dlg = new Solnolia.Controls.Dialogs.MacroCmdDialogs.DlgSelectParameter.SelectParamDlg
                    {
                        ParameterControl = ctrl,
                        LastValue = JVConvert.ToUInt(Solnolia.Controls.Dialogs.MacroCmdDialogs.DlgSelectParameter.SelectParamDlg.ParseFirstParam(sCommand)),
                        Command = sCommand
                    };

                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        this.SetCommand(this.gridView.FocusedRowHandle, (string)dlg.GetCommand());
                    }
                    return;
                }
                else
                    if (this.IsCommand(sCommand, ResMacros.CLEARALARMLIST))
                    {
                        // Commands without parameters are written straight back as the command
                        // name followed by (), without any dialog.
                        this.SetCommand(this.gridView.FocusedRowHandle, string.Concat(ResMacros.CLEARALARMLIST, "()"));
                        return;
                    }
                    else
                        if (this.IsCommand(sCommand, ResMacros.CLOSE))
                        {
                            this.SetCommand(this.gridView.FocusedRowHandle, string.Concat(ResMacros.CLOSE, "()"));
                            return;
                        }
                        else
                            if (this.IsCommand(sCommand, ResMacros.ENABLEGLOBALBUZZER))
                            {
                                // The buzzer switch uses the generic set-variable dialog, with the
                                // command name passed in.
                                DlgSetCmdVariable dlg = new DlgSetCmdVariable(ResMacros.ENABLEGLOBALBUZZER,
                                                                              Project,
                                                                              sCommand,
                                                                              this.GetLocalVarsAndEventParamsList());
                                if (dlg.ShowDialog(this) == DialogResult.OK)
                                {
                                    this.SetCommand(this.gridView.FocusedRowHandle, dlg.Result);
                                }
                                return;
                            }
                            else
                                if (this.IsCommand(sCommand, ResMacros.EXECUTEFUNCTION))
                                {
                                    // This dialog is set up through Init after construction rather
                                    // than through its constructor.
                                    DlgCmdExecuteFunction dlg = new DlgCmdExecuteFunction();
                                    dlg.Init(sCommand, Project, this.GetLocalVarsAndEventParamsList());
                                    if (dlg.ShowDialog(this) == DialogResult.OK)
                                    {
                                        this.SetCommand(this.gridView.FocusedRowHandle, dlg.Result);
                                    }
                                    return;
                                }
                                else
                                    if (this.IsCommand(sCommand, ResMacros.GETBRIGHTNESS))
                                    {
                                        // On multi-display platforms a display type is chosen
                                        // first and placed between the parentheses, so a result of
                                        // 1 gives the name followed by (1). Other platforms write
                                        // the name with empty parentheses. The display-type
                                        // commands below follow this pattern.
                                        if (PlatformIdentification.IsMultiDisplayPlatform(Project.PlatformType))
                                        {
                                            DlgSelectDisplayType dlg;
                                            dlg = new DlgSelectDisplayType(ResMacros.GETBRIGHTNESS, sCommand, Project,
                                                                           GetEventParamOrExternVariables());
                                            if (dlg.ShowDialog(this) == DialogResult.OK)
                                                this.SetCommand(this.gridView.FocusedRowHandle,
                                                                string.Concat(ResMacros.GETBRIGHTNESS, "(", dlg.Result, ")"));
                                            return;
                                        }
                                        this.SetCommand(this.gridView.FocusedRowHandle, string.Concat(ResMacros.GETBRIGHTNESS, "()"));
                                        return;
                                    }
                                    else
                                        if (this.IsCommand(sCommand, ResMacros.GETCEDEVICEIP))
                                        {
                                            this.SetCommand(this.gridView.FocusedRowHandle, string.Concat(ResMacros.GETCEDEVICEIP, "()"));
                                            return;
                                        }
                                        else
                                            if (this.IsCommand(sCommand, ResMacros.GETCONTRAST))
                                            {
                                                if (PlatformIdentification.IsMultiDisplayPlatform(Project.PlatformType))
                                                {
                                                    DlgSelectDisplayType dlg;
                                                    dlg = new DlgSelectDisplayType(ResMacros.GETCONTRAST, sCommand, Project,
                                                                                   GetEventParamOrExternVariables());
                                                    if (dlg.ShowDialog(this) == DialogResult.OK)
                                                        this.SetCommand(this.gridView.FocusedRowHandle,
                                                                        string.Concat(ResMacros.GETCONTRAST, "(", dlg.Result, ")"));
                                                    return;
                                                }
                                                this.SetCommand(this.gridView.FocusedRowHandle, string.Concat(ResMacros.GETCONTRAST, "()"));
                                                return;
                                            }
                                            else
                                                if (this.IsCommand(sCommand, ResMacros.GETCURRENTUSERNAME))
                                                {
                                                    this.SetCommand(this.gridView.FocusedRowHandle, string.Concat(ResMacros.GETCURRENTUSERNAME, "()"));
                                                    return;
                                                }
                                                else
                                                    if (this.IsCommand(sCommand, ResMacros.GETCURRENTUSERLEVELID))
                                                    {
                                                        this.SetCommand(this.gridView.FocusedRowHandle, string.Concat(ResMacros.GETCURRENTUSERLEVELID, "()"));
                                                        return;
                                                    }
                                                    else
                                                        if (this.IsCommand(sCommand, ResMacros.GETREGISTRYVALUE))
                                                        {
                                                            {
                                                                DlgCmdGetRegistryValue dlg = new DlgCmdGetRegistryValue(sCommand,
                                                                                                                        this.
                                                                                                                            GetLocalVarsAndEventParamsList
                                                                                                                            ());
                                                                if (dlg.ShowDialog(this) == DialogResult.OK)
                                                                {
                                                                    this.SetCommand(this.gridView.FocusedRowHandle, dlg.MacroCommandLine);
                                                                }
                                                                return;
                                                            }
                                                        }
                                                        else
                                                            if (this.IsCommand(sCommand, ResMacros.GETRESOURCE))
                                                            {
                                                                // A resource chosen directly is written as a quoted
                                                                // id, for example ("7"). A chosen local variable is
                                                                // written unquoted, for example (v).
                                                                DlgSelectResource dlg = new DlgSelectResource(Project.Guid, (ResourceType)(-1),
                                                                                                              this.
                                                                                                                  GetLocalVarsAndEventParamsList());
                                                                if (dlg.ShowDialog(this) == DialogResult.OK)
                                                                {
                                                                    if (string.IsNullOrEmpty(dlg.LocalVariable))
                                                                        this.SetCommand(this.gridView.FocusedRowHandle,
                                                                                        string.Format("{0}(\"{1}\")", ResMacros.GETRESOURCE,
                                                                                                      dlg.ResourceId));
                                                                    else
                                                                        this.SetCommand(this.gridView.FocusedRowHandle,
                                                                                        string.Format("{0}({1})", ResMacros.GETRESOURCE,
                                                                                                      dlg.LocalVariable));
                                                                }
                                                                return;
                                                            }
                                                            else
                                                                if (this.IsCommand(sCommand, ResMacros.GETRTSETTING))
                                                                {
                                                                    DlgCmdGetRTSettings dlg = new DlgCmdGetRTSettings(sCommand,
                                                                                                                      this.
                                                                                                                          GetLocalVarsAndEventParamsList
                                                                                                                          ());
                                                                    if (dlg.ShowDialog(this) == DialogResult.OK)
                                                                        this.SetCommand(this.gridView.FocusedRowHandle, dlg.MacroCommandLine);
                                                                    return;
                                                                }
                                                                else
                                                                    if (this.IsCommand(sCommand, ResMacros.GOBACK))
                                                                    {
                                                                        if (PlatformIdentification.IsMultiDisplayPlatform(Project.PlatformType))
                                                                        {
                                                                            DlgSelectDisplayType dlg;
                                                                            dlg = new DlgSelectDisplayType(ResMacros.GOBACK, sCommand, Project,
                                                                                                           GetEventParamOrExternVariables());
                                                                            if (dlg.ShowDialog(this) == DialogResult.OK)
                                                                                this.SetCommand(this.gridView.FocusedRowHandle,
                                                                                                string.Concat(ResMacros.GOBACK, "(", dlg.Result, ")"));
                                                                            return;
                                                                        }
                                                                        this.SetCommand(this.gridView.FocusedRowHandle, string.Concat(ResMacros.GOBACK, "()"));
                                                                        return;
                                                                    }
                                                                    else
                                                                        if (this.IsCommand(sCommand, ResMacros.GOFORWARD))
                                                                        {
                                                                            if (PlatformIdentification.IsMultiDisplayPlatform(Project.PlatformType))
                                                                            {
                                                                                DlgSelectDisplayType dlg;
                                                                                dlg = new DlgSelectDisplayType(ResMacros.GOFORWARD, sCommand, Project,
                                                                                                               GetEventParamOrExternVariables());
                                                                                if (dlg.ShowDialog(this) == DialogResult.OK)
                                                                                    this.SetCommand(this.gridView.FocusedRowHandle,
                                                                                                    string.Concat(ResMacros.GOFORWARD, "(", dlg.Result, ")"));
                                                                                return;
                                                                            }
                                                                            this.SetCommand(this.gridView.FocusedRowHandle, string.Concat(ResMacros.GOFORWARD, "()"));
                                                                            return;
                                                                        }
                                                                        else
                                                                            if (this.IsCommand(sCommand, ResMacros.GOHOME))
                                                                            {
                                                                                if (PlatformIdentification.IsMultiDisplayPlatform(Project.PlatformType))
                                                                                {
                                                                                    DlgSelectDisplayType dlg;
                                                                                    dlg = new DlgSelectDisplayType(ResMacros.GOHOME, sCommand, Project,
                                                                                                                   GetEventParamOrExternVariables());
                                                                                    if (dlg.ShowDialog(this) == DialogResult.OK)
                                                                                        this.SetCommand(this.gridView.FocusedRowHandle,
                                                                                                        string.Concat(ResMacros.GOHOME, "(", dlg.Result, ")"));
                                                                                    return;
                                                                                }
                                                                                this.SetCommand(this.gridView.FocusedRowHandle, string.Concat(ResMacros.GOHOME, "()"));
                                                                                return;
                                                                            }
                                                                            else
                                                                                if (this.IsCommand(sCommand, ResMacros.LOGARAMLIST))
                                                                                {
                                                                                    this.SetCommand(this.gridView.FocusedRowHandle, string.Concat(ResMacros.LOGARAMLIST, "()"));
                                                                                    return;
                                                                                }
                                                                                else
                                                                                    if (this.IsCommand(sCommand, ResMacros.LOGINUSER))
                                                                                    {
                                                                                        if (PlatformIdentification.IsMultiDisplayPlatform(Project.PlatformType))
                                                                                        {
                                                                                            DlgSelectDisplayType dlg;
                                                                                            dlg = new DlgSelectDisplayType(ResMacros.LOGINUSER, sCommand, Project,
                                                                                                                           GetEventParamOrExternVariables());
                                                                                            if (dlg.ShowDialog(this) == DialogResult.OK)
                                                                                                this.SetCommand(this.gridView.FocusedRowHandle,
                                                                                                                string.Concat(ResMacros.LOGINUSER, "(", dlg.Result, ")"));
                                                                                            return;
                                                                                        }
                                                                                        this.SetCommand(this.gridView.FocusedRowHandle, string.Concat(ResMacros.LOGINUSER, "()"));
                                                                                        return;
                                                                                    }
                                                                                    else
                                                                                        if (this.IsCommand(sCommand, ResMacros.LOGOUTUSER))
                                                                                        {
                                                                                            this.SetCommand(this.gridView.FocusedRowHandle, string.Concat(ResMacros.LOGOUTUSER, "()"));
                                                                                            return;
                                                                                        }
                                                                                        else
                                                                                            if (this.IsCommand(sCommand, ResMacros.MESSAGEBOX))
                                                                                            {
                                                                                                DlgCmdMessageBox dlg = new DlgCmdMessageBox(sCommand,
                                                                                                                                            this.
                                                                                                                                                GetLocalVarsAndEventParamsList
                                                                                                                                                (), Project,
                                                                                                                                            GetEventParamOrExternVariables());
                                                                                                if (dlg.ShowDialog(this) == DialogResult.OK)
                                                                                                {
                                                                                                    this.SetCommand(this.gridView.FocusedRowHandle, dlg.MacroCommandLine);
                                                                                                }
                                                                                                return;
                                                                                            }
                                                                                            else
                                                                                                if (this.IsCommand(sCommand, ResMacros.NAVIGATE))
                                                                                                {
                                                                                                    // The navigation dialog also gets the bound event's
                                                                                                    // name, or an empty string when no event is bound,
                                                                                                    // and the mask item.
                                                                                                    List<String> localVars = this.GetLocalVarsAndEventParamsList();
                                                                                                    String currentEventName = @"";
                                                                                                    if (this._event is not null)
                                                                                                    {
                                                                                                        currentEventName = this._event.Name;
                                                                                                    }

                                                                                                    DlgSelectNavigationTarget dlg =
                                                                                                        new DlgSelectNavigationTarget(
                                                                                                            sCommand, this._maskItem, localVars, Project, currentEventName,
                                                                                                            GetEventParamOrExternVariables());

                                                                                                    if (dlg.ShowDialog(this) == DialogResult.OK)
                                                                                                        this.SetCommand(this.gridView.FocusedRowHandle, dlg.MacroCommandLine);
                                                                                                    return;
                                                                                                }
                                                                                                else
                                                                                                    if (this.IsCommand(sCommand, ResMacros.PLAYSOUND))
                                                                                                    {
                                                                                                        DlgSelectPlaySound dlg = new DlgSelectPlaySound(sCommand,
                                                                                                                                                        this.
                                                                                                                                                            GetLocalVarsAndEventParamsList
                                                                                                                                                            (), Project,
                                                                                                                                                        GetEventParamOrExternVariables());
                                                                                                        if (dlg.ShowDialog(this) == DialogResult.OK)
                                                                                                        {
                                                                                                            this.SetCommand(this.gridView.FocusedRowHandle, dlg.MacroCommandLine);
                                                                                                        }
                                                                                                        return;
                                                                                                    }
                                                                                                    else
                                                                                                        if (this.IsCommand(sCommand, ResMacros.SETBRIGHTNESS))
                                                                                                        {
                                                                                                            // On multi-display platforms the display-aware
                                                                                                            // variant of the set dialog is used, otherwise the
                                                                                                            // plain set-variable dialog. Both return the full
                                                                                                            // line in Result.
                                                                                                            if (PlatformIdentification.IsMultiDisplayPlatform(Project.PlatformType))
                                                                                                            {
                                                                                                                DlgSetCmdVariableWithDisplay dlg;
                                                                                                                dlg = new DlgSetCmdVariableWithDisplay(ResMacros.SETBRIGHTNESS, Project, sCommand,
                                                                                                                                                       this.GetLocalVarsAndEventParamsList(),
                                                                                                                                                       GetEventParamOrExternVariables());
                                                                                                                if (dlg.ShowDialog(this) == DialogResult.OK)
                                                                                                                {
                                                                                                                    this.SetCommand(this.gridView.FocusedRowHandle, dlg.Result);
                                                                                                                }
                                                                                                                return;
                                                                                                            }
                                                                                                            DlgSetCmdVariable dlg2;
                                                                                                            dlg2 = new DlgSetCmdVariable(ResMacros.SETBRIGHTNESS, Project, sCommand,
                                                                                                                                         this.GetLocalVarsAndEventParamsList());
                                                                                                            if (dlg2.ShowDialog(this) == DialogResult.OK)
                                                                                                            {
                                                                                                                this.SetCommand(this.gridView.FocusedRowHandle, dlg2.Result);
                                                                                                            }
                                                                                                            return;
                                                                                                        }
                                                                                                        else
                                                                                                            if (this.IsCommand(sCommand, ResMacros.SETBUZZER))
                                                                                                            {
                                                                                                                // The buzzer dialog takes the event parameters or
                                                                                                                // extern variables but no local variable list.
                                                                                                                DlgBuzzer dlg = new DlgBuzzer(sCommand, Project, GetEventParamOrExternVariables());
                                                                                                                if (dlg.ShowDialog(this) == DialogResult.OK)
                                                                                                                {
                                                                                                                    this.SetCommand(this.gridView.FocusedRowHandle, dlg.MacroCommandLine);
                                                                                                                }
                                                                                                                return;
                                                                                                            }
                                                                                                            else
                                                                                                                if (this.IsCommand(sCommand, ResMacros.SETCEDEVICEIP))
                                                                                                                {
                                                                                                                    DlgCmdSetCEDeviceIP dlg = new DlgCmdSetCEDeviceIP(sCommand,
                                                                                                                                                                      this.
                                                                                                                                                                          GetLocalVarsAndEventParamsList());
                                                                                                                    if (dlg.ShowDialog(this) == DialogResult.OK)
                                                                                                                    {
                                                                                                                        this.SetCommand(this.gridView.FocusedRowHandle, dlg.MacroCommandLine);
                                                                                                                    }
                                                                                                                    return;
                                                                                                                }
                                                                                                                else
                                                                                                                    if (this.IsCommand(sCommand, ResMacros.SETCONTRAST))
                                                                                                                    {
                                                                                                                        if (PlatformIdentification.IsMultiDisplayPlatform(Project.PlatformType))
                                                                                                                        {
                                                                                                                            DlgSetCmdVariableWithDisplay dlg;
                                                                                                                            dlg = new DlgSetCmdVariableWithDisplay(ResMacros.SETCONTRAST, Project,
                                                                                                                                                                   sCommand, this.GetLocalVarsAndEventParamsList(),
                                                                                                                                                                   GetEventParamOrExternVariables());
                                                                                                                            if (dlg.ShowDialog(this) == DialogResult.OK)
                                                                                                                            {
                                                                                                                                this.SetCommand(this.gridView.FocusedRowHandle, dlg.Result);
                                                                                                                            }
                                                                                                                            return;
                                                                                                                        }
                                                                                                                        DlgSetCmdVariable dlg2;
                                                                                                                        dlg2 = new DlgSetCmdVariable(ResMacros.SETCONTRAST, Project, sCommand,
                                                                                                                                                     this.GetLocalVarsAndEventParamsList());
                                                                                                                        if (dlg2.ShowDialog(this) == DialogResult.OK)
                                                                                                                        {
                                                                                                                            this.SetCommand(this.gridView.FocusedRowHandle, dlg2.Result);
                                                                                                                        }
                                                                                                                        return;
                                                                                                                    }
                                                                                                                    else
                                                                                                                        if (this.IsCommand(sCommand, ResMacros.SETLEDSTATE))
                                                                                                                        {
                                                                                                                            DlgCmdSetLEDState dlg = new DlgCmdSetLEDState(Project, sCommand,
                                                                                                                                                                          this.GetLocalVarsAndEventParamsList(),
                                                                                                                                                                          GetEventParamOrExternVariables());
                                                                                                                            if (dlg.ShowDialog(this) == DialogResult.OK)
                                                                                                                            {
                                                                                                                                this.SetCommand(this.gridView.FocusedRowHandle, dlg.Result);

                                                                                                                            }

                                                                                                                            return;
                                                                                                                        }
                                                                                                                        else
                                                                                                                            if (this.IsCommand(sCommand, ResMacros.SETLOCALE))
                                                                                                                            {
                                                                                                                                DlgCmdSetLocale dlg = new DlgCmdSetLocale(Project, sCommand, this.GetLocalVarsAndEventParamsList());
                                                                                                                                if (dlg.ShowDialog(this) == DialogResult.OK)
                                                                                                                                {
                                                                                                                                    this.SetCommand(this.gridView.FocusedRowHandle, dlg.MacroCommandLine);
                                                                                                                                }
                                                                                                                                return;
                                                                                                                            }
                                                                                                                            else
                                                                                                                                if (this.IsCommand(sCommand, ResMacros.SETREGISTRYVALUE))
                                                                                                                                {
                                                                                                                                    {
                                                                                                                                        DlgCmdSetRegistryValue dlg = new DlgCmdSetRegistryValue(sCommand,
                                                                                                                                                                                                this.
                                                                                                                                                                                                    GetLocalVarsAndEventParamsList());
                                                                                                                                        if (dlg.ShowDialog(this) == DialogResult.OK)
                                                                                                                                        {
                                                                                                                                            this.SetCommand(this.gridView.FocusedRowHandle, dlg.MacroCommandLine);
                                                                                                                                        }
                                                                                                                                        return;
                                                                                                                                    }
                                                                                                                                }
                                                                                                                                else
                                                                                                                                    if (this.IsCommand(sCommand, ResMacros.SETRTSETTING))
                                                                                                                                    {
                                                                                                                                        DlgCmdSetRTSettings dlg = new DlgCmdSetRTSettings(sCommand,
                                                                                                                                                                                          this.
                                                                                                                                                                                              GetLocalVarsAndEventParamsList());
                                                                                                                                        if (dlg.ShowDialog(this) == DialogResult.OK)
                                                                                                                                            this.SetCommand(this.gridView.FocusedRowHandle, dlg.MacroCommandLine);
                                                                                                                                        return;
                                                                                                                                    }
                                                                                                                                    else
                                                                                                                                        if (this.IsCommand(sCommand, ResMacros.SHOWALARMDIALOG))
                                                                                                                                        {
                                                                                                                                            // The alarm dialog gets only the current line, with
                                                                                                                                            // no variable lists.
                                                                                                                                            DlgCmdShowAlarmDialog dlg = new DlgCmdShowAlarmDialog(sCommand);
                                                                                                                                            if (dlg.ShowDialog(this) == DialogResult.OK)
                                                                                                                                            {
                                                                                                                                                this.SetCommand(this.gridView.FocusedRowHandle, dlg.MacroCommandLine);
                                                                                                                                            }
                                                                                                                                            return;
                                                                                                                                        }
                                                                                                                                        else
                                                                                                                                            if (this.IsCommand(sCommand, ResMacros.CLEARALARMDIALOG))
                                                                                                                                            {
                                                                                                                                                this.SetCommand(this.gridView.FocusedRowHandle, string.Concat(ResMacros.CLEARALARMDIALOG, "()"));
                                                                                                                                                return;
                                                                                                                                            }
                                                                                                                                            else
                                                                                                                                                if (this.IsCommand(sCommand, ResMacros.CONDITIONALEXITCOMMAND))
                                                                                                                                                {
                                                                                                                                                    DlgConditionalExitMacro dlg = new DlgConditionalExitMacro(sCommand,
                                                                                                                                                                                                              this.
                                                                                                                                                                                                                  GetLocalVarsAndEventParamsList
                                                                                                                                                                                                                  ());
                                                                                                                                                    if (dlg.ShowDialog(this) == DialogResult.OK)
                                                                                                                                                    {
                                                                                                                                                        this.SetCommand(this.gridView.FocusedRowHandle, dlg.MacroCommandLine);
                                                                                                                                                    }
                                                                                                                                                    return;
                                                                                                                                                }
                                                                                                                                                else
                                                                                                                                                    if (this.IsCommand(sCommand, ResMacros.SHOWUSERLEVELLIST))
                                                                                                                                                    {
                                                                                                                                                        if (PlatformIdentification.IsMultiDisplayPlatform(Project.PlatformType))
                                                                                                                                                        {
                                                                                                                                                            DlgSelectDisplayType dlg;
                                                                                                                                                            dlg = new DlgSelectDisplayType(ResMacros.SHOWUSERLEVELLIST, sCommand, Project,
                                                                                                                                                                                           GetEventParamOrExternVariables());
                                                                                                                                                            if (dlg.ShowDialog(this) == DialogResult.OK)
                                                                                                                                                                this.SetCommand(this.gridView.FocusedRowHandle,
                                                                                                                                                                                string.Concat(ResMacros.SHOWUSERLEVELLIST, "(", dlg.Result, ")"));
                                                                                                                                                            return;
                                                                                                                                                        }
                                                                                                                                                        this.SetCommand(this.gridView.FocusedRowHandle, string.Concat(ResMacros.SHOWUSERLEVELLIST, "()"));
                                                                                                                                                        return;
                                                                                                                                                    }
                                                                                                                                                    else
                                                                                                                                                        if (this.IsCommand(sCommand, ResMacros.SHOWUSERLIST))
                                                                                                                                                        {
                                                                                                                                                            if (PlatformIdentification.IsMultiDisplayPlatform(Project.PlatformType))
                                                                                                                                                            {
                                                                                                                                                                DlgSelectDisplayType dlg;
                                                                                                                                                                dlg = new DlgSelectDisplayType(ResMacros.SHOWUSERLIST, sCommand, Project,
                                                                                                                                                                                               GetEventParamOrExternVariables());
                                                                                                                                                                if (dlg.ShowDialog(this) == DialogResult.OK)
                                                                                                                                                                    this.SetCommand(this.gridView.FocusedRowHandle,
                                                                                                                                                                                    string.Concat(ResMacros.SHOWUSERLIST, "(", dlg.Result, ")"));
                                                                                                                                                                return;
                                                                                                                                                            }
                                                                                                                                                            this.SetCommand(this.gridView.FocusedRowHandle, string.Concat(ResMacros.SHOWUSERLIST, "()"));
                                                                                                                                                            return;
                                                                                                                                                        }
                                                                                                                                                        else
                                                                                                                                                            if (this.IsCommand(sCommand, ResMacros.STOPSOUND))
                                                                                                                                                            {
                                                                                                                                                                if (PlatformIdentification.IsMultiDisplayPlatform(Project.PlatformType))
                                                                                                                                                                {
                                                                                                                                                                    DlgSelectDisplayType dlg;
                                                                                                                                                                    dlg = new DlgSelectDisplayType(ResMacros.STOPSOUND, sCommand, Project,
                                                                                                                                                                                                   GetEventParamOrExternVariables());
                                                                                                                                                                    if (dlg.ShowDialog(this) == DialogResult.OK)
                                                                                                                                                                        this.SetCommand(this.gridView.FocusedRowHandle,
                                                                                                                                                                                        string.Concat(ResMacros.STOPSOUND, "(", dlg.Result, ")"));
                                                                                                                                                                    return;
                                                                                                                                                                }
                                                                                                                                                                this.SetCommand(this.gridView.FocusedRowHandle, string.Concat(ResMacros.STOPSOUND, "()"));
                                                                                                                                                                return;
                                                                                                                                                            }
                                                                                                                                                            else
                                                                                                                                                                if (this.IsCommand(sCommand, ResMacros.USERINPUT))
                                                                                                                                                                {
                                                                                                                                                                    DlgCmdUserInput dlg = new DlgCmdUserInput(sCommand,
                                                                                                                                                                                                              this.
                                                                                                                                                                                                                  GetLocalVarsAndEventParamsList
                                                                                                                                                                                                                  (), Project,
                                                                                                                                                                                                              GetEventParamOrExternVariables());
                                                                                                                                                                    if (dlg.ShowDialog(this) == DialogResult.OK)
                                                                                                                                                                    {
                                                                                                                                                                        this.SetCommand(this.gridView.FocusedRowHandle, dlg.MacroCommandLine);
                                                                                                                                                                    }
                                                                                                                                                                    return;
                                                                                                                                                                }
                                                                                                                                                                else
                                                                                                                                                                    if (this.IsCommand(sCommand, ResMacros.ZOOM))
                                                                                                                                                                    {
                                                                                                                                                                        DlgCmdZoom dlg = new DlgCmdZoom(sCommand, Project,
                                                                                                                                                                                                        GetEventParamOrExternVariables());
                                                                                                                                                                        if (dlg.ShowDialog(this) == DialogResult.OK)
                                                                                                                                                                        {
                                                                                                                                                                            this.SetCommand(this.gridView.FocusedRowHandle, dlg.MacroCommandLine);
                                                                                                                                                                        }
                                                                                                                                                                        return;
                                                                                                                                                                    }
                                                                                                                                                                    else
                                                                                                                                                                        if (this.IsCommand(sCommand, ResMacros.SCROLL))
                                                                                                                                                                        {
                                                                                                                                                                            DlgCmdScroll dlg = new DlgCmdScroll(sCommand, Project,
                                                                                                                                                                                                                GetEventParamOrExternVariables());
                                                                                                                                                                            if (dlg.ShowDialog(this) == DialogResult.OK)
                                                                                                                                                                            {
                                                                                                                                                                                this.SetCommand(this.gridView.FocusedRowHandle, dlg.MacroCommandLine);
                                                                                                                                                                            }
                                                                                                                                                                            return;
                                                                                                                                                                        }
                                                                                                                                                                        else
                                                                                                                                                                            if (this.IsCommand(sCommand, ResMacros.SETCAMERABRIGHTNESS))
                                                                                                                                                                            {
                                                                                                                                                                                // The camera property commands share two dialogs,
                                                                                                                                                                                // one for set and one for get, told apart by the
                                                                                                                                                                                // command name passed in.
                                                                                                                                                                                DlgCmdSetCameraProperties dlg = new DlgCmdSetCameraProperties(ResMacros.SETCAMERABRIGHTNESS,
                                                                                                                                                                                                                                      Project, sCommand,
                                                                                                                                                                                                                                      this.
                                                                                                                                                                                                                                          GetLocalVarsAndEventParamsList
                                                                                                                                                                                                                                          ());
                                                                                                                                                                                if (dlg.ShowDialog(this) == DialogResult.OK)
                                                                                                                                                                                {
                                                                                                                                                                                    this.SetCommand(this.gridView.FocusedRowHandle, dlg.MacroCommandLine);
                                                                                                                                                                                }
                                                                                                                                                                                return;
                                                                                                                                                                            }
                                                                                                                                                                            else
                                                                                                                                                                                if (this.IsCommand(sCommand, ResMacros.GETCAMERABRIGHTNESS))
                                                                                                                                                                                {
                                                                                                                                                                                    DlgCmdGetCameraProperties dlg = new DlgCmdGetCameraProperties(ResMacros.GETCAMERABRIGHTNESS,
                                                                                                                                                                                                                                                  Project, sCommand,
                                                                                                                                                                                                                                                  this.
                                                                                                                                                                                                                                                      GetLocalVarsAndEventParamsList
                                                                                                                                                                                                                                                      ());
                                                                                                                                                                                    if (dlg.ShowDialog(this) == DialogResult.OK)
                                                                                                                                                                                    {
                                                                                                                                                                                        this.SetCommand(this.gridView.FocusedRowHandle, dlg.MacroCommandLine);
                                                                                                                                                                                    }
                                                                                                                                                                                    return;
                                                                                                                                                                                }
                                                                                                                                                                                else
                                                                                                                                                                                    if (this.IsCommand(sCommand, ResMacros.SETCAMERACONTRAST))
                                                                                                                                                                                    {
                                                                                                                                                                                        DlgCmdSetCameraProperties dlg = new DlgCmdSetCameraProperties(ResMacros.SETCAMERACONTRAST,
                                                                                                                                                                                                                                                      Project, sCommand,
                                                                                                                                                                                                                                                      this.
                                                                                                                                                                                                                                                          GetLocalVarsAndEventParamsList
                                                                                                                                                                                                                                                          ());
                                                                                                                                                                                        if (dlg.ShowDialog(this) == DialogResult.OK)
                                                                                                                                                                                        {
                                                                                                                                                                                            this.SetCommand(this.gridView.FocusedRowHandle, dlg.MacroCommandLine);
                                                                                                                                                                                        }
                                                                                                                                                                                        return;
                                                                                                                                                                                    }
                                                                                                                                                                                    else
                                                                                                                                                                                        if (this.IsCommand(sCommand, ResMacros.GETCAMERACONTRAST))
                                                                                                                                                                                        {
                                                                                                                                                                                            DlgCmdGetCameraProperties dlg = new DlgCmdGetCameraProperties(ResMacros.GETCAMERACONTRAST,
                                                                                                                                                                                                                                                          Project, sCommand,
                                                                                                                                                                                                                                                          this.
                                                                                                                                                                                                                                                              GetLocalVarsAndEventParamsList
                                                                                                                                                                                                                                                              ());
                                                                                                                                                                                            if (dlg.ShowDialog(this) == DialogResult.OK)
                                                                                                                                                                                            {
                                                                                                                                                                                                this.SetCommand(this.gridView.FocusedRowHandle, dlg.MacroCommandLine);
                                                                                                                                                                                            }
                                                                                                                                                                                            return;
                                                                                                                                                                                        }
                                                                                                                                                                                        else
                                                                                                                                                                                            if (this.IsCommand(sCommand, ResMacros.SETCAMERASATURATION))
                                                                                                                                                                                            {
                                                                                                                                                                                                DlgCmdSetCameraProperties dlg = new DlgCmdSetCameraProperties(ResMacros.SETCAMERASATURATION,
                                                                                                                                                                                                                                                              Project,
                                                                                                                                                                                                                                                              sCommand,
                                                                                                                                                                                                                                                              this.
                                                                                                                                                                                                                                                                  GetLocalVarsAndEventParamsList
                                                                                                                                                                                                                                                                  ());
                                                                                                                                                                                                if (dlg.ShowDialog(this) == DialogResult.OK)
                                                                                                                                                                                                {
                                                                                                                                                                                                    this.SetCommand(this.gridView.FocusedRowHandle, dlg.MacroCommandLine);
                                                                                                                                                                                                }
                                                                                                                                                                                                return;
                                                                                                                                                                                            }
                                                                                                                                                                                            else
                                                                                                                                                                                                if (this.IsCommand(sCommand, ResMacros.GETCAMERASATURATION))
                                                                                                                                                                                                {
                                                                                                                                                                                                    DlgCmdGetCameraProperties dlg = new DlgCmdGetCameraProperties(ResMacros.GETCAMERASATURATION,
                                                                                                                                                                                                                                                                  Project,
                                                                                                                                                                                                                                                                  sCommand,
                                                                                                                                                                                                                                                                  this.
                                                                                                                                                                                                                                                                      GetLocalVarsAndEventParamsList
                                                                                                                                                                                                                                                                      ());
                                                                                                                                                                                                    if (dlg.ShowDialog(this) == DialogResult.OK)
                                                                                                                                                                                                    {
                                                                                                                                                                                                        this.SetCommand(this.gridView.FocusedRowHandle, dlg.MacroCommandLine);
                                                                                                                                                                                                    }
                                                                                                                                                                                                    return;
                                                                                                                                                                                                }
                                                                                                                                                                                                else
                                                                                                                                                                                                    if (this.IsCommand(sCommand, ResMacros.SETFOCUS))
                                                                                                                                                                                                    {
                                                                                                                                                                                                        DlgCmdSetFocus dlg = new DlgCmdSetFocus(sCommand, Project,
                                                                                                                                                                                                                                                this.GetLocalVarsAndEventParamsList());
                                                                                                                                                                                                        if (dlg.ShowDialog(this) == DialogResult.OK)
                                                                                                                                                                                                        {
                                                                                                                                                                                                            this.SetCommand(this.gridView.FocusedRowHandle, dlg.MacroCommandLine);
                                                                                                                                                                                                        }
                                                                                                                                                                                                        return;
                                                                                                                                                                                                    }
                                                                                                                                                                                                    else
                                                                                                                                                                                                        if (this.IsCommand(sCommand, ResMacros.SCALEOBJECT))
                                                                                                                                                                                                        {
                                                                                                                                                                                                            DlgCmdScaleObject dlg = new DlgCmdScaleObject(sCommand, Project,
                                                                                                                                                                                                                                                          this.
                                                                                                                                                                                                                                                              GetLocalVarsAndEventParamsList
                                                                                                                                                                                                                                                              ());
                                                                                                                                                                                                            if (dlg.ShowDialog(this) == DialogResult.OK)
                                                                                                                                                                                                            {
                                                                                                                                                                                                                this.SetCommand(this.gridView.FocusedRowHandle, dlg.MacroCommandLine);
                                                                                                                                                                                                            }
                                                                                                                                                                                                            return;
                                                                                                                                                                                                        }
                                                                                                                                                                                                        else
                                                                                                                                                                                                            if (this.IsCommand(sCommand, ResMacros.CLEARSPECIFICNOTIFICATIONS))
                                                                                                                                                                                                            {
                                                                                                                                                                                                                // The same list dialog as for the alarm control
                                                                                                                                                                                                                // command, with a different list element name.
                                                                                                                                                                                                                Collection<ObjectPoolItem> alarmList = Project.ObjectPool.GetAllAlarmControls();

                                                                                                                                                                                                                Solnolia.Controls.Dialogs.MacroCmdDialogs.DlgSelectParameter.ListParameter ctrl =
                                                                                                                                                                                                                    new Solnolia.Controls.Dialogs.MacroCmdDialogs.DlgSelectParameter.ListParameter(
                                                                                                                                                                                                                    Solnolia.Controls.Properties.Resources.Object_ID, alarmList)
                                                                                                                                                                                                                    {
                                                                                                                                                                                                                        ListElementName = "NotificationControl",
                                                                                                                                                                                                                        Value =
                                                                                                                                                                                                                            JVConvert.ToUInt(Solnolia.Controls.Dialogs.MacroCmdDialogs.DlgSelectParameter.
                                                                                                                                                                                                                            SelectParamDlg.ParseFirstParam(sCommand))
                                                                                                                                                                                                                    };


                                                                                                                                                                                                                Solnolia.Controls.Dialogs.MacroCmdDialogs.DlgSelectParameter.SelectParamDlg
                                                                                                                                                                                                                    dlg =
                                                                                                                                                                                                                        new
                                                                                                                                                                                                                            Solnolia.Controls.Dialogs.MacroCmdDialogs.DlgSelectParameter.SelectParamDlg
                                                                                                                                                                                                                        {
                                                                                                                                                                                                                            ParameterControl = ctrl,
                                                                                                                                                                                                                            LastValue =
                                                                                                                                                                                                                                JVConvert.ToUInt(
                                                                                                                                                                                                                                Solnolia.Controls.Dialogs.MacroCmdDialogs.DlgSelectParameter.SelectParamDlg.
                                                                                                                                                                                                                                ParseFirstParam(sCommand)),
                                                                                                                                                                                                                            Command = sCommand
                                                                                                                                                                                                                        };

                                                                                                                                                                                                                if (dlg.ShowDialog(this) == DialogResult.OK)
                                                                                                                                                                                                                {
                                                                                                                                                                                                                    this.SetCommand(this.gridView.FocusedRowHandle, (string)dlg.GetCommand());
                                                                                                                                                                                                                }
                                                                                                                                                                                                                return;
                                                                                                                                                                                                            }
                                                                                                                                                                                                            else
                                                                                                                                                                                                                if (this.IsCommand(sCommand, ResMacros.CLEARALLNOTIFICATIONS))
                                                                                                                                                                                                                {
                                                                                                                                                                                                                    this.SetCommand(this.gridView.FocusedRowHandle,
                                                                                                                                                                                                                                    string.Concat(ResMacros.CLEARALLNOTIFICATIONS, "()"));
                                                                                                                                                                                                                    return;
                                                                                                                                                                                                                }
                                                                                                                                                                                                                else
                                                                                                                                                                                                                    if (this.IsCommand(sCommand, ResMacros.TRIGGERNOTIFICATIONLOGGING))
                                                                                                                                                                                                                    {
                                                                                                                                                                                                                        this.SetCommand(this.gridView.FocusedRowHandle,
                                                                                                                                                                                                                                        string.Concat(ResMacros.TRIGGERNOTIFICATIONLOGGING, "()"));

                                                                                                                                                                                                                        return;
                                                                                                                                                                                                                    }
                                                                                                                                                                                                                    else
                                                                                                                                                                                                                        if (this.IsCommand(sCommand, "CustomCmd"))
                                                                                                                                                                                                                        {
                                                                                                                                                                                                                            // A line that contains CustomCmd, in any case, opens
                                                                                                                                                                                                                            // the debugging dialog.
                                                                                                                                                                                                                            DlgCmdCustomForDebugging dlg =
                                                                                                                                                                                                                                new DlgCmdCustomForDebugging("CustomCmd", Project, sCommand, this.GetLocalVarsAndEventParamsList());
                                                                                                                                                                                                                            if (dlg.ShowDialog(this) == DialogResult.OK)
                                                                                                                                                                                                                            {
                                                                                                                                                                                                                                this.SetCommand(this.gridView.FocusedRowHandle, dlg.MacroCommandLine);
                                                                                                                                                                                                                            }
                                                                                                                                                                                                                            return;
                                                                                                                                                                                                                        }

            // A line that matches no branch, or an empty line, opens nothing.
            return;
        }

        /// <summary>
        /// Joins the merged, sorted list with commas: a and b give "a,b", and an empty list gives
        /// an empty string.
        /// </summary>
        protected String GetLocalVarsAndEventParams()
        {
            List<string> paramList = this.GetLocalVarsAndEventParamsList();
            string locVars = @"";

            foreach (String item in paramList)
            {
                if (locVars == @"")
                {
                    locVars = item;
                }
                else
                {
                    locVars += @"," + item;
                }
            }

    

            return locVars;
        }

        /// <summary>
        /// Merges the local variables, event parameters and extern variables into one sorted list
        /// without duplicates. Names are compared with case kept.
        /// </summary>
        protected List<String> GetLocalVarsAndEventParamsList()
        {
            List<String> paramList = new List<String>();

            foreach (String item in this._listLocalVars)
            {
                if (!paramList.Contains(item))
                {
                    paramList.Add(item);
                }
            }

            foreach (String item in this._listParams)
            {
                if (!paramList.Contains(item))
                {
                    paramList.Add(item);
                }
            }

            // ExternVariables parses the XML string again on each read.
            foreach (String item in this.ExternVariables)
            {
                if (!paramList.Contains(item))
                {
                    paramList.Add(item);
                }
            }
            paramList.Sort();

            return paramList;
        }

        /// <summary>
        /// Gets the initialized list of extern variables
        /// </summary>
        protected List<string> ExternVariables
        {
            get
            {
                // An empty string gives an empty list without parsing.
                List<string> result = new List<string>();
                if (string.IsNullOrEmpty(this._externVariables)) { return result; }

                XmlDocument doc = new XmlDocument();
                // LoadXml throws on content that is not well-formed XML, and nothing here catches
                // it.
                doc.LoadXml(this._externVariables);
                if (doc.DocumentElement != null)
                {
                    // For example, <x><vars><var name="p"/><var name="q"/></vars></x> gives p and
                    // q. The root name is not checked, and a repeated name is listed once.
                    XmlNodeList? xnl = doc.DocumentElement.SelectNodes("vars/var");
                    if (xnl != null)
                    {
                        foreach (XmlElement xn in xnl)
                        {
                            string name = xn.GetAttribute(@"name");

                            if (!result.Contains(name))
                            {
                                result.Add(name);
                            }
                        }
                    }
                }
                result.Sort();
                return result;
            }
        }

        /// <summary>
        /// Event parameters come first. The extern variables are used only when no event is bound.
        /// </summary>
        private string GetEventParamOrExternVariables()
        {
            if (this._event is not null)
            {
                return this._event.Parameters;
            }
            return JVConvert.toString(this.ExternVariables);
        }

        /// <summary>
        /// True when sCommand appears anywhere in the line, compared without case. For example, "x
        /// = GOBACK()" matches GOBACK. An empty or whitespace line never matches.
        /// </summary>
        protected bool IsCommand(string? sEditorLine, string sCommand)
        {
            if (sEditorLine is null || sEditorLine.Trim() == @"")
            {
                return false;
            }

            if (sEditorLine.ToLower().IndexOf(sCommand.ToLower(), StringComparison.Ordinal) > -1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Write the passed <see cref="DataTable"/> to the debug trace output
        /// </summary>
        /// <param name="dt">The <see cref="DataTable"/> to trace</param>
        /// <param name="sDescription">The description as informative output prefix</param>
        /// <param name="sIndent">optional indent space value</param>
        protected void TraceDataTable(DataTable? dt, string sDescription, string sIndent = "    ")
        {
            if ( dt is null)
            {
                Trace.TraceInformation(sIndent + "DataTable(" + sDescription + "): dt == null");
                return;
            }

            // Only the two-column line table is traced. ISO tables, with five columns, are
            // reported as invalid.
            if (dt.Columns.Count != 2)
            {
                Trace.TraceInformation(sIndent + "DataTable(" + sDescription + "): invalid DataTable");
                return;
            }

            Trace.TraceInformation(sIndent + "DataTable(" + sDescription + "): Begin ----------------------- ");
            int nLineNumber = 1;
            foreach (DataRow row in dt.Rows)
            {
                string result  = JVConvert.toString(row[0]);
                string command = JVConvert.toString(row[1]);

                if (string.IsNullOrEmpty(result) && string.IsNullOrEmpty(command))
                {
                    nLineNumber++;
                    continue;
                }
                Trace.TraceInformation(sIndent + "    {0}:\t{1}\t{2}", nLineNumber, result, command);
                nLineNumber++;
            }
            Trace.TraceInformation(sIndent + "----------------- End ---------------------- ");
        }

        protected void TraceStacks(string sLabel)
        {

        }

        #region Command 

        private void ContextMenuGridItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Menu items are recognised by their Tag text, and an unknown tag does nothing.
            String sTag = JVConvert.toString(e.ClickedItem.Tag);
            switch (sTag)
            {
                case "Cut":
                    this.Cut();
                    break;

                case "Copy":
                    this.Copy();
                    break;

                case "Paste":
                    this.Paste();
                    break;

                case "InsertRow":
                    this.InsertRow();
                    break;

                case "DeleteRow":
                    this.DeleteSelection(true);
                    break;

                case "ClearCell":
                    this.DeleteSelection(false);
                    break;

                case "RemoveEmptyRows":
                    // Removing empty rows compacts the filled lines and pads the table again, as
                    // one undo step.
                    this.RemoveEmptyRows();
                    break;
            }
        }

        /// <summary>
        /// Menu items are enabled from the current focus and selection each time the menu opens.
        /// Clear Cell has no check, so it stays enabled.
        /// </summary>
        private void ContextMenuGridOpening(object sender, CancelEventArgs e)
        {
            foreach (ToolStripItem tsi in this.contextMenuGrid.Items)
            {
                switch (JVConvert.toString(tsi.Tag))
                {
                    case "Cut":
                        tsi.Enabled = this.CanCut();
                        break;

                    case "Copy":
                        tsi.Enabled = this.CanCopy();
                        break;

                    case "Paste":
                        tsi.Enabled = this.CanPaste();
                        break;

                    case "InsertRow":
                        tsi.Enabled = this.CanInsertRow();
                        break;

                    case "DeleteRow":
                        tsi.Enabled = this.CanDeleteRow();
                        break;

                    case "RemoveEmptyRows":
                        tsi.Enabled = this.HasEmptyRows();
                        break;
                }
            }
        }

        /// <summary>
        /// A tooltip appears only over command cells that have a tooltip picture. The key combines
        /// hit test, row and column, so moving to another cell shows a new tooltip.
        /// </summary>
        private void ToolTipControllerGridGetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            // Only tooltips for this grid are answered.
            if (e.SelectedControl != this.gridControl)
            {
                return;
            }

            ToolTipControlInfo info = null;

            if (this.gridControl.GetViewAt(e.ControlMousePosition) is not GridView view)
            {
                return;
            }

            GridHitInfo hitInfo = view.CalcHitInfo(e.ControlMousePosition);

            if (hitInfo.Column != this.gridColumnCode)
            {
                return;
            }

            if (hitInfo.HitTest == GridHitTest.RowCell)
            {
                // For example, row handle 3 gives the key RowCell3 followed by the column's field
                // name.
                object hitInfoObject = hitInfo.HitTest.ToString()
                                     + hitInfo.RowHandle.ToString(System.Globalization.CultureInfo.InvariantCulture)
                                     + hitInfo.Column.FieldName;
                string tooltipText = JVConvert.toString(view.GetRowCellValue(hitInfo.RowHandle, @"Command")).Trim();

                if (string.IsNullOrEmpty(tooltipText.Trim()))
                {
                    return;
                }

                // The text is a single space because the picture is what is shown; an empty text
                // would show no tooltip.
                info = new ToolTipControlInfo(hitInfoObject, @" ");
                // A command without a picture file gives no tooltip at all.
                info.ToolTipImage = this.GetTooltipImage(tooltipText);
                if (info.ToolTipImage is null)
                {
                    return;
                }
            }

            if (info != null)
            {
                e.Info = info;
            }
        }

        /// <summary>
        /// Loads "&lt;tooltip path&gt;&lt;name&gt;.png", where the name is the command text before
        /// '('. The picture is copied into a new Bitmap so the file is not kept open. A missing or
        /// unreadable file gives null.
        /// </summary>
        protected Image GetTooltipImage(string sCommand)
        {
            if (string.IsNullOrEmpty(sCommand))
            {
                return null;
            }

            // For "NAME(1)" the file name is the tooltip path followed by NAME.png. Text without
            // '(' is used whole.
            int nPos            = sCommand.IndexOf("(", StringComparison.Ordinal);
            string? sLookupName = nPos > -1 ? sCommand.Substring(0, nPos) : sCommand;
            string? sFileName   = JVPlatformMgr.GetCommandTooltipPath(this.Project.Platform) + sLookupName + @".png";
            if (!File.Exists(sFileName))
            {
                return null;
            }

            try
            {
                using (FileStream fs = new FileStream(sFileName, FileMode.Open, FileAccess.Read))
                using (Image image = Image.FromStream(fs))
                {
                    return new Bitmap(image);
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("Cannot load Tooltip image!\n" + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Only the text before the first '(' counts, trimmed, and it is compared without case
        /// against the known command names. On ISO platforms the cached "NAME.SUB" names are used;
        /// on other platforms the names from _dictCommands are used.
        /// </summary>
        protected bool IsValidCommand(string? sText)
        {
            if (string.IsNullOrEmpty(sText))
            {
                return false;
            }

            // command code may contain param list
            // extract only the command name
            int nPos = sText.IndexOf("(", StringComparison.Ordinal);
            if (nPos > -1)
            {
                // For example, "NAME (1)" becomes "NAME" before the lookup.
                sText = sText.Substring(0, nPos).Trim();
            }

            if (string.IsNullOrEmpty(sText))
            {
                return false;
            }

            if (IsISO)
            {
                foreach (KeyValuePair<string, string> item in this._dictCacheISOCommandNames)
                {
                    if (sText.Equals(item.Value, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            else
            {
                foreach (KeyValuePair<string, int> item in this._dictCommands)
                {
                    if (sText.Equals(item.Key, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        #endregion Commands

        /// <summary>
        /// Equality and hash use a GUID made per instance, so each editor equals only itself.
        /// OnPropertyChanged relies on this to recognise its own changes.
        /// </summary>
        public override int GetHashCode()
        {
            return _guid.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact-type test means a subclass instance never equals a MacroEditorGrid through
            // this overload.
            if (obj.GetType() != typeof(MacroEditorGrid)) return false;
            return Equals((MacroEditorGrid)obj);
        }

        public bool Equals(MacroEditorGrid? other)
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;

            // Two editors are equal only when their GUIDs match, which is the case only for the
            // same instance.
            return Equals(other._guid, this._guid);
        }

        private void UpdateMacroName(MacroItem? macro)
        {
            if (macro is null) return;

            // Object id 12 and name Start are shown as "12 - Start", the same id-and-name form
            // that the choice list uses.
            this.labelCurrentMacro.Text = macro.ObjectId.ToString() + @" - " + macro.Name;
        }

        private void BtnAddMacroClick(object sender, EventArgs e)
        {
            // The host handles adding or choosing a macro, and nothing in this editor changes
            // directly.
            if (_callbackSink is not null) 
                _callbackSink.SelectMacro();
        }

        private void BtnEditMacroClick(object sender, EventArgs e)
        {
            if (_macro is null) return;
            // The dialog gets the project pool together with the current name and id.
            DlgEditMacroSettings dlg = new DlgEditMacroSettings(Project.ObjectPool, _macro.Name, _macro.ObjectId);
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                // The new name and id are written straight to the macro, and the editor is marked
                // modified even when both are unchanged.
                _macro.Name = dlg.NewName;
                _macro.ObjectId = dlg.NewObjectId;
                SetModifiedFlag(true);
            }
        }

        private void labelCurrentMacro_DoubleClick(object sender, EventArgs e)
        {
            // The label double-click opens the settings only while the edit button is visible, as
            // Init makes it in the ISO layout.
            if (btnEditMacro.Visible)
                BtnEditMacroClick(sender, e);
        }

        private void btnReplace_Click(object sender, EventArgs e)
        {
            // Replacing the macro is left to the host sink.
            if (_callbackSink is not null)
                _callbackSink.ReplaceMacro();
        }
    }
}
