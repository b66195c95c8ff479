/*
 * Edits a tag-database link as a string for two kinds of instances. Controller data gets a
 * drop-down picker whose size is remembered across uses. A variable item gets a modal dialog that
 * is given the required variable type and a label built from the item's name and object id. Both
 * paths first require a .jde file in the project; without one they warn and keep the value. Any
 * other instance just gets its value back as a string.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Solnolia.Common.Components.ComponentModel;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.JetViewSystem.Hardware;
using Solnolia.Common.JetViewSystem.TagDbFile;
using Solnolia.Controls.UserControls.Hardware;
using Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.WinFormsDialog;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel.Utilities;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.JetUITypeEditor
{
  public class JetSelectTagDBLinkUITypeEditor : System.Drawing.Design.UITypeEditor
  {
    /// <summary>
    /// This field is static, so a size the user gives the drop-down carries over to every later
    /// edit. It stays zero until the first drop-down closes.
    /// </summary>
    private static Size _editorHardwareLinkSize;

    public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return System.Drawing.Design.UITypeEditorEditStyle.DropDown;
    }

    public override bool IsDropDownResizable => true;

    public override bool GetPaintValueSupported(ITypeDescriptorContext context) => false;

    public override object EditValue(
      ITypeDescriptorContext context,
      IServiceProvider provider,
      object value)
    {
      if (context.Instance is JVControllerData instance)
      {
        if (!TagDBHelper.HasJDEFile(instance.ProjectGuid))
        {
          MessageBox.Show(
            "There is no TagDB-file available. Please add at least one *.jde file to your project.", "Attention",
            MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
          return JVConvert.toString(value);
        }

        var projectFromGuid = JVWorkspaceModel.Model.Instance.GetProjectFromGuid(instance.ProjectGuid);
        // The current link is passed in trimmed as the initial selection. 300×75 is used until a
        // remembered size exists.
        var selectHardwareLinkFromTagDb = new UCSelectHardwareLinkFromTagDB(projectFromGuid, JVConvert
          .toString(value).Trim())
        {
          Size = new Size(300, 75)
        };
        if (_editorHardwareLinkSize.Width > 0 && _editorHardwareLinkSize.Height > 0)
          selectHardwareLinkFromTagDb.Size = _editorHardwareLinkSize;
        var service =
          provider.GetService(typeof (IWindowsFormsEditorService)) as IWindowsFormsEditorService;
        // Finishing a selection closes the drop-down from inside the control, which makes
        // DropDownControl return.
        selectHardwareLinkFromTagDb.SelectionFinished += () =>
        {
          service?.CloseDropDown();
        };
        service?.DropDownControl(selectHardwareLinkFromTagDb);
        // The size is read back after closing so that a user resize is kept for the next edit.
        _editorHardwareLinkSize = selectHardwareLinkFromTagDb.Size;
        // A null Result keeps the previous value.
        if (selectHardwareLinkFromTagDb.Result != null)
          value = selectHardwareLinkFromTagDb.Result;
        return JVConvert.toString(value);
      }

      if (context.Instance is VariableItem)
      {
        var variableItem = context.Instance as VariableItem;
        var opVarAccessor = new OpVarAccessor(variableItem);
        if (!TagDBHelper.HasJDEFile(variableItem.ProjectGuid))
        {
          MessageBox.Show(
            "There is no TagDB-file available. Please add at least one *.jde file to your project.", "Attention",
            MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
          return JVConvert.toString(value);
        }

        var projectFromGuid = JVWorkspaceModel.Model.Instance.GetProjectFromGuid(variableItem.ProjectGuid);
        // The label joins the name and the id, for example a variable named Temp with ObjectId 7
        // gives "Temp [7]".
        var selectExternalDataReferenceLink = new DlgSelectExternalDataReferenceLink(projectFromGuid, JVConvert
          .toString(value).Trim(), opVarAccessor.RequiredVarType, variableItem.Name + " [" + variableItem.ObjectId + "]");
        // Any dialog result other than OK keeps the previous value as a string.
        return selectExternalDataReferenceLink.ShowDialog() == DialogResult.OK
          ? selectExternalDataReferenceLink.Result
          : JVConvert.toString(value);
      }

      return JVConvert.toString(value);
    }
  }
}
