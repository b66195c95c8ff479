/*
 * Keeps a DataTable of a project's variables for display, plus a cache of the variable items keyed
 * by object pointer. LoadProject fills both from the project's object pool. AddDataRow,
 * UpdateDataRows and RemoveDataRow keep the table and cache in step afterwards, with UpdateDataRow
 * turning one property name into column values through an OpVarAccessor. The table's key is
 * ObjectPtr stored as int, and lookups by pointer convert the same way. A Referenced column is
 * written and read by the referenced-state methods, and controller tag-database links can be
 * refreshed and saved.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Globalization;
using Solnolia.Common.Contracts;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.Common.JetViewSystem.TagDbFile;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Hardware;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JetComponentFactory.Base;
using Solnolia.JVWorkspaceModel.Utilities;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.Contracts.Enum;




namespace Solnolia.JVWorkspaceView.VariableView
{
    public class VariablenModel
    {
        /// <summary>
        /// Separator for ResourceId values; the part after the first "::" is what the ResourceID
        /// column shows.
        /// </summary>
        private static readonly string[] _resourceIdSeperator = {"::"};
        private static VariablenModel _instance;
        /// <summary>
        /// Created on first access. The constructor is also public, so other instances with their
        /// own table and cache can exist.
        /// </summary>
        public static VariablenModel Instance { get { return _instance ?? (_instance = new VariablenModel()); } }
        
        /// <summary>
        /// Holds variable items that have been given a row. AddDataRow adds entries, RemoveDataRow
        /// removes them and ClearProject empties the cache.
        /// </summary>
        readonly Dictionary<IntPtr, VariableItem> _dictVariableCache = new Dictionary<IntPtr, VariableItem>();
        public Dictionary<IntPtr, VariableItem> VariableCache { get { return _dictVariableCache; } }

        private JVProjectItem _currentProject;

        private readonly DataTable _dataSource;

        /// <summary>
        /// These column names must match the ones written in UpdateDataRow and read by the
        /// referenced-state methods. AddDataRow never writes Referenced, so a new row holds DBNull
        /// there until a referenced-state method sets it.
        /// </summary>
        public VariablenModel()
        {
            // Data Table Definition
            _dataSource = new DataTable("Main");
            _dataSource.Columns.Add("Info", typeof(string));
            _dataSource.Columns.Add("Name", typeof(string));
            _dataSource.Columns.Add("ObjectID", typeof(int));
            _dataSource.Columns.Add("ObjectPtr", typeof(int));
            _dataSource.Columns.Add("VarType", typeof(string));
            _dataSource.Columns.Add("VarGroup", typeof(string));
            _dataSource.Columns.Add("ResourceID", typeof(string));
            _dataSource.Columns.Add("Value", typeof(string));
            _dataSource.Columns.Add("SourceHardware", typeof(string));
            _dataSource.Columns.Add("SourceUpdateInterval", typeof(string));
            _dataSource.Columns.Add("SourceIsIndirect", typeof(bool));
            _dataSource.Columns.Add("SourceType", typeof(string));
            _dataSource.Columns.Add("SourceAddress", typeof(string));
            _dataSource.Columns.Add("SourceOffset", typeof(string));
            _dataSource.Columns.Add("SourceMin", typeof(string));
            _dataSource.Columns.Add("SourceMax", typeof(string));
            _dataSource.Columns.Add("SourceUseTagDBLink", typeof(bool));
            _dataSource.Columns.Add("SourceTagDBLink", typeof(string));
            _dataSource.Columns.Add("SourceUseTagDBHardware", typeof(string));
            _dataSource.Columns.Add("Referenced", typeof(bool));

            // With ObjectPtr as the primary key, Rows.Find takes the pointer cast to int, and
            // Rows.Add throws for a second row with the same pointer.
            _dataSource.PrimaryKey = new[] { _dataSource.Columns["ObjectPtr"] };
        }

        public bool IsValid
        {
            get { return (_currentProject != null); }
        }

        /// <summary>
        /// Collects the distinct groups of cached variables in the cache's enumeration order. The
        /// Contains check keeps each group once, a null group included.
        /// </summary>
        public List<string> GetGroupChoiceList()
        {
            List<string> returnList     = new List<string>();

            // cached variable list
            foreach(IntPtr currentPointer in _dictVariableCache.Keys)
            {
                VariableItem currentVar = _dictVariableCache[currentPointer];
                if (!returnList.Contains(currentVar.Group))
                    returnList.Add(currentVar.Group);
            }


            return returnList;
        }

        #region Properties

        public JVProjectItem Project
        {
            get { return _currentProject; }
            set { _currentProject = value; }
        }


        public DataTable DataSource
        {
            get
            {
                return _dataSource;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Clears the cache, the project and the rows together, so IsValid and the table always
        /// describe the same project.
        /// </summary>
        public void ClearProject()
        {
            VariableCache.Clear();
            _currentProject = null;
            DataSource.Rows.Clear();
        }

        /// <summary>
        /// Returns an empty list and leaves the model cleared when project is null or
        /// IsSTXJVERPlatform rejects its platform.
        /// </summary>
        public List<VariableItem> LoadProject(JVProjectItem project)
        {
            List<VariableItem> returnList           = new List<VariableItem>();
            ClearProject();

            if (project == null || !PlatformIdentification.IsSTXJVERPlatform(project.Platform, false))
            {
                ClearProject();
                return returnList;
            }

            _currentProject                         = project;
            // Tag-database item caching is switched on only for this bulk load and switched off
            // again before returning.
            TagDBHelper.UseItemCaching              = true;
            ObjectPool pool                         = GetObjectPool();

            if (pool != null)
            {
                // sort pool objects by name
                SortedDictionary<string, VariableItem> sortedList = new SortedDictionary<string, VariableItem>();

                // Two variables with the same name keep only the later one in sortedList, so only
                // that one gets a row, while both stay in the returned list.
                foreach (ObjectPoolItem poolItem in pool.GetAll())
                {
                    VariableItem variableItem           = poolItem as VariableItem;

                    // Skips pool items that are not variables and items marked for deletion.
                    if (variableItem != null && !variableItem.MarkedToDelete)
                    {
                        sortedList[poolItem.Name]       = variableItem;
                        returnList.Add(variableItem);
                    }
                }
                
                // AddDataRow skips variables whose accessor is invalid, so the table can hold
                // fewer rows than the returned list.
                foreach (string varName in sortedList.Keys)
                    AddDataRow(sortedList[varName]);
            }

            TagDBHelper.UseItemCaching              = false;

            return returnList;
        }

        /// <summary>
        /// Refreshes only the named properties of varItem's row. Nothing happens for a null
        /// argument or an invalid accessor.
        /// </summary>
        public void UpdateDataRows(VariableItem varItem, List<string> listProperties)
        {
            if (varItem == null || listProperties== null)
                return;

            OpVarAccessor opVarAccessor = new OpVarAccessor(varItem);

            if (!opVarAccessor.IsValid)
                return;


            

            // Filters on the pointer's numeric text; the primary key allows at most one matching
            // row.
            foreach(DataRow dataRow in _dataSource.Select("ObjectPtr=" + varItem.ObjectPtr))
            {
                foreach(string prop in listProperties)
                    UpdateDataRow(dataRow, prop, opVarAccessor);

            }
        }

        /// <summary>
        /// Matches property names case-insensitively through ToLower, and a name with no case
        /// leaves the row unchanged. Several source-related cases also rewrite VarType from the
        /// accessor, so the type column follows changes to the source settings.
        /// </summary>
        protected void UpdateDataRow(DataRow row, string sPropertyName, OpVarAccessor opVarAccessor)
        {
            VariableItem         varItem            = opVarAccessor.VariableItem;

            
            switch(sPropertyName.ToLower())
            {
                case "info":
                    row["Info"] = "";
                break;
                case "name":
                    // NewVarName, which only AddDataRow sets, overrides the item's own name when
                    // it is not empty.
                    row["Name"] = string.IsNullOrEmpty(opVarAccessor.NewVarName) ? varItem.Name : opVarAccessor.NewVarName;
                break;
                case "objectptr":
                    // ToInt32 matches the int type of the key column.
                    row["ObjectPtr"] = varItem.ObjectPtr.ToInt32();
                break;


                case "vartype":
                case "typeofnumvar":
                    row["VarType"] = opVarAccessor.VarTypeString;
                break;
                
                case "objectid":
                    row["ObjectID"] = varItem.ObjectId;
                break;

                case "group":
                    row["VarGroup"] = opVarAccessor.Group;
                break;

                case "resourceid":
                    // For example, a ResourceId of "a::b" shows as "b". An empty ResourceId or the
                    // none marker shows the none marker.
                    if (string.IsNullOrEmpty(opVarAccessor.ResourceId) || opVarAccessor.ResourceId.Equals(ResXML.RESOURCE_NULL_NONE))
                        row["ResourceID"] = ResXML.RESOURCE_NULL_NONE;
                    else
                        row["ResourceID"] = opVarAccessor.ResourceId.Split(_resourceIdSeperator, StringSplitOptions.None)[1];
                break;

                case "value":
                    // Like the resourceid case, a missing ResourceId counts as none.
                    if (string.IsNullOrEmpty(opVarAccessor.ResourceId) || opVarAccessor.ResourceId.Equals(ResXML.RESOURCE_NULL_NONE))
                        row["Value"] = opVarAccessor.ValueString;
                    else
                    {
                        // When a resource is assigned, the cell shows the resource text for the
                        // active language, taken from the resource manager of the pool's project.
                        string valueString = null;
                        ResourceType type = default(ResourceType);
                        int maxLength = 0;
                        Model.Instance.GetResourceManager(GetObjectPool().GetProjectGuid()).
                            GetResourceValueForActiveLanguage(opVarAccessor.ResourceId, out valueString, out type, out maxLength);
                        row["Value"] = valueString;
                    }
                break;

                case "sourceupdateinterval":
                    // Source fields from here on are blank, or false, while the source is
                    // inactive. The interval is formatted with the invariant culture so its text
                    // doesn't vary with locale.
                    row["SourceUpdateInterval"] = opVarAccessor.IsSourceActive ? opVarAccessor.UpdateInterval.ToString(CultureInfo.InvariantCulture) : "";
                break;
                case "sourceisindirect":
                    if (opVarAccessor.IsSourceActive)
                    row["SourceIsIndirect"] = opVarAccessor.IsIndirect;
                    else
                        row["SourceIsIndirect"] = false;
                break;
                case "sourcemin":
                    row["SourceMin"] = opVarAccessor.IsSourceActive ? opVarAccessor.MinString : "";
                break;
                case "sourcemax":
                    row["SourceMax"] = opVarAccessor.IsSourceActive ? opVarAccessor.MaxString : "";
                break;
                case "sourcehardware":
                    // With tag-database hardware, the hardware name comes from the item's
                    // tag-database value instead of the accessor.
                    if(opVarAccessor.UseTagDbHardware)
                        row["SourceHardware"] = opVarAccessor.IsSourceActive ? varItem.SourceHardwareFromTagDB : "";
                    else
                        row["SourceHardware"] = opVarAccessor.IsSourceActive ? opVarAccessor.HardwareString : "";
                break;
                case "sourcetype":
                case "sourcevartype":
                    // A tag-database link takes the place of an explicit source type, so the type
                    // cell is blank in that case too.
                    if (opVarAccessor.UseTagDbLink || !opVarAccessor.IsSourceActive)
                        row["SourceType"] = "";
                    else
                        row["SourceType"] = opVarAccessor.SourceTypeString;
                    row["VarType"] = opVarAccessor.VarTypeString;
                break;
                case "sourcenumber":
                    // The SourceNumber property fills the SourceAddress column.
                    row["SourceAddress"] = opVarAccessor.AdressString;
                break;
                case "sourceoffset":
                    row["SourceOffset"] = opVarAccessor.OffsetString;
                break;
                case "sourceusetagdblink":
                    if(opVarAccessor.IsSourceActive)
                        row["SourceUseTagDBLink"] = opVarAccessor.UseTagDbLink;
                    else
                        row["SourceUseTagDBLink"] = false;

                    row["VarType"] = opVarAccessor.VarTypeString;
                break;
                case "sourcetagdblink":
                    if(opVarAccessor.UseTagDbLink && opVarAccessor.IsSourceActive)
                        row["SourceTagDBLink"] = opVarAccessor.TagDbLink;
                    else
                        row["SourceTagDBLink"] = "";
                    
                    row["VarType"] = opVarAccessor.VarTypeString;
                break;

                case "sourceusetagdbhardware":
                    // Stored as the text "true" or "false" in a string column, and blank unless a
                    // tag-database link is in use and the source is active.
                    if(opVarAccessor.UseTagDbLink && opVarAccessor.IsSourceActive)
                        row["SourceUseTagDBHardware"] = opVarAccessor.UseTagDbHardware ? "true" : "false";
                    else
                        row["SourceUseTagDBHardware"] = "";
                    break;
            }
        }

        /// <summary>
        /// Removes the item from both cache and table; a missing row is ignored.
        /// </summary>
        public void RemoveDataRow(VariableItem varItem)
        {
            if(varItem == null)
                return;


            _dictVariableCache.Remove(varItem.ObjectPtr);
            DataRow dataRow = FindRow(varItem);
            if (dataRow != null)
                DataSource.Rows.Remove(dataRow);
        }

        /// <summary>
        /// Fills a new row by calling UpdateDataRow once per column, so creation and later updates
        /// share one mapping. Returns false, adding nothing, for a null item or an invalid
        /// accessor.
        /// </summary>
        public bool AddDataRow(VariableItem varItem, string strNewVarName = "")
        {
            OpVarAccessor opVarAccessor = new OpVarAccessor(varItem);

            if (varItem == null || !opVarAccessor.IsValid)
                return false;

            opVarAccessor.NewVarName            = strNewVarName;

            // Replaces any earlier cache entry for the same pointer.
            _dictVariableCache[varItem.ObjectPtr] = varItem;

            DataRow dataRow = _dataSource.NewRow();

            UpdateDataRow(dataRow, "Info", opVarAccessor);
            UpdateDataRow(dataRow, "Name", opVarAccessor);
            UpdateDataRow(dataRow, "ObjectPtr", opVarAccessor);
            UpdateDataRow(dataRow, "VarType", opVarAccessor);
            UpdateDataRow(dataRow, "ObjectID", opVarAccessor);
            UpdateDataRow(dataRow, "Group", opVarAccessor);
            UpdateDataRow(dataRow, "ResourceID", opVarAccessor);
            UpdateDataRow(dataRow, "Value", opVarAccessor);
            UpdateDataRow(dataRow, "SourceUpdateInterval", opVarAccessor);
            UpdateDataRow(dataRow, "SourceIsIndirect", opVarAccessor);
            UpdateDataRow(dataRow, "SourceHardware", opVarAccessor);
            UpdateDataRow(dataRow, "SourceType", opVarAccessor);
            UpdateDataRow(dataRow, "SourceNumber", opVarAccessor);
            UpdateDataRow(dataRow, "SourceOffset", opVarAccessor);
            UpdateDataRow(dataRow, "SourceMin", opVarAccessor);
            UpdateDataRow(dataRow, "SourceMax", opVarAccessor);
            UpdateDataRow(dataRow, "SourceUseTagDBLink", opVarAccessor);
            UpdateDataRow(dataRow, "SourceTagDBLink", opVarAccessor);
            UpdateDataRow(dataRow, "SourceUseTagDBHardware", opVarAccessor);

            DataSource.Rows.Add(dataRow);

            return true;
        }

        /// <summary>
        /// Checks each row's stored Referenced flag against whether its ObjectPtr appears among the
        /// variables returned by GetAllVariables(true), and returns the rows that differ together
        /// with their new state. Rows are not changed here, and the list is empty when there is no
        /// pool. Example: a row flagged false whose pointer is in the pool yields (row, true).
        /// </summary>
        public List<Tuple<DataRow, bool>> GetModifiedReferencedStates()
        {
            List<Tuple<DataRow, bool>> listGetModifiedReferencedStates = new List<Tuple<DataRow, bool>>();

            ObjectPool pool = GetObjectPool();
            if (pool == null)
                return listGetModifiedReferencedStates;

            Collection<ObjectPoolItem> varItems = pool.GetAllVariables(true);

            foreach (DataRow row in DataSource.Rows)
            {
                bool refState = false;
                foreach (ObjectPoolItem item in varItems)
                {
                    if (JVConvert.toInt(row["ObjectPtr"]) == ((int) item.ObjectPtr))
                    {
                        refState = true;
                        break;
                    }
                    
                }

                if (JVConvert.toBool(row["Referenced"]) != refState)
                    listGetModifiedReferencedStates.Add(new Tuple<DataRow, bool>(row, refState));
            }

            return listGetModifiedReferencedStates;
        }

        public void ResetReferencedState()
        {
            foreach(DataRow row in DataSource.Rows)
                row["Referenced"] = false;
        }

        /// <summary>
        /// A pointer with no matching row is ignored.
        /// </summary>
        public void SetReferencedState(IntPtr ptrObject, bool bState)
        {
            DataRow row = DataSource.Rows.Find((int) ptrObject);
            if (row != null)
                row["Referenced"] = bState;

        }

        /// <summary>
        /// Converts the stored int key back to an IntPtr through ToUInt.
        /// </summary>
        public List<IntPtr> GetReferencedStateList()
        {
            List<IntPtr> listReferencedStates   = new List<IntPtr>();

            foreach (DataRow row in DataSource.Rows)
            {
                if (JVConvert.toBool(row["Referenced"]))
                    listReferencedStates.Add((IntPtr) JVConvert.ToUInt(row["ObjectPtr"]));
            }

            return listReferencedStates;
        }

        public bool IsReferenced(IntPtr ptrObject)
        {
            DataRow row = DataSource.Rows.Find((int)ptrObject);
            return IsReferenced(row);
        }

        /// <summary>
        /// A null row counts as not referenced.
        /// </summary>
        public bool IsReferenced(DataRow row)
        {
            return row != null && JVConvert.toBool(row["Referenced"]);
        }

        protected DataRow FindRow(VariableItem varItem)
        {
            return DataSource.Rows.Find((int) varItem.ObjectPtr);
        }

        /// <summary>
        /// Reads the live object pool, unlike GetVarItemFromCache, which only sees items that have
        /// a row. Returns null when there is no project or no pool.
        /// </summary>
        public VariableItem GetVarItemFromObjectPtr(IntPtr ptrObject)
        {
            ObjectPool objectPool = GetObjectPool();
            if (objectPool == null)
                return null;

            return objectPool.GetObjectPoolItem(ptrObject) as VariableItem;
        }

        public VariableItem GetVarItemFromCache(IntPtr ptrObject)
        {
            VariableItem item;
            if (!_dictVariableCache.TryGetValue(ptrObject, out item))
                return null;

            return item;
        }

        /// <summary>
        /// Returns null when no project is loaded or the pool manager is unavailable; otherwise
        /// looks up the pool by the project's Guid.
        /// </summary>
        public ObjectPool GetObjectPool()
        {
            if (_currentProject == null || NativeComponents.GetObjectPoolMgr() == null)
                return null;


            return NativeComponents.GetObjectPoolMgr().GetProjectObjectPool(_currentProject.Guid);
        }

        #region Tag DB
        /// <summary>
        /// Refreshes every controller that uses a tag-database link. If at least one does, it saves
        /// the hardware file once and returns true; otherwise nothing is saved.
        /// </summary>
        public bool UpdateHardwareFromTagDB()
        {
            bool       bFoundHardwareItemWithTagDbLink = false;
            foreach (JVControllerItem item in Project.HardwareItem.DataSourceListItem.ControllerListItem.Items)
            {
                if (item.ControllerData.UseTagDBLink)
                {
                    bFoundHardwareItemWithTagDbLink = true;
                    item.ControllerData.RefreshCurrentHardwareTagDBLink();
                }
            }


            if(bFoundHardwareItemWithTagDbLink)
            {    
                Project.HardwareItem.SaveToFile(true);
                return true;
            }




            return false;
        }
        #endregion

        #endregion

    }
}
