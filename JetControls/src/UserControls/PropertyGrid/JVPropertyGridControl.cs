/*
 * Hosts a vertical property grid and a description pane in a COM-visible user control that native
 * callers fill step by step. AddBufferedGridCategory and AddBufferedGridItem collect rows in the
 * shared _rowBuffer. InitFromBuffer turns the buffer into a PropertyTable tied to its native
 * object pointer, optionally after AppendMangedProperties adds alarm-control or XY graph rows, and
 * ShowPropertyTables passes every collected table to PropGridSetObjects. Cell edits go back
 * through OnPropertyGridControlCellValueChanged and PropertyTableValueChanged, which convert the
 * value by row type and forward it to the IPropertyGridSink when the change tracker sees a new
 * value. Only the instance that last called SetSink keeps collapsed categories and XY graph items
 * between selections and in the current user's registry. PropGridShow, PropGridEnabled,
 * PropGridSetObjects and PropGridRefresh re-post themselves to the UI thread with BeginInvoke when
 * called from another thread.
 */
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraVerticalGrid.Native;
using DevExpress.XtraVerticalGrid.Rows;
using DevExpress.XtraVerticalGrid.ViewInfo;
using Solnolia.Common.Components.ComponentModel;
using Solnolia.Common.Components.ComponentModel.Conversion;
using Solnolia.Common.Contracts.Color;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Environment;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.JetViewSystem;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.Controls.DevExpressExtensions.XtraEditors.Repository;
using Solnolia.Controls.DevExpressExtensions.XtraVerticalGrid;
using Solnolia.Controls.JetUITypeEditor;
using Solnolia.Controls.UserControls.PropertyGrid.DynamicProperties;
using Solnolia.Controls.UserControls.PropertyGrid.Internal;
using Solnolia.Controls.UserControls.PropertyGrid.JetUITyeEditor;
using Solnolia.Controls.UserControls.PropertyGrid.PropertyBuffer;
using Solnolia.Controls.UserControls.PropertyGrid.PropertyBuffer.CategoryBuffer;
using Solnolia.Controls.UserControls.PropertyGrid.PropertyBuffer.RowBuffer;
using Solnolia.Controls.UserControls.PropertyGrid.XYGraphPropertyGridHelper;
using Solnolia.Controls.UserControls.XYGraph;
using Solnolia.JetComponentFactory.Base;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVDotNetPropertyGrid.PropertyGrid;
using Solnolia.JVDotNetPropertyGrid.PropertyGrid.JetUITyeEditor;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.IsoLanguageManagement;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraVerticalGrid.Data;
using DevExpress.XtraVerticalGrid.Events;
using DevExpress.XtraVerticalGrid.Localization;
using Solnolia.Common.Contracts.Enum;
using Solnolia.JetComponentFactory;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using MessageBoxResult = System.Windows.MessageBoxResult;
using PropertySpecDescriptor = Solnolia.Controls.UserControls.PropertyGrid.DynamicProperties.PropertyBag.PropertySpecDescriptor;

namespace Solnolia.Controls.UserControls.PropertyGrid
{
  /// <summary>
  /// Implementation of a property grid.
  /// </summary>
  [Guid("8EDC1F31-1A66-4381-A465-890405CE8C35")]
  [ProgId("JetControls.JVPropertyGridControl")]
  [ClassInterface(ClassInterfaceType.None)]
  [ComVisible(true)]
  public class JVPropertyGridControl : UserControl, IPropertyGridControl
  {
    #region SelectVariables

    /// <summary>
    /// Raised by SetNativeObjects only when the resolved selection holds at least one variable item
    /// and no other pool item, after the variables were filtered and given their hardware and OPC
    /// UA connection enums. Being static, one subscription hears selections from every instance of
    /// this control.
    /// </summary>
    public static event Action<List<VariableItem>> SelectVariables;

    #endregion

    #region Own Members

    /// <summary>
    /// Depth-first search for the row named "rowObject_Object_ID" (case-insensitive), returning its
    /// value converted to int, or -1 when no row in the tree has that name. A matching row's value
    /// is returned as it converts, but a negative result from a subtree is read as "not found" and
    /// the scan moves on to the next sibling.
    /// </summary>
    internal int GetCurrentObjectID(VGridRows rows)
    {
      foreach (var row in rows)
      {
        if (row.Name.Equals("rowObject_Object_ID", StringComparison.OrdinalIgnoreCase))
        {
          return row.Properties.Value.toInt();
        }

        if (row.HasChildren)
        {
          var id = GetCurrentObjectID(row.ChildRows);
          if (id > -1)
          {
            return id;
          }
        }
      }

      return -1;
    }

    /// <summary>
    /// Records in _collapsedXYGraphPropertiesNames which rows whose field name starts with "XY
    /// Graph_Items" are collapsed, keyed as "&lt;objectID&gt;.&lt;fieldName&gt;" so the same item
    /// field of two different objects is tracked separately. Example: with object ID 12, a
    /// collapsed row "XY Graph_Items.G1" adds "12.XY Graph_Items.G1"; once that row is expanded
    /// again a later call removes the key. Keys of rows not present in the current grid are kept
    /// untouched.
    /// </summary>
    internal void StoreCollapsedXYGraphProperties(BaseRow parentRow = null)
    {
      // Only the instance registered through SetSink keeps layout state; calls on any other
      // instance leave the sets untouched.
      if (InstanceOfMainFrameWithSink != this)
      {
        return;
      }

      if (_collapsedXYGraphPropertiesNames == null)
      {
        _collapsedXYGraphPropertiesNames = new HashSet<string>();

      }
      // A recursive call passes the parent row and walks its children; the top-level call passes
      // null and walks the whole grid.
      var vGridRows = parentRow != null ? parentRow.ChildRows : _propertyGridControl.Rows;
      if (parentRow == null)
      {
        // The object ID is read only by the top-level call, so all recursive calls share the ID of
        // the current selection; if no ID row exists every key is prefixed with "-1.".
        _nCurrentObjectID = GetCurrentObjectID(vGridRows);
      }

      foreach (var row in vGridRows)
      {
        string fieldName = row.Properties.FieldName;
        if (fieldName.StartsWith("XY Graph_Items"))
        {
          string tmpString = $"{_nCurrentObjectID}.";
          if (!row.Expanded)
          {
            _collapsedXYGraphPropertiesNames.Add(tmpString + fieldName);
          }
          else
          {
            if (_collapsedXYGraphPropertiesNames.Contains(tmpString + fieldName))
            {
              _collapsedXYGraphPropertiesNames.Remove(tmpString + fieldName);
            }
          }
        }

        if (row.HasChildren)
        {
          StoreCollapsedXYGraphProperties(row);
        }
      }
    }

    /// <summary>
    /// Applies the stored XY graph state to the rebuilt grid, so it must run after RetrieveFields
    /// has produced the rows. It uses the same "&lt;objectID&gt;.&lt;fieldName&gt;" key as the
    /// store and reads the ID from the grid at top level.
    /// </summary>
    internal void RestoreCollapsedXYGraphProperties(BaseRow parentRow = null)
    {
      if (InstanceOfMainFrameWithSink != this)
      {
        return;
      }

      if (_collapsedXYGraphPropertiesNames == null)
      {
        _collapsedXYGraphPropertiesNames = new HashSet<string>();
      }
      var vGridRows = parentRow != null ? parentRow.ChildRows : _propertyGridControl.Rows;
      if (parentRow == null)
      {
        _nCurrentObjectID = GetCurrentObjectID(vGridRows);
      }

      foreach (var row in vGridRows)
      {
        string fieldName = row.Properties.FieldName;
        if (fieldName.StartsWith("XY Graph_Items"))
        {
          string tmpString = $"{_nCurrentObjectID}.";

          // A row is collapsed only if its key is stored; rows never seen before default to
          // expanded. Example: the set holds "12.XY Graph_Items.G1", so for object 12 that row
          // collapses while the same field for object 13 expands.
          row.Expanded = !_collapsedXYGraphPropertiesNames.Contains(tmpString + fieldName);
        }

        if (row.HasChildren)
        {
          RestoreCollapsedXYGraphProperties(row);
        }
      }
    }

    /// <summary>
    /// Points at the same per-user key as CollapsedCategoriesRegistryEntry, so both layout values
    /// are stored side by side under one key.
    /// </summary>
    internal string CollapsedXYGraphPropertiesRegistryEntry
    {
      get
      {
        // user based registry entry
        string path = JVEnvironment.RegistryPathWithSection("Layout");
        return path + Path.DirectorySeparatorChar + "PropertyGrid";
      }
    }

    /// <summary>
    /// Writes the collapsed XY graph set to the per-user registry as one '|'-separated string
    /// value. Example: {"12.A", "12.B"} is stored as "12.A|12.B", and an empty set stores an empty
    /// string.
    /// </summary>
    internal void SaveCollapsedXYGraphProperties()
    {
      if (InstanceOfMainFrameWithSink != this)
      {
        return;
      }

      if (_collapsedXYGraphPropertiesNames == null)
      {
        _collapsedXYGraphPropertiesNames = new HashSet<string>();
      }
      // The joined order follows the HashSet's enumeration, which is not guaranteed to be the
      // order the keys were added; Load does not depend on order.
      string versionsString = "";
      foreach (string versionName in _collapsedXYGraphPropertiesNames)
      {
        if (versionsString.Length > 0)
          versionsString += "|";

        versionsString += versionName;
      }


      // The subkey is deleted and recreated so only the current value remains. The categories
      // setting uses the same key path and replaces only its own value, so saving XY graph
      // first, as Dispose does, keeps both.
      Registry.CurrentUser.DeleteSubKey(CollapsedXYGraphPropertiesRegistryEntry, false);
      Registry.CurrentUser.CreateSubKey(CollapsedXYGraphPropertiesRegistryEntry);

      // The key is opened again for writing because the handle returned by CreateSubKey is not
      // kept.
      RegistryKey regKey = Registry.CurrentUser.OpenSubKey(CollapsedXYGraphPropertiesRegistryEntry, true);

      if (regKey != null)
      {
        regKey.SetValue("CollapsedXYGraphProperties", versionsString);
      }

      Registry.CurrentUser.Close();
    }

    /// <summary>
    /// Replaces the in-memory XY graph set with the stored '|'-separated value. A missing key or
    /// value leaves the set empty; a stored empty string yields one empty entry, which matches no
    /// real row key because keys always start with an object ID.
    /// </summary>
    internal void LoadCollapsedXYGraphProperties()
    {
      if (InstanceOfMainFrameWithSink != this)
      {
        return;
      }

      if (_collapsedXYGraphPropertiesNames == null)
      {
        _collapsedXYGraphPropertiesNames = new HashSet<string>();
      }
      else
      {
        _collapsedXYGraphPropertiesNames.Clear();
      }

      RegistryKey regKey = Registry.CurrentUser.OpenSubKey(CollapsedXYGraphPropertiesRegistryEntry);
      object value = regKey?.GetValue("CollapsedXYGraphProperties");
      if (value == null)
      {
        return;
      }

      try
      {
        // If splitting or adding throws, a warning is traced and the set keeps whatever entries
        // were added before the failure.
        string[] versionsList = (value.toString()).Split('|');

        foreach (string versionName in versionsList)
        {
          _collapsedXYGraphPropertiesNames.Add(versionName);
        }
      }
      catch (Exception)
      {
        Model.Instance.TraceEvent(JVTraceEventType.Warning,
          0,
          "Cannot load old state of property grid XYGraphProperties");
      }
    }

    /// <summary>
    /// Records which top-level category rows are collapsed, keyed by row name only, with no object
    /// ID. A category collapsed for one object therefore stays collapsed for every later object
    /// that shows a category of the same name. Only rows directly in _propertyGridControl.Rows are
    /// examined, not nested ones.
    /// </summary>
    internal void StoreCollapsedCategories()
    {
      if (InstanceOfMainFrameWithSink != this)
      {
        return;
      }

      if (_collapsedCategoryNames == null)
      {
        _collapsedCategoryNames = new HashSet<string>();
      }

      foreach (BaseRow row in _propertyGridControl.Rows)
      {
        if (row is CategoryRow)
        {
          if (!row.Expanded)
          {
            _collapsedCategoryNames.Add(row.Name);
          }
          else
          {
            if (_collapsedCategoryNames.Contains(row.Name))
            {
              _collapsedCategoryNames.Remove(row.Name);
            }
          }
        }
      }
    }

    /// <summary>
    /// Expands every top-level category whose name is not stored and collapses the rest; it must
    /// run after RetrieveFields has rebuilt the rows.
    /// </summary>
    internal void RestoreCollapsedCategories()
    {
      if (InstanceOfMainFrameWithSink != this)
      {
        return;
      }

      if (_collapsedCategoryNames == null)
      {
        _collapsedCategoryNames = new HashSet<string>();
      }

      foreach (BaseRow row in _propertyGridControl.Rows)
      {
        if (row is CategoryRow)
        {
          row.Expanded = !_collapsedCategoryNames.Contains(row.Name);
        }
      }
    }

    internal string CollapsedCategoriesRegistryEntry
    {
      get
      {
        // user based registry entry
        string path = JVEnvironment.RegistryPathWithSection("Layout");
        return path + Path.DirectorySeparatorChar + "PropertyGrid";
      }
    }

    /// <summary>
    /// Stores the collapsed category names under the value "CollapsedCategories", joined with '|'
    /// in the same format as the XY graph value. Example: {"Object", "Font"} is written as
    /// "Object|Font".
    /// </summary>
    internal void SaveCollapsedCategories()
    {
      if (InstanceOfMainFrameWithSink != this)
      {
        return;
      }

      if (_collapsedCategoryNames == null)
      {
        _collapsedCategoryNames = new HashSet<string>();
      }
      string versionsString = "";
      foreach (string versionName in _collapsedCategoryNames)
      {
        if (versionsString.Length > 0)
          versionsString += "|";

        versionsString += versionName;
      }


      // Only this one value is removed before the key is recreated, unlike the XY graph save,
      // which deletes and recreates the whole subkey.
      Registry.CurrentUser.OpenSubKey(CollapsedCategoriesRegistryEntry, true)?.DeleteValue("CollapsedCategories", false);
      Registry.CurrentUser.CreateSubKey(CollapsedCategoriesRegistryEntry);

      RegistryKey regKey = Registry.CurrentUser.OpenSubKey(CollapsedCategoriesRegistryEntry, true);

      if (regKey != null)
      {
        regKey.SetValue("CollapsedCategories", versionsString);
      }

      Registry.CurrentUser.Close();
    }

