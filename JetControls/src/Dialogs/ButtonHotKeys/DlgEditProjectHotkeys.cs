/*
 * Shows a grid for assigning hotkeys to the buttons, softkeys and object events in one project's
 * object pool, and turns the edited grid back into an XML string. InitData finds the project's
 * platform template and pool. It fills three cached lookup tables from the platform's key codes
 * and flags, and builds one row per object or event whose stored code the platform recognizes. The
 * Add and Remove buttons grow and shrink that table, and m_listCurrentItems records which pool
 * items already have a row so none is listed twice. GetResult walks the pool again, finds each
 * object's row by ObjectID and event name, and packs the chosen key name and flag back into a
 * 32-bit code.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;

using DevExpress.Utils.Localization;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Views.Grid;

using Solnolia.Common;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Controls.Configuration;
using Solnolia.JetComponentFactory.Base;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.Dialogs.ButtonHotKeys
{
    /// <summary>
    /// Edits hotkeys through a DataTable bound to gridControlHotKeys. Button and softkey rows have
    /// an empty EventName. Event rows carry the parent object's ObjectID plus the event name, so
    /// the pair (ObjectID, EventName) identifies a row.
    /// </summary>
    public class DlgEditProjectHotkeys : StorableForm
    {
        #region Types

        /// <summary>
        /// These values are stored in the ObjectType column as the strings "Button", "Softkey" and
        /// "Event", through fromItemTypeToSting, and are read back by toItemType. An unrecognized
        /// string maps to unknown.
        /// </summary>
        protected enum ItemType
        {
            unknown,
            button,
            softkey,
            object_event,
        }

        #endregion Types

        #region Data

        protected JVProjectItem                 m_ProjectItem      = null;
        protected JVPlatformTemplate            m_Platform         = null;
        private DataTable                       m_dtFnKeyCodes     = null;
        private DataTable                       m_dtKeyCodes       = null;
        private DataTable                       m_dtKeyFlags       = null;
        public JVProjectItem Project
        {
            get { return m_ProjectItem; }
            set { m_ProjectItem = value; }
        }

        /// <summary>
        /// Holds the pool items, buttons, softkeys and EventItems, that already have a grid row.
        /// The helpers check it to avoid duplicate rows, the Add dialog offers only items missing
        /// from it, and row removal takes items out of it again.
        /// </summary>
        protected List<ObjectPoolItem>          m_listCurrentItems = new List<ObjectPoolItem>();

        #endregion Data

        #region Controls

        private IContainer                              components = null;
        private System.Windows.Forms.Button             btnCancel;
        private System.Windows.Forms.Button             btnOK;
        private GridControl                             gridControlHotKeys;
        private GridView                                gridView;
        private GridColumn                              gridColumnObjectName;
        private GridColumn                              gridColumnObjectID;
        private GridColumn                              gridColumnObjectType;
        private GridColumn                              gridColumnEventName;
        private GridColumn                              gridColumnKeyCode;
        private RepositoryItemLookUpEdit                lookUpEditKeyCode;
        private GridColumn                              gridColumnKeyFlags;
        private RepositoryItemLookUpEdit                lookUpEditKeyFlags;
        private RepositoryItemLookUpEdit                lookUpEditKeyCodeFn;
        private RepositoryItemLookUpEdit                lookUpEditEventKeyFlags;
        private System.Windows.Forms.Button             btnAddItems;
        private System.Windows.Forms.Button             btnRemoveItems;

        #endregion Controls

        #region Construction

        public DlgEditProjectHotkeys()
        {
            Project = null;

            // Localizer.Active is static in DevExpress, so these assignments replace the
            // process-wide localizers with default instances before the controls are built.
            GridLocalizer.Active = new GridLocalizer();
            Localizer.Active     = new Localizer    ();

            InitializeComponent();

            InitData();
        }
        public DlgEditProjectHotkeys(Guid guidProject)
        {
            Project = Model.Instance.GetProjectFromGuid(guidProject);

            GridLocalizer.Active = new GridLocalizer();
            Localizer.Active     = new Localizer    ();

            InitializeComponent();

            InitData();
        }
        /// <summary>
        /// Re-runs InitData for another project. The lookup tables cached by the DT properties are
        /// built on first access and then reused.
        /// </summary>
        public void SetProjectGuid(Guid guidProject)
        {
            Project = Model.Instance.GetProjectFromGuid(guidProject);

            InitData();
        }
        /// <summary>
        /// Builds a RootNode document from the whole pool. It does not use only the rows: a button
        /// or softkey with no row still gets an object element with KeyCode 0. It returns an empty
        /// string when the platform, pool manager, pool or bound table is missing.
        /// </summary>
        public string GetResult()
        {
            // Pushes any cell still being edited into the DataTable, so a value picked in an open
            // lookup is included in the output.
            if (gridView.PostEditor() && gridView.UpdateCurrentRow())
            {
                gridView.CloseEditor();
            }
            // m_Platform stays null when InitData returned early, which also covers a null
            // project. That keeps the m_ProjectItem.Guid access below from being reached without a
            // project.
            if (null == m_Platform || null == NativeComponents.GetObjectPoolMgr())
            {
                return "";
            }
            var pool    = NativeComponents.GetObjectPoolMgr().GetProjectObjectPool(m_ProjectItem.Guid);
            if (null == pool)
            {
                return "";
            }
            var xmlDoc  = new XmlDocument();
                xmlDoc.LoadXml("<?xml version=\"1.0\"?><RootNode></RootNode>");

            // The table only exists once InitData has completed; without it there is nothing to
            // read.
            if (!(gridControlHotKeys.DataSource is DataTable dt)) return "";

            // Items marked for deletion produce no elements. Event children are examined for every
            // item, not only for buttons and softkeys.
            foreach (var item in pool.GetAll())
            {
                if (item.MarkedToDelete)
                {
                    continue;
                }
                // A button or softkey that also has events produces two separate object elements
                // with the same ObjectID: this one carries KeyCode, and the later one carries the
                // Events list.
                if (item is ObjectPoolButton || item is ObjectPoolSoftkey)
                {
                    var objNode      = xmlDoc.CreateElement("object");
                        XmlUtils.SetXmlNodeAttribute(objNode, "ObjectID"  , item.ObjectId.ToString());
                        XmlUtils.SetXmlNodeAttribute(objNode, "ObjectPtr" , item.ObjectPtr.ToString());
                        if (null != xmlDoc.DocumentElement)
                        {
                            xmlDoc.DocumentElement.AppendChild(objNode);
                        }
                    // Stays 0 when there is no matching row, when the flag or key name does not
                    // resolve on the platform, or when the key name is empty.
                    var       nKeyCode   = 0;
                    // EventName='' picks the object's own row and excludes its event rows, which
                    // share the same ObjectID. Only the first match is used.
                    var dtRow    = dt.Select("ObjectID=" + item.ObjectId.ToString() + " AND EventName=''");
                    if (null != dtRow && dtRow.Length > 0)
                    {
                        // The ObjectType check keeps an event row from being taken as the object's
                        // own code.
                        var    type = fromDTRow(dtRow[0]);
                        if (type == ItemType.button || type == ItemType.softkey)
                        {
                            var strTableKeyCodeName = JVConvert.toString(dtRow[0]["KeyCodeName"]);
                            var flag                = m_Platform.FindKeyFlagByName(JVConvert.toString(dtRow[0]["KeyFlagName"]));
                            if (!string.IsNullOrEmpty(strTableKeyCodeName) && null != flag)
                            {
                                var keyCode             = m_Platform.FindKeyCodeByKeyName(strTableKeyCodeName, flag.Value);
                                if (null != keyCode)
                                {
                                    // Packs the code with the key value in Low and the flag in
                                    // High, then ORs in the key's extra flags. For example, flag
                                    // value 1 and AdditionalFlags 4 give High 5.
                                    // AddObjectItemHelper splits Number back into the same two
                                    // halves when loading.
                                    var union = new InHiLoUnion { Low = (ushort)keyCode.Value, High = (ushort)flag.Value };
                                    union.High |= (ushort)keyCode.AdditionalFlags;
                                    nKeyCode = (int)union.Number;
                                }
                            }
                        }
                    }
                    // The attribute is written even when nKeyCode is 0, so clearing a key in the
                    // grid is still reported.
                    XmlUtils.SetXmlNodeAttribute(objNode, "KeyCode", nKeyCode.ToString());
                }
                // Each EventItem child becomes one Event element. All of an item's events share a
                // single Events container that is created lazily on the first one.
                var children = item.ObjectPool_.GetNativeChildObjects(item);
                if (children.Count >= 1)
                {
                    XmlElement eventParentNode = null;
                    foreach (var child in children)
                    {
                        if (child is EventItem evItem)
                        {
                            // The object element for events is created only when the first
                            // EventItem is found, so items without events add no empty element
                            // here.
                            if (null == eventParentNode)
                            {
                                var evNode          = xmlDoc.CreateElement("object");
                                    xmlDoc.DocumentElement.AppendChild(evNode);
                                    XmlUtils.SetXmlNodeAttribute(evNode, "ObjectID"  , item.ObjectId.ToString());
                                    XmlUtils.SetXmlNodeAttribute(evNode, "ObjectPtr" , item.ObjectPtr.ToString());
                                    if (null != evNode.OwnerDocument)
                                    {
                                        eventParentNode = evNode.OwnerDocument.CreateElement("Events");
                                    }
                                    evNode.AppendChild(eventParentNode);
                            }
                            var evEntryNode = xmlDoc.CreateElement("Event");
                                eventParentNode.AppendChild(evEntryNode);

                            int nKeyCode    = 0;
                            // Single quotes in the event name are doubled, as DataTable filter
                            // syntax requires. A name O'K becomes 'O''K' in the expression.
                            var dtRow       = dt.Select("EventName='"+(evItem.Name ?? "").Replace("'", "''")+"' AND ObjectID="+item.ObjectId.ToString());
                            if (null != dtRow && dtRow.Length > 0)
                            {
                                var strTableKeyCodeName = JVConvert.toString(dtRow[0]["KeyCodeName"]);
                                var flag                = m_Platform.FindKeyFlagByName(JVConvert.toString(dtRow[0]["KeyFlagName"]));
                                if (!string.IsNullOrEmpty(strTableKeyCodeName) && null != flag)
                                {
                                    var keyCode             = m_Platform.FindKeyCodeByKeyName(strTableKeyCodeName, flag.Value);
                                    if (null != keyCode)
                                    {
                                        var union = new InHiLoUnion { Low = (ushort)keyCode.Value, High = (ushort)flag.Value };
                                        union.High |= (ushort)keyCode.AdditionalFlags;
                                        nKeyCode = (int)union.Number;
                                    }
                                }
                            }
                            // Every event child gets an Event entry. KeyCode is 0 when it has no
                            // row or its key does not resolve.
                            XmlUtils.SetXmlNodeAttribute(evEntryNode, "EventName", evItem.Name   );
                            XmlUtils.SetXmlNodeAttribute(evEntryNode, "KeyCode"  , nKeyCode.ToString());
                        }
                    }
                }
            }
            return xmlDoc.OuterXml;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && null != components)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Construction

        #region Helper

        /// <summary>
        /// Any early return leaves the grid without a data source, and GetResult then yields an
        /// empty string. Order matters: m_Platform must be set before the DT properties are read,
        /// because each of them returns null without it.
        /// </summary>
        private void InitData()
        {
            if (null == m_ProjectItem)
            {
                return;
            }

            m_Platform = JVPlatformMgr.GetPlatformTemplate(m_ProjectItem.Platform);
            if (null == m_Platform)
            {
                return;
            }
            if (null == NativeComponents.GetObjectPoolMgr())
            {
                return;
            }
            var objectPool = NativeComponents.GetObjectPoolMgr().GetProjectObjectPool(m_ProjectItem.Guid);
            if (null == objectPool)
            {
                return;
            }
            // Each editor gets its own list. Flag names come from the platform, and key codes are
            // split into Fn and non-Fn lists so gridView_CustomRowCellEdit can pick one per row.
            lookUpEditKeyFlags  .DataSource = DTKeyFlags;
            lookUpEditKeyCode   .DataSource = DTKeyCodes;
            lookUpEditKeyCodeFn .DataSource = DTFnKeyCodes;
           
            // Column names here are the FieldNames used by the grid columns and the keys used by
            // Select and the row lookups. Renaming one means changing all of them.
            var hotKeysTable = new DataTable();
                hotKeysTable.Columns.Add("ObjectName"   , typeof(string));
                hotKeysTable.Columns.Add("ObjectID"     , typeof(int));
                hotKeysTable.Columns.Add("ObjectType"   , typeof(string));
                hotKeysTable.Columns.Add("KeyCodeName"  , typeof(string));
                hotKeysTable.Columns.Add("KeyCode"      , typeof(int));
                hotKeysTable.Columns.Add("KeyFlagName"  , typeof(string));
                hotKeysTable.Columns.Add("KeyFlags"     , typeof(int));
                hotKeysTable.Columns.Add("EventName"    , typeof(string));
            
            // Each pool item may add its own row and one row per EventItem child. Items whose code
            // GetKeyCodeInfo cannot resolve are left out.
            var items = objectPool.GetAll();
            foreach (var item in items)
            {
                AddObjectItem(hotKeysTable, item);
            }
            gridControlHotKeys.DataSource = hotKeysTable;
        }
        /// <summary>
        /// With bAddNew false, an item is listed only if its stored code resolves, and its
        /// EventItem children are scanned too. With bAddNew true, as from the Add dialog, rows
        /// start as "None"/"None" and children are not scanned, because the dialog lists events as
        /// separate items.
        /// </summary>
        protected void AddObjectItem(DataTable dt, ObjectPoolItem item, bool bAddNew = false)
        {
            if (null == dt || null == item)
            {
                return;
            }

            if (item is ObjectPoolButton button)
            {
                AddObjectItemHelper(dt, item, ItemType.button,   button.HotKey, bAddNew);
            }
            else if (item is ObjectPoolSoftkey softkey)
            {
                AddObjectItemHelper(dt, item, ItemType.softkey,  softkey.HotKey, bAddNew);
            }
            else if (item is EventItem evtItem)
            {
                // The EventItem's Tag must already hold its parent object; btnAddItems_Click sets
                // it before the dialog is shown. Without a Tag the event is ignored.
                if (null != evtItem.Tag)
                {
                    AddEventItemHelper(dt, evtItem.Tag as ObjectPoolItem, evtItem, bAddNew);
                }
            }
            // New items return here so that events chosen separately in the dialog are not added a
            // second time through their parent.
            if (bAddNew)
            {
                return;
            }

            if (null == item.ObjectPool_)
            {
                return;
            }

            var children = item.ObjectPool_.GetNativeChildObjects(item);
            foreach (var child in children)
            {
                if (child is EventItem evItem)
                {
                    AddEventItemHelper(dt, item, evItem, false );
                }
            }
        }
        /// <summary>
        /// The row's KeyCode and KeyFlags columns always keep the numeric halves of nHotKey, even
        /// for new rows, whose names start as "None". Nothing is added and the item is not recorded
        /// when the code does not resolve.
        /// </summary>
        private void AddObjectItemHelper(DataTable dt, ObjectPoolItem item, ItemType Type, int nHotKey, bool bAddNew)
        {
            if (m_listCurrentItems.Contains(item))
            {
                return;
            }
            // Splits the stored hotkey into the key value in Low and the flag in High, the reverse
            // of the packing in GetResult.
            var union           = new InHiLoUnion{Number = (uint)nHotKey};
            int nKeyCode        = union.Low;
            int nFlags          = union.High;
            var strTableKeyCodeName = "None";
            var strTableFlagName    = "None";
            // A failed lookup skips the row and leaves the item out of m_listCurrentItems, so the
            // Add dialog can still offer it.
            if (!bAddNew)
            {
                if (!GetKeyCodeInfo(nKeyCode, nFlags, ref strTableKeyCodeName, ref strTableFlagName))
                {
                    return;
                }
            }
            var dtItem              = dt.NewRow();
                dtItem["ObjectName" ]   = item.Name;
                dtItem["ObjectID"   ]   = item.ObjectId;
                dtItem["ObjectType" ]   = fromItemTypeToSting(Type);
                dtItem["KeyCodeName"]   = strTableKeyCodeName;
                dtItem["KeyCode"    ]   = nKeyCode;
                dtItem["KeyFlagName"]   = strTableFlagName;
                dtItem["KeyFlags"   ]   = nFlags;
                dtItem["EventName"  ]   = "";
            dt.Rows.Add(dtItem);
            // Recorded only after the row exists; removal relies on this to find the item again.
            m_listCurrentItems.Add(item);
        }
        /// <summary>
        /// The row uses the parent's name and ObjectID, with the event's name in EventName. That
        /// pair is what GetResult and btnRemoveItems_Click match on.
        /// </summary>
        private void AddEventItemHelper(DataTable dt, ObjectPoolItem objItem, EventItem eventItem, bool addNew)
        {
            if (m_listCurrentItems.Contains(eventItem))
            {
                return;
            }
            var    strTableKeyCodeName  = "None";
            var    strTableFlagName     = "None";
            int    nKeyCode             = 0;
            int    nFlags               = 0;
            // The event's code is split the same way as a button hotkey, into key value in Low and
            // flag in High.
            var union = new InHiLoUnion{Number = (uint)eventItem.KeyCode.Value};
            nKeyCode = union.Low;
            nFlags   = union.High;
            if (!addNew)
            {
                if (!GetKeyCodeInfo(nKeyCode, nFlags, ref strTableKeyCodeName, ref strTableFlagName))
                {
                    return;
                }
            }
            var toInsert =  dt.NewRow();
                toInsert["ObjectName" ] =  objItem.Name;
                toInsert["ObjectID"   ] =  objItem.ObjectId;
                toInsert["ObjectType" ] =  fromItemTypeToSting(ItemType.object_event);
                toInsert["KeyCodeName"] =  strTableKeyCodeName;
                toInsert["KeyCode"    ] =  nKeyCode;
                toInsert["KeyFlagName"] =  strTableFlagName;
                toInsert["KeyFlags"   ] =  nFlags;
                toInsert["EventName"  ] =  eventItem.Name;
            dt.Rows.Add(toInsert);
            // The Tag links the event to its parent so btnRemoveItems_Click can match the event by
            // parent ObjectID.
            eventItem.Tag = objItem;
            m_listCurrentItems.Add(eventItem);
        }
        /// <summary>
        /// Returns true only when a platform key code in the flag's class, Fn or non-Fn, has
        /// exactly nKeyCode as its value. The first such key supplies the name. sFlagName is
        /// assigned before the search, so it can change even when the method returns false.
        /// </summary>
        protected bool GetKeyCodeInfo(int nKeyCode, int nFlags, ref string sKeyCodeName, ref string sFlagName)
        {
            if (null == m_Platform)
            {
                return false;
            }
            var keycodes = m_Platform.GetKeyCodes();
            if (null == keycodes || keycodes.Count < 1)
            {
                return false;
            }

            // Fn wins over Shift: a flag value that passes both tests is named "Fn". Any other
            // flag value is shown as "None".
            if (JVPlatformTemplate.IsFnFlag(nFlags))
            {
                sFlagName = "Fn";
            }
            else if (JVPlatformTemplate.IsShiftFlag(nFlags))
            {
                sFlagName = "Shift";
            }
            else
            {
                sFlagName = "None";
            }
            // The same key value can exist in both classes, so the Fn test decides which half of
            // the list is searched.
            if (JVPlatformTemplate.IsFnFlag(nFlags))
            {
                foreach (var keycode in keycodes)
                {
                    if (keycode.IsFnFlag)
                    {
                        if (keycode.Value == nKeyCode)
                        {
                            sKeyCodeName = keycode.Name;
                            return true;
                        }
                    }
                }
            }
            else
            {
                foreach (var keycode in keycodes)
                {
                    if (!keycode.IsFnFlag)
                    {
                        if (keycode.Value == nKeyCode)
                        {
                            sKeyCodeName = keycode.Name;
                            return true;
                        }
                    }
                }
            }
            // Also reached when nKeyCode is 0 and no key in the searched class has value 0.
            return false;
        }
        /// <summary>
        /// Strings are matched exactly, including case; anything else, such as an empty ObjectType,
        /// is unknown.
        /// </summary>
        protected ItemType toItemType(string sItemType)
        {
            switch (sItemType)
            {
                case "Button"   : return ItemType.button;
                case "Softkey"  : return ItemType.softkey;
                case "Event"    : return ItemType.object_event;
                default         : return ItemType.unknown;
            }
        }
        protected string fromItemTypeToSting(ItemType type)
        {
            switch (type)
            {
                case ItemType.button        : return "Button"; 
                case ItemType.softkey       : return "Softkey";
                case ItemType.object_event  : return "Event";
                default                     : return "";
            }
        }
        /// <summary>
        /// Reads the ObjectType cell that AddObjectItemHelper or AddEventItemHelper wrote.
        /// </summary>
        protected ItemType fromDTRow(DataRow row)
        {
            return toItemType(JVConvert.toString(row["ObjectType"]));
        }

        /// <summary>
        /// Built once and cached in m_dtFnKeyCodes. It holds a leading "None" row with code 0,
        /// followed by the platform's Fn keys whose value is at least 1.
        /// </summary>
        protected DataTable DTFnKeyCodes
        {
            get
            {
                if (null != m_dtFnKeyCodes)
                {
                    return m_dtFnKeyCodes;
                }
                // The null return is not cached, so a later call after m_Platform is set still
                // builds the table.
                if (null == m_Platform)
                {
                    return null;
                }
                m_dtFnKeyCodes = new DataTable();
                m_dtFnKeyCodes.Columns.Add("KeyCodeName", typeof(string));
                m_dtFnKeyCodes.Columns.Add("KeyCode"    , typeof(int));
                // Gives the lookup a "None" choice, which matches the default name the helpers
                // write into new rows.
                var row = m_dtFnKeyCodes.NewRow();
                    row["KeyCodeName"]  = "None";
                    row["KeyCode"]      = 0;
                m_dtFnKeyCodes.Rows.Add(row);

                foreach (var keyCode in m_Platform.GetKeyCodes())
                {
                    // Keys with value 0 or less are left out, so only the added "None" row carries
                    // 0.
                    if (keyCode.IsFnFlag == true && keyCode.Value >= 1)
                    {
                        row = m_dtFnKeyCodes.NewRow();
                        row["KeyCodeName"] = keyCode.Name;
                        row["KeyCode"]     = keyCode.Value;
                        m_dtFnKeyCodes.Rows.Add(row);
                    }
                }
                return m_dtFnKeyCodes;
            }
        }
        protected DataTable DTKeyCodes
        {
            get
            {
                if (null != m_dtKeyCodes)
                {
                    return m_dtKeyCodes;
                }
                if (null == m_Platform)
                {
                    return null;
                }
                m_dtKeyCodes = new DataTable();
                m_dtKeyCodes.Columns.Add("KeyCodeName", typeof(string));
                m_dtKeyCodes.Columns.Add("KeyCode"    , typeof(int));
                var row = m_dtKeyCodes.NewRow();
                    row["KeyCodeName"]  = "None";
                    row["KeyCode"]      = 0;
                m_dtKeyCodes.Rows.Add(row);
                foreach (var keyCode in m_Platform.GetKeyCodes())
                {
                    if (keyCode.IsFnFlag == false && keyCode.Value >= 1)
                    {
                        row = m_dtKeyCodes.NewRow();
                        row["KeyCodeName"]  = keyCode.Name;
                        row["KeyCode"]      = keyCode.Value;
                        m_dtKeyCodes.Rows.Add(row);
                    }
                }
                return m_dtKeyCodes;
            }
        }
        /// <summary>
        /// Built once from every flag the platform lists. Unlike the key code tables it has no
        /// added "None" row, so "None" is selectable only if the platform defines such a flag.
        /// </summary>
        protected DataTable DTKeyFlags
        {
            get
            {
                if (null != m_dtKeyFlags)
                {
                    return m_dtKeyFlags;
                }
                if (null == m_Platform)
                {
                    return null;
                }
                m_dtKeyFlags = new DataTable();
                m_dtKeyFlags.Columns.Add("KeyFlagName", typeof(string));
                foreach (var keyFlag in m_Platform.GetKeyFlags())
                {
                    var row = m_dtKeyFlags.NewRow();
                        row["KeyFlagName"] = keyFlag.Name;
                    m_dtKeyFlags.Rows.Add(row);
                }
                return m_dtKeyFlags;
            }
        }

        #endregion Helper

        #region Event

        /// <summary>
        /// Chooses the key code editor per row. When that row's flag cell is "Fn", the dropdown
        /// lists only Fn keys; otherwise it lists the non-Fn keys.
        /// </summary>
        private void gridView_CustomRowCellEdit(object sender, CustomRowCellEditEventArgs e)
        {
            var gridView = sender as GridView;
            if (null == gridView)
            {
                return;
            }
            var strFieldName = e.Column.FieldName;
            switch (strFieldName)
            {
                case "KeyCodeName":
                {
                    var strFlag = JVConvert.toString(gridView.GetRowCellValue(e.RowHandle, gridView.Columns["KeyFlagName"]));
                    // Compares against the literal "Fn", the same name GetKeyCodeInfo writes. A
                    // platform flag with any other spelling gets the non-Fn list.
                    if (strFlag == "Fn")
                    {
                        e.RepositoryItem = lookUpEditKeyCodeFn;
                    }
                    else
                    {
                        e.RepositoryItem = lookUpEditKeyCode;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Offers every button, softkey and EventItem that has no row yet. The chosen ones are
        /// appended as new rows, and the first row with the first chosen item's ObjectID is
        /// focused.
        /// </summary>
        private void btnAddItems_Click(object sender, EventArgs args)
        {
            if (null == NativeComponents.GetObjectPoolMgr())
            {
                return;
            }
            var objectPool = NativeComponents.GetObjectPoolMgr().GetProjectObjectPool(m_ProjectItem.Guid);
            if (null == objectPool)
            {
                return;
            }
            // Buttons and softkeys are added by their own test, and event children are collected
            // for every pool item whatever its type.
            var toAdd = new List<ObjectPoolItem>();
            var items = objectPool.GetAll();
            foreach (var item in items)
            {
                if (item is ObjectPoolButton button && !m_listCurrentItems.Contains(item))
                {
                    toAdd.Add(item);
                }
                if (item is ObjectPoolSoftkey softkey && !m_listCurrentItems.Contains(item))
                {
                    toAdd.Add(item);
                }
                var children = item.ObjectPool_.GetNativeChildObjects(item);
                if (children.Count >= 1)
                {
                    foreach (var child in children)
                    {
                        if ((child is EventItem evItem) && (!m_listCurrentItems.Contains(evItem)))
                        {
                            // AddObjectItem needs this Tag to find the event's parent when the
                            // dialog returns it.
                            evItem.Tag = item;
                            toAdd.Add(evItem);
                        }
                    }
                }
            }
            // The dialog receives only items missing from m_listCurrentItems, and its
            // SelectedObjects are fed back through AddObjectItem in new-item mode.
            var dlg = new DlgAddNewObject(toAdd);
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                uint nSelectedObjectId = 0; 
                var dt = gridControlHotKeys.DataSource as DataTable;
                foreach (var item in dlg.SelectedObjects)
                {
                    AddObjectItem(dt, item, true);
                    // Keeps the first non-zero ObjectId among the chosen items as the row to
                    // focus.
                    if (nSelectedObjectId < 1)
                    {
                        nSelectedObjectId = item.ObjectId;
                    }
                }
                if (nSelectedObjectId > 0)
                {
                    // Focus is set from a timer tick, 100 ms later, rather than at once. The
                    // handler disables the timer on its first tick, so it runs only once, and it
                    // stops at the first grid row whose ObjectID matches.
                    var timer = new Timer {Enabled = true, Interval = 100};
                    timer.Tick += (s, e) =>
                    {
                        timer.Enabled = false;
                        for (var i = 0; i < gridView.RowCount; i++)
                        {
                            var objId = JVConvert.toInt(gridView.GetRowCellValue(i, "ObjectID"));
                            if (objId == nSelectedObjectId)
                            {
                                gridView.FocusedRowHandle = i;
                                return;
                            }   
                        }
                    };
                }
            }
        }
        /// <summary>
        /// Deletes the selected rows and frees their pool items in m_listCurrentItems so they can
        /// be added again. Deleting a row makes GetResult write KeyCode 0 for that object or event.
        /// </summary>
        private void btnRemoveItems_Click(object sender, EventArgs args)
        {
            if (gridView == null || gridView.SelectedRowsCount == 0)
            {
                return;
            }
            // The DataRows are collected before any deletion, because deleting rows changes the
            // grid's row handles and selection.
            var rows = new DataRow[gridView.SelectedRowsCount];
            for (var i = 0; i < gridView.SelectedRowsCount; i++)
            {
                rows   [i] = gridView.GetDataRow(gridView.GetSelectedRows()[i]);
            }

            // BeginSort and EndSort group the deletions into one grid update. The finally block
            // ends the batch even if a delete throws.
            gridView.BeginSort();
            try
            {
                foreach (var row in rows)
                {
                    ObjectPoolItem toDelete   = null;
                    foreach (var item in m_listCurrentItems)
                    {
                        if (item is EventItem evItem)
                        {
                            // Event entries are matched by event name and parent ObjectID. Other
                            // items are matched by ObjectID on rows without an event name. This
                            // frees the item to be added again.
                            if (evItem.Tag is ObjectPoolItem poolItem && evItem.Name.Equals(JVConvert.toString(row["EventName"])) && poolItem.ObjectId.Equals((uint)JVConvert.toInt(row["ObjectID"])))
                            {
                                toDelete = item;
                                break;
                            }
                        }
                        else if (string.IsNullOrEmpty(JVConvert.toString(row["EventName"])) && item.ObjectId.Equals((uint)JVConvert.toInt(row["ObjectID"])))
                        {
                            toDelete = item;
                            break;
                        }
                    }
                    // A row whose item is not found is still deleted; only the tracking list is
                    // left unchanged.
                    if (null != toDelete)
                    {
                        m_listCurrentItems.Remove(toDelete);
                    }
                    // The table is not accepted here, so a row added since load is removed
                    // outright, while a loaded row is marked Deleted.
                    row.Delete();
                }
            }
            finally
            {
                gridView.EndSort();
            }
        }

        #endregion Event

        #region Designer

        /// <summary>
        /// Lays out the grid and four buttons. Only the key code and key flag columns are editable,
        /// through lookups bound by KeyCodeName and KeyFlagName. The ObjectName, ObjectID,
        /// ObjectType and EventName columns have AllowEdit off. The OK and Cancel buttons carry
        /// DialogResult values, so clicking one closes a modally shown form with that result.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCancel                  = new System.Windows.Forms.Button();
            this.btnOK                      = new System.Windows.Forms.Button();
            this.gridControlHotKeys         = new GridControl();
            this.gridView                   = new GridView();
            this.gridColumnObjectName       = new GridColumn();
            this.gridColumnObjectID         = new GridColumn();
            this.gridColumnObjectType       = new GridColumn();
            this.gridColumnEventName        = new GridColumn();
            this.gridColumnKeyCode          = new GridColumn();
            this.lookUpEditKeyCode          = new RepositoryItemLookUpEdit();
            this.gridColumnKeyFlags         = new GridColumn();
            this.lookUpEditKeyFlags         = new RepositoryItemLookUpEdit();
            this.lookUpEditKeyCodeFn        = new RepositoryItemLookUpEdit();
            this.lookUpEditEventKeyFlags    = new RepositoryItemLookUpEdit();
            this.btnAddItems                = new System.Windows.Forms.Button();
            this.btnRemoveItems             = new System.Windows.Forms.Button();
            ((ISupportInitialize)(this.gridControlHotKeys)).BeginInit();
            ((ISupportInitialize)(this.gridView)).BeginInit();
            ((ISupportInitialize)(this.lookUpEditKeyCode)).BeginInit();
            ((ISupportInitialize)(this.lookUpEditKeyFlags)).BeginInit();
            ((ISupportInitialize)(this.lookUpEditKeyCodeFn)).BeginInit();
            ((ISupportInitialize)(this.lookUpEditEventKeyFlags)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor                   = AnchorStyles.Top | AnchorStyles.Right;
            this.btnCancel.DialogResult             = DialogResult.Cancel;
            this.btnCancel.Location                 = new Point(494, 44);
            this.btnCancel.Name                     = "btnCancel";
            this.btnCancel.Size                     = new Size(99, 26);
            this.btnCancel.TabIndex                 = 2;
            this.btnCancel.Text                     = "Cancel";
            this.btnCancel.UseVisualStyleBackColor  = true;
            // 
            // btnOK
            // 
            this.btnOK.Anchor                       = AnchorStyles.Top | AnchorStyles.Right;
            this.btnOK.DialogResult                 = DialogResult.OK;
            this.btnOK.Location                     = new Point(494, 12);
            this.btnOK.Name                         = "btnOK";
            this.btnOK.Size                         = new Size(99, 26);
            this.btnOK.TabIndex                     = 1;
            this.btnOK.Text                         = "OK";
            this.btnOK.UseVisualStyleBackColor      = true;
            // 
            // gridControlHotKeys
            // 
            this.gridControlHotKeys.Anchor          = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.gridControlHotKeys.Location        = new Point(8, 12);
            this.gridControlHotKeys.MainView        = this.gridView;
            this.gridControlHotKeys.Name            = "gridControlHotKeys";
            this.gridControlHotKeys.RepositoryItems.AddRange(new RepositoryItem[] {
                this.lookUpEditKeyCode,
                this.lookUpEditKeyFlags,
                this.lookUpEditKeyCodeFn,
                this.lookUpEditEventKeyFlags});
            this.gridControlHotKeys.Size            = new Size(480, 369);
            this.gridControlHotKeys.TabIndex        = 0;
            this.gridControlHotKeys.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
                this.gridView});
            // 
            // gridView
            // 
            this.gridView.Columns.AddRange(new GridColumn[] {
                this.gridColumnObjectName,
                this.gridColumnObjectID,
                this.gridColumnObjectType,
                this.gridColumnEventName,
                this.gridColumnKeyCode,
                this.gridColumnKeyFlags});
            this.gridView.GridControl               = this.gridControlHotKeys;
            this.gridView.Name                      = "gridView";
            this.gridView.CustomRowCellEdit        += new CustomRowCellEditEventHandler(this.gridView_CustomRowCellEdit);
            // 
            // gridColumnObjectName
            // 
            this.gridColumnObjectName.Caption                   = "Object Name";
            this.gridColumnObjectName.FieldName                 = "ObjectName";
            this.gridColumnObjectName.Name                      = "gridColumnObjectName";
            this.gridColumnObjectName.OptionsColumn.AllowEdit   = false;
            this.gridColumnObjectName.Visible                   = true;
            this.gridColumnObjectName.VisibleIndex              = 0;
            // 
            // gridColumnObjectID
            // 
            this.gridColumnObjectID.AppearanceCell.Options.UseTextOptions       = true;
            this.gridColumnObjectID.AppearanceCell.TextOptions.HAlignment       = DevExpress.Utils.HorzAlignment.Center;
            this.gridColumnObjectID.AppearanceHeader.Options.UseTextOptions     = true;
            this.gridColumnObjectID.AppearanceHeader.TextOptions.HAlignment     = DevExpress.Utils.HorzAlignment.Center;
            this.gridColumnObjectID.Caption                     = "Object ID";
            this.gridColumnObjectID.FieldName                   = "ObjectID";
            this.gridColumnObjectID.MaxWidth                    = 60;
            this.gridColumnObjectID.MinWidth                    = 40;
            this.gridColumnObjectID.Name                        = "gridColumnObjectID";
            this.gridColumnObjectID.OptionsColumn.AllowEdit     = false;
            this.gridColumnObjectID.Visible                     = true;
            this.gridColumnObjectID.VisibleIndex                = 1;
            this.gridColumnObjectID.Width                       = 60;
            // 
            // gridColumnObjectType
            // 
            this.gridColumnObjectType.AppearanceCell.Options.UseTextOptions     = true;
            this.gridColumnObjectType.AppearanceCell.TextOptions.HAlignment     = DevExpress.Utils.HorzAlignment.Center;
            this.gridColumnObjectType.AppearanceHeader.Options.UseTextOptions   = true;
            this.gridColumnObjectType.AppearanceHeader.TextOptions.HAlignment   = DevExpress.Utils.HorzAlignment.Center;
            this.gridColumnObjectType.Caption                   = "Type";
            this.gridColumnObjectType.FieldName                 = "ObjectType";
            this.gridColumnObjectType.MaxWidth                  = 60;
            this.gridColumnObjectType.MinWidth                  = 40;
            this.gridColumnObjectType.Name                      = "gridColumnObjectType";
            this.gridColumnObjectType.OptionsColumn.AllowEdit   = false;
            this.gridColumnObjectType.Visible                   = true;
            this.gridColumnObjectType.VisibleIndex              = 2;
            this.gridColumnObjectType.Width                     = 60;
            // 
            // gridColumnEventName
            // 
            this.gridColumnEventName.Caption                    = "Event Name";
            this.gridColumnEventName.FieldName                  = "EventName";
            this.gridColumnEventName.Name                       = "gridColumnEventName";
            this.gridColumnEventName.OptionsColumn.AllowEdit    = false;
            this.gridColumnEventName.Visible                    = true;
            this.gridColumnEventName.VisibleIndex               = 3;
            // 
            // gridColumnKeyCode
            // 
            this.gridColumnKeyCode.AppearanceCell.Options.UseTextOptions        = true;
            this.gridColumnKeyCode.AppearanceCell.TextOptions.HAlignment        = DevExpress.Utils.HorzAlignment.Center;
            this.gridColumnKeyCode.AppearanceHeader.Options.UseTextOptions      = true;
            this.gridColumnKeyCode.AppearanceHeader.TextOptions.HAlignment      = DevExpress.Utils.HorzAlignment.Center;
            this.gridColumnKeyCode.Caption                      = "Key Code";
            this.gridColumnKeyCode.ColumnEdit                   = this.lookUpEditKeyCode;
            this.gridColumnKeyCode.FieldName                    = "KeyCodeName";
            this.gridColumnKeyCode.MaxWidth                     = 75;
            this.gridColumnKeyCode.MinWidth                     = 50;
            this.gridColumnKeyCode.Name                         = "gridColumnKeyCode";
            this.gridColumnKeyCode.Visible                      = true;
            this.gridColumnKeyCode.VisibleIndex                 = 4;
            // 
            // lookUpEditKeyCode
            // 
            this.lookUpEditKeyCode.AutoHeight                   = false;
            this.lookUpEditKeyCode.BestFitMode                  = BestFitMode.BestFit;
            this.lookUpEditKeyCode.Buttons.AddRange(new EditorButton[] {
                new EditorButton(ButtonPredefines.Combo)});
            this.lookUpEditKeyCode.Columns.AddRange(new LookUpColumnInfo[] {
                new LookUpColumnInfo("KeyCodeName", "KeyCode")});
            this.lookUpEditKeyCode.DisplayMember                = "KeyCodeName";
            this.lookUpEditKeyCode.Name                         = "lookUpEditKeyCode";
            this.lookUpEditKeyCode.ShowDropDown                 = ShowDropDown.DoubleClick;
            this.lookUpEditKeyCode.ValueMember                  = "KeyCodeName";
            // 
            // gridColumnKeyFlags
            // 
            this.gridColumnKeyFlags.AppearanceCell.Options.UseTextOptions       = true;
            this.gridColumnKeyFlags.AppearanceCell.TextOptions.HAlignment       = DevExpress.Utils.HorzAlignment.Center;
            this.gridColumnKeyFlags.AppearanceHeader.Options.UseTextOptions     = true;
            this.gridColumnKeyFlags.AppearanceHeader.TextOptions.HAlignment     = DevExpress.Utils.HorzAlignment.Center;
            this.gridColumnKeyFlags.Caption                     = "Key Flags";
            this.gridColumnKeyFlags.ColumnEdit                  = this.lookUpEditKeyFlags;
            this.gridColumnKeyFlags.FieldName                   = "KeyFlagName";
            this.gridColumnKeyFlags.MaxWidth                    = 75;
            this.gridColumnKeyFlags.MinWidth                    = 50;
            this.gridColumnKeyFlags.Name                        = "gridColumnKeyFlags";
            this.gridColumnKeyFlags.Visible                     = true;
            this.gridColumnKeyFlags.VisibleIndex                = 5;
            // 
            // lookUpEditKeyFlags
            // 
            this.lookUpEditKeyFlags.AutoHeight                  = false;
            this.lookUpEditKeyFlags.BestFitMode                 = BestFitMode.BestFit;
            this.lookUpEditKeyFlags.Buttons.AddRange(new EditorButton[] {
                new EditorButton(ButtonPredefines.Combo)});
            this.lookUpEditKeyFlags.Columns.AddRange(new LookUpColumnInfo[] {
                new LookUpColumnInfo("KeyFlagName", "Flag")});
            this.lookUpEditKeyFlags.DisplayMember               = "KeyFlagName";
            this.lookUpEditKeyFlags.Name                        = "lookUpEditKeyFlags";
            this.lookUpEditKeyFlags.ShowDropDown                = ShowDropDown.DoubleClick;
            this.lookUpEditKeyFlags.ValueMember                 = "KeyFlagName";
            // 
            // lookUpEditKeyCodeFn
            // 
            this.lookUpEditKeyCodeFn.AutoHeight                 = false;
            this.lookUpEditKeyCodeFn.Buttons.AddRange(new EditorButton[] {
                new EditorButton(ButtonPredefines.Combo)});
            this.lookUpEditKeyCodeFn.Columns.AddRange(new LookUpColumnInfo[] {
                new LookUpColumnInfo("KeyCodeName", "KeyCode")});
            this.lookUpEditKeyCodeFn.DisplayMember              = "KeyCodeName";
            this.lookUpEditKeyCodeFn.Name                       = "lookUpEditKeyCodeFn";
            this.lookUpEditKeyCodeFn.ValueMember                = "KeyCodeName";
            // 
            // lookUpEditEventKeyFlags
            // 
            this.lookUpEditEventKeyFlags.AutoHeight             = false;
            this.lookUpEditEventKeyFlags.BestFitMode            = BestFitMode.BestFit;
            this.lookUpEditEventKeyFlags.Buttons.AddRange(new EditorButton[] {
                new EditorButton(ButtonPredefines.Combo)});
            this.lookUpEditEventKeyFlags.DisplayMember          = "KeyFlagName";
            this.lookUpEditEventKeyFlags.Name                   = "lookUpEditEventKeyFlags";
            this.lookUpEditEventKeyFlags.ShowDropDown           = ShowDropDown.DoubleClick;
            this.lookUpEditEventKeyFlags.ValueMember            = "KeyFlagName";
            // 
            // btnAddItems
            // 
            this.btnAddItems.Anchor                     = AnchorStyles.Top | AnchorStyles.Right;
            this.btnAddItems.Location                   = new Point(494, 108);
            this.btnAddItems.Name                       = "btnAddItems";
            this.btnAddItems.Size                       = new Size(99, 26);
            this.btnAddItems.TabIndex                   = 3;
            this.btnAddItems.Text                       = "Add Item(s)";
            this.btnAddItems.UseVisualStyleBackColor    = true;
            this.btnAddItems.Click                     += new EventHandler(this.btnAddItems_Click);
            // 
            // btnRemoveItems
            // 
            this.btnRemoveItems.Anchor                  = AnchorStyles.Top | AnchorStyles.Right;
            this.btnRemoveItems.Location                = new Point(494, 140);
            this.btnRemoveItems.Name                    = "btnRemoveItems";
            this.btnRemoveItems.Size                    = new Size(99, 26);
            this.btnRemoveItems.TabIndex                = 4;
            this.btnRemoveItems.Text                    = "Remove Row(s)";
            this.btnRemoveItems.UseVisualStyleBackColor = true;
            this.btnRemoveItems.Click                  += new EventHandler(this.btnRemoveItems_Click);
            // 
            // DlgEditProjectHotkeys
            // 
            this.AutoScaleDimensions    = new SizeF(6F, 13F);
            this.AutoScaleMode          = AutoScaleMode.Font;
            this.ClientSize             = new Size(605, 393);
            this.Controls.Add(this.gridControlHotKeys);
            this.Controls.Add(this.btnRemoveItems);
            this.Controls.Add(this.btnAddItems);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Name                   = "DlgEditProjectHotkeys";
            this.ShowIcon               = false;
            this.ShowInTaskbar          = false;
            this.StartPosition          = FormStartPosition.CenterParent;
            this.Text                   = "Hotkeys";
            ((ISupportInitialize)(this.gridControlHotKeys)).EndInit();
            ((ISupportInitialize)(this.gridView)).EndInit();
            ((ISupportInitialize)(this.lookUpEditKeyCode)).EndInit();
            ((ISupportInitialize)(this.lookUpEditKeyFlags)).EndInit();
            ((ISupportInitialize)(this.lookUpEditKeyCodeFn)).EndInit();
            ((ISupportInitialize)(this.lookUpEditEventKeyFlags)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion Designer
    }
}
