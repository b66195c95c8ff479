/*
 * Opens a resource picker drop-down for properties marked with ResourceAttribute. The project GUID
 * is taken from the attribute. When that is empty, it comes from the instance's ProjectGuid if the
 * instance is poolable, or else from a Guid property named by ProjectGuidFieldName. Without a
 * project GUID or the editor service the base editor keeps the value; otherwise the selected
 * resource id is returned, or RESOURCE_NULL_NONE when nothing is selected.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Solnolia.Common.Components.ComponentModel;
using Solnolia.Common.Contracts.ObjectPool;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Controls.UserControls.SelectResource;
using Solnolia.JetComponentFactory.Managed;

namespace Solnolia.Controls.JetUITypeEditor
{
  public class JetSelectResourceUiTypeEditor : UITypeEditor
  {
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return UITypeEditorEditStyle.DropDown;
    }

    public override bool IsDropDownResizable => true;

    public override object EditValue(
      ITypeDescriptorContext context,
      IServiceProvider provider,
      object value)
    {
      var propertyDescriptor = context.PropertyDescriptor;
      if (propertyDescriptor != null && propertyDescriptor.Attributes[typeof (ResourceAttribute)] is ResourceAttribute attribute)
      {
        var guid = attribute.ProjectGuid;
        // The attribute value is converted through its text form into a Guid; text that is not a
        // GUID makes the Guid constructor throw.
        var projectGuid = new Guid(guid.ToString());
        if (projectGuid.Equals(Guid.Empty))
        {
          if (context.Instance is IPoolableObject instance)
          {
            projectGuid = instance.ProjectGuid;
          }
          else if (!(attribute.ProjectGuidFieldName == string.Empty) && context.Instance != null)
          {
            var property = context.Instance.GetType().GetProperty(attribute.ProjectGuidFieldName);
            if (property != null)
              projectGuid = !(property.GetValue(context.Instance, null) is Guid guidValue) ? new Guid() : guidValue;
          }
        }

        if (projectGuid.Equals(Guid.Empty) || !(provider.GetService(typeof (IWindowsFormsEditorService)) is IWindowsFormsEditorService service))
          return base.EditValue(context, provider, value);
        // The using block disposes the picker only after the drop-down has closed and its
        // ResourceId has been read.
        using (var userControl = new UCSelectResource())
        {
          // A null value never opens the picker and goes straight to the none resource.
          if (value != null)
          {
            userControl.InitGrid(projectGuid, attribute.ResourceType, value.ToString());
            service.DropDownControl(userControl);
            if (userControl.ResourceId != null)
              return userControl.ResourceId;
          }

          return ResXML.RESOURCE_NULL_NONE;
        }
      }

      return base.EditValue(context, provider, value);
    }
  }
}