    /// <summary>
    /// Replaces the in-memory category set with the stored value; a missing key or value leaves the
    /// set empty, and a parse failure is traced as a warning and keeps any names added so far.
    /// </summary>
    internal void LoadCollapsedCategories()
    {
      if (InstanceOfMainFrameWithSink != this)
      {
        return;
      }

      if (_collapsedCategoryNames == null)
      {
        _collapsedCategoryNames = new HashSet<string>();
      }
      else
      {
        _collapsedCategoryNames.Clear();
      }

      RegistryKey regKey = Registry.CurrentUser.OpenSubKey(CollapsedCategoriesRegistryEntry);
      object value = regKey?.GetValue("CollapsedCategories");
      if (value == null)
      {
        return;
      }

      try
      {
        string[] versionsList = (value.toString()).Split('|');

        foreach (string versionName in versionsList)
        {
          _collapsedCategoryNames.Add(versionName);
        }
      }
      catch (Exception)
      {
        Model.Instance.TraceEvent(JVTraceEventType.Warning,
           0,
           "Cannot load old state of property grid categories");
      }
    }

    /// <summary>
    /// Picks the fewest position decimals among the platforms of the selected PropertyTable objects
    /// and uses that as the display format of the default double editor. Objects that are not
    /// property tables, and platforms without a template, add nothing. Example: two tables on
    /// platforms with 3 and 2 decimals give nDecimal 2 and the format "F2"; if nothing contributes,
    /// nDecimal stays -1.
    /// </summary>
    private void CustomizeDoubleEditor(ArrayList objArr)
    {
      if (objArr == null)
      {
        return;
      }

      int nDecimal = -1;
      foreach (object o in objArr)
      {
        if (o is PropertyTable propTable)
        {
          PlatformType platformType = Model.Instance.GetProjectPlatform(propTable.ProjectGuid);
          JVPlatformTemplate platformTemplate = JVPlatformMgr.GetPlatformTemplate(platformType);
          if (platformTemplate != null)
          {
            int nDecimalPlatform = platformTemplate.NumberOfDecimalplaceForPositions;
            if (nDecimal == -1)
            {
              nDecimal = nDecimalPlatform;
            }
            else
            {
              nDecimal = nDecimal > nDecimalPlatform ? nDecimalPlatform : nDecimal;
            }
          }
        }
      }

      // ReSharper disable once JoinDeclarationAndInitializer
      string displayString;
      // Both 0 and -1 mean no fixed number of decimals, so no format string is built.
      if (nDecimal > 0)
      {
        displayString = "F" + nDecimal;
      }
      else
      {
        displayString = string.Empty;
      }

      DefaultEditor repositoryItem = _propertyGridControl.DefaultEditors[typeof(double)];
      // A default editor for doubles already exists, so we only need to modify its display format
      if (repositoryItem != null)
      {
        // With no fixed decimals the existing default editor is removed, so double rows fall back
        // to the grid's built-in editor instead of keeping an older format.
        if (nDecimal <= 0)
        {
          _propertyGridControl.DefaultEditors.Remove(repositoryItem);
          return;
        }
        repositoryItem.Edit.DisplayFormat.FormatString = displayString;
        return;
      }

      // There was no default editor for doubles, so we have to create a new one and set it as the default editor for doubles
      if (nDecimal > 0)
      {
        // A new text editor formats with the invariant culture, so the decimal separator is '.'
        // whatever the user's regional settings are.
        var customEditor = new RepositoryItemTextEdit();
        customEditor.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
        customEditor.DisplayFormat.FormatString = displayString;
        customEditor.DisplayFormat.Format = System.Globalization.CultureInfo.InvariantCulture.NumberFormat;
        _propertyGridControl.DefaultEditors.Add(typeof(double), customEditor);
      }
    }

    #region Fix Rows in Grid

    /// <summary>
    /// Set row to fixed, when specified (called on refresh, so that fixed rows moves to the top if necessary)
    /// </summary>
    private void SetFixedRows()
    {
      // Runs after each RetrieveFields so that the rows produced by the rebuild are pinned to the
      // top again. Rows are only ever pinned here, never unpinned.
      foreach (BaseRow row in _propertyGridControl.Rows)
      {
        SetFixedRow(row);
      }
    }

    /// <summary>
    /// Pins the row if its name is listed, then recurses so fixed rows nested inside categories are
    /// found as well.
    /// </summary>
    private void SetFixedRow(BaseRow row)
    {
      if (RowIsFixed(row))
      {
        row.Fixed = FixedStyle.Top;
      }

      foreach (BaseRow childRow in row.ChildRows)
      {
        SetFixedRow(childRow);
      }
    }

    private bool RowIsFixed(BaseRow row)
    {
      if (row == null)
      {
        return false;
      }

      // List.Contains compares names exactly and case-sensitively against _fixedRowNames.
      return _fixedRowNames.Contains(row.Name);
    }

    /// <summary>
    /// The same name is used both to check whether the alarm category already exists in the buffer
    /// and to create it.
    /// </summary>
    private string CategoryNameAlarm
    {
      get { return "AlarmControl"; }
    }

    /// <summary>
    /// Adds rows that exist only on the managed side to the row buffer before InitFromBuffer turns
    /// it into a table. For an XY graph item the helper rewrites the buffered rows and its
    /// item-list changes are sent to the sink; for an alarm control item an "AlarmControl" category
    /// with four rows is added. Nothing is added when the project, its object pool or the alarm
    /// service data is missing.
    /// </summary>
    private void AppendMangedProperties(IntPtr nativeObjectPtr, RowBuffer rowBuffer, Guid guiProject)
    {
      JVProjectItem project = Model.Instance.GetProjectFromGuid(guiProject);
      if (project == null)
      {
        return;
      }
      ObjectPool objectPool = project.ObjectPool;
      // This check comes before the XY graph lookup, so XY graph rows are also added only when the
      // project has alarm controls available.
      if (objectPool == null || project.AlarmServiceFile == null || project.AlarmServiceFile.AlarmControls == null)
      {
        return;
      }
      var xyGraphItem = objectPool.GetObjectPoolItem(nativeObjectPtr) as XYGraphItem;
      if (xyGraphItem != null)
      {
        var xmlData = xyGraphItem.XMLData;
        // The first buffered row with this dispid and extra info replaces the pool item's XML, so
        // the helper builds from the values being shown; without such a row the item's own XMLData
        // is used.
        foreach (var it in rowBuffer.Rows)
        {
          if (it.Dispid == -20007 && it.ObjExtraInfo != null)
          {
            // update some parameters here to avoid jumping tree nodes when a item was
            // selected and a property will be changed (like color)
            xmlData = it.ObjExtraInfo.ToString();
            break;
          }
        }

        var xyGraphPropertyGridHelper = new XYGraphPropertyHelper(
          nativeObjectPtr,
          xyGraphItem.ObjectPool_,
          xmlData);

        xyGraphPropertyGridHelper.Modify(rowBuffer);

        // On an item-list change the new "Items" data is sent to the sink for every PropertyTable
        // currently selected in the grid. The handler captures rowBuffer, so the category index is
        // looked up in that buffer when the event fires, not when the handler was attached.
        xyGraphPropertyGridHelper.ItemListChanged += (sender, sData) =>
          {
            var propertiesHelper = sender as XYGraphPropertyHelper;
            if (propertiesHelper == null)
            {
              return;
            }
            // The helper's category name is mapped to the one-based index the sink expects.
            int nCategory = rowBuffer.CategoryBuffer.GetCategoryIndexNonZeroBased(propertiesHelper.CategoryName);
            var propTables = new List<PropertyTable>();
            foreach (object o in (object[])_propertyGridControl.SelectedObjects)
            {
              var propTable = o as PropertyTable;
              if (propTable != null)
              {
                propTables.Add(propTable);
              }
            }
            var nativeObjectPtrs = new List<IntPtr>();
            foreach (PropertyTable propTable in propTables)
            {
              nativeObjectPtrs.Add(propTable.ObjectPtr);
            }
            int changed;
            PropertyGridSink.OnPropertyChange(
              nCategory,
              xyGraphPropertyGridHelper.CategoryName,
              nativeObjectPtrs.GetEnumerator(),
              "Items",
              (int)XYGraphDispid.Items,
              sData,
              null,
              out changed);
          };
        return;
      }


      // A pool item that is neither an XY graph item nor an alarm control gets no managed rows.
      var alarmControlItem = objectPool.GetObjectPoolItem(nativeObjectPtr) as AlarmControlItem;
      if (alarmControlItem == null)
      {
        return;
      }

      AlarmControlProperties alarmControlProperties = project.AlarmServiceFile.AlarmControls.Get(alarmControlItem);

      if (rowBuffer == null)
      {
        return;
      }
      // A one-based index above zero means the buffer already holds the alarm category, so the
      // rows are not added a second time.
      int category = rowBuffer.CategoryBuffer.GetCategoryIndexNonZeroBased(CategoryNameAlarm);
      if (category > 0) // alarm category exists already in property table
      {
        return;
      }

      // AddCategory's result is used as the row category; a value of zero or below is treated as
      // failure and nothing is added.
      category = rowBuffer.CategoryBuffer.AddCategory(CategoryNameAlarm);
      if (category <= 0)
      {
        return;
      }

      // Managed rows bind to a property of the alarm properties object by reflection; the
      // null-conditional leaves Property null when no properties object is registered for the
      // item.
      rowBuffer.AddRow(new ManagedPropertyRow
      {
        Name = "List Type",
        Category = category,
        Description = "Select a list type",
        DataObject = alarmControlProperties,
        Property = alarmControlProperties?.GetType().GetProperty(nameof(AlarmControlProperties.ControlType)),
        ConverterType = typeof(EnumDisplayValueConverter),
        SendNativeChangeEvent = true
      });

      rowBuffer.AddRow(new ManagedPropertyRow
      {
        Name = "Show Inactive Alarms",
        Category = category,
        Description = "If true, all inactive alarms are shown in the list",
        DataObject = alarmControlProperties,
        Property = alarmControlProperties?.GetType().GetProperty(nameof(AlarmControlProperties.ShowInactiveEvents)),
        SendNativeChangeEvent = true
      });

      // ObjExtraInfo holds the dialog to open and Tag the alarm properties it works on; this row
      // sends a native change event, while the filter row below does not.
      rowBuffer.AddRow(new Row
      {
        Name = "Columns",
        Category = category,
        Type = PropertyType.TYPE_CALLBACKBUTTON,
        Description = "Select columns",
        ObjExtraInfo = new Action<AlarmControlProperties>(ShowColumnsDialog),
        Tag = alarmControlProperties,
        SendNativeChangeEvent = true,
      });


      rowBuffer.AddRow(new Row
      {
        Name = "Filter",
        Category = category,
        Type = PropertyType.TYPE_CALLBACKBUTTON,
        Description = "Filter alarms",
        ObjExtraInfo = new Action<AlarmControlProperties>(ShowFilterDialog),
        Tag = alarmControlProperties,
        SendNativeChangeEvent = false
      });
    }

    /// <summary>
    /// Opens the filter dialog modally on the given properties object; its dialog result is not
    /// checked here.
    /// </summary>
    private void ShowFilterDialog(AlarmControlProperties props)
    {
      var alarmControlPropertiesDlg = new Dialogs.AlarmControlPropertiesDlg.AlarmControlPropertiesDlg
      {
        AlarmControlProperties = props
      };
      alarmControlPropertiesDlg.ShowDialog(this);
    }

