/*
 * Shows a resizable drop-down overview for properties marked with JetDynIOOverviewAttribute and
 * passes the attribute's InParam to the overview control. The edited value is always returned
 * unchanged, so the drop-down only displays information.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Solnolia.Common.Components.ComponentModel;
using Solnolia.Controls.Dialogs.DlgSelectDynVariable;

namespace Solnolia.Controls.JetUITypeEditor
{
  public class JetDynIOOverviewUITypeEditor : System.Drawing.Design.UITypeEditor
  {
    public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return System.Drawing.Design.UITypeEditorEditStyle.DropDown;
    }

    public override bool IsDropDownResizable => true;

    public override object EditValue(
      ITypeDescriptorContext context,
      IServiceProvider provider,
      object value)
    {
      // Properties without the attribute never open the drop-down and simply keep their value.
      if (context.PropertyDescriptor.Attributes[typeof (JetDynIOOverviewAttribute)] is JetDynIOOverviewAttribute attribute)
      {
        var overviewUserControl = new DynIOOverviewUserControl(attribute.InParam);
        (provider.GetService(typeof (IWindowsFormsEditorService)) as IWindowsFormsEditorService).DropDownControl(overviewUserControl);
      }

      return value;
    }
  }
}
