/*
 * Offers a variable's group as a pick list in a drop-down. The choices are the variable item's
 * values collection for "Group", shown as strings. A click or the Enter key closes the list. Any
 * other instance, or a missing editor service, leaves the value unchanged.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Solnolia.JetComponentFactory.Managed;

namespace Solnolia.Controls.JetUITypeEditor
{
  public class JetVarGroupUITypeEditor : System.Drawing.Design.UITypeEditor
  {
    public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(
      System.ComponentModel.ITypeDescriptorContext context)
    {
      return System.Drawing.Design.UITypeEditorEditStyle.DropDown;
    }

    public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context) => false;

    public override void PaintValue(System.Drawing.Design.PaintValueEventArgs e) => base.PaintValue(e);

    public override object EditValue(
      System.ComponentModel.ITypeDescriptorContext context,
      System.IServiceProvider provider,
      object value)
    {
      var service =
        provider.GetService(typeof (IWindowsFormsEditorService)) as IWindowsFormsEditorService;
      if (service == null)
        return value;
      if (context.Instance is VariableItem variableItem)
      {
        var listBox = new ListBox {BorderStyle = BorderStyle.None};
        var standardValuesCollection =
          variableItem.GetValuesCollection("Group");
        for (var index = 0; index < standardValuesCollection.Count; ++index)
          listBox.Items.Add(standardValuesCollection[index].ToString());
        // Any click closes the list, so picking an item with the mouse both selects and commits
        // it.
        listBox.Click += (sender, args) => service.CloseDropDown();
        listBox.KeyUp += (sender, args) =>
        {
          if (args != null && args.KeyCode == Keys.Enter)
            service.CloseDropDown();
        };
        service.DropDownControl(listBox);
        // SelectedIndex -1 means nothing was chosen, so the value is kept; otherwise the chosen
        // string replaces it.
        if (listBox.SelectedIndex > -1)
          value = listBox.SelectedItem;
      }

      return value;
    }
  }
}
