/*
 * Shows the variables of a project's object pool as a filterable, sortable tree so that a user or
 * a COM host can pick one, optionally narrowed to a bit range, and returns the chosen name.
 * InitData turns a type bit mask into the list of allowed types, creates the child controls and
 * loads the pool into the tree. The Load handler then focuses the initial selection. Picking by
 * OK, double click, Enter or RequestResult runs DoFinalOkAction, which checks the node against the
 * allowed types and grid range, appends the bits token and notifies OkAction, UserTakenAction and
 * the COM sink. Bit filter texts are kept per node across focus changes, and the tree layout is
 * saved to the application layout file on OK, Cancel, Escape and leaving.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Environment;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.JetViewSystem.TagDbFile;
using Solnolia.Controls.DevExpressExtensions.XtraTreeList;
using Solnolia.Controls.Properties;
using Solnolia.JetComponentFactory.Base;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Localization;
using DevExpress.XtraTreeList.Nodes;

#endregion

namespace Solnolia.Controls.Dialogs.DlgSelectDynVariable.SelectSTXVariable
{
    /// <summary>
    /// Exposed to COM under a fixed class id and ProgId with no generated class interface, so COM
    /// clients reach it only through ISelectSTXVariable; changing the Guid or ProgId breaks
    /// existing registrations.
    /// </summary>
    [ComVisible(true)]
    [Guid("ACB9CD29-0FC6-4B25-90FC-840D52E474DA")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("JetControls.SelectSTXVariable")]
    public class UCSelectSTXVariable : UserControl, ISelectSTXVariable
    {
        /// <summary>
        /// Bit filter text last entered for each tree node, such as "3-7". It is saved when focus
        /// leaves a node and restored into the bits editor when the node is focused again, and
        /// SelectItem seeds it from the bits part of the initial name.
        /// </summary>
        private readonly Dictionary<JVVarTreeNode, string> _dictBitFilter = new Dictionary<JVVarTreeNode, string>();

        /// <summary>
        /// Every non-deleted pool variable loaded by LoadData, keyed by object id;
        /// ObjectPool_ItemAdded uses it to tell whether an added variable is already listed before
        /// reloading the tree.
        /// </summary>
        private readonly Dictionary<uint, VariableItem> _dictVariables = new Dictionary<uint, VariableItem>();

        // JVVS-5306
        private readonly bool _hideOkAndCancel = true; // JVVS5306 ==> Always hide Buttons

        /// <summary>
        /// When true, AddNewVariable creates the variable in the project and waits for the pool's
        /// add event; when false it hands the name back to the caller with a JVSAddingNew: prefix.
        /// </summary>
        private readonly bool _addNewVarInside = true;

        /// <summary>
        /// COM callback set by Initialize; DoFinalOkAction passes the final name to its OnOK when
        /// the sink is set.
        /// </summary>
        private ISelectSTXVariableSink _comSink;

        /// <summary>
        /// Project whose object pool is listed; with null, LoadData loads nothing and
        /// AddNewVariable returns at once.
        /// </summary>
        private JVProjectItem _project;

        private IContainer components;

        /// <summary>
        /// Pool cached by the ObjectPool property after its first successful lookup.
        /// </summary>
        private ObjectPool _objectPool;

        /// <summary>
        /// Types a selection may have, built by InitData from the caller's mask; IsValidSelection
        /// tests nodes against it, and the add button is hidden when it contains XYGraph.
        /// </summary>
        private List<JVSVarType> _listValidVarTypes;

        /// <summary>
        /// Popup content of the bits editor, created once by InitLookupEditor; each change of its
        /// range is copied into the editor text.
        /// </summary>
        private BitsRangeTracker _bitsRangeTracker;

        /// <summary>
        /// Data record of the focused node, updated by TreeListVariablesFocusedNodeChanged.
        /// </summary>
        private JVVarTreeNode _selectedNode;

        /// <summary>
        /// Type of the variable being added. AddNewVariable sets it once the add dialog returns OK,
        /// and ObjectPool_ItemAdded acts only while it is not None and resets it afterwards.
        /// </summary>
        private JVSVarType _ResultVarType = JVSVarType.None;

        /// <summary>
        /// Last result name. It holds the node's ResultValue plus an optional ".bits" suffix, null
        /// after a failed validation, or the name set by AddNewVariable; OnLeave falls back to the
        /// initial selection while it is empty.
        /// </summary>
        private string _sResultVarName = "";

        /// <summary>
        /// Key under which the tree list's column layout is read from and written to the shared
        /// application layout file.
        /// </summary>
        private Guid SelectSTXVariableLayoutGuid = new Guid("5AB8EC34-9B00-4799-AAE2-9A38A7999CAC");

        private JVTreeList _treeListVariables;

        private TreeListColumn treeListColumnName;

        private TreeListColumn treeListColumnAddress;

        private TreeListColumn treeListColumnObjectID;

        private TreeListColumn treeListColumnType;

        private ImageList imageListVarIcons;

        private SimpleButton btnAddNew;

        private Label lblBits;

        /// <summary>
        /// Text editor for the bit range, such as "5" or "3-7", with the BitsRangeTracker as its
        /// drop-down; OnSelectionChanged enables it only for nodes that can have a bit filter.
        /// </summary>
        private PopupContainerEdit lookUpEditBits;

        private SimpleButton btnOK;

        private SimpleButton btnCancel;

        /// <summary>
        /// Damit Allgemein der Vergleich die Reihenfolge in unserer Variablenliste nicht ändert.
        /// (Auslesen von der Reihenfolge aus der JVDB nicht möglich, daher die Reihenfolge selber bestimmen.)
        /// </summary>
        private TreeNodeCompareHelper _treeNodeCompareHelper;

        /// <summary>
        /// Speichert die initiale Selektion für den Cancelfall.
        /// </summary>
        private string _sInitialSelection;

        /// <summary>
        /// Ruft die Grid-Range ab/legt diese fest.
        /// ( Wird kein Grid verwendet, kann man hier einen ungültigen Bereich übergeben (-1 -1 -1 -1) )
        /// Wird GridRange verwendet, dann liefert diese Methode auch Arrays zurück, dessen Anzahl der Variablen in der Selektion übereinstimmt.
        /// </summary>
        private JVGridRange GridRange { get; set; }

        #region consructor/destructor

        /// <summary>
        /// default ctor
        /// </summary>
        public UCSelectSTXVariable()
        {
            // No project, so nothing is loaded; the -1 range is the no-grid value described for
            // GridRange.
            _project = null;
            GridRange = new JVGridRange(-1, -1, -1, -1);

            // The tree list is created only by InitializeComponent inside InitData, so here
            // ReadLayout finds no tree list and does nothing.
            ReadLayout();
        }

        /// <summary>
        /// ctor with project, current value and valid types
        /// </summary>
        /// <param name="project">project item, or NULL if no project is available</param>
        /// <param name="sCurrentValue">the current var name</param>
        /// <param name="nVarTypes">the valid var types as bit fields (0, bool, number, string or any)</param>
        /// <param name="gridRange">Wird keine Grid-Behandlung gewünscht, dann einen ungültigen Wert angeben (-1, -1, -1,- 1). Andernfalls werden auch Arrays und GridCompatible-Typen zurückgeliefert.</param>
        /// <param name="hideOkCancel">true, wenn die OK/Cancel-Buttons nicht angezeigt werden sollen</param>
        /// <param name="addNewVarInside">true, wenn neue Variablen direkt hier angelegt werden sollen</param>
        public UCSelectSTXVariable(JVProjectItem project, string sCurrentValue, int nVarTypes, JVGridRange gridRange, bool hideOkCancel = true, bool addNewVarInside = true)
        {
            // InitData reads _hideOkAndCancel when it sets button visibility, so both flags are
            // assigned before that call.
            _hideOkAndCancel = hideOkCancel;
            _addNewVarInside = addNewVarInside;

            GridRange = gridRange;
            InitData(project, sCurrentValue, nVarTypes);

            // Runs after InitData because the tree list whose layout is restored is created there.
            ReadLayout();
        }

        #endregion

        #region ISelectSTXVariable members

        /// <summary>
        /// Rebuilds the control for a project: it turns the type mask into _listValidVarTypes,
        /// creates the child controls, loads the pool variables and sets button visibility.
        /// Example: a mask with only the BOOL and STRING flags gives [BOOL, STRING]. A zero or
        /// negative mask gives BOOL, NUMBER and STRING. A mask holding every bit of Any gives only
        /// Any, which IsValidSelection accepts for any node.
        /// </summary>
        public void InitData(JVProjectItem project, string sCurrentValue, int nVarTypes = 0)
        {
            _project = project;
            // Kept so that the Load handler can focus this name and OnLeave can fall back to it
            // when no result was taken.
            _sInitialSelection = sCurrentValue;
            // Stored filters belong to nodes of the previous tree, so they are dropped before the
            // tree is rebuilt.
            _dictBitFilter.Clear();

            // Does nothing while the bits editor has not yet been created by InitializeComponent
            // or while the tracker already exists; the Load handler and OnSelectionChanged call it
            // again later.
            InitLookupEditor();

            if (nVarTypes < 1)
            {
                _listValidVarTypes = new List<JVSVarType>
                {
                    JVSVarType.BOOL,
                    JVSVarType.NUMBER,
                    JVSVarType.STRING
                };
            }
            else
            {
                _listValidVarTypes = new List<JVSVarType>();

                // Every bit of Any must be present; only Any is then kept, and the single types
                // are not listed.
                if ((nVarTypes & (int)JVSVarType.Any) == (int)JVSVarType.Any)
                {
                    _listValidVarTypes = new List<JVSVarType>
                    {
                        JVSVarType.Any
                    };
                }
                else
                {
                    // Each enum value whose bits are all contained in the mask is taken, so a
                    // combined enum value is also added when all of its bits are set.
                    foreach (JVSVarType type in Enum.GetValues(typeof(JVSVarType)))
                    {
                        if (type != JVSVarType.None && (nVarTypes & (int)type) == (int)type)
                        {
                            _listValidVarTypes.Add(type);
                        }
                    }

                    // A positive mask that matches no enum value falls back to the same three
                    // basic types as a zero mask.
                    if (_listValidVarTypes.Count == 0)
                    {
                        _listValidVarTypes = new List<JVSVarType>
                        {
                            JVSVarType.BOOL,
                            JVSVarType.NUMBER,
                            JVSVarType.STRING
                        };
                    }
                }
            }

            // The localizers are installed before the controls are created so that the tree list
            // and the editors pick them up.
            TreeListLocalizer.Active = new TreeListLocalizer();
            Localizer.Active = new Localizer();
            // Creates the child controls and wires their events; every later step in this method
            // needs them.
            InitializeComponent();
            // SelectItem sets the cursor back to the default once it finds and focuses a node.
            Cursor.Current = Cursors.WaitCursor; // sets the cursor to a wait cursor (hour glass with mouse cursor)

            // Node images come from imageListVarIcons; TreeListVariablesGetSelectImage chooses the
            // index for each node.
            _treeListVariables.SelectImageList = imageListVarIcons;
            _treeListVariables.GetSelectImage += TreeListVariablesGetSelectImage;

            // Passes the same project that was just stored in _project.
            LoadData(project);

            // The add dialog offers only bool, number, string and array types; the button is
            // hidden when XY graph variables are wanted.
            btnAddNew.Visible = !_listValidVarTypes.Contains(JVSVarType.XYGraph);

            // JVVS-5306
            if (_hideOkAndCancel)
            {
                // With hidden buttons the add button is hidden too, whatever the XYGraph rule
                // above chose; the host can then work through RequestResult, GetXMLResult and
                // AddNewVariable.
                btnAddNew.Visible = false;
                btnOK.Visible = false;
                btnCancel.Visible = false;
            }
        }

        /// <summary>
        /// the result variable name
        /// </summary>
        public string ResultVarName
        {
            get
            {
                return _sResultVarName;
            }
        }

        /// <summary>
        /// the var type of the result variable.
        /// </summary>
        public JVSVarType ResultVarTyp
        {
            get
            {
                return _ResultVarType;
            }
        }

        /// <summary>
        /// request a result from the control.
        /// </summary>
        public void RequestResult()
        {
            // Uses the focused node rather than a click position; DoFinalOkAction validates it and
            // may show its own message.
            JVVarTreeNode node = _treeListVariables.GetDataRecordByNode(_treeListVariables.FocusedNode) as JVVarTreeNode;
            if (node != null)
            {
                DoFinalOkAction(node);
            }
            else
            {
                MessageBox.Show(this, @"Please select an item.", Resources.MessageBox_Information, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// init control with a project, a current selection and valid vartypes as combination of bits
        /// </summary>
        /// <param name="guidProject">the project guid</param>
        /// <param name="sCurrentValue">the current var name</param>
        /// <param name="nVarTypes">the valid var types as bit fields (0, bool, number, string or any)</param>
        /// <param name="sink">a sink to handle events</param>
        public void Initialize(Guid guidProject, string sCurrentValue, int nVarTypes, ISelectSTXVariableSink sink)
        {
            // COM entry point: stores the sink for DoFinalOkAction and resolves the project from
            // its guid before running the common InitData path.
            _comSink = sink;
            _project = Model.Instance.GetProjectFromGuid(guidProject);

            InitData(_project, sCurrentValue, nVarTypes);
        }

        /// <summary>
        /// the result as xml string.
        /// </summary>
        /// <returns>the xml string</returns>
        public string GetXMLResult()
        {
            // Reset first so that a failed validation leaves no stale name. Unlike
            // DoFinalOkAction, this method raises no events and does not call the sink; it only
            // builds and returns the name, or the text "<invalid selection>" when nothing valid is
            // focused.
            _sResultVarName = null;

            JVVarTreeNode node = _treeListVariables.GetDataRecordByNode(_treeListVariables.FocusedNode) as JVVarTreeNode;
            // IsValidSelection shows a message box when the type does not match, so this call can
            // open UI.
            if (node == null || !IsValidSelection(node))
            {
                return "<invalid selection>";
            }

            _sResultVarName = node.ResultValue;

            // Example: ResultValue "Speed" with the bits editor holding "7-3" returns "Speed.3-7".
            // An empty or out-of-range bits text adds nothing.
            if (node.CanHavBitFilter)
            {
                string sBitsToken = CreateBitsTokenFromString(lookUpEditBits.EditValue);
                if (!string.IsNullOrEmpty(sBitsToken))
                {
                    _sResultVarName += ".";
                    _sResultVarName += sBitsToken;
                }
            }

            return _sResultVarName;
        }

        /// <summary>
        /// add a new variable to the project
        /// </summary>
        public void AddNewVariable()
        {
            // Reset so that a pool add event arriving without a confirmed dialog is ignored by
            // ObjectPool_ItemAdded.
            _ResultVarType = JVSVarType.None;

            if (_project == null)
            {
                return;
            }

            // Modal - in Anwendung
            var dlg = new DlgAddNewVar(_project.Guid, JVSVarType.BOOL | JVSVarType.NUMBER | JVSVarType.STRING | JVSVarType.ARRAY);
            // A cancelled dialog leaves _ResultVarType at None and the result name unchanged.
            if (dlg.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            _ResultVarType = dlg.VarType;

            // Inside mode: the handler is subscribed before AddNewVar so that the pool's add event
            // for the new variable is not missed; the handler removes itself on its first call.
            if (_addNewVarInside)
            {
                // Varianten
                ObjectPool.ItemAdded += ObjectPool_ItemAdded;
                // Kept so that ObjectPool_ItemAdded can give the new pool item this name and
                // select it.
                _sResultVarName = dlg.VarName;

                // Erstellen der neuen Variable in der Datenbank und StxMem
                Model.Instance.AddNewVar(_project.Guid, dlg.VarName, dlg.VarType, false);
            }
            else
            {
                // An Caller delegieren
                _sResultVarName = "JVSAddingNew:" + dlg.VarName;
                // Caller mode: the name carries the JVSAddingNew: prefix to mark it as still to be
                // created. The events are raised as after a normal OK, but the COM sink is not
                // called.
                OnOkAction();
                OnUserTakenAction();
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// init the lookup editor for bits
        /// </summary>
        protected void InitLookupEditor()
        {
            // Guards against running before InitializeComponent and against building a second
            // tracker on repeated calls.
            if (lookUpEditBits == null || _bitsRangeTracker != null)
            {
                return;
            }

            _bitsRangeTracker = new BitsRangeTracker
            {
                Dock = DockStyle.Fill
            };

            // Default width of 16 bits until OnSelectionChanged applies the focused node's
            // MaxBitCount.
            _bitsRangeTracker.SetMaxBitCount(16);
            // Every range change in the popup writes the tracker's Value back to the editor text.
            _bitsRangeTracker.PropertyChanged += RangeTrackerPropertyChanged;

            PopupContainerControl popCtrl = new PopupContainerControl();
            popCtrl.Controls.Add(_bitsRangeTracker);

            // The tracker becomes the editor's drop-down; QueryPopUp syncs it from the text before
            // each opening.
            lookUpEditBits.Properties.PopupControl = popCtrl;
            lookUpEditBits.Properties.PopupFormSize = new Size(275, 80);
            lookUpEditBits.QueryPopUp += LookUpEditBitsQueryPopUp;
        }

        /// <summary>
        /// lookup editor query popup event handler
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the event args</param>
        protected void LookUpEditBitsQueryPopUp(object sender, CancelEventArgs e)
        {
            // Text typed by hand is pushed into the tracker each time the popup opens, so the
            // popup shows the current text rather than the last range picked.
            _bitsRangeTracker.SetRange(JVConvert.toString(lookUpEditBits.EditValue));
        }

        /// <summary>
        /// range tracker property changed event handler
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the event args</param>
        protected void RangeTrackerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            lookUpEditBits.EditValue = _bitsRangeTracker.Value;
        }

        /// <summary>
        /// on load handler
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the event args</param>
        protected void UCSelectSTXVariable_Load(object sender, EventArgs e)
        {
            // Builds the tracker if needed: InitData's first call ran before the bits editor
            // existed.
            InitLookupEditor();

            // The initial name is located in the tree and its bits part is restored for that node.
            if (!string.IsNullOrEmpty(_sInitialSelection))
            {
                SelectItem(_sInitialSelection);
            }
            else
            {
                // Wird kein Variablenname mitgegeben, so ist ein AutoFilterItem selektiert.
                // Die Selektion auf nothing stellen.
                _treeListVariables.FocusedNode = _treeListVariables.Nodes.AutoFilterNode;
                _treeListVariables.Focus();
            }

            // Subscribed at load so that the header menu loses its column customization entry.
            _treeListVariables.PopupMenuShowing += OnTreeListPopupMenuShowing;
        }

        /// <summary>
        /// removes the column customization entry from the column header menu
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the event args</param>
        private void OnTreeListPopupMenuShowing(object sender, DevExpress.XtraTreeList.PopupMenuShowingEventArgs e)
        {
            // Removes the column customization item from the menu shown when right-clicking behind
            // the last column header; other menus are left as they are.
            TreeList treeList = sender as TreeList;
            if (treeList == null)
            {
                return;
            }

            TreeListHitInfo hitInfo = treeList.CalcHitInfo(e.Point);
            if (hitInfo.HitInfoType == DevExpress.XtraTreeList.HitInfoType.BehindColumn)
            {
                // Menu items carry localized captions, so the entry is found by comparing each
                // caption with the active localizer's text for the matching string id.
                string sCaption = TreeListLocalizer.Active.GetLocalizedString(GetMenuColumnCustomizationStringId(treeList));
                foreach (DXMenuItem item in e.Menu.Items)
                {
                    if (item.Caption == sCaption)
                    {
                        e.Menu.Items.Remove(item);
                        // Returns right after the removal because the collection being enumerated
                        // has just changed.
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// the string id of the column customization menu entry
        /// </summary>
        /// <param name="treeList">the tree list</param>
        /// <returns>the string id</returns>
        private TreeListStringId GetMenuColumnCustomizationStringId(TreeList treeList)
        {
            // Banded tree lists use a different caption: bands count as shown when ShowBandsMode
            // is True, or when it is Default and at least one band is defined.
            if (treeList.OptionsView.ShowBandsMode == DefaultBoolean.True || (treeList.OptionsView.ShowBandsMode == DefaultBoolean.Default && treeList.Bands.Count > 0))
            {
                return TreeListStringId.MenuColumnBandCustomization;
            }

            return TreeListStringId.MenuColumnColumnCustomization;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Load all validated type into the tree
        /// </summary>
        /// <param name="project"></param>
        protected void LoadData(JVProjectItem project)
        {
            // Cleared even when no project is given, so a null project leaves the id lookup empty.
            _dictVariables.Clear();
            if (project == null)
            {
                return;
            }

            // Item caching in the tag database helper is switched on while the tree is built.
            TagDBHelper.UseItemCaching = true;

            if (ObjectPool != null)
            {
                // Alle Variablen aller Variablengruppen holen
                SortedDictionary<string, VariableItem> dictVarSource = new SortedDictionary<string, VariableItem>();
                foreach (ObjectPoolItem item in ObjectPool.GetAll())
                {
                    VariableItem var = item as VariableItem;
                    // Variables flagged for deletion are left out of both the tree and
                    // _dictVariables.
                    if (var != null && !var.MarkedToDelete)
                    {
                        // Keyed by name, so the children are added in name order. A later variable
                        // with the same name replaces an earlier one here, while _dictVariables
                        // keeps both by object id.
                        dictVarSource[var.Name] = var;
                        _dictVariables[var.ObjectId] = var;
                    }
                }

                // Alle Variablen in die Baumstruktur legen
                JVVarTreeNode treeNode = new JVVarTreeNode(project);
                // A single root node for the project holds every variable as a child; the tree
                // list binds to it as its data source.
                foreach (string sKey in dictVarSource.Keys)
                {
                    treeNode.AddChild(dictVarSource[sKey]);
                }

                // Daten fuer das Gridcontrol holen
                _treeListVariables.DataSource = treeNode;
                // Makes the tree list build its nodes now, so FindTreeNode and SelectItem can
                // search them right after loading.
                _treeListVariables.ForceInitialize();

                TagDBHelper.UseItemCaching = false;
            }
        }

        /// <summary>
        /// Sucht den Knoten eines Baumes mit gegebener Baumstruktur.
        /// Name muss im folgendem Format uebergeben werden:
        ///  einSignalVar
        ///  123-einVarable
        ///  Intstruction>123-einSignalVariable
        /// </summary>
        /// <param name="sName">Name der Variable</param>
        /// <returns>Knoten</returns>
        protected TreeListNode FindTreeNode(string sName)
        {
            // Turns a stored name into a path of captions and walks the tree from its top level.
            // Example: "Group>Var.3" drops ".3" and yields the tokens Group and Var, while
            // "12-Var" yields only Var. A null or empty name, or one that leaves no tokens, gives
            // null.
            if (string.IsNullOrEmpty(sName))
            {
                return null;
            }

            // Ein eventuell bei Sammelvariablen auftretendes 'Sammelvariablen-ID->' entfernen.
            int nStart = sName.IndexOf('-');
            // Everything up to and including the first '-' is cut off, so a '-' anywhere in the
            // name, including inside a '>' path, removes all text before it.
            if (nStart > -1)
            {
                sName = sName.Substring(nStart + 1);
            }

            // Falls die Selektion über einen Bitfilter definiert wurde: Bitfilter auf den richtigen Variablenname einschränken.
            nStart = sName.LastIndexOf('.');
            // A '.' is read as the start of a bit filter, so "Var.2-4" searches for Var.
            if (nStart > -1)
            {
                sName = sName.Substring(0, nStart);
            }

            // Name der Variable wird aufgesplittet. zB 'Intruction>123-aVariable'
            // wird aufgesplittet in folgende Tokens Intruction, 123, aVariable
            var tokens = new List<string>();
            string[] splitted = sName.Split('>');
            foreach (string split in splitted)
            {
                // Leading and trailing '-' and spaces are removed; a token that ends up empty is
                // skipped.
                string s = split.Trim('-').Trim();

                // Diese Tokens dürfen nicht gespeichert werden, wenn sie mit '-' als Auswahl angegeben wurden
                if (s.Length < 1)
                {
                    continue;
                }

                tokens.Add(s);
            }

            // Suche die Spalte 'Name' im Controll
            TreeListColumn colName = _treeListVariables.Columns["Name"];

            // Starte die Suche der richtigen Knotenverknuepfung von der Wurzel aus
            int nCounter = 0;
            // The walk starts at the top-level nodes, and foundParent tracks the deepest match so
            // far.
            TreeListNodes searchNodes = _treeListVariables.Nodes;
            TreeListNode foundParent = null;

            // Durchlaufe die Tokens. In 'UCTreeControl' zB wird 'Intruction>123-aVariable' folgende Struktur:
            // game
            //      IN
            //          Intruction
            //              123-aVariable
            //
            //  Dann wird von der Wurzel aus immer mit den naechsten Folgekindern gesucht
            //  bis die Liste der Tokens vollstaendig abgearbeitet wurde.
            foreach (string t in tokens)
            {
                // Stays false when no sibling matches this token. The method then returns the
                // deepest parent matched so far, or null if the first token fails, and SelectItem
                // focuses that parent.
                bool bResetSearch = false;

                // Durchlaufe alle Wurzelknoten um einen exakten Treffer zu Suchen
                foreach (TreeListNode node in searchNodes)
                {
                    // Case-insensitive ordinal match against the display text of the Name column;
                    // only the first matching sibling is followed.
                    if (node.GetDisplayText(colName).Equals(t, StringComparison.OrdinalIgnoreCase))
                    {
                        // Für die letzte Variable im Filter ersten Treffer verwenden
                        if (nCounter == tokens.Count - 1)
                        {
                            return node;
                        }

                        // Gefunden - erzwinge ein Expand des Knotens falls hier noch Unterknoten hängen sollten
                        node.Expanded = true;

                        // es gibt keine weiter Unterknoten
                        if (!node.HasChildren)
                        {
                            return foundParent;
                        }

                        // ansonsten suche auf Basis der gefundenen Unterknoten weiter  und überschreibe bisheriges Ergebnis
                        bResetSearch = true;
                        // The matched node was expanded above so that its children are present and
                        // visible for the next token.
                        foundParent = node;
                        break;
                    }
                }

                // nichts gefunden?
                if (!bResetSearch)
                {
                    // letzten Partial-Hit-Parent zurückliefern. Der sollte der der höchstöätige Treffer sein.
                    return foundParent;
                }

                // The next token is searched only among the children of this match.
                searchNodes = foundParent.Nodes;

                nCounter++;
            }

            // Nichts gefunden
            return null;
        }

        /// <summary>
        /// Selects an item in the tree by a given path name.
        /// Expands all nodes in the path.
        /// </summary>
        /// <param name="sName">path to item The path uses the Appendix.Name Pattern
        /// Sample: Appendix1.Appendix2.ItemName
        /// </param>
        protected void SelectItem(string sName)
        {
            // FindTreeNode may return a partial match, which is a parent; that parent is then
            // focused instead of the variable.
            TreeListNode node = FindTreeNode(sName);
            if (node == null)
            {
                return; // nothing to do
            }

            // The parent is expanded so that the focused node is visible.
            if (node.ParentNode != null)
            {
                node.ParentNode.Expanded = true;
            }

            JVVarTreeNode root = _treeListVariables.DataSource as JVVarTreeNode;
            if (root != null)
            {
                // The root's own search gets the name without a leading '@' and without the part
                // after the last '.', so "@Var.3-7" searches for Var; a '.' at index 0 is kept.
                string sSearch = sName.TrimStart('@');

                int npos = sSearch.LastIndexOf('.');
                if (npos > 0)
                {
                    sSearch = sSearch.Substring(0, npos);
                }

                JVVarTreeNode selectedNode = root.FindSelection(sSearch);
                if (selectedNode != null && selectedNode.CanHavBitFilter)
                {
                    // The bits are stored before focusing because setting FocusedNode raises
                    // FocusedNodeChanged, and its OnSelectionChanged reads this dictionary into
                    // the bits editor.
                    string sBits = ExtractBitsTokenFromString(sName);
                    if (!string.IsNullOrEmpty(sBits))
                    {
                        _dictBitFilter[selectedNode] = sBits;
                    }
                }
            }

            _treeListVariables.FocusedNode = node;
            _treeListVariables.Focus();
            // Ends the wait cursor set in InitData.
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// check whether valid selection exists or not.
        /// </summary>
        /// <returns>returns true if valid selection, false otherwise.</returns>
        protected bool IsValidSelection(JVVarTreeNode node)
        {
            // Checks run in a fixed order, and the first one that decides wins. Any accepts the
            // node, the grid and XY graph rules either accept or reject outright, and then come
            // the plain class checks and finally the tag database item's own type. Each rejection
            // shows a message box, so callers do not report the failure again.
            if (node == null)
            {
                return false;
            }

            if (_listValidVarTypes.Contains(JVSVarType.Any))
            {
                return true;
            }

            // The grid rules apply only when GridCompatible is allowed, the grid range is valid
            // and the node has a tag database item; a node without that item falls through to the
            // later checks.
            if (_listValidVarTypes.Contains(JVSVarType.GridCompatible) && GridRange.IsValid && node.TagDBItem != null)
            {
                // A single cell accepts only a basic type or an array of basic types; larger
                // ranges also accept arrays and arrays of structs that fit the range.
                if (GridRange.ColCount == 1 && GridRange.RowCount == 1 && !node.TagDBItem.IsJet32BasicType() && !node.TagDBItem.IsJet32ArrayOfBasicTypes())
                {
                    MessageBox.Show(this, @"Please select an item with a valid type. " + CreateValidTypeList(_listValidVarTypes), Resources.MessageBox_Information, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }

                if (node.TagDBItem.IsJet32BasicType())
                {
                    return true;
                }

                if (node.TagDBItem.IsJet32ArrayOfBasicTypes()) // ==> array of scalar types (int,float,...)
                {
                    return true;
                }

                if (node.TagDBItem.IsGridCompatibleArray(GridRange))
                {
                    return true;
                }

                if (node.TagDBItem.IsArrayOfStructAndIsGridCompatible(GridRange))
                {
                    return true;
                }

                MessageBox.Show(this, @"Please select an item with a valid type for the selected grid cell(s).", Resources.MessageBox_Information, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            // XY graph check: nodes with a tag database item ask that item, and other array
            // variables must hold bool or number elements in exactly two dimensions, the second of
            // length 2.
            if (_listValidVarTypes.Contains(JVSVarType.XYGraph))
            {
                bool isXyGraphCompatible = false;
                if (node.TagDBItem != null)
                {
                    isXyGraphCompatible = node.TagDBItem.IsXYGraphCompatible();
                }
                else if (node.VarItem is ArrayVariableItem)
                {
                    if (node.VarItem.SourceVarType == Jet32DataTypes.BOOL || node.VarItem.SourceVarType == Jet32DataTypes.NUMBER)
                    {
                        // Typ ist grundsätzlich richtig. Nun noch checken, ob XYGraphCompatible
                        if (!string.IsNullOrEmpty(node.VarItem.SourceDimensions))
                        {
                            // Format: [3][2]
                            string[] sDims = node.VarItem.SourceDimensions.Trim().TrimStart('[').Split('[');
                            // Example: "[3][2]" is trimmed to "3][2]" and split into "3]" and
                            // "2]", giving dim1 3 and dim2 2, which is accepted. "[4][3]" fails on
                            // the second dimension, and "[5]" gives a single part and is rejected.
                            if (sDims.Length == 2)
                            {
                                int dim1 = JVConvert.toInt(sDims[0].TrimEnd(']'));
                                int dim2 = JVConvert.toInt(sDims[1].TrimEnd(']'));
                                isXyGraphCompatible = dim1 > 0 && dim2 == 2;
                            }
                        }
                    }
                }

                if (isXyGraphCompatible)
                {
                    return true;
                }

                MessageBox.Show(this, @"Please select an item with a valid type for a XYGraph.", Resources.MessageBox_Information, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            // The plain checks compare the allowed list with the runtime class of the node's
            // variable item.
            if (_listValidVarTypes.Contains(JVSVarType.BOOL) && node.VarItem is BoolVariableItem)
            {
                return true;
            }

            if (_listValidVarTypes.Contains(JVSVarType.NUMBER) && node.VarItem is NumberVariableItem)
            {
                return true;
            }

            if (_listValidVarTypes.Contains(JVSVarType.STRING) && node.VarItem is StringVariableItem)
            {
                return true;
            }

            if (_listValidVarTypes.Contains(JVSVarType.ARRAY) && node.VarItem is ArrayVariableItem)
            {
                return true;
            }

            if (_listValidVarTypes.Contains(JVSVarType.STRUCT) && node.VarItem is StructVariableItem)
            {
                return true;
            }

            // An array counts under StringArray only when its elements are a string, a string
            // reference or a string constant.
            if (_listValidVarTypes.Contains(JVSVarType.StringArray) && node.VarItem is ArrayVariableItem)
            {
                Jet32DataTypes sourceTyp = node.VarItem.SourceVarType;
                if (sourceTyp == Jet32DataTypes.STRING || sourceTyp == Jet32DataTypes.STRING_REF || sourceTyp == Jet32DataTypes.STRING_CONST)
                {
                    return true;
                }
            }

            // Last step: the type reported by the node's tag database item is looked up in the
            // allowed list.
            if (node.TagDBItem != null && _listValidVarTypes.Contains(node.TagDBItem.GetJVSVarType()))
            {
                return true;
            }

            MessageBox.Show(this, @"Please select an item with a valid type. " + CreateValidTypeList(_listValidVarTypes), Resources.MessageBox_Information, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            return false;
        }

        /// <summary>
        /// Create a readable string with the valid types.
        /// </summary>
        /// <param name="listValidVarTypes">a list with the valid var types.</param>
        /// <returns>the readable string.</returns>
        protected string CreateValidTypeList(List<JVSVarType> listValidVarTypes)
        {
            // Builds the hint for the type message. Example: [BOOL, NUMBER, STRING] gives "Valid
            // types are: bool,number,string", and [FLOAT] gives "Valid type is: float". nCount
            // counts every listed type, including those that add no text, such as Any.
            int nCount = 0;

            string sReturn = "";

            foreach (JVSVarType typ in listValidVarTypes)
            {
                nCount++;
                // A comma is written before the next entry once the text is no longer empty, and
                // commas at either end are trimmed after the loop.
                if (sReturn != "")
                {
                    sReturn += ",";
                }

                switch (typ)
                {
                    case JVSVarType.BOOL:
                    {
                        sReturn += "bool";
                        break;
                    }

                    case JVSVarType.NUMBER:
                    {
                        sReturn += "number";
                        break;
                    }

                    case JVSVarType.STRING:
                    {
                        sReturn += "string";
                        break;
                    }

                    case JVSVarType.FLOAT:
                    {
                        sReturn += "float";
                        break;
                    }

                    case JVSVarType.OUTPUT:
                    {
                        sReturn += "output";
                        break;
                    }

                    case JVSVarType.INPUT:
                    {
                        sReturn += "input";
                        break;
                    }

                    case JVSVarType.FLAG:
                    {
                        sReturn += "flag";
                        break;
                    }

                    case JVSVarType.ARRAY:
                    {
                        sReturn += "array of scalar types (int,float,...)";
                        break;
                    }

                    case JVSVarType.StringArray:
                    {
                        // When ARRAY is also allowed, its text is the one shown, so nothing is
                        // added for string arrays.
                        if (!listValidVarTypes.Contains(JVSVarType.ARRAY))
                        {
                            sReturn += "array of strings";
                        }

                        break;
                    }

                    default:
                    {
                        break;
                    }
                }
            }

            sReturn = sReturn.Trim(',');

            if (nCount > 1)
            {
                sReturn = "Valid types are: " + sReturn;
            }
            else
            {
                sReturn = "Valid type is: " + sReturn;
            }

            return sReturn;
        }

        /// <summary>
        /// on selection changed event handler
        /// </summary>
        /// <param name="varNode">the selected jet view node</param>
        protected void OnSelectionChanged(JVVarTreeNode varNode)
        {
            // Clearing the text also means that FocusedNodeChanged later stores an empty filter
            // for this node.
            if (varNode == null || !varNode.CanHavBitFilter)
            {
                lookUpEditBits.Enabled = false;
                lookUpEditBits.EditValue = "";
            }
            else
            {
                string sFilter;
                // Restores the filter last stored for this node, or an empty text when it has
                // none.
                lookUpEditBits.EditValue = _dictBitFilter.TryGetValue(varNode, out sFilter) ? sFilter : "";

                InitLookupEditor();
                if (_bitsRangeTracker != null)
                {
                    // The tracker's bit count follows the variable and replaces the default of 16.
                    _bitsRangeTracker.SetMaxBitCount(varNode.MaxBitCount);
                }

                lookUpEditBits.Enabled = true;
            }
        }

        /// <summary>
        /// tree list get select image event handler
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the event args</param>
        protected void TreeListVariablesGetSelectImage(object sender, GetSelectImageEventArgs e)
        {
            // use -1 to don't draw an icon. just whitespace for nice alignment
            e.NodeImageIndex = -1;

            // Index mapping for nodes with a variable item: 0 to 4 for bool, number, string, array
            // and struct from the StxJas source; 9 to 13 for the same kinds from OPC UA; 5 to 8
            // for other sources, where struct reuses 4. The indices are positions in
            // imageListVarIcons as filled in InitializeComponent.
            JVVarTreeNode treeNode = _treeListVariables.GetDataRecordByNode(e.Node) as JVVarTreeNode;
            if (treeNode != null && treeNode.VarItem != null)
            {
                // es gibt Variablen, bei denen aber nicht die richteigen Typen definiert sind. Daher hier testen ob die Nummer im richtigen Bereich aller MyType Variablenklassen
                // liegt.
                if (treeNode.VarItem.SourceLocation == DataSourceLocation.StxJas)
                {
                    if (treeNode.VarItem is BoolVariableItem)
                    {
                        e.NodeImageIndex = 0;
                    }
                    else if (treeNode.VarItem is NumberVariableItem)
                    {
                        e.NodeImageIndex = 1;
                    }
                    else if (treeNode.VarItem is StringVariableItem)
                    {
                        e.NodeImageIndex = 2;
                    }
                    else if (treeNode.VarItem is ArrayVariableItem)
                    {
                        e.NodeImageIndex = 3;
                    }
                    else if (treeNode.VarItem is StructVariableItem)
                    {
                        e.NodeImageIndex = 4;
                    }
                }
                else if (treeNode.VarItem.SourceLocation == DataSourceLocation.StxOpcUa) // opc ua variable
                {
                    if (treeNode.VarItem is BoolVariableItem)
                    {
                        e.NodeImageIndex = 9;
                    }
                    else if (treeNode.VarItem is NumberVariableItem)
                    {
                        e.NodeImageIndex = 10;
                    }
                    else if (treeNode.VarItem is StringVariableItem)
                    {
                        e.NodeImageIndex = 11;
                    }
                    else if (treeNode.VarItem is ArrayVariableItem)
                    {
                        e.NodeImageIndex = 12;
                    }
                    else if (treeNode.VarItem is StructVariableItem)
                    {
                        e.NodeImageIndex = 13;
                    }
                }
                else
                {
                    if (treeNode.VarItem is BoolVariableItem)
                    {
                        e.NodeImageIndex = 5;
                    }
                    else if (treeNode.VarItem is NumberVariableItem)
                    {
                        e.NodeImageIndex = 6;
                    }
                    else if (treeNode.VarItem is StringVariableItem)
                    {
                        e.NodeImageIndex = 7;
                    }
                    else if (treeNode.VarItem is ArrayVariableItem)
                    {
                        e.NodeImageIndex = 8;
                    }
                    else if (treeNode.VarItem is StructVariableItem)
                    {
                        e.NodeImageIndex = 4;
                    }
                }
            }
        }

        /// <summary>
        /// tree list double click event handler
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the event args</param>
        protected void TreeListVariablesDoubleClick(object sender, EventArgs e)
        {
            // Only a mouse double click carries a position. The node under the pointer is used,
            // not the focused one, and a click on empty space does nothing.
            MouseEventArgs mouseEvents = e as MouseEventArgs;

            if (mouseEvents != null)
            {
                TreeListHitInfo hitInfo = _treeListVariables.CalcHitInfo(mouseEvents.Location);
                if (hitInfo.Node != null)
                {
                    JVVarTreeNode node = _treeListVariables.GetDataRecordByNode(hitInfo.Node) as JVVarTreeNode;
                    if (node != null)
                    {
                        DoFinalOkAction(node);
                    }
                }
            }
        }

        /// <summary>
        /// tree list key up event handler
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the event args</param>
        protected void TreeListVariablesKeyUp(object sender, KeyEventArgs e)
        {
            // Return on a focused node runs DoFinalOkAction; unlike RequestResult, no message is
            // shown when no node record is found.
            if (e.KeyCode == Keys.Return && _treeListVariables.FocusedNode != null)
            {
                JVVarTreeNode node = _treeListVariables.GetDataRecordByNode(_treeListVariables.FocusedNode) as JVVarTreeNode;
                if (node != null)
                {
                    DoFinalOkAction(node);
                }
            }
        }

        /// <summary>
        /// tree list compare node values event handler
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the event args</param>
        protected void TreeListVariablesCompareNodeValues(object sender, CompareNodeValuesEventArgs e)
        {
            // Raised for the Name column, whose sort mode is custom; the helper is created on
            // first use and reused for every later comparison.
            if (_treeNodeCompareHelper == null)
            {
                _treeNodeCompareHelper = new TreeNodeCompareHelper();
            }

            _treeNodeCompareHelper.CompareCached(e);
        }

        /// <summary>
        /// tree list focused node changed event handler
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the event args</param>
        protected void TreeListVariablesFocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            // The bits text of the node losing focus is saved first, before OnSelectionChanged
            // overwrites the editor with the new node's filter.
            if (e.OldNode != null)
            {
                JVVarTreeNode oldNode = _treeListVariables.GetDataRecordByNode(e.OldNode) as JVVarTreeNode;
                if (oldNode != null)
                {
                    _dictBitFilter[oldNode] = JVConvert.toString(lookUpEditBits.EditValue);
                }
            }

            // Reset so that moving focus to no node, or to a node without a JVVarTreeNode record,
            // disables the bits editor.
            _selectedNode = null;
            if (e.Node != null)
            {
                _selectedNode = _treeListVariables.GetDataRecordByNode(e.Node) as JVVarTreeNode;
            }

            OnSelectionChanged(_selectedNode);
        }

        /// <summary>
        /// Holds the ObjectPool of the associated project/other object
        /// </summary>
        public ObjectPool ObjectPool
        {
            // Returns the cached pool once it has been found. While there is no project or no pool
            // manager it returns null; otherwise it asks the manager for the project's pool and
            // caches it. The cache is not cleared when InitData assigns another project.
            get
            {
                if (_objectPool != null)
                {
                    return _objectPool;
                }

                if (_project == null || NativeComponents.GetObjectPoolMgr() == null)
                {
                    return null;
                }

                _objectPool = NativeComponents.GetObjectPoolMgr().GetProjectObjectPool(_project.Guid);
                return _objectPool;
            }
        }

        /// <summary>
        /// Called when the new variable was added to the ObjectPool.
        /// Reloads the variable list and selects the new variable.
        /// </summary>
        /// <param name="obj">The created VariableItem</param>
        protected void ObjectPool_ItemAdded(ObjectPoolItem obj)
        {
            // Unsubscribed first, so the handler runs once for each subscription made by
            // AddNewVariable, whatever pool item arrives. The body acts only while a confirmed add
            // is pending, that is, while _ResultVarType is not None.
            ObjectPool.ItemAdded -= ObjectPool_ItemAdded;

            // Falls von außen eine Add-Verarbeitung versucht wurde - hier kein OnOkAction() ausführen!
            if (obj is VariableItem && _ResultVarType != JVSVarType.None)
            {
                VariableItem var = obj as VariableItem;

                // The pool item is given the name typed in the add dialog.
                if (!string.IsNullOrEmpty(_sResultVarName))
                {
                    var.Name = _sResultVarName;
                }

                // Falls die Variable schon in der Liste vorkommt ==> eigenständig in DB angelegt ==> nichts zu erledigen
                if (!_dictVariables.ContainsKey(var.ObjectId))
                {
                    // Rebuilds the tree with the new variable and focuses it by name.
                    LoadData(_project);
                    SelectItem(var.Name);
                }
            }

            // Reset so that later pool add events are not treated as the result of this add.
            _ResultVarType = JVSVarType.None;
        }

        /// <summary>
        /// OnUserTakenAction
        /// </summary>
        protected void OnUserTakenAction()
        {
            // The delegate is copied to a local before the null check, so a handler removed
            // between the check and the call does not lead to a call on null.
            EventHandler handler = UserTakenAction;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        /// <summary>
        /// OnOkAction
        /// </summary>
        protected void OnOkAction()
        {
            EventHandler handler = OkAction;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        /// <summary>
        /// do the final ok actions.
        /// </summary>
        /// <param name="node">the selected node</param>
        protected void DoFinalOkAction(JVVarTreeNode node)
        {
            // Builds the result the same way GetXMLResult does, then notifies; when validation
            // fails the name stays null and nothing is raised.
            _sResultVarName = null;

            if (!IsValidSelection(node))
            {
                return;
            }

            _sResultVarName = node.ResultValue;

            if (node.CanHavBitFilter)
            {
                string sBitsToken = CreateBitsTokenFromString(lookUpEditBits.EditValue);
                if (!string.IsNullOrEmpty(sBitsToken))
                {
                    _sResultVarName += ".";
                    _sResultVarName += sBitsToken;
                }
            }

            // OkAction is raised before UserTakenAction, and the COM sink receives the name last.
            OnOkAction();
            OnUserTakenAction();

            if (_comSink != null)
            {
                _comSink.OnOK(_sResultVarName);
            }
        }

        /// <summary>
        /// Hilfsmethode zum Parsen der Bits aus dem editiertem Text.
        /// </summary>
        /// <param name="sValue">der zu parsende Name</param>
        /// <returns>der Bitsting oder leer, falls keines vorhanden war</returns>
        protected string ExtractBitsTokenFromString(string sValue)
        {
            // Takes the text after the last '.' and normalizes it. Example: "Speed.7-3" gives
            // "3-7", and "Speed" gives an empty string.
            if (string.IsNullOrEmpty(sValue))
            {
                return "";
            }

            int npos = sValue.LastIndexOf('.');
            if (npos < 0)
            {
                return "";
            }

            return CreateBitsTokenFromString(sValue.Substring(npos + 1));
        }

        /// <summary>
        /// Holt aus dem Object den Variablenstring inkl. Bits.
        /// </summary>
        /// <param name="oBits">Object</param>
        /// <returns>Variablenstring inkl. Bits</returns>
        protected string CreateBitsTokenFromString(object oBits)
        {
            // Parses "a" or "a-b" into a normalized bits token. Examples: "5" gives "5"; "7 - 3"
            // is split at '-', trimmed and swapped to "3-7"; "300" is above 256, set to -1 and
            // gives an empty string. Null or empty input gives an empty string, and only the first
            // two parts of the split are read.
            if (oBits == null)
            {
                return "";
            }

            int nStart = -1;
            int nEnd = -1;

            string sValue = oBits.ToString();
            if (!string.IsNullOrEmpty(sValue))
            {
                string[] splitted = sValue.Split('-');
                if (splitted.Length > 0)
                {
                    nStart = JVConvert.toInt(splitted[0].Trim());
                    // A single number serves as both ends of the range.
                    nEnd = splitted.Length > 1 ? JVConvert.toInt(splitted[1].Trim()) : nStart;
                }

                // A reversed range is swapped so that the lower bit comes first.
                if (nStart > nEnd)
                {
                    int ntmp = nStart;
                    nStart = nEnd;
                    nEnd = ntmp;
                }

                // Each end must lie between 0 and 256 inclusive; one bad end empties the whole
                // result below.
                if (nStart < 0 || nStart > 256)
                {
                    nStart = -1;
                }

                if (nEnd < 0 || nEnd > 256)
                {
                    nEnd = -1;
                }
            }

            if (nStart < 0 || nEnd < 0)
            {
                return "";
            }

            // A one-bit range is written as a single number, without a dash.
            if (nStart == nEnd)
            {
                return nStart.ToString(CultureInfo.InvariantCulture);
            }

            // Written with the invariant culture so that the token format does not depend on the
            // user's locale settings.
            return nStart.ToString(CultureInfo.InvariantCulture) + "-" + nEnd.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// on ok
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the event args</param>
        protected void BtnOkClick(object sender, EventArgs e)
        {
            // The layout is written after the result is requested, even when validation failed.
            RequestResult();
            WriteLayout();
        }

        /// <summary>
        /// on cancel
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the event args</param>
        protected void BtnCancelClick(object sender, EventArgs e)
        {
            // Cancel raises only UserTakenAction, not OkAction, and leaves the result name as it
            // is.
            OnUserTakenAction();
            WriteLayout();
        }

        /// <summary>
        /// add new button click event handler
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the event args</param>
        protected void BtnAddNewClick(object sender, EventArgs e)
        {
            AddNewVariable();
        }

        #endregion

        #region Layout

        /// <summary>
        /// read the layout for selecting stxmem variables.
        /// </summary>
        private void ReadLayout()
        {
            // Guarded because the tree list exists only after InitializeComponent; the layout is
            // read from the application layout file under SelectSTXVariableLayoutGuid.
            if (_treeListVariables != null)
            {
                _treeListVariables.ReadLayout(JVEnvironment.ApplikationLayoutFullFileName, SelectSTXVariableLayoutGuid);
            }
        }

        /// <summary>
        /// write the layout for selecting stxmem variables
        /// </summary>
        private void WriteLayout()
        {
            // Saves the column layout under the same key that ReadLayout uses.
            if (_treeListVariables != null)
            {
                _treeListVariables.WriteLayout(JVEnvironment.ApplikationLayoutFullFileName, SelectSTXVariableLayoutGuid);
            }
        }

        /// <summary>
        /// This method is called by the Control.PreProcessMessage method when the parent form or control's parent control is an ContainerControl.
        /// </summary>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {            
            if (keyData.Equals(Keys.Escape))
            {
                WriteLayout();
            }

            // The Escape key only triggers a layout save here. The key is then passed on to the
            // base, so the parent still gets its dialog keys.
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Wenn die Userkontrolle verlassen wird, den letzten Zustand im Grid als Layout in die Layoutdatei schreiben.
        /// </summary>
        /// <param name="e">A System.EventArgs that contains the event data.</param>
        protected override void OnLeave(EventArgs e)
        {
            // When the user leaves without taking a result, the initial selection becomes the
            // result, so callers reading ResultVarName keep the previous value.
            if (!string.IsNullOrEmpty(_sInitialSelection) && string.IsNullOrEmpty(_sResultVarName))
            {                
                _sResultVarName = _sInitialSelection;
            }

            WriteLayout();
            base.OnLeave(e);
        }

        #endregion

        #region Designer generated code

        protected override void Dispose(bool disposing)
        {
            // The container owns the image list created with it, so disposing the container also
            // releases the icons.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the tree list with four read-only columns bound to the node fields Name,
        /// ObjectID, Address and TypeName, and wires the focus, compare, key and double-click
        /// handlers. The Name column's custom sort routes ordering through
        /// TreeListVariablesCompareNodeValues, and FindTreeNode looks that column up by its field
        /// name. The image keys fix the positions that TreeListVariablesGetSelectImage uses.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UCSelectSTXVariable));
            this._treeListVariables = new JVTreeList();
            this.treeListColumnName = new TreeListColumn();
            this.treeListColumnObjectID = new TreeListColumn();
            this.treeListColumnAddress = new TreeListColumn();
            this.treeListColumnType = new TreeListColumn();
            this.imageListVarIcons = new System.Windows.Forms.ImageList(this.components);
            this.btnAddNew = new SimpleButton();
            this.lblBits = new System.Windows.Forms.Label();
            this.lookUpEditBits = new PopupContainerEdit();
            this.btnOK = new SimpleButton();
            this.btnCancel = new SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this._treeListVariables)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditBits.Properties)).BeginInit();
            this.SuspendLayout();
            //
            // _treeListVariables
            //
            this._treeListVariables.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._treeListVariables.Columns.AddRange(new TreeListColumn[] {
            this.treeListColumnName,
            this.treeListColumnObjectID,
            this.treeListColumnAddress,
            this.treeListColumnType});
            this._treeListVariables.EnableDynamicLoading = false;
            this._treeListVariables.KeyFieldName = "Id";
            this._treeListVariables.Location = new System.Drawing.Point(3, 3);
            this._treeListVariables.MinimumSize = new System.Drawing.Size(389, 248);
            this._treeListVariables.Name = "_treeListVariables";
            this._treeListVariables.OptionsBehavior.AllowIncrementalSearch = true;
            this._treeListVariables.OptionsClipboard.CopyColumnHeaders = DevExpress.Utils.DefaultBoolean.False;
            this._treeListVariables.OptionsClipboard.CopyNodeHierarchy = DevExpress.Utils.DefaultBoolean.False;
            this._treeListVariables.OptionsBehavior.Editable = false;
            this._treeListVariables.OptionsBehavior.EnableFiltering = true;
            this._treeListVariables.OptionsBehavior.ExpandNodesOnIncrementalSearch = true;
            this._treeListVariables.OptionsFilter.FilterMode = DevExpress.XtraTreeList.FilterMode.Smart;
            this._treeListVariables.OptionsFilter.ExpandNodesOnFiltering = false;
            this._treeListVariables.OptionsLayout.AddNewColumns = false;
            this._treeListVariables.OptionsSelection.UseIndicatorForSelection = true;
            this._treeListVariables.OptionsView.EnableAppearanceEvenRow = true;
            this._treeListVariables.OptionsView.EnableAppearanceOddRow = true;
            this._treeListVariables.OptionsView.ShowAutoFilterRow = true;
            this._treeListVariables.OptionsView.ShowFilterPanelMode = DevExpress.XtraTreeList.ShowFilterPanelMode.ShowAlways;
            this._treeListVariables.ParentFieldName = "";
            this._treeListVariables.Size = new System.Drawing.Size(389, 248);
            this._treeListVariables.TabIndex = 2;
            this._treeListVariables.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.TreeListVariablesFocusedNodeChanged);
            this._treeListVariables.CompareNodeValues += new DevExpress.XtraTreeList.CompareNodeValuesEventHandler(this.TreeListVariablesCompareNodeValues);
            this._treeListVariables.KeyUp += new KeyEventHandler(this.TreeListVariablesKeyUp);
            this._treeListVariables.DoubleClick += new System.EventHandler(this.TreeListVariablesDoubleClick);
            //
            // treeListColumnName
            //
            this.treeListColumnName.Caption = "Name";
            this.treeListColumnName.FieldName = "Name";
            this.treeListColumnName.FilterMode = DevExpress.XtraGrid.ColumnFilterMode.DisplayText;
            this.treeListColumnName.Name = "treeListColumnName";
            this.treeListColumnName.OptionsColumn.AllowEdit = false;
            this.treeListColumnName.OptionsColumn.AllowMove = false;
            this.treeListColumnName.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumnName.OptionsColumn.ReadOnly = true;
            this.treeListColumnName.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumnName.OptionsColumn.ShowInExpressionEditor = false;
            this.treeListColumnName.OptionsFilter.AutoFilterCondition = DevExpress.XtraTreeList.Columns.AutoFilterCondition.Contains;
            this.treeListColumnName.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
            this.treeListColumnName.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            this.treeListColumnName.Visible = true;
            this.treeListColumnName.VisibleIndex = 0;
            this.treeListColumnName.Width = 169;
            //
            // treeListColumnObjectID
            //
            this.treeListColumnObjectID.AppearanceCell.Options.UseTextOptions = true;
            this.treeListColumnObjectID.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeListColumnObjectID.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnObjectID.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeListColumnObjectID.Caption = "Object ID";
            this.treeListColumnObjectID.FieldName = "ObjectID";
            this.treeListColumnObjectID.FilterMode = DevExpress.XtraGrid.ColumnFilterMode.DisplayText;
            this.treeListColumnObjectID.Name = "treeListColumnObjectID";
            this.treeListColumnObjectID.OptionsColumn.AllowEdit = false;
            this.treeListColumnObjectID.OptionsColumn.AllowMove = false;
            this.treeListColumnObjectID.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumnObjectID.OptionsColumn.ReadOnly = true;
            this.treeListColumnObjectID.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumnObjectID.OptionsColumn.ShowInExpressionEditor = false;
            this.treeListColumnObjectID.OptionsFilter.AutoFilterCondition = DevExpress.XtraTreeList.Columns.AutoFilterCondition.Contains;
            this.treeListColumnObjectID.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            this.treeListColumnObjectID.Visible = true;
            this.treeListColumnObjectID.VisibleIndex = 1;
            this.treeListColumnObjectID.Width = 77;
            //
            // treeListColumnAddress
            //
            this.treeListColumnAddress.AppearanceCell.Options.UseTextOptions = true;
            this.treeListColumnAddress.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeListColumnAddress.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnAddress.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeListColumnAddress.Caption = "Address";
            this.treeListColumnAddress.FieldName = "Address";
            this.treeListColumnAddress.FilterMode = DevExpress.XtraGrid.ColumnFilterMode.DisplayText;
            this.treeListColumnAddress.Name = "treeListColumnAddress";
            this.treeListColumnAddress.OptionsColumn.AllowEdit = false;
            this.treeListColumnAddress.OptionsColumn.AllowMove = false;
            this.treeListColumnAddress.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumnAddress.OptionsColumn.ReadOnly = true;
            this.treeListColumnAddress.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumnAddress.OptionsColumn.ShowInExpressionEditor = false;
            this.treeListColumnAddress.OptionsFilter.AutoFilterCondition = DevExpress.XtraTreeList.Columns.AutoFilterCondition.Contains;
            this.treeListColumnAddress.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            this.treeListColumnAddress.Visible = true;
            this.treeListColumnAddress.VisibleIndex = 2;
            this.treeListColumnAddress.Width = 69;
            //
            // treeListColumnType
            //
            this.treeListColumnType.AppearanceCell.Options.UseTextOptions = true;
            this.treeListColumnType.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeListColumnType.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnType.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeListColumnType.Caption = "Type";
            this.treeListColumnType.FieldName = "TypeName";
            this.treeListColumnType.FilterMode = DevExpress.XtraGrid.ColumnFilterMode.DisplayText;
            this.treeListColumnType.Name = "treeListColumnType";
            this.treeListColumnType.OptionsColumn.AllowEdit = false;
            this.treeListColumnType.OptionsColumn.AllowMove = false;
            this.treeListColumnType.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumnType.OptionsColumn.ReadOnly = true;
            this.treeListColumnType.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumnType.OptionsColumn.ShowInExpressionEditor = false;
            this.treeListColumnType.OptionsFilter.AutoFilterCondition = DevExpress.XtraTreeList.Columns.AutoFilterCondition.Contains;
            this.treeListColumnType.Visible = true;
            this.treeListColumnType.VisibleIndex = 3;
            this.treeListColumnType.Width = 56;
            //
            // imageListVarIcons
            //
            this.imageListVarIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListVarIcons.ImageStream")));
            this.imageListVarIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListVarIcons.Images.SetKeyName(0, "boolvar.bmp");
            this.imageListVarIcons.Images.SetKeyName(1, "numbervar.bmp");
            this.imageListVarIcons.Images.SetKeyName(2, "stringvariable.bmp");
            this.imageListVarIcons.Images.SetKeyName(3, "arrayvar.bmp");
            this.imageListVarIcons.Images.SetKeyName(4, "structvar.bmp");
            this.imageListVarIcons.Images.SetKeyName(5, "bool_without_source.bmp");
            this.imageListVarIcons.Images.SetKeyName(6, "number_without_source.bmp");
            this.imageListVarIcons.Images.SetKeyName(7, "string_without_source.bmp");
            this.imageListVarIcons.Images.SetKeyName(8, "array_without_source.bmp");
            this.imageListVarIcons.Images.SetKeyName(9, "arrayvar_opcua.bmp");
            this.imageListVarIcons.Images.SetKeyName(10, "numbervar_opcua.bmp");
            this.imageListVarIcons.Images.SetKeyName(11, "stringvariable_opcua.bmp");
            this.imageListVarIcons.Images.SetKeyName(12, "arrayvar_opcua.bmp");
            this.imageListVarIcons.Images.SetKeyName(13, "structvar_opcua.bmp");
            //
            // btnAddNew
            //
            this.btnAddNew.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.btnAddNew.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.HotFlat;
            this.btnAddNew.Location = new System.Drawing.Point(173, 257);
            this.btnAddNew.Name = "btnAddNew";
            this.btnAddNew.Size = new System.Drawing.Size(65, 20);
            this.btnAddNew.TabIndex = 4;
            this.btnAddNew.Text = "Add New...";
            this.btnAddNew.Click += new System.EventHandler(this.BtnAddNewClick);
            //
            // lblBits
            //
            this.lblBits.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblBits.AutoSize = true;
            this.lblBits.Location = new System.Drawing.Point(3, 260);
            this.lblBits.Name = "lblBits";
            this.lblBits.Size = new System.Drawing.Size(60, 13);
            this.lblBits.TabIndex = 6;
            this.lblBits.Text = "Select Bits:";
            //
            // lookUpEditBits
            //
            this.lookUpEditBits.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lookUpEditBits.EditValue = "";
            this.lookUpEditBits.Enabled = false;
            this.lookUpEditBits.Location = new System.Drawing.Point(69, 257);
            this.lookUpEditBits.Name = "lookUpEditBits";
            this.lookUpEditBits.Properties.Appearance.Options.UseTextOptions = true;
            this.lookUpEditBits.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lookUpEditBits.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.lookUpEditBits.Properties.NullText = "[EditValue is null]";
            this.lookUpEditBits.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
            this.lookUpEditBits.Size = new System.Drawing.Size(73, 20);
            this.lookUpEditBits.TabIndex = 8;
            //
            // btnOK
            //
            this.btnOK.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.btnOK.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.HotFlat;
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(256, 257);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(65, 20);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.BtnOkClick);
            //
            // btnCancel
            //
            this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.btnCancel.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.HotFlat;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(327, 257);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(65, 20);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.BtnCancelClick);
            //
            // UCSelectSTXVariable
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.lblBits);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnAddNew);
            this.Controls.Add(this._treeListVariables);
            this.Controls.Add(this.lookUpEditBits);
            this.MinimumSize = new System.Drawing.Size(395, 280);
            this.Name = "UCSelectSTXVariable";
            this.Size = new System.Drawing.Size(395, 280);
            this.Load += new System.EventHandler(this.UCSelectSTXVariable_Load);
            ((System.ComponentModel.ISupportInitialize)(this._treeListVariables)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditBits.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised after a valid pick, after a delegated add in AddNewVariable, and by the Cancel
        /// button.
        /// </summary>
        public event EventHandler UserTakenAction;

        /// <summary>
        /// Raised after a valid pick and after a delegated add; in both cases it comes before
        /// UserTakenAction.
        /// </summary>
        public event EventHandler OkAction;

        #endregion
    }
}