    /// <summary>
    /// Lets the user edit the alarm list columns on clones, so Cancel leaves props.Columns
    /// unchanged. On OK the columns are written back, the properties are marked modified only when
    /// the dialog reports a change, and the column XML is pushed to the pool object when one
    /// exists.
    /// </summary>
    public void ShowColumnsDialog(AlarmControlProperties props)
    {
      // The default columns are added before cloning so the dialog also offers them.
      props.ExtendListWithDefaultColumns();

      var dlg = new Dialogs.AlarmService.DlgAlarmControlColumns
      {
        Columns = props.Columns.Select(col => col.Clone()).ToList(),
        Project = props.AlarmServiceFile.Project
      };
      if (dlg.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
      {
        props.SetColumns(dlg.Columns);
        if (dlg.ColumnsModified)
        {
          props.Modified = true;
        }

        if (props.ObjectPoolObject != null)
        {
          // Only needed, if project is already open
          props.ObjectPoolObject.SetColumnsXml(props.CreateColumnXmlElement().ToString());
        }
      }
    }

    # endregion
    #endregion

    //------------------------------------------------------------------
    #region Own Properties
    private JVPropertyChangeTracker Tracker { get; set; }

    /// <summary>
    /// Combo editor that shows images with tooltips; it is created in OnLoad and swapped in for
    /// object-enum rows, and its Tag carries the project guid that
    /// OnRepositoryItemComboBoxWithTooltipImageNeeded uses to fetch tooltips.
    /// </summary>
    private RepositoryItemImageComboBoxWithTooltip RepositoryItemImageComboBoxWithTooltip { get; set; }

    /// <summary>
    /// Returns null only when a window handle is required and missing; _noHandleNeeded is set to
    /// true in the only constructor, so the grid's selected object is always returned.
    /// </summary>
    public object PropGridSelectedObject
    {
      get
      {
        return _noHandleNeeded || IsHandleCreated ? _propertyGridControl.SelectedObject : null;
      }
    }
    public object[] PropGridSelectedObjects
    {
      get
      {
        return _noHandleNeeded || IsHandleCreated ? (object[])_propertyGridControl.SelectedObjects : null;
      }
    }

    /// <summary>
    /// Maps to the split container's collapsed panel: Panel2 holds the description control, so
    /// collapsing it hides the descriptions. The setter does nothing when the value is unchanged.
    /// </summary>
    [DefaultValue(false)]
    [Browsable(true)]
    [Description("Set weather the description is visible or not")]
    public bool HidePropertyDescriptionControl
    {
      get
      {
        return _splitContainerControl.CollapsePanel == DevExpress.XtraEditors.SplitCollapsePanel.Panel2;
      }
      set
      {
        if (value != HidePropertyDescriptionControl)
        {
          _splitContainerControl.CollapsePanel = value ? DevExpress.XtraEditors.SplitCollapsePanel.Panel2 : DevExpress.XtraEditors.SplitCollapsePanel.None;
        }
      }
    }

    public PropertyGridControl PropGrid
    {
      get { return _propertyGridControl; }
    }

    #endregion

    #region Instance Of MainFrame Allow PropertyChange

    /// <summary>
    /// Set by SetSink on whichever instance called it last, even with a null sink, and cleared
    /// again when that instance is disposed; layout persistence runs only on this instance.
    /// </summary>
    public static JVPropertyGridControl InstanceOfMainFrameWithSink
    {
      get { return _instanceOfMainFrameWithSink; }
    }

    #endregion

    #region Is editing currently

    /// <summary>
    /// An active editor exists only while a cell is being edited.
    /// </summary>
    public bool IsEditing()
    {
      return _propertyGridControl.ActiveEditor != null;
    }

    #endregion

    #region ToolTip on PropGridCell

    private void ToolTipControllerGetActiveObjectInfo(object sender, DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventArgs e)
    {
      if (e.SelectedControl != _propertyGridControl)
      {
        return;
      }

      VGridHitInfo hitInfo = _propertyGridControl.CalcHitInfo(e.ControlMousePosition);


      if (hitInfo.Row == null)
      {
        return;
      }

      if (hitInfo.Row.Properties.Value.toString().Trim().Length <= 0)
      {
        return;
      }

      PropertyDescriptor tProperty = _propertyGridControl.GetPropertyDescriptor(hitInfo.Row);
    }

    #endregion

    #region Editor Show/Hide

    /// <summary>
    /// Editing is refused when the focused row is read-only in any selected table.
    /// Rows without a descriptor are not refused.
    /// </summary>
    private void PropertyGridControlShowingEditor(object sender, CancelEventArgs e)
    {
      // Checking stops at the first selected table that reports the row read-only, since one such
      // table is enough to refuse editing.
      foreach (object o in _propertyGridControl.SelectedObjects)
      {
        PropertyTable table = o as PropertyTable;
        if (table != null)
        {
          var tSpecDescr = FindPropertyDescriptor(table, _propertyGridControl.FocusedRow);
          if (tSpecDescr != null && tSpecDescr.IsReadOnly)
          {
            e.Cancel = true;
            break;
          }
        }
      }

      if (!e.Cancel)
      {
        // The focused-cell back colour is turned on only while an editor is open;
        // PropertyGridControlHiddenEditor turns it off again.
        _propertyGridControl.Appearance.FocusedCell.Options.UseBackColor = true;
      }
    }

    private void PropertyGridControlShownEditor(object sender, EventArgs e)
    {
      // The value before editing is kept so that HideEditor can put it back when Escape or
      // Shift+Tab cancels the edit.
      _oldEditValue = _propertyGridControl.ActiveEditor.OldEditValue;
    }

    private void PropertyGridControlHiddenEditor(object sender, EventArgs e)
    {
      _propertyGridControl.Appearance.FocusedCell.Options.UseBackColor = false;
    }

    /// <summary>
    /// Up and Down on a closed combo-box editor move the selection one item, writing that item's
    /// text as the editing value. Example: with item 2 selected, Up selects item 1. At either end
    /// of the list, or with the popup open, false is returned and normal handling goes on. Other
    /// editors go to ModifyValueWithKeyUpDown; all other keys go to the base class.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {

      switch (keyData)
      {
        case Keys.Up:
          if (_propertyGridControl.ActiveEditor is PGComboBoxEdit)
          {
            PGComboBoxEdit cb = _propertyGridControl.ActiveEditor as PGComboBoxEdit;
            if (!cb.IsPopupOpen && cb.SelectedIndex > 0)
            {
              _propertyGridControl.EditingValue = cb.Properties.Items[cb.SelectedIndex - 1].ToString();
              return true;
            }
            else
            {
              return false;
            }
          }
          return ModifyValueWithKeyUpDown(keyData);
        case Keys.Down:
          if (_propertyGridControl.ActiveEditor is PGComboBoxEdit)
          {
            PGComboBoxEdit cb = _propertyGridControl.ActiveEditor as PGComboBoxEdit;
            if (!cb.IsPopupOpen && (cb.SelectedIndex < cb.Properties.Items.Count - 1))
            {
              _propertyGridControl.EditingValue = cb.Properties.Items[cb.SelectedIndex + 1].ToString();
              return true;
            }
            else
            {
              return false;
            }
          }
          return ModifyValueWithKeyUpDown(keyData);
        default:
          return base.ProcessCmdKey(ref msg, keyData);
      }
    }
    /// <summary>
    /// Forward Tab first commits an open editor and then lets the base move focus; with nothing
    /// being edited and a non-category row focused, it opens the editor and consumes the key. The
    /// remaining cases, including Shift+Tab, call the base with forward set to false.
    /// </summary>
    protected override bool ProcessTabKey(bool forward)
    {
      if (forward)
      {
        // Try to finish editing
        if (IsEditing())
        {
          CloseEditor();
          return base.ProcessTabKey(true);
        }

        // Otherwise make the editor appear
        if (!_propertyGridControl.IsCategoryRow(_propertyGridControl.FocusedRow))
        {
          _propertyGridControl.ShowEditor();
          return true;
        }
      }
      return base.ProcessTabKey(false);
    }

    /// <summary>
    /// Handles keys on the grid itself when no editor holds focus. Tab and F2 open the editor on
    /// non-category rows, Return, Space and Alt+Down are marked handled without further action, and
    /// Delete clears resource-ID and hotkey rows.
    /// </summary>
    private void PropertyGridControlKeyUp(object sender, KeyEventArgs e)
    {

      switch (e.KeyData)
      {
        case Keys.Tab:
        case Keys.F2:
          if (!_propertyGridControl.IsCategoryRow(_propertyGridControl.FocusedRow))
          {
            _propertyGridControl.ShowEditor();
            e.Handled = true;
          }
          break;

        case Keys.Return:
        case Keys.Space:
        case Keys.Alt | Keys.Down:
          e.Handled = true;
          break;

        case Keys.Delete:
          {
            HandleDeleteKey(sender, e);
            break;
          }
      }
    }
    /// <summary>
    /// Return closes the editor only if the last validation passed, and then resets the flag so the
    /// next Return tries again. PropertyGridControlCellValueChanged also calls this with a made-up
    /// Return, so each committed value closes the editor when it is valid.
    /// </summary>
    private void PropertyGridControlEditorKeyUp(object sender, KeyEventArgs e)
    {
      switch (e.KeyData)
      {
        case Keys.Return:
          {
            if (_isValidInput)
            {
              CloseEditor();
            }
            _isValidInput = true;
            e.Handled = true;
            break;
          }

        case Keys.Delete:
          {
            HandleDeleteKey(sender, e);
            return;
          }
        // Alt+Down clicks the first button of a button editor, which opens its dropdown or dialog;
        // for other editors the key is left unhandled.
        case Keys.Alt | Keys.Down:
          if (_propertyGridControl.ActiveEditor is DevExpress.XtraEditors.ButtonEdit)
          {
            DevExpress.XtraEditors.ButtonEdit b = _propertyGridControl.ActiveEditor as DevExpress.XtraEditors.ButtonEdit;
            b.PerformClick(b.Properties.Buttons[0]);
            e.Handled = true;
            break;
          }
          return;

        // Space flips a boolean editing value; for other types the key is only marked handled.
        case Keys.Space:
          {
            if (_propertyGridControl.EditingValue is bool)
            {
              _propertyGridControl.EditingValue = !(bool)_propertyGridControl.EditingValue;
            }

            e.Handled = true;
            break;
          }
      }
    }
    /// <summary>
    /// Escape and Shift+Tab discard the edit by restoring the old value before hiding the editor.
    /// Left and Right clear any text selection, and at the start or end of the text the key is
    /// marked handled so the grid does not act on it.
    /// </summary>
    private void PropertyGridControlEditorKeyDown(object sender, KeyEventArgs e)
    {
      var textEdit = _propertyGridControl.ActiveEditor as DevExpress.XtraEditors.TextEdit;
      switch (e.KeyData)
      {
        case Keys.Escape:
          {
            HideEditor();
            e.Handled = true;
            break;
          }

        case Keys.Shift | Keys.Tab:
          {
            HideEditor();
            e.Handled = true;
            break;
          }
        case Keys.Left:
          {
            _propertyGridControl.ActiveEditor.DeselectAll();
            if (textEdit != null && textEdit.SelectionStart == 0)
            {
              e.Handled = true;
            }
            break;
          }

        case Keys.Right:
          {
            _propertyGridControl.ActiveEditor.DeselectAll();
            if (textEdit != null && textEdit.SelectionStart == textEdit.Text.Length)
            {
              e.Handled = true;
            }
            break;
          }
      }
    }

    /// <summary>
    /// Delete clears a resource-ID row to an empty string and sets a hotkey row that uses the
    /// hotkey editor to the name of a Hotkey built from code 0; other rows are left alone and the
    /// key is not marked handled. The sender must be the custom grid, otherwise nothing happens.
    /// </summary>
    private void HandleDeleteKey(object sender, KeyEventArgs e)
    {
      var tPropGridControl = sender as CustomPropertyGridControl;
      if (tPropGridControl == null)
      {
        return;
      }

      var row = tPropGridControl.FocusedRow;
      if (row == null)
      {
        return;
      }

      if (row.Properties.Caption.Equals(ResXML.RESOURCE_ID_TEXT))
      {
        // An open editor is cleared and reset as well as the cell value, so the editor does not
        // show the old text.
        if (row.Grid.ActiveEditor != null)
        {
          row.Grid.ActiveEditor.Text = string.Empty;
          row.Grid.ActiveEditor.Reset();
        }

        row.Grid.SetCellValue(row, 0, string.Empty);
        e.Handled = true;
        return;
      }

      if (row.Properties.Caption.Equals(ResXML.HOTKEY))
      {
        var tProperty = _propertyGridControl.GetPropertyDescriptor(row);
        if (tProperty != null)
        {
          // Hotkey special handling
          var editor = tProperty.GetEditor(typeof(UITypeEditor));
          if (editor != null)
          {
            if (editor.GetType() == typeof(JetSelectHotkeyUITypeEditor))
            {
              string tmpHotey = new Hotkey(0, PlatformType.NotApplicable).Name;

              if (row.Grid.ActiveEditor != null)
              {
                row.Grid.ActiveEditor.Text = tmpHotey;
                row.Grid.ActiveEditor.Reset();
              }

              row.Grid.SetCellValue(row, 0, tmpHotey);
              e.Handled = true;
            }
          }

        }
      }
    }

    /// <summary>
    /// Steps a numeric editing value by one: Up adds 1 and Down subtracts 1, for example 2.5
    /// becomes 3.5 or 7 becomes 6. Values of other types are left unchanged but the key is still
    /// reported handled; without an active editor false is returned so the key is processed
    /// normally.
    /// </summary>
    private bool ModifyValueWithKeyUpDown(Keys keyData)
    {
      if (_propertyGridControl.ActiveEditor == null)
      {
        return false;
      }

      switch (keyData)
      {
        case Keys.Up:
          if (_propertyGridControl.EditingValue is double)
          {
            _propertyGridControl.EditingValue = (double)_propertyGridControl.EditingValue + 1;
          }
          else if (_propertyGridControl.EditingValue is int)
          {
            _propertyGridControl.EditingValue = (int)_propertyGridControl.EditingValue + 1;
          }
          break;
        case Keys.Down:
          if (_propertyGridControl.EditingValue is double)
          {
            _propertyGridControl.EditingValue = (double)_propertyGridControl.EditingValue - 1;
          }
          else if (_propertyGridControl.EditingValue is int)
          {
            _propertyGridControl.EditingValue = (int)_propertyGridControl.EditingValue - 1;
          }
          break;
        default:
          return false;
      }
      return true;
    }

    /// <summary>
    /// Passing a made-up Return makes the editor close after every committed change, provided the
    /// last validation passed.
    /// </summary>
    private void PropertyGridControlCellValueChanged(object sender, CellValueChangedEventArgs e)
    {
      PropertyGridControlEditorKeyUp(sender, new KeyEventArgs(Keys.Return));
    }

    /// <summary>
    /// Chooses a validator from the focused row's caption; the captions are compared exactly, and
    /// rows with any other caption are not checked. The validators set _isValidInput, which
    /// PropertyGridControlEditorKeyUp reads before closing the editor.
    /// </summary>
    private void PropertyGridControlValidatingEditor(object sender, DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventArgs e)
    {
      var tPropertyGrid = sender as CustomPropertyGridControl;
      if (tPropertyGrid == null)
      {
        return;
      }

      var tStr = tPropertyGrid.FocusedRow.Properties.Caption;
      switch (tStr)
      {
        case "Name":
        case "Object Name":
          ValidateObjectName(tPropertyGrid, e);
          break;

        case "Border Color":
        case "Background Color":
        case "Foreground Color":
        case "Sector Color 1":
        case "Sector Color 2":
        case "Sector Color 3":
        case "Sector Color 4":
        case "Sector Color 5":
        case "Sector Color 6":
        case "Sector Color 7":
        case "Sector Color 8":
        case "Needle Color":
        case "Target Line Color":
        case "Arc And Tick Color":
        case "Transparent Color":
        case "Color":
          ValidateColor(tPropertyGrid, e);
          break;
        case "Languages":
          ValidateLanguages(tPropertyGrid, e);
          break;
        default:
          break;
      }
    }

    #endregion

