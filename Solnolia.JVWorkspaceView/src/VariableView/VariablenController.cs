/*
 * Keeps the variable grid, the variables model's data rows and the main-frame property grid in
 * step with the variables of the active project. LoadProject subscribes to the project's object
 * pool, to each loaded variable's change events and to Tag DB file reloads, and starts a
 * background worker that sends referenced-state changes to the view's thread. ClearProject stops
 * the worker and removes those subscriptions, because LoadProject only ever adds them. Variable
 * events are moved onto the view's thread before they rewrite data rows, notify the COM sink and
 * refresh the property grid. Selection goes through ChangeSelection or OnSelectVariables, which
 * refill the shared SelectedObjects list with filtered variables whose enums are set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Grid;
using Solnolia.Common.JetViewSystem.TagDbFile;
using Solnolia.Controls.DevExpressExtensions.XtraGrid.Views.Grid;
using Solnolia.Controls.Dialogs;
using Solnolia.Controls.UserControls.PropertyGrid;
using Solnolia.Controls.UserControls.VariableGrid;
using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.TagDB;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Hardware;
using Solnolia.JVWorkspaceModel.Utilities;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Solnolia.JVWorkspaceView.Properties;
using Solnolia.JVWorkspaceView.WorkspaceController;

namespace Solnolia.JVWorkspaceView.VariableView
{
    /// <summary>
    /// Serves for displaying variables in the property grid
    /// </summary>
    public class VariablenController
    {
        /// <summary>
        /// The same list instance is cleared and refilled on every selection and is the object
        /// handed to the property grid by ChangeSelection.
        /// </summary>
        private ArrayList _alSelectedObjects = new ArrayList();
        /// <summary>
        /// Created on first read of Instance; any other instance made through the public
        /// constructor also subscribes to the hardware-added and select-variables events.
        /// </summary>
        private static VariablenController _instance = null;

        public static VariablenController Instance
        {
            get
            {
                return _instance ?? (_instance = new VariablenController());
            }
        }

        /// <summary>
        /// The selected properties
        /// </summary>
        public ArrayList SelectedObjects
        {
            get { return _alSelectedObjects; }
            set { _alSelectedObjects = value; }
        }

        /// <summary>
        /// When true, ChangeSelection still fills SelectedObjects but neither pushes them to the
        /// property grid nor reports the selection to the COM sink.
        /// </summary>
        public bool DisablePropertyGridSelection { get; set; }

        /// <summary>
        /// The variable view
        /// </summary>
        public VariableGridView View { get; set; }

        /// <summary>
        /// VarModel-Instance
        /// </summary>
        public VariablenModel VarModel => VariablenModel.Instance;

        /// <summary>
        /// Started by LoadProject for a non-null project and stopped by ClearProject; its DoWork
        /// results reach the grid only through View.BeginInvoke.
        /// </summary>
        private readonly RefreshReferencesWorker _RefreshReferencesWorker;

        /// <summary>
        /// Pending name from the add-variable dialog; it is set before the model creates the
        /// variable, passed to AddDataRow while pending, and reset to empty by ObjectPool_ItemAdded
        /// once applied.
        /// </summary>
        private string _addingNewVarName;

        public VariablenController()
        {
            _RefreshReferencesWorker = new RefreshReferencesWorker();
            _RefreshReferencesWorker.DoWork += () =>
            {
                // The worker can run while no project or view is attached, so both are checked
                // before the model is queried.
                if (VarModel != null && View != null)
                {
                    List<Tuple<DataRow, bool>> listChanges = VarModel.GetModifiedReferencedStates();
                    if (listChanges != null && listChanges.Count > 0)
                    {
                        // Only a non-empty change list is posted, so idle passes cause no grid
                        // refresh.
                        View.BeginInvoke(new Action<List<Tuple<DataRow, bool>>>(OnRefreshReferences), listChanges);
                    }
                }
            };

            DisablePropertyGridSelection = false;

            Model.Instance.OnHardwareAddedFromTagDB += OnHardwareAddedFromTagDb;
            JVPropertyGridControl.SelectVariables += OnSelectVariables;
        }

        /// <summary>
        /// Writes the new Referenced flag into each affected row, then repaints the grid once for
        /// the whole batch.
        /// </summary>
        protected void OnRefreshReferences(List<Tuple<DataRow, bool>> listChanges)
        {
            foreach (Tuple<DataRow, bool> changeItem in listChanges)
            {
                DataRow dataRow = changeItem.Item1;
                bool bReferenced = changeItem.Item2;

                dataRow["Referenced"] = bReferenced;
            }

            View.RefreshGridView();
        }

        /// <summary>
        /// Any controller added from a Tag DB rewrites every cached variable's full column set, not
        /// only the variables tied to that controller.
        /// </summary>
        protected void OnHardwareAddedFromTagDb(JVControllerItem item)
        {
            UpdateAllVarItem();
        }

        /// <summary>
        /// Does nothing when no main-frame property grid with a sink exists.
        /// </summary>
        public void RefreshPropertyGrid()
        {
            JVPropertyGridControl pgSelect = JVPropertyGridControl.InstanceOfMainFrameWithSink;
            if (pgSelect != null)
                pgSelect.RefreshPropertyGrid();
        }

        /// <summary>
        /// Raised by the property grid's static event; unlike ChangeSelection it only refills
        /// SelectedObjects and leaves the grid contents and the COM sink alone.
        /// </summary>
        protected void OnSelectVariables(List<VariableItem> listVars)
        {
            //Remote connected Property Grid
            JVPropertyGridControl pgSelect = JVPropertyGridControl.InstanceOfMainFrameWithSink;
            if (pgSelect == null)
            {
                return;
            }

            // Called off the grid's thread, the handler re-posts itself with the same list and
            // returns, so the rest always runs on the grid's thread.
            if (pgSelect.InvokeRequired)
            {
                pgSelect.BeginInvoke(new Action<List<VariableItem>>(OnSelectVariables), listVars);
                return;
            }

            SelectedObjects.Clear();
            // With an invalid model the selection ends up empty, because the list was already
            // cleared.
            if (VarModel.IsValid)
            {
                //Set enums
                Dictionary<Guid, string> hardwareEnum = Model.Instance.CreateHardwareEnum(VarModel.Project.Guid);
                Dictionary<string, string> opcUaConnectionEnum = Model.Instance.CreateOpcUaConnectionEnum(VarModel.Project.Guid);

                foreach (VariableItem varItem in listVars)
                {
                    varItem.FilterProperties(varItem.SourceLocation);
                    varItem.SetHardwareEnum(hardwareEnum);
                    varItem.SetOpcUaConnectionEnum(opcUaConnectionEnum);

                    SelectedObjects.Add(varItem);
                }
            }
        }


        /// <summary>
        /// Subscribed but empty, so disposal of a pool item removes no row here; rows go away
        /// through ObjectPoolItemChanged when an item is marked for deletion.
        /// </summary>
        protected void ObjectPoolItemDisposed(ObjectPoolItem obj)
        {
        }

        protected void ObjectPoolItemAdded(ObjectPoolItem obj)
        {
            if (obj is VariableItem varItem)
            {
                // DataTable filter expression on the pointer column, e.g. a pointer of 4096 gives
                // "ObjectPtr=4096"; the row is added only when no row matches, so a repeated add
                // event makes no second row.
                string filterString = "ObjectPtr=" + varItem.ObjectPtr.ToString();
                if (VarModel.DataSource.Select(filterString).Length <= 0)
                {
                    AddVarItem(varItem);
                }
            }
        }

        /// <summary>
        /// Decides by row existence and delete mark: row present and marked removes it, row absent
        /// and unmarked adds it, the other two combinations leave the table unchanged.
        /// </summary>
        protected void ObjectPoolItemChanged(ObjectPoolItem obj)
        {
            if (obj is VariableItem varItem)
            {
                string filterString = "ObjectPtr=" + varItem.ObjectPtr.ToString();
                if (VarModel.DataSource.Select(filterString).Length > 0)
                {
                    //remove?
                    if (varItem.MarkedToDelete)
                    {
                        RemoveVarItem(varItem);
                    }
                }
                else
                {
                    if (!varItem.MarkedToDelete)
                    {
                        AddVarItem(varItem);
                    }
                }
            }
        }

        /// <summary>
        /// The one-shot ItemAdded handler is attached before AddNewVar so the event for the new
        /// variable is caught; a cancelled dialog attaches nothing.
        /// </summary>
        public void AddNew()
        {
            DlgAddNewVar dlg = new DlgAddNewVar(VarModel.Project.Guid, JVSVarType.JVS_VARTYPE_ALL);
            if (dlg.ShowDialog(View) == DialogResult.OK)
            {
                VarModel.Project.ObjectPool.ItemAdded += ObjectPool_ItemAdded;
                _addingNewVarName = dlg.VarName;
                Model.Instance.AddNewVar(VarModel.Project.Guid, dlg.VarName, dlg.VarType, false);
            }
        }

        /// <summary>
        /// Detaches itself through the item's own pool, selects the new variable in both the
        /// property grid and the view, then applies the pending dialog name and clears it.
        /// </summary>
        private void ObjectPool_ItemAdded(ObjectPoolItem obj)
        {
            VariableItem signal = obj as VariableItem;
            obj.ObjectPool_.ItemAdded -= ObjectPool_ItemAdded;

            ChangeSelection(new List<VariableItem>(new[] { signal }));
            if (View != null)
                View.SelectVariable(signal);
            if (!string.IsNullOrEmpty(_addingNewVarName))
            {
                signal.Name = _addingNewVarName;
                _addingNewVarName = "";
                RefreshPropertyGrid();
            }
        }

        /// <summary>
        /// Returns false for null, otherwise the result of AddDataRow; the three event handlers are
        /// attached before the row exists, and the pending dialog name, empty outside AddNew, is
        /// passed along.
        /// </summary>
        public bool AddVarItem(VariableItem varItem)
        {
            if (varItem == null)
            {
                return false;
            }

            varItem.PropertyChanged += OnVariablePropertyChanged;
            varItem.ObjectNameChanged += OnObjectNameChanged;
            varItem.ObjectIDChanged += OnObjectIdChanged;

            return VarModel.AddDataRow(varItem, _addingNewVarName);
        }

        /// <summary>
        /// Mirror of AddVarItem: detaches the same three handlers, drops the row and hides the
        /// details view asynchronously; returns false only for null.
        /// </summary>
        public bool RemoveVarItem(VariableItem varItem)
        {
            if (varItem == null)
            {
                return false;
            }

            varItem.PropertyChanged -= OnVariablePropertyChanged;
            varItem.ObjectNameChanged -= OnObjectNameChanged;
            varItem.ObjectIDChanged -= OnObjectIdChanged;

            VarModel.RemoveDataRow(varItem);
            View.BeginInvoke(new Action(View.HideDetailsView));
            return true;
        }

        /// <summary>
        /// Collects the selection, group rows included, and asks for confirmation; cancel or an
        /// empty selection returns false. Without bRemoveDataRows the grid rows stay and only the
        /// COM sink is asked to delete the variables.
        /// </summary>
        public bool RemoveSelected(JVGridView gridView, bool bRemoveDataRows = false)
        {
            List<VariableItem> itemsToDelete = GetSelectedVariables(gridView);
            if (itemsToDelete.Count > 0)
            {
                if (MessageBox.Show(View, Solnolia.JVWorkspaceView.Properties.Resources.ConfirmRemoveVariables,
                        Solnolia.JVWorkspaceView.Properties.Resources.ConfirmRemoveVariablesCaption,
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
                {
                    return false;
                }

                if (bRemoveDataRows)
                {
                    foreach (VariableItem varItem in itemsToDelete)
                    {
                        VarModel.RemoveDataRow(varItem);
                    }
                }

                // The sink receives an enumerator over the variables' raw pointers as 32-bit
                // integers, in selection order.
                List<int> objectPtrs = new List<int>();
                foreach (VariableItem varItem in itemsToDelete)
                {
                    objectPtrs.Add(varItem.RawObjectPtr.ToInt32());
                }

                View.ComSink.OnRemoveVariables(VarModel.Project.Guid, objectPtrs.GetEnumerator());

                View.BeginInvoke(new Action(View.HideDetailsView));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Internal variables and null get no structure dialog.
        /// </summary>
        public void ShowStructure(VariableItem varItem)
        {
            if (varItem == null || varItem.SourceLocation == DataSourceLocation.DSL_INTERNAL)
            {
                return;
            }
            DlgVariableStructureInfo dlg = new DlgVariableStructureInfo(VarModel.Project, varItem);
            dlg.ShowDialog(View);
        }


        /// <summary>
        /// Plain rows map through their ObjectPtr column to the cached variable; group rows are
        /// expanded to all their data rows, nested groups included, via GetChildRows. Rows whose
        /// pointer is not in the cache are skipped.
        /// </summary>
        public List<VariableItem> GetSelectedVariables(JVGridView gridView)
        {
            List<VariableItem> listVarItems = new List<VariableItem>();
            foreach (int rowHandle in gridView.GetSelectedRows())
            {
                if (gridView.IsGroupRow(rowHandle))
                {
                    ArrayList rows = new ArrayList();
                    GetChildRows(gridView, rowHandle, rows);
                    foreach (object row in rows)
                    {
                        DataRow dataRow = ((DataRowView)row).Row;
                        // The column value goes through uint into an IntPtr because the cache is
                        // keyed by pointer.
                        uint nObjectPtr = JVConvert.ToUInt(dataRow["ObjectPtr"]);
                        VariableItem varItem = VarModel.GetVarItemFromCache(new IntPtr(nObjectPtr));
                        if (varItem != null)
                        {
                            listVarItems.Add(varItem);
                        }
                    }
                }
                else
                {
                    DataRow dataRow = gridView.GetDataRow(rowHandle);
                    uint nObjectPtr = JVConvert.ToUInt(dataRow["ObjectPtr"]);
                    VariableItem varItem = VarModel.GetVarItemFromCache(new IntPtr(nObjectPtr));
                    if (varItem != null)
                    {
                        listVarItems.Add(varItem);
                    }
                }
            }
            return listVarItems;
        }

        /// <summary>
        /// True as soon as one selected non-internal variable with an active, non-empty Tag DB link
        /// names a project namespace that no Tag DB-linked controller has; false for an empty
        /// selection.
        /// </summary>
        public bool CanAddTagDbHardwareFromSelection(JVGridView gridView)
        {
            List<VariableItem> listVarItems = GetSelectedVariables(gridView);
            if (listVarItems.Count < 1)
            {
                return false;
            }

            // Links are lower-cased here and namespaces below, so matching ignores case: a
            // controller link "Plant.TagDb" matches a variable namespace "PLANT.TAGDB".
            List<string> tagDBHardwareList = new List<string>();
            foreach (JVItemBase hardwareItem in VarModel.Project.HardwareItem.DataSourceListItem.ControllerListItem.Items)
            {
                JVControllerItem controllerItem = hardwareItem as JVControllerItem;
                if (controllerItem != null && controllerItem.ControllerData.UseTagDBLink)
                {
                    tagDBHardwareList.Add(controllerItem.ControllerData.TagDBLink.ToLower());
                }
            }

            foreach (VariableItem varItem in listVarItems)
            {
                if ((varItem.SourceLocation != DataSourceLocation.DSL_INTERNAL) &&
                    varItem.SourceUseTagDBLink &&
                    !string.IsNullOrEmpty(varItem.SourceTagDBLink))
                {
                    if (!tagDBHardwareList.Contains(varItem.GetSourceTagDBProjectNamespace().ToLower()))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Uses the same selection and matching rules as CanAddTagDbHardwareFromSelection, but
        /// calls AddHardwareControllerFromTagDB for every unmatched variable and counts only the
        /// calls that report success.
        /// </summary>
        public void AddHardwareFromTagDb(JVGridView gridView)
        {
            List<VariableItem> listVarItems = GetSelectedVariables(gridView);
            if (listVarItems.Count < 1)
            {
                return;
            }

            // The list of known links is built once before the loop and is not extended by
            // controllers added inside it.
            List<string> tagDBHardwareList = new List<string>();
            foreach (JVItemBase hardwareItem in VarModel.Project.HardwareItem.DataSourceListItem.ControllerListItem.Items)
            {
                JVControllerItem controllerItem = hardwareItem as JVControllerItem;
                if (controllerItem != null && controllerItem.ControllerData.UseTagDBLink)
                {
                    tagDBHardwareList.Add(controllerItem.ControllerData.TagDBLink.ToLower());
                }
            }

            int countAdded = 0;
            foreach (VariableItem varItem in listVarItems)
            {
                if ((varItem.SourceLocation != DataSourceLocation.DSL_INTERNAL) &&
                    varItem.SourceUseTagDBLink &&
                    !string.IsNullOrEmpty(varItem.SourceTagDBLink))
                {
                    string fullTagDBLink = varItem.GetSourceTagDBProjectNamespace();

                    if (!tagDBHardwareList.Contains(fullTagDBLink.ToLower()))
                    {
                        if (Model.Instance.AddHardwareControllerFromTagDB(fullTagDBLink, VarModel.Project.Guid))
                        {
                            countAdded++;
                        }
                    }
                }
            }
            // No message when nothing was added; one added controller gets the singular text, e.g.
            // three give "3 Hardware-Controllers were added.".
            if (countAdded > 0)
            {
                if (countAdded == 1)
                {
                    MessageBox.Show(View, "A Hardware-Controller was added.");
                }
                else
                {
                    MessageBox.Show(View, countAdded.ToString() + " Hardware-Controllers were added.");
                }
            }
        }

        /// <summary>
        /// Re-posts itself onto the view's thread when needed; Tag DB item caching is switched on
        /// only for the loop over the cache and switched off afterwards.
        /// </summary>
        public void UpdateAllVarItem(string sPropertyName = null)
        {
            if (View.InvokeRequired)
            {
                View.BeginInvoke(new Action<string>(UpdateAllVarItem), sPropertyName);
                return;
            }

            TagDBHelper.UseItemCaching = true;
            foreach (var keyPairMember in VarModel.VariableCache)
            {
                var varItem = keyPairMember.Value;
                UpdateVarItem(varItem, sPropertyName);
            }

            TagDBHelper.UseItemCaching = false;
        }

        /// <summary>
        /// A pointer that resolves to no variable is ignored.
        /// </summary>
        public void UpdateVarItem(IntPtr ptrObject, string sPropertyName = null)
        {
            var varItem = VarModel.GetVarItemFromObjectPtr(ptrObject);
            if (varItem == null)
            {
                return;
            }
            UpdateVarItem(varItem, sPropertyName);
        }

        /// <summary>
        /// A null or empty property name means the fixed list of fifteen columns below; otherwise
        /// only that one column is rewritten.
        /// </summary>
        protected void UpdateVarItem(VariableItem varItem, string sPropertyName = null)
        {
            if (varItem == null)
            {
                return;
            }

            List<string> propertyNameList = new List<string>();

            if (!string.IsNullOrEmpty(sPropertyName))
            {
                propertyNameList.Add(sPropertyName);
            }
            else
            {
                propertyNameList.Add("Name");
                propertyNameList.Add("ObjectID");
                propertyNameList.Add("Group");
                propertyNameList.Add("Value");
                propertyNameList.Add("SourceUpdateInterval");
                propertyNameList.Add("SourceIsIndirect");
                propertyNameList.Add("SourceMin");
                propertyNameList.Add("SourceMax");
                propertyNameList.Add("SourceHardware");
                propertyNameList.Add("SourceType");
                propertyNameList.Add("SourceNumber");
                propertyNameList.Add("SourceOffset");
                propertyNameList.Add("SourceUseTagDBLink");
                propertyNameList.Add("SourceTagDBLink");
                propertyNameList.Add("SourceUseTagDBHardware");
            }

            VarModel.UpdateDataRows(varItem, propertyNameList);
        }

        /// <summary>
        /// Events from variables, for updating the view
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Event args</param>
        public void OnVariablePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Events are dropped while no view is attached; from other threads the handler
            // re-posts itself with the same sender and args. Senders that are not variables and
            // empty property names are ignored.
            if (View == null)
            {
                return;
            }

            if (View.InvokeRequired)
            {
                View.BeginInvoke(new Action<object, PropertyChangedEventArgs>(OnVariablePropertyChanged), sender, e);
                return;
            }

            VariableItem varItem = sender as VariableItem;
            if (varItem == null)
            {
                return;
            }

            string sPropertyName = e.PropertyName;
            if (string.IsNullOrEmpty(sPropertyName))
            {
                return;
            }

            ObjectPool objPool = VarModel.GetObjectPool();
            // Every change except Name marks the pool modified here; name changes set the flag in
            // OnObjectNameChanged after the name is accepted.
            if (objPool != null && sPropertyName != "Name")
            {
                objPool.Modified = true;
            }

            // For these properties FilterProperties is re-run on every selected variable, not only
            // the sender, and the property grid is refreshed asynchronously.
            if (sPropertyName == "SourceDimensions" ||
                sPropertyName == "SourceSize" ||
                sPropertyName == "SourceLocation" ||
                sPropertyName == "SourceUseTagDBLink" ||
                sPropertyName == "SourceVarType" ||
                sPropertyName == "SourceUseTagDBHardware" ||
                sPropertyName == "SourceVarLocalization" ||
                sPropertyName == "ResourceID")
            {
                if (SelectedObjects != null && SelectedObjects.Count > 0)
                {
                    foreach (VariableItem item in _alSelectedObjects)
                    {
                        item.FilterProperties(item.SourceLocation);
                    }
                }
                View.BeginInvoke(new Action(RefreshPropertyGrid));
            }

            // Only switching Tag DB hardware on can prompt, and only when the project still lacks
            // hardware for that Tag DB link; declining leaves the project unchanged.
            OpVarAccessor varAccessor = new OpVarAccessor(varItem);
            if (sPropertyName == "SourceUseTagDBHardware" && varAccessor.UseTagDbHardware)
            {
                if (VarModel.Project.NeedToAddTagDBHardwareProjectHardwareList(varAccessor.TagDbLink))
                {
                    if (MessageBox.Show(View, "Cannot find a matching hardware. Do you want to add the hardware from Tag DB file now ?", "Add Hardware", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        if (Model.Instance.AddHardwareControllerFromTagDB(varAccessor.TagDbLink, VarModel.Project.Guid))
                        {
                            MessageBox.Show(View, "A Hardware-Controller with a link to the Tag DB file was added successfully.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            View.BeginInvoke(new Action(RefreshPropertyGrid));
                        }
                    }
                }
            }

            // Changes to the Tag DB link repaint the whole grid, not just the sender's row.
            if (sPropertyName == "SourceUseTagDBLink" || sPropertyName == "SourceTagDBLink")
            {
                View.RefreshGridView();
            }

            // Starts with the changed column and adds the columns derived from it, e.g.
            // SourceUseTagDBLink updates SourceUseTagDBLink, SourceType, SourceNumber,
            // SourceOffset and SourceUseTagDBHardware. SourceLocation replaces the list, so its
            // own column is not rewritten.
            List<string> propertyNameList = new List<string> { sPropertyName };
            switch (sPropertyName)
            {
                case "SourceLocation":
                    propertyNameList.Clear();
                    propertyNameList.Add("Value");
                    propertyNameList.Add("SourceUpdateInterval");
                    propertyNameList.Add("SourceIsIndirect");
                    propertyNameList.Add("SourceMin");
                    propertyNameList.Add("SourceMax");
                    propertyNameList.Add("SourceHardware");
                    propertyNameList.Add("SourceType");
                    propertyNameList.Add("SourceNumber");
                    propertyNameList.Add("SourceOffset");
                    propertyNameList.Add("SourceUseTagDBLink");
                    propertyNameList.Add("SourceTagDBLink");
                    propertyNameList.Add("SourceUseTagDBHardware");
                    break;
                case "SourceTagDBLink":
                    propertyNameList.Add("SourceNumber");
                    break;
                case "SourceUseTagDBLink":
                    propertyNameList.Add("SourceType");
                    propertyNameList.Add("SourceNumber");
                    propertyNameList.Add("SourceOffset");
                    propertyNameList.Add("SourceUseTagDBHardware");
                    break;
                case "SourceUseTagDBHardware":
                    propertyNameList.Add("SourceHardware");
                    break;
                case "ResourceID":
                    propertyNameList.Add("Value");
                    break;
            }

            VarModel.UpdateDataRows(varItem, propertyNameList);

            // Every handled change, including those from the ID and name handlers, ends with a
            // preview refresh through the COM sink.
            View.ComSink.OnRefreshPreview();
        }

        /// <summary>
        /// Ignored without a view or valid model. The model validates the new ID; a rejection shows
        /// its message, restores the old ID on the item and refreshes the grid.
        /// </summary>
        private void OnObjectIdChanged(ObjectPoolItem item, uint nOldId, uint nNewId)
        {
            if (View == null || !VarModel.IsValid)
            {
                return;
            }

            if (View.InvokeRequired)
            {
                View.BeginInvoke(new Action<ObjectPoolItem, uint, uint>(OnObjectIdChanged), item, nOldId, nNewId);
                return;
            }

            string sErrorMsg;
            if (!Model.Instance.SetObjectID(VarModel.Project.Guid, item, nNewId, out sErrorMsg))
            {
                MessageBox.Show(View, sErrorMsg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                item.ChangeObjectId(nOldId);
                RefreshPropertyGrid();
                return;
            }

            // Routing through OnVariablePropertyChanged rewrites the ObjectID column and marks the
            // pool modified before the sink and workspace controller are told.
            OnVariablePropertyChanged(item, new PropertyChangedEventArgs("ObjectID"));
            View.ComSink.OnVarIDChanged(VarModel.Project.Guid, item.RawObjectPtr);

            VariableItem varItem = item as VariableItem;
            if (varItem != null)
            {
                JVWorkspaceController.Instance.RefreshViewEventItem(varItem);
            }
        }

        // Called when the variable name is changed
        protected void OnObjectNameChanged(ObjectPoolItem item, string sOldName, string sNewName)
        {
            // Unlike an ID change, a rejected name is reverted silently, with no message.
            if (View == null)
            {
                return;
            }

            if (View.InvokeRequired)
            {
                View.BeginInvoke(new Action<ObjectPoolItem, string, string>(OnObjectNameChanged), item, sOldName, sNewName);
                return;
            }

            string sErrorMsg;
            if (!Model.Instance.SetObjectName(VarModel.Project.Guid, item, sNewName, out sErrorMsg))
            {
                item.ChangeName(sOldName);
                return;
            }

            // Passing "Name" skips the pool-modified step in OnVariablePropertyChanged, so the
            // flag is set explicitly below.
            OnVariablePropertyChanged(item, new PropertyChangedEventArgs("Name"));
            View.ComSink.OnVarNameChanged(VarModel.Project.Guid, item.RawObjectPtr);

            ObjectPool objPool = VarModel.GetObjectPool();
            if (objPool != null)
            {
                objPool.Modified = true;
            }

            VariableItem varItem = item as VariableItem;
            if (varItem != null)
            {
                JVWorkspaceController.Instance.RefreshViewEventItem(varItem);
            }
        }

        /// <summary>
        /// Refills SelectedObjects, then, unless DisablePropertyGridSelection is set, pushes them
        /// to the main-frame grid and reports the selection: the variable's pointer for exactly one
        /// selection, IntPtr.Zero for none or several.
        /// </summary>
        public void ChangeSelection(List<VariableItem> listVariables)
        {
            SelectedObjects.Clear();

            if (VarModel.IsValid)
            {
                //Set enums
                Dictionary<Guid, string> hardwareEnum = Model.Instance.CreateHardwareEnum(VarModel.Project.Guid);
                Dictionary<string, string> opcUaConnectionEnum = Model.Instance.CreateOpcUaConnectionEnum(VarModel.Project.Guid);

                foreach (VariableItem variable in listVariables)
                {
                    variable.FilterProperties(variable.SourceLocation);
                    variable.SetHardwareEnum(hardwareEnum);
                    variable.SetOpcUaConnectionEnum(opcUaConnectionEnum);
                    SelectedObjects.Add(variable);
                }
            }

            if (DisablePropertyGridSelection)
            {
                return;
            }

            // Remote connected Property Grid
            JVPropertyGridControl pgSelect = JVPropertyGridControl.InstanceOfMainFrameWithSink;
            if (pgSelect != null)
            {
                // An empty selection, including any made while the model is invalid, clears the
                // grid and reports IntPtr.Zero only if a project is loaded.
                if (SelectedObjects.Count < 1)
                {
                    pgSelect.PropGridSetObjects(null);
                    if (VarModel.Project != null)
                    {
                        View.ComSink.OnSelectionChanged(VarModel.Project.Guid, IntPtr.Zero);
                    }
                    return;
                }

                pgSelect.PropGridShow(true);
                pgSelect.PropGridEnabled(true);
                pgSelect.PropGridSetObjects(SelectedObjects);

                if (SelectedObjects.Count == 1)
                {
                    VariableItem varItem = SelectedObjects[0] as VariableItem;
                    View.ComSink.OnSelectionChanged(VarModel.Project.Guid, varItem != null ? varItem.RawObjectPtr : IntPtr.Zero);
                }
                else
                {
                    View.ComSink.OnSelectionChanged(VarModel.Project.Guid, IntPtr.Zero);
                }
            }
        }

        /// <summary>
        /// Stops the worker first so no reference refresh is posted during teardown, then detaches
        /// from every cached variable, the pool and the project's Tag DB files before the model
        /// clears its own state.
        /// </summary>
        public void ClearProject()
        {
            _RefreshReferencesWorker.Stop();

            foreach (var keyPairMember in VarModel.VariableCache)
            {
                var varItem = keyPairMember.Value;
                varItem.PropertyChanged -= OnVariablePropertyChanged;
                varItem.ObjectNameChanged -= OnObjectNameChanged;
                varItem.ObjectIDChanged -= OnObjectIdChanged;
            }

            ObjectPool objPool = VarModel.GetObjectPool();
            if (objPool != null)
            {
                objPool.ItemChanged -= ObjectPoolItemChanged;
                objPool.ItemAdded -= ObjectPoolItemAdded;
                objPool.ItemDisposed -= ObjectPoolItemDisposed;
            }

            JVProjectItem prjItem = VarModel.Project;
            if (prjItem != null)
            {
                foreach (ITagDBFile itemTagDbFile in prjItem.GetTagDBFiles())
                {
                    TagDBFile tagDbFile = itemTagDbFile as TagDBFile;
                    if (tagDbFile != null)
                    {
                        tagDbFile.Reloaded -= OnTagDbFileReloaded;
                    }
                }
            }

            VarModel.ClearProject();
        }

        /// <summary>
        /// A non-null project that is not the active one is ignored; null is accepted and loads no
        /// Tag DB handlers or worker.
        /// </summary>
        public void LoadProject(JVProjectItem project)
        {
            if (project != null && !project.IsActiveProject)
            {
                return;
            }
            // The previous project is read before VarModel.LoadProject so its Tag DB reload
            // handlers can be detached below.
            JVProjectItem curProject = VarModel.Project;
            List<VariableItem> listVars;
            try
            {
                listVars = VarModel.LoadProject(project);
            }
            catch (Exception)
            {
                // If loading throws, the variables already in the cache are used and an error is
                // traced, so handlers are still attached to them.
                listVars = new List<VariableItem>(VarModel.VariableCache.Values);
                Model.Instance.TraceEvent(JVTraceEventType.JV_TRACE_EVENT_ERROR, 0, "Unknown error during loading variables");
            }

            ObjectPool objPool = VarModel.GetObjectPool();
            if (objPool != null) { 
                objPool.ItemChanged += ObjectPoolItemChanged;
                objPool.ItemAdded += ObjectPoolItemAdded;
                objPool.ItemDisposed += ObjectPoolItemDisposed;
            }

            foreach (var varItem in listVars)
            {
                varItem.PropertyChanged += OnVariablePropertyChanged;
                varItem.ObjectNameChanged += OnObjectNameChanged;
                varItem.ObjectIDChanged += OnObjectIdChanged;
            }


            // Reload handlers are detached from the previous project only when a different project
            // or null is being loaded.
            if (curProject != null && (project == null || curProject.Guid != project.Guid))
            {
                foreach (ITagDBFile itemTagDbFile in curProject.GetTagDBFiles())
                {
                    TagDBFile tagDbFile = itemTagDbFile as TagDBFile;
                    if (tagDbFile != null)
                    {
                        tagDbFile.Reloaded -= OnTagDbFileReloaded;
                    }
                }
            }


            if (project != null)
            {
                foreach (ITagDBFile itemTagDbFile in project.GetTagDBFiles())
                {
                    TagDBFile tagDbFile = itemTagDbFile as TagDBFile;
                    if (tagDbFile != null)
                    {
                        tagDbFile.Reloaded += OnTagDbFileReloaded;
                    }
                }

                // The reference worker runs only while a project is loaded.
                _RefreshReferencesWorker.Start();
            }
        }

        /// <summary>
        /// A reloaded Tag DB file rewrites every variable's rows; the property grid is refreshed
        /// only when the model reports a hardware update.
        /// </summary>
        private void OnTagDbFileReloaded(object sender, EventArgs e)
        {
            UpdateAllVarItem();
            if (VarModel.UpdateHardwareFromTagDB())
            {
                RefreshPropertyGrid();
            }
        }

        /// <summary>
        /// Depth-first walk of a group row: nested groups recurse and data rows are appended only
        /// if not already in childRows. A handle that is not a group adds nothing. E.g. a group
        /// with one direct row and a subgroup of two rows yields three entries.
        /// </summary>
        public void GetChildRows(JVGridView gridView, int groupRowHandle, ArrayList childRows)
        {
            if (!gridView.IsGroupRow(groupRowHandle))
            {
                return;
            }
            int childRowCount = gridView.GetChildRowCount(groupRowHandle);

            for (int i = 0; i < childRowCount; i++)
            {
                int childRowHandle = gridView.GetChildRowHandle(groupRowHandle, i);
                if (gridView.IsGroupRow(childRowHandle))
                {
                    GetChildRows(gridView, childRowHandle, childRows);
                }
                else
                {
                    object dataRow = gridView.GetRow(childRowHandle);

                    if (!childRows.Contains(dataRow))
                    {
                        childRows.Add(dataRow);
                    }
                }
            }
        }
    }
}
