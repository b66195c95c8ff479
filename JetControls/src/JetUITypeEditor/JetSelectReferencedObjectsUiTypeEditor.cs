/*
 * Lets a property pick an object from the project's object pool in a resizable drop-down list.
 * ObjectPoolItemAttribute says where the project and owning object come from: either directly from
 * the attribute (isPropertyTable) or through two named properties of the edited instance, read by
 * reflection. In the reflection case every pool item of the attribute's object type is offered,
 * optionally narrowed by a type-name substring, and the chosen ObjectPoolItem is returned. In the
 * property-table case the candidates are the objects the owning item may contain, minus the
 * objects being edited, and the choice is returned as a display string.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Solnolia.Common.Components.ComponentModel;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Controls.UserControls.PointerReferencesProperties;
using Solnolia.JetComponentFactory.Base;
using Solnolia.JetComponentFactory.Managed;

namespace Solnolia.Controls.JetUITypeEditor
{
  internal class JetSelectReferencedObjectsUiTypeEditor : UITypeEditor
  {
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return UITypeEditorEditStyle.DropDown;
    }

    public override bool GetPaintValueSupported(ITypeDescriptorContext context) => false;

    public override bool IsDropDownResizable => true;

    public override object EditValue(
      ITypeDescriptorContext context,
      IServiceProvider provider,
      object value)
    {
      var service = provider.GetService(typeof (IWindowsFormsEditorService)) as IWindowsFormsEditorService;
      // Each missing prerequisite (service, descriptor, attribute) falls back to the base editor,
      // which returns the value unchanged.
      if (service == null)
        return base.EditValue(context, provider, value);
      var propertyDescriptor = context.PropertyDescriptor;
      if (propertyDescriptor == null)
        return base.EditValue(context, provider, value);
      var attribute = propertyDescriptor.Attributes[typeof (ObjectPoolItemAttribute)] as ObjectPoolItemAttribute;
      if (attribute == null)
        return base.EditValue(context, provider, value);
      var objectPoolMgr = NativeComponents.GetObjectPoolMgr();
      ObjectPoolItem objectPoolItem;
      ObjectPool projectObjectPool;
      // Here the attribute itself carries the project GUID and the native object pointer; a null
      // item is handled further down.
      if (attribute.isPropertyTable)
      {
        projectObjectPool = objectPoolMgr.GetProjectObjectPool(attribute.ProjectGuid);
        objectPoolItem = projectObjectPool.GetObjectPoolItem(
          attribute.ObjectPtr);
      }
      else
      {
        // The properties named by ProjectGuidProp and ObjectPtrProp are read from the instance and
        // cast to Guid and IntPtr, so they must hold those types.
        var projectGuidProperty = context.Instance.GetType().GetProperty(attribute.ProjectGuidProp);
        if (projectGuidProperty == null)
          return base.EditValue(context, provider, value);
        projectObjectPool = objectPoolMgr.GetProjectObjectPool(
          (Guid) projectGuidProperty.GetValue(context.Instance, null));
        var objectPtrProperty = context.Instance.GetType().GetProperty(attribute.ObjectPtrProp);
        if (objectPtrProperty == null)
          return base.EditValue(context, provider, value);
        objectPoolItem =
          projectObjectPool.GetObjectPoolItem((IntPtr) objectPtrProperty.GetValue(context.Instance, null));
        var dataSet1 = new DataSet();
        var dataTable1 = new DataTable();
        dataSet1.Tables.Add(dataTable1);
        dataTable1.Columns.Add(ResUserControls.colHeaderObjectType);
        dataTable1.Columns.Add(ResUserControls.colHeaderObjectId);
        dataTable1.Columns.Add(ResUserControls.colHeaderObjectName);
        var allOfType = projectObjectPool.GetAllOfType(attribute.ObjectType);
        var objectTypeFilter = attribute.ObjectTypeFilter;
        // Only items whose TypeName contains the filter text stay. The items to drop are collected
        // with ToList first, so the list is not modified while it is being enumerated.
        if (objectTypeFilter != null)
          foreach (var item in allOfType.Where(item => !item.TypeName.Contains(objectTypeFilter)).ToList())
            allOfType.Remove(item);
        foreach (var poolItem in allOfType)
        {
          var row = dataTable1.NewRow();
          row[ResUserControls.colHeaderObjectId] = poolItem.ObjectId;
          row[ResUserControls.colHeaderObjectType] = poolItem.TypeName;
          row[ResUserControls.colHeaderObjectName] = poolItem.Name;
          dataTable1.Rows.Add(row);
        }

        // The extra row with ObjectId "NULL" and name "none" lets the user clear the reference;
        // its type column stays empty.
        var dataRow = dataTable1.NewRow();
        dataRow[ResUserControls.colHeaderObjectId] = "NULL";
        dataRow[ResUserControls.colHeaderObjectName] = "none";
        dataTable1.Rows.Add(dataRow);
        var referencableObjectsProperty = new UCReferencableObjectsProperty();
        referencableObjectsProperty.Init(dataSet1, projectObjectPool, value as ObjectPoolItem);
        service.DropDownControl(referencableObjectsProperty);
        // This branch returns the selected ObjectPoolItem itself, unlike the property-table
        // branch, which returns a formatted string.
        return referencableObjectsProperty.Result;
      }

      if (objectPoolItem == null)
        return base.EditValue(context, provider, value);
      var mayContainObjects = projectObjectPool.GetMayContainObjects(objectPoolItem);
      var decommissions = new System.Collections.Generic.List<UserControls.PropertyGrid.DynamicProperties.PropertyTable>();
      // A multi-selection in the grid arrives as an array of tables. The object of each table is
      // removed from the candidates, so none of the objects being edited is offered.
      var propertyTable = context.Instance as UserControls.PropertyGrid.DynamicProperties.PropertyTable;
      if (propertyTable != null)
      {
        decommissions.Add(propertyTable);
      }
      else
      {
        var propertyTableArray = context.Instance as UserControls.PropertyGrid.DynamicProperties.PropertyTable[];
        if (propertyTableArray == null)
          return base.EditValue(context, provider, value);
        foreach (var selectedTable in propertyTableArray)
          decommissions.Add(selectedTable);
      }

      foreach (var decomission in decommissions)
      {
        var decommissionedItem =
          projectObjectPool.GetObjectPoolItemByRawPtr(decomission.ObjectPtr);
        // A raw-pointer lookup can yield a proxy; it is replaced by its Stub so that the removal
        // matches the stub entry.
        if (decommissionedItem is ObjectPoolItemProxy objectPoolItemProxy)
          decommissionedItem = objectPoolItemProxy.Stub;
        if (decommissionedItem != null)
          mayContainObjects.Remove(decommissionedItem);
      }

      // With an array instance this cast yields null, so a multi-selection returns the value
      // unchanged through the base editor.
      var contextInstance = context.Instance as UserControls.PropertyGrid.DynamicProperties.PropertyTable;
      if (contextInstance == null)
        return base.EditValue(context, provider, value);
      var dataSet2 = new DataSet();
      var dataTable2 = new DataTable();
      dataSet2.Tables.Add(dataTable2);
      dataTable2.Columns.Add(ResUserControls.colHeaderObjectType);
      dataTable2.Columns.Add(ResUserControls.colHeaderObjectId);
      dataTable2.Columns.Add(ResUserControls.colHeaderObjectName);
      foreach (var poolItem in mayContainObjects)
      {
        var row = dataTable2.NewRow();
        row[ResUserControls.colHeaderObjectId] = poolItem.ObjectId;
        row[ResUserControls.colHeaderObjectType] = poolItem.TypeName;
        row[ResUserControls.colHeaderObjectName] = poolItem.Name;
        dataTable2.Rows.Add(row);
      }

      var dataRow1 = dataTable2.NewRow();
      dataRow1[ResUserControls.colHeaderObjectId] = "NULL";
      dataRow1[ResUserControls.colHeaderObjectName] = "none";
      dataTable2.Rows.Add(dataRow1);
      var propertyObjects = new UCReferencableObjectsProperty();
      propertyObjects.Init(dataSet2, projectObjectPool, value as ObjectPoolItem);
      service.DropDownControl(propertyObjects);
      return FormatObjectPoolItem(propertyObjects.Result);
    }

    /// <summary>
    /// A chosen item becomes "id - name", for example ObjectId 12 named Pump gives "12 - Pump". A
    /// null choice becomes the RESOURCE_NULL_NONE resource string.
    /// </summary>
    private string FormatObjectPoolItem(ObjectPoolItem objectPoolItem) => objectPoolItem == null
      ? ResXML.RESOURCE_NULL_NONE
      : $"{objectPoolItem.ObjectId} - {objectPoolItem.Name}";
  }
}