    #region Own Construction Of Custom Controls

    /// <summary>
    /// Builds the layout: a vertical split with the grid in the top panel and the description
    /// control in a fixed-size bottom panel. UseTabKey is off so Tab is handled by ProcessTabKey
    /// and the key handlers. CellValueChanged is subscribed here before OnLoad adds its second
    /// handler, so the editor-closing handler runs before the change is sent to the sink.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.toolTipControllerForCells = new DevExpress.Utils.ToolTipController(this.components);
      this._toolTipController = new DevExpress.Utils.ToolTipController(this.components);
      this._splitContainerControl = new DevExpress.XtraEditors.SplitContainerControl();
      this._propertyGridControl = new Solnolia.Controls.UserControls.PropertyGrid.Internal.CustomPropertyGridControl();
      this._propertyDescriptionControl = new DevExpress.XtraVerticalGrid.PropertyDescriptionControl();
      ((System.ComponentModel.ISupportInitialize)(this._splitContainerControl)).BeginInit();
      this._splitContainerControl.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._propertyGridControl)).BeginInit();
      this.SuspendLayout();
      // 
      // toolTipControllerForCells
      // 
      this.toolTipControllerForCells.AllowHtmlText = true;
      this.toolTipControllerForCells.ToolTipType = DevExpress.Utils.ToolTipType.Standard;
      this.toolTipControllerForCells.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.ToolTipControllerGetActiveObjectInfo);
      // 
      // _toolTipController
      // 
      this._toolTipController.ToolTipType = DevExpress.Utils.ToolTipType.SuperTip;
      // 
      // _splitContainerControl
      // 
      this._splitContainerControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this._splitContainerControl.FixedPanel = DevExpress.XtraEditors.SplitFixedPanel.Panel2;
      this._splitContainerControl.Horizontal = false;
      this._splitContainerControl.Location = new System.Drawing.Point(0, 0);
      this._splitContainerControl.Name = "_splitContainerControl";
      this._splitContainerControl.Panel1.Controls.Add(this._propertyGridControl);
      this._splitContainerControl.Panel1.Text = "Panel1";
      this._splitContainerControl.Panel2.Controls.Add(this._propertyDescriptionControl);
      this._splitContainerControl.Panel2.Text = "Panel2";
      this._splitContainerControl.Size = new System.Drawing.Size(227, 223);
      this._splitContainerControl.SplitterPosition = 63;
      this._splitContainerControl.TabIndex = 2;
      this._splitContainerControl.Text = "splitContainerControl1";
      // 
      // _propertyGridControl
      // 
      this._propertyGridControl.AllowDrop = true;
      this._propertyGridControl.Appearance.Category.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
      this._propertyGridControl.Appearance.Category.Options.UseFont = true;
      this._propertyGridControl.Appearance.FocusedCell.BackColor = System.Drawing.Color.LightSteelBlue;
      this._propertyGridControl.Appearance.FocusedCell.BorderColor = System.Drawing.Color.Transparent;
      this._propertyGridControl.Appearance.FocusedCell.Options.UseBackColor = true;
      this._propertyGridControl.Appearance.FocusedRow.BackColor = System.Drawing.Color.CornflowerBlue;
      this._propertyGridControl.Appearance.FocusedRow.Options.UseBackColor = true;
      this._propertyGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this._propertyGridControl.Location = new System.Drawing.Point(0, 0);
      this._propertyGridControl.Name = "_propertyGridControl";
      this._propertyGridControl.OptionsBehavior.UseTabKey = false;
      this._propertyGridControl.OptionsLayout.StoreAppearance = true;
      this._propertyGridControl.OptionsLayout.StoreFormatRules = true;
      this._propertyGridControl.OptionsMenu.EnableContextMenu = true;
      this._propertyGridControl.OptionsView.ShowFocusedFrame = false;
      this._propertyGridControl.Size = new System.Drawing.Size(227, 155);
      this._propertyGridControl.TabIndex = 0;
      this._propertyGridControl.ToolTipController = this.toolTipControllerForCells;
      this._propertyGridControl.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.PropertyGridControlShowingEditor);
      this._propertyGridControl.ShownEditor += new System.EventHandler(this.PropertyGridControlShownEditor);
      this._propertyGridControl.CellValueChanged += new DevExpress.XtraVerticalGrid.Events.CellValueChangedEventHandler(this.PropertyGridControlCellValueChanged);
      this._propertyGridControl.HiddenEditor += new System.EventHandler(this.PropertyGridControlHiddenEditor);
      this._propertyGridControl.ValidatingEditor += new DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventHandler(this.PropertyGridControlValidatingEditor);
      this._propertyGridControl.PopupMenuShowing += new DevExpress.XtraVerticalGrid.Events.PopupMenuShowingEventHandler(this.PropertyGridControlPopupMenuShowing);
      this._propertyGridControl.EditorKeyDown += new System.Windows.Forms.KeyEventHandler(this.PropertyGridControlEditorKeyDown);
      this._propertyGridControl.EditorKeyUp += new System.Windows.Forms.KeyEventHandler(this.PropertyGridControlEditorKeyUp);
      this._propertyGridControl.KeyUp += new System.Windows.Forms.KeyEventHandler(this.PropertyGridControlKeyUp);
      // 
      // _propertyDescriptionControl
      // 
      this._propertyDescriptionControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this._propertyDescriptionControl.Location = new System.Drawing.Point(0, 0);
      this._propertyDescriptionControl.Name = "_propertyDescriptionControl";
      this._propertyDescriptionControl.PropertyGrid = this._propertyGridControl;
      this._propertyDescriptionControl.Size = new System.Drawing.Size(227, 63);
      this._propertyDescriptionControl.TabIndex = 1;
      this._propertyDescriptionControl.TabStop = false;
      // 
      // JVPropertyGridControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this._splitContainerControl);
      this.Name = "JVPropertyGridControl";
      this.Size = new System.Drawing.Size(227, 223);
      ((System.ComponentModel.ISupportInitialize)(this._splitContainerControl)).EndInit();
      this._splitContainerControl.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this._propertyGridControl)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion

    #region Popup Menu

    /// <summary>Occurs before a popup menu is shown, allowing it to be customized.</summary>
    private void PropertyGridControlPopupMenuShowing(object sender, DevExpress.XtraVerticalGrid.Events.PopupMenuShowingEventArgs e)
    {
      // Adjusts the context menu per row. Rows without a descriptor lose the built-in Reset item,
      // rows with one of the listed editors get a custom Reset in its place, and other rows keep
      // the built-in Reset only when their attribute allows it. XY graph rows also lose Reset and
      // get "Add new Graph", plus a remove entry when the item can be removed.
      if (e.Menu == null)
      {
        return;
      }

      // The list of editor types that get the custom Reset item is built anew each time the menu
      // opens.
      var tExceptionalCategories = new List<Type>();
      tExceptionalCategories.Add(typeof(JetSelectTagOrVariableUITypeEditor));
      tExceptionalCategories.Add(typeof(JetDynColorChangeUITypeEditor));
      tExceptionalCategories.Add(typeof(JetSelectTagDBLinkUITypeEditor));
      tExceptionalCategories.Add(typeof(JetSelectResourceUiTypeEditor));
      tExceptionalCategories.Add(typeof(JetVarGroupUITypeEditor));
      tExceptionalCategories.Add(typeof(JetSelectHotkeyUITypeEditor));

      PropertyDescriptor tProperty = _propertyGridControl.GetPropertyDescriptor(e.Row);
      if (tProperty == null)
      {
        RemoveResetMenuItem(e.Menu);
        return;
      }

      // Special handling for some UITypeEditors
      // Tag & Tag-Group shows a value with popup-button
      // Additionally, show a delete button

      var tEditor = tProperty.GetEditor(typeof(UITypeEditor));
      bool IsExceptionalCategory = false;
      if (tEditor != null)
      {
        foreach (var tItem in tExceptionalCategories)
        {
          // The editor type is compared exactly, so subclasses of these editors do not get the
          // custom Reset item.
          if (tEditor.GetType() == tItem)
          {
            IsExceptionalCategory = true;
            break;
          }
        }
      }

      if (IsExceptionalCategory)
      {
        RemoveResetMenuItem(e.Menu);
        var tMenuItem = new DevExpress.Utils.Menu.DXMenuItem("Reset");
        tMenuItem.Click += OnResetMenuItem_Click;
        tMenuItem.Tag = e.Row;
        e.Menu.Items.Add(tMenuItem);
        return;
      }

      // Reset for all properties defined by Attribute
      var tAttr = (JetAllowResetByProperyGridAttribute)tProperty.Attributes[typeof(JetAllowResetByProperyGridAttribute)];
      if (tAttr == null || !tAttr.AllowReset)
      {
        RemoveResetMenuItem(e.Menu);
      }


      // This check runs regardless of the attribute, so rows using an XY graph converter never
      // keep the built-in Reset.
      if (tProperty.Converter is XYGraphDataItemsTypeConverter)
      {
        RemoveResetMenuItem(e.Menu);
        var val = e.Row.Properties.Value as XYGraphPropertyTable;
        if (val == null)
        {
          return;
        }

        var menuItem = new DevExpress.Utils.Menu.DXMenuItem("Add new Graph");
        menuItem.Click += OnAddXYGraphItem_Click;
        menuItem.Tag = e.Row;

        e.Menu.Items.Add(menuItem);

      }
      else if (tProperty.Converter is XYGraphItemTypeConverter)
      {
        RemoveResetMenuItem(e.Menu);

        var val = e.Row.Properties.Value as XYGraphPropertyTable;
        if (val == null)
        {
          return;
        }


        // The remove entry is added only when the XY graph instance says an item can be removed.
        if (val.XYGraphInstance.CanRemove())
        {
          // item can be removed
          var remItem = new DevExpress.Utils.Menu.DXMenuItem("Remove " + e.Row.Properties.Caption);
          remItem.Click += OnRemoveXYGraphItem_Click;
          remItem.Tag = e.Row;

          e.Menu.Items.Add(remItem);
        }

        var menuItem = new DevExpress.Utils.Menu.DXMenuItem("Add new Graph");
        menuItem.Click += OnAddXYGraphItem_Click;
        menuItem.Tag = e.Row;

        e.Menu.Items.Add(menuItem);
      }
    }

    /// <summary>
    /// Removes every item whose caption equals the grid's localized "Reset Value" text; the loop
    /// runs backwards so removing an item does not skip the next one.
    /// </summary>
    internal void RemoveResetMenuItem(DevExpress.Utils.Menu.DXPopupMenu menu)
    {
      for (int i = menu.Items.Count - 1; i >= 0; i--)
      {
        if (menu.Items[i].Caption.Equals(VGridLocalizer.Active.GetLocalizedString(VGridStringId.ResetValueMenu)))
        {
          // As soon Reset Value menu exists, it's added, so just remove it
          menu.Items.Remove(menu.Items[i]);
        }
      }
    }

    /// <summary>Reset menu</summary>
    internal void OnResetMenuItem_Click(object sender, EventArgs e)
    {
      // The target row travels in the menu item's Tag. Hotkey rows are reset to the name of a
      // Hotkey built from code 0, and every other row to an empty string, both written through
      // SetCellValue.
      var row = ((DevExpress.Utils.Menu.DXMenuItem)sender).Tag as BaseRow;
      if (row == null)
      {
        return;
      }

      // Hotkey special handling
      var tProperty = _propertyGridControl.GetPropertyDescriptor(row);
      if (tProperty != null)
      {
        var editor = tProperty.GetEditor(typeof(UITypeEditor));
        if (editor != null)
        {
          if (editor.GetType() == typeof(JetSelectHotkeyUITypeEditor))
          {
            string tmpHotkey = new Hotkey(0, PlatformType.NotApplicable).Name;
            if (row.Grid.ActiveEditor != null)
            {
              row.Grid.ActiveEditor.Text = tmpHotkey;
              row.Grid.ActiveEditor.Reset();
            }

            row.Grid.SetCellValue(row, 0, tmpHotkey);
            return;
          }
        }
      }

      // Normal change
      if (row.Grid.ActiveEditor != null)
      {
        row.Grid.ActiveEditor.Text = string.Empty;
        row.Grid.ActiveEditor.Reset();
      }

      row.Grid.SetCellValue(row, 0, string.Empty);
    }

    /// <summary>
    /// Asks for confirmation in a WPF message box and then removes the item whose name equals the
    /// row caption; Cancel leaves the list unchanged.
    /// </summary>
    internal void OnRemoveXYGraphItem_Click(object sender, EventArgs e)
    {
      var row = ((DevExpress.Utils.Menu.DXMenuItem)sender).Tag as BaseRow;
      if (row == null)
      {
        return;
      }

      var val = row.Properties.Value as XYGraphPropertyTable;
      if (val == null)
      {
        return;
      }

      var name = row.Properties.Caption;

      MessageBoxResult result = System.Windows.MessageBox.Show(
        "Do You want to delete " + row.Properties.Caption + " ?",
        "Remove XY Graph Item",
        MessageBoxButton.OKCancel,
        MessageBoxImage.Question);

      if (result == MessageBoxResult.OK)
      {
        val.XYGraphInstance.RemoveFromItemList(name);
      }
    }

    /// <summary>
    /// Appends a new item to the XY graph instance held in the clicked row's value.
    /// </summary>
    internal void OnAddXYGraphItem_Click(object sender, EventArgs e)
    {
      var row = ((DevExpress.Utils.Menu.DXMenuItem)sender).Tag as BaseRow;
      if (row == null)
      {
        return;
      }

      var val = row.Properties.Value as XYGraphPropertyTable;
      if (val == null)
      {
        return;
      }

      val.XYGraphInstance.AddNewItemToList();
    }

    /// <summary>
    /// Finds the top-level category captioned as the object category and returns the value of its
    /// child captioned as the type, as a string; when none is found, or the grid throws while being
    /// read, an empty string is returned.
    /// </summary>
    private string GetObjectTypeString()
    {
      try
      {
        for (int iRow = 0; iRow < _propertyGridControl.Rows.Count; iRow++)
        {
          using (var categoryRow = _propertyGridControl.Rows[iRow] as CategoryRow)
          {
            if (categoryRow == null)
            {
              continue;
            }

            if (categoryRow.Properties.Caption != ResPropertyGrid.JVPropertyGridControl_Category_Object)
            {
              continue;
            }

            if (categoryRow.HasChildren)
            {
              foreach (var row in categoryRow.ChildRows)
              {
                if (row?.Properties.Caption == ResPropertyGrid.JVPropertyGridControl_Category_Type)
                {
                  return row.Properties.Value.toString();
                }
              }
            }
          }
        }
      }
      catch (InvalidOperationException)
      {
        //Can occur, if PropertyGrid is disposed but this method still called from outside ot modify OPObject
      }
      catch (Exception)
      {
      }

      return string.Empty;
    }
    /// <summary>
    /// Returns the object type shared by all property tables in the array, read from the path
    /// "Object.Object_Type", or an empty string when they differ. Example: "Button" and "Button"
    /// give "Button", while "Button" and "Line" give "". An empty type is replaced by the next one
    /// seen, so "" followed by "Button" gives "Button", while "Button" followed by "" gives "".
    /// </summary>
    private string GetObjectTypeFromArray(ArrayList objectArray)
    {
      string objType = string.Empty;

      foreach (object o in objectArray)
      {
        PropertyTable propTable = o as PropertyTable;
        if (propTable != null)
        {
          object objectType = propTable.GetProperty(ResPropertyGrid.JVPropertyGridControl_Category_Object + "." + ResPropertyGrid.JVPropertyGridControl_Category_Object + "_" + ResPropertyGrid.JVPropertyGridControl_Category_Type);
          string newObjType = objectType != null ? objectType.ToString() : string.Empty;

          if (string.IsNullOrEmpty(objType))
          {
            objType = newObjType;
          }
          else if (newObjType != objType)
          {
            objType = string.Empty;
            break;
          }
        }
      }

      return objType;
    }

    #endregion

    #region RowScrollPosition

    /// <summary>
    /// Remembers the focused row's name and its distance in rows from the top visible row, so the
    /// same view can be set up again after the grid is rebuilt. An offset of -1 marks it as not yet
    /// stored.
    /// </summary>
    internal class RowScrollPosition
    {
      public string RowName
      {
        get; set;
      }
      public int RowOffset
      {
        get; set;
      }
      public bool IsValid
      {
        get
        {
          return RowOffset >= 0;
        }
      }


      public RowScrollPosition()
      {
        Reset();
      }
      private void Reset()
      {
        RowName = string.Empty;
        RowOffset = -1;
      }
    }

    /// <summary>
    /// Example: the focused row at visible index 10 with the top visible row at 4 gives an offset
    /// of 6; with no focused row the previous position is kept.
    /// </summary>
    internal void StoreScrollPosition()
    {
      if (_propertyGridControl.FocusedRow == null)
      {
        return;
      }

      _scrollPosition.RowName = _propertyGridControl.FocusedRow.Name;
      _scrollPosition.RowOffset = _propertyGridControl.FocusedRow.VisibleIndex - _propertyGridControl.TopVisibleRowIndex;
    }

    /// <summary>
    /// Restores the view only if the rebuilt grid focuses a row of the same name. Example: that row
    /// now at index 12 with offset 6 sets the top row to 6. If the grid does not accept that top
    /// row, it scrolls by pixels instead, summing the height plus 1 of each row from the current
    /// top through the target row, plus 1.
    /// </summary>
    internal void RestoreScrollPosition()
    {
      if (!_scrollPosition.IsValid)
      {
        return;
      }

      if (_propertyGridControl.FocusedRow == null)
      {
        return;
      }

      if (_scrollPosition.RowName != _propertyGridControl.FocusedRow.Name)
      {
        return;
      }


      //------------------------------

      // store the actual scroll position in FirstScrollRowIndex
      int FirstScrollRowIndex = _propertyGridControl.FocusedRow.VisibleIndex - _scrollPosition.RowOffset;

      if (FirstScrollRowIndex >= 0)
        _propertyGridControl.TopVisibleRowIndex = FirstScrollRowIndex;

      // scroll to the new position, when it's not already there

      int cnt = 0;

      // if something triggers the scroll position (like on new focused row)
      // we should avoid the that FirstScrollRowIndex is equal the TopVisibleRowIndex
      if (_propertyGridControl.TopVisibleRowIndex == FirstScrollRowIndex)
        return;

      BaseViewInfo tTmpViewInfo = _propertyGridControl.ViewInfo;
      // When the target row is above the current top the loop does not run, and the call below
      // scrolls by a single pixel.
      for (var i = _propertyGridControl.TopVisibleRowIndex; i <= FirstScrollRowIndex; i++)
      {
        BaseRow tTmpRow = _propertyGridControl.VisibleRows[i];
        if (tTmpRow != null)
        {
          cnt += tTmpViewInfo.GetVisibleRowHeight(tTmpRow) + 1;
        }
      }

      _propertyGridControl.VertScrollPixel(cnt + 1);
    }
    #endregion

    #region Validation on Save or Show
    // Validation is needed for:
    // ObjectName       - wrong name would break cross-reference (and invalid code in header file)

    private void ValidateObjectName(CustomPropertyGridControl propertyGrid, DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventArgs e)
    {
      // Uses the active editor's value when the event carries none. Names must follow the
      // structured-text rules unless the object's platform turns that check off; the default is
      // true when the selection is not a pool item. On failure the edit is rejected with the error
      // text and _isValidInput is cleared.
      if (propertyGrid.SelectedObject == null)
      {
        return;
      }

      if (e.Value == null)
      {
        e.Value = propertyGrid.ActiveEditor.EditValue;
      }

      if (e.Value == null)
      {
        return;
      }

      ObjectPoolItem selectedItem = propertyGrid.SelectedObject as ObjectPoolItem;
      bool useStructrueTextConformNames = true;
      if (selectedItem != null && selectedItem.ObjectPool_ != null)
      {
        PlatformType platformType = Model.Instance.GetProjectPlatform(selectedItem.ObjectPool_.GetProjectGuid());
        useStructrueTextConformNames = JVPlatformMgr.IsEnabled(platformType, "General/Feature[@Name='CheckObjectNamesMustBeStxConform']");
      }
      string errorString;
      if (Validation.ValidateObjectName(selectedItem, e.Value.ToString(), useStructrueTextConformNames, out errorString))
      {
        return;
      }

      e.Valid = false;
      e.ErrorText = errorString;
      _isValidInput = false;
    }

    /// <summary>
    /// Checks the colour string only when the selection is a property table; the result is copied
    /// to _isValidInput so Return does not close the editor on an invalid colour.
    /// </summary>
    private void ValidateColor(CustomPropertyGridControl propertyGrid, DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventArgs e)
    {
      if (propertyGrid.SelectedObject == null)
      {
        return;
      }

      PropertyTable propTable = propertyGrid.SelectedObject as PropertyTable;
      if (propTable == null)
      {
        return;
      }

      if (e.Value == null)
      {
        e.Value = propertyGrid.ActiveEditor.EditValue;
      }

      e.Valid = JetColor.IsValidColorString(e.Value.ToString());
      if (!e.Valid)
      {
        e.ErrorText = string.Format(ResMessages.Invalid_Color_Format, e.Value);
      }

      _isValidInput = e.Valid;
    }

    /// <summary>
    /// Each ';'-separated code must be known to the project's language manager. Example: "de;xx;fr"
    /// with "xx" unknown gives an error listing "xx"; TrimEnd removes the trailing "; " left by the
    /// builder.
    /// </summary>
    private void ValidateLanguages(CustomPropertyGridControl propertyGrid, DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventArgs e)
    {
      if (propertyGrid.SelectedObject == null)
      {
        return;
      }

      PropertyTable propTable = propertyGrid.SelectedObject as PropertyTable;
      if (propTable == null)
      {
        return;
      }

      JVProjectItem project = Model.Instance.GetProjectFromGuid(propTable.ProjectGuid);

      string[] langArray = e.Value.ToString().Split(';');
      StringBuilder errorSB = new StringBuilder();
      foreach (string langCode in langArray)
      {
        if (project.IsoLanguagesManager.GetIsoLanguageByCode(langCode) == null)
        {
          e.Valid = false;
          errorSB.Append(langCode + "; ");
        }
      }

      if (!e.Valid)
      {
        e.ErrorText = string.Format(ResMessages.Invalid_Languge_Codes, errorSB.ToString().TrimEnd(';', ' '));
      }

      _isValidInput = e.Valid;
    }

    #endregion

    #region Members

    /// <summary>
    /// Collapsed XY graph item keys of the form "&lt;objectID&gt;.&lt;fieldName&gt;", filled by
    /// Store and by Load and created on first use.
    /// </summary>
    private HashSet<string> _collapsedXYGraphPropertiesNames;
    /// <summary>
    /// Collapsed top-level category names; created on first use, filled by Store and by Load.
    /// </summary>
    private HashSet<string> _collapsedCategoryNames;
    /// <summary>
    /// The object ID read by the last top-level Store or Restore; -1 until an ID row is found.
    /// </summary>
    private int _nCurrentObjectID = -1;
    /// <summary>
    /// Row names pinned to the top of the grid by SetFixedRows, compared exactly.
    /// </summary>
    private readonly List<string> _fixedRowNames = new List<string> { "categoryObject", "rowObject_Type", "rowObject_Object_Name", "rowObject_Object_ID" };
    private readonly RowScrollPosition _scrollPosition = new RowScrollPosition();
    /// <summary>
    /// Collects the rows added by the native side until InitFromBuffer turns them into a property
    /// table.
    /// </summary>
    private readonly RowBuffer _rowBuffer = new RowBuffer();
    /// <summary>
    /// Property tables built since the last ClearGrid, each mapped to the native object pointer it
    /// was built for.
    /// </summary>
    private readonly Dictionary<PropertyTable, IntPtr> _propTable2ObjectPtr = new Dictionary<PropertyTable, IntPtr>();
    /// <summary>
    /// Set when disposal starts so that late data-source events no longer reach the sink.
    /// </summary>
    private bool _disposing;
    private readonly bool _noHandleNeeded;
    /// <summary>
    /// Value an editor had when it opened; written back by HideEditor.
    /// </summary>
    private object _oldEditValue;
    private static JVPropertyGridControl _instanceOfMainFrameWithSink;
    /// <summary>
    /// Result of the last validation; it starts false, so until a validator runs or a Return resets
    /// it, the first Return does not close the editor.
    /// </summary>
    private bool _isValidInput;
    private System.ComponentModel.IContainer components;
    private CustomPropertyGridControl _propertyGridControl;
    private DevExpress.XtraVerticalGrid.PropertyDescriptionControl _propertyDescriptionControl;
    private DevExpress.Utils.ToolTipController _toolTipController;
    private DevExpress.XtraEditors.SplitContainerControl _splitContainerControl;
    private DevExpress.Utils.ToolTipController toolTipControllerForCells;

    #endregion

    #region Constructors

    /// <summary>
    /// The DevExpress grid and editor localizers are replaced with default instances, which is
    /// process-wide state shared by every grid and editor. NoSort keeps rows in the order the
    /// tables supply them, and the sink stays null until SetSink is called.
    /// </summary>
    public JVPropertyGridControl()
    {
      VGridLocalizer.Active = new VGridLocalizer();
      DevExpress.XtraEditors.Controls.Localizer.Active =
        new DevExpress.XtraEditors.Controls.Localizer();
      _noHandleNeeded = true;
      this.InitializeComponent();
      _propertyGridControl.OptionsBehavior.PropertySort = DevExpress.XtraVerticalGrid.PropertySort.NoSort;
      this.PropertyGridSink = null;
    }

    #endregion

    #region Dispose

    /// <summary>
    /// Override the dispose method to clean up writeable resources at the end of the lifecyle
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // Only the layout-owning instance writes its layout to the registry and gives up ownership.
      if (_instanceOfMainFrameWithSink == this)
      {
        SaveCollapsedXYGraphProperties();
        SaveCollapsedCategories();
        _instanceOfMainFrameWithSink = null;
      }

      // Set before the components are disposed so OnPropertyGridDataSourceChanged ignores events
      // fired during teardown.
      _disposing = true;
      if (disposing && (components != null))
      {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    #endregion

    #region PropGrid Own Code

    /// <summary>
    /// Load is called at the beginning of the form lifetime and can be used to add event-handlers triggered by the parent project.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      // Registers the check editor as the default for booleans, creates the tooltip combo, and
      // attaches the handlers for the sink, for editor swapping and for drawing cells. These
      // handlers are attached here, after the ones wired in InitializeComponent, so they run after
      // them.
      base.OnLoad(e);

      var checkEdit = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit
      {
        CheckStyle = unchecked((DevExpress.XtraEditors.Controls.CheckStyles)(-2))
      };
      _propertyGridControl.DefaultEditors.Add(typeof(bool), checkEdit);

      RepositoryItemImageComboBoxWithTooltip = new RepositoryItemImageComboBoxWithTooltip(_toolTipController);
      RepositoryItemImageComboBoxWithTooltip.ImageNeeded += OnRepositoryItemComboBoxWithTooltipImageNeeded;

      this._propertyGridControl.CellValueChanged += OnPropertyGridControlCellValueChanged;
      this._propertyGridControl.CustomRecordCellEditForEditing += OnPropertyGridControlCustomRecordCellEditForEditing;
      this._propertyGridControl.CustomDrawRowValueCell += OnPropertyGridControlCustomDrawRowValueCell;
      this._propertyGridControl.Appearance.FocusedCell.Options.UseBackColor = false;
      this._propertyGridControl.OptionsBehavior.ResizeRowHeaders = false;
    }

    /// <summary>
    /// Item text is expected to be "&lt;pool ID&gt; &lt;rest&gt;"; the number before the first
    /// space selects the pool object whose tooltip image is shown. Example: "42 Button1" asks for
    /// object 42 in the project stored in Tag. Entries containing "Add New" or "none", an empty
    /// project guid, or text without a space show no image.
    /// </summary>
    private void OnRepositoryItemComboBoxWithTooltipImageNeeded(object sender, ImageNeededEventArgs e)
    {
      if (sender != RepositoryItemImageComboBoxWithTooltip)
      {
        return;
      }

      Guid objectPoolGuid = (Guid)RepositoryItemImageComboBoxWithTooltip.Tag;

      if (objectPoolGuid == Guid.Empty)
      {
        return;
      }

      if (e.Object == null)
      {
        return;
      }

      string strObject = e.Object.ToString();

      if (strObject.Contains("Add New") || strObject.Contains("none"))
      {
        return;
      }

      int iSeperatorIdx = strObject.IndexOf(' ');
      if (iSeperatorIdx < 0)
      {
        return;
      }

      uint objectPoolID = uint.Parse(strObject.Substring(0, iSeperatorIdx));

      Bitmap itemTooltip;
      try
      {
        Model.Instance.GetObjectTooltip(objectPoolGuid, objectPoolID, out itemTooltip);
      }
      catch (Exception ex)
      {
        // A failure to get the tooltip is traced as a warning, and the item is shown without an
        // image.
        Model.Instance.TraceEvent(JVTraceEventType.Warning, 0,
          string.Format("Cannot get tooltip for {0}. {1}", strObject, ex.Message));
        return;
      }

      if (itemTooltip != null)
      {
        e.Image = itemTooltip;
      }
    }

    /// <summary>For ObjectPoolItemSelectableList and ObjectPoolItemActionList</summary>
    private void OnPropertyGridControlCustomRecordCellEditForEditing(object sender, GetCustomRowCellEditEventArgs e)
    {
      // For property tables the decision is made by the _PropertyTable variant. Otherwise the
      // project guid comes from the selected pool item, a label reference's list, or the property
      // named in the attribute's ObjectPoolParam. The tooltip combo replaces the editor only when
      // the attribute asks for tooltips and the grid offered an image combo, whose items are
      // copied.
      PropertyTable propTable = _propertyGridControl.SelectedObject as PropertyTable;
      if (propTable != null)
      {
        OnPropertyGridControlCustomRecordCellEditForEditing_PropertyTable(propTable, e);
        return;
      }

      Guid objectPoolGuid = Guid.Empty;

      ObjectPoolItem selectedObjectPoolItem = _propertyGridControl.SelectedObject as ObjectPoolItem;

      if (selectedObjectPoolItem == null)
      {
        var lblObj = _propertyGridControl.SelectedObject as ObjectLabelReference;
        if (lblObj != null)
        {
          selectedObjectPoolItem = lblObj.ObjectLabelReferenceList;
        }
      }

      if (selectedObjectPoolItem != null)
      {
        objectPoolGuid = selectedObjectPoolItem.ObjectPool_.GetProjectGuid();
      }

      PropertyDescriptor specDescriptor;

      try
      {
        specDescriptor = FindPropertyDescriptor(_propertyGridControl.SelectedObject, e.Row);
        if (specDescriptor == null)
        {
          return;
        }
      }
      catch (Exception)
      {
        return;
      }

      var attr = specDescriptor.Attributes[typeof(ObjectPoolItemSelectableListAttribute)] as ObjectPoolItemSelectableListAttribute;
      // Reflection on ObjectPoolParam is used only when no pool item supplied the project guid.
      if (objectPoolGuid == Guid.Empty)
      {
        if (attr?.ObjectPoolParam == null)
        {
          return;
        }

        PropertyInfo property = _propertyGridControl.SelectedObject.GetType().GetProperty(attr.ObjectPoolParam);
        if (property == null)
        {
          return;
        }

        objectPoolGuid = (Guid)property.GetValue(_propertyGridControl.SelectedObject, null);
      }

      if (attr == null || !attr.WantsToolTip)
      {
        return;
      }

      RepositoryItemImageComboBox riicb = e.RepositoryItem as RepositoryItemImageComboBox;
      if(riicb != null)
      {
        RepositoryItemImageComboBoxWithTooltip.Items.Clear();
        RepositoryItemImageComboBoxWithTooltip.Items.AddRange(riicb.Items);
        RepositoryItemImageComboBoxWithTooltip.Tag = objectPoolGuid;
        e.RepositoryItem = RepositoryItemImageComboBoxWithTooltip;
      }
    }

    /// <summary>
    /// Object-enum rows get the tooltip combo with the items the grid built; the project guid comes
    /// from the row's ProjectGuidAttribute, and without one Guid.Empty turns off tooltip lookups.
    /// </summary>
    private void OnPropertyGridControlCustomRecordCellEditForEditing_PropertyTable(PropertyTable propTable, GetCustomRowCellEditEventArgs e)
    {
      PropertySpecDescriptor specDescriptor;

      try
      {
        specDescriptor = FindPropertySpecDescriptor(propTable, e.Row);
      }
      catch (Exception)
      {
        return;
      }

      Row propSpecRow = specDescriptor.PropertySpec?.Row;
      if (propSpecRow != null && propSpecRow.Type == PropertyType.TYPE_ENUM_OBJECTS)
      {
        // for special purposes like show tooltip over images etc we need to return the custom repositoryitem
        var riicb = e.RepositoryItem as RepositoryItemImageComboBox;
        if (riicb != null)
        {
          RepositoryItemImageComboBoxWithTooltip.Items.Clear();
          RepositoryItemImageComboBoxWithTooltip.Items.AddRange(riicb.Items);
          ProjectGuidAttribute tAttr = (ProjectGuidAttribute)specDescriptor.Attributes[typeof(ProjectGuidAttribute)];
          RepositoryItemImageComboBoxWithTooltip.Tag = tAttr != null ? tAttr.ProjectGuid : Guid.Empty;
          e.RepositoryItem = RepositoryItemImageComboBoxWithTooltip;
        }
      }

      return;
    }

    /// <summary>
    /// Attached only while a sink is set, it tells the sink before the grid's data source changes.
    /// </summary>
    private void OnPropertyGridDataSourceChanged(object sender, EventArgs e)
    {
      if (this.IsDisposed || _disposing)
      {
        return;
      }

      if (this.PropertyGridSink != null)
      {
        this.PropertyGridSink.OnBeforeObjectChange();
      }
    }

    /// <summary>
    /// Show or Hide the grid control
    /// </summary>
    /// <param name="show">A Boolean determine whether the grid control is visible or not</param>
    public void PropGridShow(bool show)
    {
      // Before showing, rows marked to start expanded are expanded through the grid's row
      // iterator.
      if (!(_noHandleNeeded || IsHandleCreated))
      {
        return;
      }

      // Make sure this code is executed in the correct thread
      if (InvokeRequired)
      {
        BeginInvoke(new Action<bool>(PropGridShow), show);
        return;
      }

      if (show)
      {
        _propertyGridControl.RowsIterator.DoOperation(new ExpandItemWithInitialExpandedAttribute());
        _splitContainerControl.Show();
      }
      else
      {
        _splitContainerControl.Hide();
      }
    }

    /// <summary>
    /// Enable or Disable the complete PropertyGrid
    /// </summary>
    /// <param name="bEnabled">true enable all properties, false disable properties</param>
    public void PropGridEnabled(bool bEnabled)
    {
      // The sink is told the new state even when the grid's Enabled value did not change.
      if (!(_noHandleNeeded || IsHandleCreated))
      {
        return;
      }

      // Make sure this code is executed in the correct thread
      if (InvokeRequired)
      {
        BeginInvoke(new Action<bool>(PropGridEnabled), bEnabled);
        return;
      }

      if (_propertyGridControl != null && _propertyGridControl.Enabled != bEnabled)
      {
        _propertyGridControl.Enabled = bEnabled;
      }

      if (this.PropertyGridSink != null)
      {
        this.PropertyGridSink.OnEnablePropGrid(bEnabled);
      }
    }

    /// <summary>
    /// Pass an object to the PropertyGrid's <see cref="PropertyGridControl"/> to display its properties.
    /// </summary>
    /// <param name="obj">The object to be displayed</param>
    public void PropGridSetObject(object obj)
    {
      PropGridSetObjects(new ArrayList { obj });
    }

    /// <summary>
    /// Replaces the grid's selection in a fixed order: commit any open edit, store the scroll
    /// position and the layout of the outgoing selection, set the double format, assign and
    /// rebuild, pin fixed rows, restore XY graph items then categories, and finally restore the
    /// scroll position. A null array empties the grid. The tracker is reset so the first change on
    /// the new selection always reaches the sink.
    /// </summary>
    public void PropGridSetObjects(ArrayList objArr)
    {
      if (!(_noHandleNeeded || IsHandleCreated))
      {
        return;
      }

      // Make sure this code is executed in the correct thread
      if (InvokeRequired)
      {
        BeginInvoke(new Action<ArrayList>(PropGridSetObjects), objArr);
        return;
      }
      CloseEditor();

      StoreScrollPosition();

      if (_propertyGridControl.SelectedObject != null)
      {
        // Layout is stored only when something was shown, so an empty grid does not overwrite the
        // stored state.
        StoreCollapsedCategories();
        StoreCollapsedXYGraphProperties();
      }

      if (objArr != null)
      {
        // The double format is set before the objects are assigned so the rebuilt rows already use
        // it.
        CustomizeDoubleEditor(objArr);

        _propertyGridControl.SelectedObjects = objArr.ToArray();
        _propertyGridControl.RetrieveFields();

        SetFixedRows();
        RestoreCollapsedXYGraphProperties();
        RestoreCollapsedCategories();

        RestoreScrollPosition();

      }
      else
      {
        _propertyGridControl.SelectedObjects = null;
        _propertyGridControl.Rows.Clear();
        _propertyGridControl.Update();
      }

      Tracker = null;
    }

    /// <summary>
    /// Selects a top-level category by exact caption: it focuses the first visible child, scrolls
    /// the last visible child and then the category into view, so the whole category shows when it
    /// fits. Invoke is synchronous, so a call from another thread still gets the result; true is
    /// returned even when the category has no children.
    /// </summary>
    public bool PropGridSelectCategory(string categoryName)
    {
      if (_noHandleNeeded || IsHandleCreated)
      {
        // Make sure this code is executed in the correct thread
        if (InvokeRequired)
        {
          return (bool)Invoke(new Func<string, bool>(PropGridSelectCategory), categoryName);
        }

        foreach (var row in _propertyGridControl.Rows)
        {
          var categoryRow = row as CategoryRow;
          if (categoryRow != null && categoryRow.Properties.Caption == categoryName)
          {
            if (categoryRow.HasChildren)
            {
              int itmpCount = categoryRow.ChildRows.Count;
              if (itmpCount > 0)
              {
                _propertyGridControl.FocusedRow = categoryRow.ChildRows.FirstVisible;
                _propertyGridControl.MakeRowVisible(categoryRow.ChildRows.LastVisible);
              }
            }

            _propertyGridControl.MakeRowVisible(categoryRow);
            _propertyGridControl.Visible = true;
            _propertyGridControl.Select();

            return true;
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Focuses the first direct child of a category whose caption equals propertyName exactly. The
    /// category filter ignores case and an empty name means any category; categories without
    /// children are skipped.
    /// </summary>
    public bool PropGridSelectProperty(string propertyName, string categoryName = "")
    {
      if (_noHandleNeeded || IsHandleCreated)
      {
        // Make sure this code is executed in the correct thread
        if (InvokeRequired)
        {
          return (bool)Invoke(new Func<string, string, bool>(PropGridSelectProperty), propertyName, categoryName);
        }

        foreach (var row in _propertyGridControl.Rows)
        {
          var categoryRow = row as CategoryRow;
          if (categoryRow == null || !categoryRow.HasChildren)
          {
            continue;
          }

          if (!string.IsNullOrEmpty(categoryName) && !categoryRow.Properties.Caption.Equals(categoryName, StringComparison.OrdinalIgnoreCase))
          {
            continue;
          }


          foreach (var childRow in categoryRow.ChildRows)
          {
            if (childRow.Properties.Caption != propertyName)
            {
              continue;
            }

            _propertyGridControl.MakeRowVisible(childRow);
            _propertyGridControl.FocusedRow = childRow;

            return true;
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Rebuilds the rows of the current selection in the same order as PropGridSetObjects. It
    /// writes the in-memory layout sets to the registry without reading the grid first, so Restore
    /// reapplies the state captured by the last store.
    /// </summary>
    private void PropGridRefresh()
    {
      if (!(_noHandleNeeded || IsHandleCreated))
      {
        return;
      }

      // Make sure this code is executed in the correct thread
      if (InvokeRequired)
      {
        BeginInvoke(new Action(PropGridRefresh));
        return;
      }

      CloseEditor();

      SaveCollapsedXYGraphProperties();
      SaveCollapsedCategories();

      StoreScrollPosition();

      _propertyGridControl.RetrieveFields();

      SetFixedRows();
      RestoreCollapsedXYGraphProperties();
      RestoreCollapsedCategories();

      RestoreScrollPosition();

    }

    /// <summary>
    /// Returns the property spec descriptor for a property grid row.
    /// </summary>
    /// <param name="table">The property table owining the property</param>
    /// <param name="row">The property grid row for which the descriptor is asked for.</param>
    /// <returns>The property spec descriptor for property grid row provided.</returns>
    public PropertySpecDescriptor FindPropertySpecDescriptor(PropertyTable table, BaseRow row)
    {
      // Throws when no descriptor matches the row or the match is of another type;
      // PropertyTableValueChanged relies on OnPropertyGridControlCellValueChanged catching and
      // tracing that.
      var result = FindPropertyDescriptor(table, row) as PropertySpecDescriptor;
      if (result == null)
      {
        throw new Exception("Other Type than PropertyBag.PropertySpecDescriptor found in Properties?");
      }

      return result;
    }

    /// <summary>
    /// Returns the property descriptor for a property grid row.
    /// </summary>
    /// <param name="o">The object with the correspinding property</param>
    /// <param name="row">The property grid row for which the descriptor is asked for.</param>
    /// <returns>The property descriptor for property grid row provided.</returns>
    internal PropertyDescriptor FindPropertyDescriptor(object o, BaseRow row)
    {
      // Matches the row's field name against the object's properties in TypeDescriptor order and
      // returns the first hit. Direct names match as they are; children of expandable and XY graph
      // tables match as "<parent>.<child>", for example "Font.Bold" finds child "Bold" of "Font".
      // XY graph tables at the items level are first searched by unique ID through the helper.
      string caption = row.Properties.FieldName;
      PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(o);
      foreach (PropertyDescriptor pd in properties)
      {
        if (pd.Name == caption)
        {
          return pd;
        }

        // Language-collection properties are skipped, and the search goes on with the next
        // property.
        if (pd.PropertyType == typeof(IsoLanguageCollection))
        {
          // do not search in language campo because direct is read only 
          continue;
        }

        if (pd.PropertyType == typeof(ExpandableDisplayPropertyTable))
        {
          PropertySpecDescriptor propSpecPD = pd as PropertySpecDescriptor;
          if (propSpecPD == null)
          {
            continue;
          }

          ExpandableDisplayPropertyTable expTable = propSpecPD.PropertySpec.DefaultValue as ExpandableDisplayPropertyTable;
          if (expTable == null)
          {
            continue;
          }

          PropertyDescriptorCollection expProperties = expTable.GetProperties();
          foreach (PropertyDescriptor expPD in expProperties)
          {
            if (pd.Name + "." + expPD.Name == caption)
            {
              return expPD;
            }
          }
        }

        // Search for XY graph attributes
        if (pd.PropertyType == typeof(XYGraphPropertyTable))
        {
          PropertySpecDescriptor propSpecPd = pd as PropertySpecDescriptor;
          if (propSpecPd != null)
          {
            XYGraphPropertyTable xygraphPropertyTable = propSpecPd.PropertySpec.DefaultValue as XYGraphPropertyTable;
            if (xygraphPropertyTable != null)
            {
              // for the items, search recursively whether the row belongs to one of the inner categories
              if (xygraphPropertyTable.PropLevel == XYGraphPropLevel.Items)
              {
                PropertyDescriptor pdsc = FindXYGraphPropertyDescriptorHelper(xygraphPropertyTable, o, row);
                if (pdsc != null)
                  return pdsc;
              }
              // and here the standard search by caption
              PropertyDescriptorCollection expProperties = xygraphPropertyTable.GetProperties();
              foreach (PropertyDescriptor expPD in expProperties)
              {
                if (pd.Name + "." + expPD.Name == caption)
                {
                  return expPD;
                }
              }
            }
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Finds the property descriptor for the item categoryname. This function is used for the recursion.
    /// </summary>
    /// <param name="propertyTable">The xygraph property table that is the head of all xy graph subproperties</param>
    /// <param name="o">The object for which we search the descriptor</param>
    /// <param name="row">The row we search for</param>
    /// <returns>The property descriptor or null</returns>
    internal PropertyDescriptor FindXYGraphPropertyDescriptorHelper(XYGraphPropertyTable propertyTable, object o, BaseRow row)
    {
      // Searches nested XY graph tables up to three levels deep, matching the row's field name
      // against each spec's UniqueID; deeper levels are not searched.
      string caption = row.Properties.FieldName;
      PropertyDescriptorCollection xygraphProperties = propertyTable.GetProperties();
      foreach (PropertyDescriptor pd in xygraphProperties)
      {
        PropertySpecDescriptor propSpecPd = pd as PropertySpecDescriptor;
        if (propSpecPd != null)
        {
          if (propSpecPd.PropertySpec.UniqueID == caption)
            return pd;

          XYGraphPropertyTable innerProptable = propSpecPd.PropertySpec.Row.ObjCurrentValue as XYGraphPropertyTable;
          if (innerProptable != null)
          {
            PropertyDescriptorCollection xygraphInnerProperties = innerProptable.GetProperties();
            foreach (PropertyDescriptor innerPd in xygraphInnerProperties)
            {
              PropertySpecDescriptor innerPropSpecPd = innerPd as PropertySpecDescriptor;
              if (innerPropSpecPd != null)
              {
                if (innerPropSpecPd.PropertySpec.UniqueID == caption)
                  return innerPd;

                XYGraphPropertyTable innerInnerProptable = innerPropSpecPd.PropertySpec.Row.ObjCurrentValue as XYGraphPropertyTable;
                if (innerInnerProptable != null)
                {
                  PropertyDescriptorCollection xygraphInnerInnerProperties = innerInnerProptable.GetProperties();
                  foreach (PropertyDescriptor innerInnerPd in xygraphInnerInnerProperties)
                  {
                    PropertySpecDescriptor innerInnerPropSpecPd = innerInnerPd as PropertySpecDescriptor;
                    if (innerInnerPropSpecPd != null)
                    {
                      if (innerInnerPropSpecPd.PropertySpec.UniqueID == caption)
                        return innerInnerPd;
                    }
                  }

                }

              }
            }
          }
        }
      }
      return null;
    }
    internal void BuildPropTable(Guid projectGuid, IntPtr objectPtr, RowBuffer rowBuffer, out PropertyTable propTable)
    {
      // Builds the table from the buffered rows, and it is then linked to the native object its
      // changes are sent for.
      propTable = PropertyTableBuilder.FromBuffer(rowBuffer, this, projectGuid);
      propTable.ObjectPtr = objectPtr;
    }

    internal void ShowPropertyTables(Dictionary<PropertyTable, IntPtr> propTable2ObjectPtr)
    {
      // A null or empty map clears the grid instead of showing an empty selection.
      if (propTable2ObjectPtr != null && propTable2ObjectPtr.Count > 0)
      {
        PropGridSetObjects(new ArrayList(propTable2ObjectPtr.Keys));
      }
      else
      {
        PropGridSetObjects(null);
      }
    }

    #endregion

    #region PropGrid Sink

    private IPropertyGridSink PropertyGridSink { get; set; }

    /// <summary>
    /// Makes this instance the layout owner, even with a null sink. A null sink detaches the
    /// data-source handler, while a real sink attaches it and loads both layout sets from the
    /// registry.
    /// </summary>
    public void SetSink(IPropertyGridSink sink)
    {
      this.PropertyGridSink = sink;
      _instanceOfMainFrameWithSink = this;
      if (sink == null)
      {
        _propertyGridControl.DataSourceChanged -= OnPropertyGridDataSourceChanged;
      }
      else
      {
        _propertyGridControl.DataSourceChanged += OnPropertyGridDataSourceChanged;
        LoadCollapsedCategories();
        LoadCollapsedXYGraphProperties();
      }
    }

    #endregion

    #region IPropertyGridControl

    public event Func<object, JVPropertyValueChangedEventArgs, object> PropertyChanged;

    public VGridHitInfo GetHitInfo(Point pt)
    {
      // The point is in screen coordinates and is converted to grid client coordinates before hit
      // testing.
      return _propertyGridControl.CalcHitInfo(_propertyGridControl.PointToClient(pt));
    }

    /// <summary>
    /// Returns a one-based category index and reuses an existing category with the exact same name.
    /// Example: with "General" and "Layout" buffered, "Layout" is found at index 1 and 2 is
    /// returned.
    /// </summary>
    public int AddBufferedGridCategory(string name)
    {
      int idx = _rowBuffer.CategoryBuffer.ListCategory.FindIndex(cat => cat.Name.Equals(name));
      if (idx >= 0)
      {
        return idx + 1;
      }

      return _rowBuffer.CategoryBuffer.AddCategory(name);
    }

    public void AddBufferedGridItem(int category, string name, PropertyType nType, string enumList, object varCurrentValue, int dispid, PropertyFlags flags, string description, object varExtraInfo)
    {
      // Dots are removed from the name, which is also used as the display name; for example
      // "Font.Size" becomes "FontSize".
      name = name.Replace(".", string.Empty);
      Row row = new Row(category, name, name, nType, enumList, varCurrentValue, dispid, flags, description, varExtraInfo);
      _rowBuffer.AddRow(row);
    }

    /// <summary>
    /// Same as AddBufferedGridItem, but the display name is kept as given and only the internal
    /// name loses its dots.
    /// </summary>
    public void AddBufferedGridItem2(int category, string name, string display_name, PropertyType nType, string enumList, object varCurrentValue, int dispid, PropertyFlags flags, string description, object varExtraInfo)
    {
      name = name.Replace(".", string.Empty); // remove dots from name because they are used to distinguish between caption and default display_name

      Row row = new Row(category, name, display_name, nType, enumList, varCurrentValue, dispid, flags, description, varExtraInfo);
      _rowBuffer.AddRow(row);
    }

    /// <summary>
    /// Called once per object after its rows were buffered; ShowPropertyTables then shows every
    /// table built so far together.
    /// </summary>
    public void InitFromBuffer(Guid projectGuid, IntPtr objectPtr)
    {
      PropertyTable propTable;
      BuildPropTable(projectGuid, objectPtr, _rowBuffer, out propTable);
      _propTable2ObjectPtr.Add(propTable, objectPtr);
      _rowBuffer.Clear(false); // Remove PropertyTable and start filling for new PropertyTable
    }

    /// <summary>
    /// Managed rows are added to the same buffer first, using the native pointer to find the pool
    /// item, while the table itself is linked to objectPtr.
    /// </summary>
    public void InitFromBufferAppendMangedProperties(Guid projectGuid, IntPtr objectPtr, IntPtr nativeObjectPtr)
    {
      AppendMangedProperties(nativeObjectPtr, _rowBuffer, projectGuid);
      InitFromBuffer(projectGuid, objectPtr);
    }

    public void ShowPropertyTables()
    {
      ShowPropertyTables(_propTable2ObjectPtr);
    }

    /// <summary>
    /// Writes the value into every built table, on each row whose category and dispid match, and
    /// updates the change tracker when one exists.
    /// </summary>
    public void SetGridItemValue(int category, int dispid, object value)
    {
      foreach (PropertyTable propTable in _propTable2ObjectPtr.Keys)
      {
        foreach (PropertySpecDescriptor specDescriptor in (propTable.GetProperties().Cast<PropertySpecDescriptor>().Where(specDescObj => specDescObj != null && specDescObj.PropertySpec.Row.Category == category && specDescObj.PropertySpec.Row.Dispid == dispid)))
        {
          specDescriptor.SetValue(propTable, value);
          if (Tracker != null)
          {
            Tracker.UpdateValue(value);
          }
        }
      }
    }

    public void SetCurrentEditorValue(string sValue, bool closeEditor = false)
    {
      _propertyGridControl.EditingValue = sValue;
      if (closeEditor)
      {
        // Workaround so that PropertyEditors like technicalUnitCatalog can be closed automatically after setting the value
        // e.g. Solnolia.Controls.UserControls.PropertyGrid.JetEntityEditor.TechnicalUnitCatalogManager.UpdateTechnicalUnitCatalogInProperty()
        _propertyGridControl.CloseEditor();
        _propertyGridControl.Focus();
      }
    }

    public void RefreshPropertyGrid()
    {
      PropGridRefresh();
    }

    /// <summary>
    /// The category number is turned into a caption using the first built table, and the first
    /// matching descriptor decides which category is selected.
    /// </summary>
    public bool SelectGridCategory(int category)
    {
      if (_propTable2ObjectPtr.Count == 0)
      {
        return false;
      }

      var firstPropTable = _propTable2ObjectPtr.Keys.First();

      foreach (PropertySpecDescriptor item in firstPropTable.GetProperties())
      {
        if (item.PropertySpec.Row.Category == category)
        {
          return PropGridSelectCategory(item.Category);
        }
      }

      return false;

    }

    /// <summary>
    /// Category 0 searches all categories; any other number is turned into a caption using the
    /// first built table.
    /// </summary>
    public bool SelectProperty(string propertyName, int category)
    {
      if (_propTable2ObjectPtr.Count == 0)
      {
        return false;
      }

      // on the name we do not need a special category
      if (category == 0)
      {
        return PropGridSelectProperty(propertyName, "");
      }

      var firstPropTable = _propTable2ObjectPtr.Keys.First();

      foreach (PropertySpecDescriptor item in firstPropTable.GetProperties())
      {
        if (item.PropertySpec.Row.Category == category)
        {
          return PropGridSelectProperty(propertyName, item.Category);
        }
      }

      return false;

    }

    /// <summary>
    /// Unlike InitFromBuffer, this passes true when clearing the buffer, and it also forgets every
    /// built table; the grid itself is emptied unless only the buffer is to be cleared.
    /// </summary>
    public void ClearGrid(bool clearRowBufferOnly)
    {
      _rowBuffer.Clear(true);
      _propTable2ObjectPtr.Clear();

      if (!clearRowBufferOnly)
      {
        ShowPropertyTables(null);
      }
    }

    public void ShowGrid(bool show)
    {
      PropGridShow(show);
    }

    /// <summary>
    /// Resolves the int pointers in the project's object pool and skips any that are unknown.
    /// Variables are filtered by their source location and given the project's hardware and OPC UA
    /// connection enums. Unless clearBeforeAdd is set, the result is added to the objects already
    /// selected, with variables before other items.
    /// </summary>
    public void SetNativeObjects(Guid guidProject, int[] ptrObjectList, bool clearBeforeAdd)
    {
      if (NativeComponents.GetObjectPoolMgr() == null)
      {
        return;
      }

      ObjectPool tempObjectPool = NativeComponents.GetObjectPoolMgr().GetProjectObjectPool(guidProject);
      if (tempObjectPool == null)
      {
        return;
      }

      // Get Poolobjects and sort for VariableItems and NonVariableItems
      var varItemList = new List<VariableItem>();
      var nonVarItemList = new List<ObjectPoolItem>();
      foreach (int itemPtr in ptrObjectList)
      {
        var poItem = tempObjectPool.GetObjectPoolItem(new IntPtr(itemPtr));
        if (poItem == null)
        {
          continue;
        }

        var varItem = poItem as VariableItem;

        if (varItem != null)
        {
          varItemList.Add(varItem);
        }
        else
        {
          nonVarItemList.Add(poItem);
        }
      }

      // fill hardware enum based on comment property
      var hwEnum = Model.Instance.CreateHardwareEnum(guidProject);

      // fill OPC UA connection enum
      var connEnum = Model.Instance.CreateOpcUaConnectionEnum(guidProject);

      foreach (var varItem in varItemList)
      {
        varItem.FilterProperties(varItem.SourceLocation);
        varItem.SetHardwareEnum(hwEnum);
        varItem.SetOpcUaConnectionEnum(connEnum);
      }

      if (SelectVariables != null && varItemList.Count > 0 && nonVarItemList.Count < 1)
      {
        SelectVariables(varItemList);
      }

      var objArr = new ArrayList();

      if (!clearBeforeAdd && _propertyGridControl.SelectedObjects != null)
      {
        objArr.AddRange((object[])_propertyGridControl.SelectedObjects);
      }

      objArr.AddRange(varItemList);
      objArr.AddRange(nonVarItemList);

      // inform the propertygrid that the selection has changed and the grid needs to be refreshed
      PropGridSetObjects(objArr);
    }

    /// <summary>
    /// Enabled or close the current editor in order to allow the client to press ESC or RETURN to start or end edit mode
    /// </summary>
    public void CloseEditor()
    {
      _propertyGridControl.CloseEditor();
    }

    public void HideEditor()
    {
      // Restores the value captured when the editor opened, so hiding it discards the edit.
      _propertyGridControl.ActiveEditor.EditValue = _oldEditValue;
      _propertyGridControl.HideEditor();
    }

    #endregion

    #region Property Grid Control Own Methods

    /// <summary>
    /// Property grid code.
    /// </summary>
    private void OnPropertyGridControlCellValueChanged(object sender, CellValueChangedEventArgs e)
    {
      // Collects the selected property tables. A change on the "Interface" field of another kind
      // of object rebuilds the rows once for each such object. Exceptions from the sink path are
      // traced for each table, naming the descriptors at positions 1 and 2 when the table has more
      // than two.
      List<PropertyTable> propTables = new List<PropertyTable>();
      foreach (object o in (object[])_propertyGridControl.SelectedObjects)
      {
        PropertyTable propTable = o as PropertyTable;
        if (propTable == null)
        {
          if (e.Row.Properties.FieldName == "Interface")
          {
            // The current "Interface" can be attached in the middle.
            // RetrieveFields must be called so that the widget is not reset.
            _propertyGridControl.RetrieveFields();

            SetFixedRows();
          }
        }
        else
        {
          propTables.Add(propTable);
        }
      }

      try
      {
        if (this.PropertyGridSink != null)
        {
          if (propTables.Count > 0)
          {
            PropertyTableValueChanged(propTables, e);
          }
        }
      }
      catch (Exception ex)
      {
        foreach (PropertyTable propTable in propTables)
        {
          string errorStr = string.Format("Cannot change property '{0}'", e.Row.Name);
          if (propTable.GetProperties().Count > 2)
          {
            errorStr += string.Format(" of object {0} - {1}",
              propTable.GetProperties()[1].Name,
              propTable.GetProperties()[2].Name);
          }

          Model.Instance.TraceEvent(JVTraceEventType.Error, 0, errorStr + " " + ex);
        }
      }
    }

    /// <summary>
    /// Uses the first table's descriptor for every selected object. A managed listener is told
    /// first, and a non-null answer replaces the value. The value is then converted by row type and
    /// sent to the native sink, but only when the spec asks for native change events and the
    /// tracker sees a new value.
    /// </summary>
    private void PropertyTableValueChanged(
      List<PropertyTable> propTables,
      CellValueChangedEventArgs e)
    {
      if (propTables.Count <= 0)
      {
        throw new ArgumentException("No property-tables to change");
      }

      var nativeObjectPtrs = new List<IntPtr>();
      foreach (PropertyTable propTable in propTables)
      {
        nativeObjectPtrs.Add(propTable.ObjectPtr);
      }

      // Take the first object in orderd to analyze the property
      var firstPropTable = propTables.First();

      var specDescriptor = FindPropertySpecDescriptor(firstPropTable, e.Row);

      if (specDescriptor == null)
      {
        return;
      }

      var propertySpec = specDescriptor.PropertySpec;
      if (propertySpec == null)
        return;

      // Inform managed OpCodesFile Tree (ModelCommand Insert,Remove, Delete, Cut, Copy)
      object mgPropValue = null;
      if (propertySpec.SendManagedChangeEvent && this.PropertyChanged != null)
      {
        mgPropValue = this.PropertyChanged(_propertyGridControl, new JVPropertyValueChangedEventArgs(specDescriptor, e.Value, propertySpec.Row.ObjCurrentValue));
      }
      // Inform native PropertyGridContainer
      if (!propertySpec.SendNativeChangeEvent)
      {
        return;
      }

      int nResult;
      object inObject = e.Value;

      // must used copied row (copied from original initialized row)
      Row row = specDescriptor.PropertySpec.Row;

      if (mgPropValue != null)
      {
        inObject = mgPropValue;
      }


      switch (row.Type)
      {
        case PropertyType.TYPE_COLOR:
          {
            // explicit conversion here because converting JetColor to int is ambiguos
            if (inObject is Color)
            {
              Color c = (Color)inObject;
              // ColorTranslator.ToWin32 packs the colour as 0x00BBGGRR, so for example pure red
              // becomes 255.
              inObject = ColorTranslator.ToWin32(c);
            }
            else if (inObject is JetColor)
            {
              JetColor jetColor = inObject as JetColor;
              inObject = jetColor.GetRgbInt32();
            }

            break;
          }

        case PropertyType.TYPE_HOTKEY:
          {
            if (!(inObject is int))
            {
              if (inObject is string)
              {
                // For key assignment PropertyDescriptor.DisplayValueConverter didn't
                // work, because the object model awaits a integer value
                // The assigned hotkey does not check if it's valid or not 
                // (can't compare real hotkeys with HotkeyConverter PropertyMap)
                JetPlatformAttribute platformAtt = (JetPlatformAttribute)specDescriptor.Attributes[typeof(JetPlatformAttribute)];
                if (platformAtt != null)
                {
                  // A hotkey typed as text is parsed for the row's platform, and its numeric value
                  // is sent; without a platform attribute the text is sent unchanged.
                  Hotkey tmpHotkey = new Hotkey(inObject as string, platformAtt.Platform);
                  inObject = tmpHotkey.Value;
                }
              }
              else if (inObject is Hotkey)
              {
                Hotkey hotkey = inObject as Hotkey;
                inObject = hotkey.Value;
              }
            }
            break;
          }

        case PropertyType.TYPE_EXPANDABLE_BOOL_OBJECT:
          {
            var display = specDescriptor.PropertyBag as ExpandableDisplayPropertyTable;
            if (display != null)
            {
              // The display table's fromBool is sent instead of the edited child value, and the
              // parent row's descriptor supplies the category, name and dispid.
              inObject = display.fromBool;
              // get the PropertyDescription from the main-row (inObject has false changeable value from property bag)
              PropertySpecDescriptor parentDescriptor = FindPropertySpecDescriptor(firstPropTable, e.Row.ParentRow);
              if (parentDescriptor != null)
              {
                specDescriptor = parentDescriptor;
                row = parentDescriptor.PropertySpec.Row;
              }
            }
          }
          break;

        case PropertyType.TYPE_FONT:
        case PropertyType.TYPE_GRID_FONT:
          // Fonts go through the tracker and then their own XML path, and never reach the generic
          // send below.
          if (IsPropertyChangeTrackerChanged(specDescriptor, inObject))
          {
            OnFontPropertyChanged(specDescriptor, e, nativeObjectPtrs);
          }

          return;
      }


      if (IsPropertyChangeTrackerChanged(specDescriptor, inObject))
      {
        PropertyGridSink.OnPropertyChange(row.Category, specDescriptor.PropertySpec.Category, nativeObjectPtrs.GetEnumerator(), row.Name, row.Dispid, inObject, row.ObjExtraInfo, out nResult);
      }
    }

    /// <summary>
    /// The first call after a reset always reports a change and starts tracking. Later calls report
    /// no change when the new descriptor and value equal the tracked ones, and otherwise replace
    /// the tracker. If the comparison throws, a change is reported but the old tracker is kept.
    /// </summary>
    private bool IsPropertyChangeTrackerChanged(PropertySpecDescriptor descriptor, object value)
    {
      if (Tracker == null)
      {
        Tracker = new JVPropertyChangeTracker(descriptor, value);
      }
      else
      {
        var newTracker = new JVPropertyChangeTracker(descriptor, value);
        try
        {
          if (Tracker.Equals(newTracker))
          {
            return false;
          }

          Tracker = newTracker;
        }
        catch (Exception)
        {
          // No Exception, therefore proceed
        }
      }

      return true;
    }

    /// <summary>
    /// Reads the font and colour through the row's font editor and sends them to the sink as a Font
    /// XML string with Name, PointSize, Color and the four style flags as "1" or "0". The point
    /// size is rounded to an int, for example 10.5 becomes 10 and 11.5 becomes 12 under Convert's
    /// round-to-even.
    /// </summary>
    private void OnFontPropertyChanged(PropertySpecDescriptor descriptor, CellValueChangedEventArgs e, List<IntPtr> objectPtrs)
    {
      if (descriptor != null)
      {
        var row = descriptor.PropertySpec.Row;
        var fontUITypeEditor = descriptor.GetEditor(typeof(UITypeEditor)) as JetFontUITypeEditor;

        if (fontUITypeEditor == null)
        {
          return;
        }

        Font fnt;
        JetColor fntColor;
        fontUITypeEditor.GetFontAndColorFromObjectProperties(descriptor.PropertySpec.Category, descriptor.PropertyBag, e.Value, out fnt, out fntColor);
        XmlDocument fontXml = new XmlDocument();
        fontXml.LoadXml("<Font></Font>");
        var firstNode = fontXml.DocumentElement;
        XmlUtils.CreateAndAppendProperty(firstNode, "Name", fnt.FontFamily.Name);
        XmlUtils.CreateAndAppendProperty(firstNode, "PointSize", Convert.ToInt32(fnt.SizeInPoints).ToString(System.Globalization.CultureInfo.InvariantCulture));
        XmlUtils.CreateAndAppendProperty(firstNode, "Color", fntColor.GetRgbInt32().ToString(System.Globalization.CultureInfo.InvariantCulture));
        XmlUtils.CreateAndAppendProperty(firstNode, "Bold", fnt.Bold ? "1" : "0");
        XmlUtils.CreateAndAppendProperty(firstNode, "Italic", fnt.Italic ? "1" : "0");
        XmlUtils.CreateAndAppendProperty(firstNode, "Underline", fnt.Underline ? "1" : "0");
        XmlUtils.CreateAndAppendProperty(firstNode, "Strikeout", fnt.Strikeout ? "1" : "0");
        int nResult;
        PropertyGridSink.OnPropertyChange(row.Category, descriptor.PropertySpec.Category, objectPtrs.GetEnumerator(), row.Name, row.Dispid, fontXml.OuterXml, null, out nResult);
      }
    }

    /// <summary>
    /// For the first value cell of a row whose editor can paint values, this draws a 20 by 13
    /// swatch and the text beside it. Cells narrower than 28 pixels, or rows without such an
    /// editor, are left to the grid. The swatch is indented 2 pixels and centred vertically, for
    /// example (17 - 13) / 2 = 2 in a 17-pixel row, and the text starts 28 pixels in.
    /// </summary>
    private void OnPropertyGridControlCustomDrawRowValueCell(object sender, DevExpress.XtraVerticalGrid.Events.CustomDrawRowValueCellEventArgs e)
    {
      e.Handled = false;
      if (e.CellIndex != 0)
      {
        return;
      }

      if (_propertyGridControl != sender)
      {
        return;
      }

      if (_propertyGridControl.SelectedObject == null)
      {
        return;
      }

      PropertyDescriptor tPropertyDescriptor;

      try
      {
        tPropertyDescriptor = FindPropertyDescriptor(_propertyGridControl.SelectedObject, e.Row);
        if (tPropertyDescriptor == null)
        {
          return;
        }
      }
      catch (Exception)
      {
        return;
      }

      UITypeEditor tUITypeEditor = tPropertyDescriptor.GetEditor(typeof(UITypeEditor)) as UITypeEditor;
      if (tUITypeEditor == null)
      {
        return;
      }

      PGridDataModeHelper helper = _propertyGridControl.VGridDataManager.DataModeHelper as PGridDataModeHelper;
      if (helper == null)
      {
        return;
      }

      ITypeDescriptorContext context = helper.GetDescriptorContext(e.Row.Name);
      if (!tUITypeEditor.GetPaintValueSupported(context))
      {
        return;
      }


      if (e.Bounds.Size.Width < 28)
      {
        return;
      }

      e.Graphics.FillRectangle(e.Cache.GetSolidBrush(e.Appearance.BackColor), e.Bounds);

      Rectangle imageBounds = new Rectangle(e.Bounds.Location, new Size(20, 13));
      imageBounds.Offset(2, (e.Bounds.Height - 13) / 2);
      if (context != null)
      {
        tUITypeEditor.PaintValue(new PaintValueEventArgs(context, e.CellValue, e.Graphics, imageBounds));
      }
      // The rectangle is shrunk by one pixel because DrawRectangle outlines width + 1 by height +
      // 1 pixels, so the frame stays on the 20 by 13 swatch.
      imageBounds.Width--;
      imageBounds.Height--;
      e.Graphics.DrawRectangle(new Pen(Color.Black), imageBounds);

      // Draw text
      Rectangle textBounds = new Rectangle(e.Bounds.Left + 28, e.Bounds.Top, e.Bounds.Size.Width - 28, e.Bounds.Size.Height);
      StringFormat format = new StringFormat();
      // draw ellipses at the end for long strings that exeded the autcell width 
      format.Trimming = StringTrimming.EllipsisCharacter;
      // center the text in the row
      format.LineAlignment = StringAlignment.Center;

      e.Appearance.DrawString(e.Cache, e.CellText, textBounds, format);

      e.Handled = true;
    }

    #endregion
  }
}
