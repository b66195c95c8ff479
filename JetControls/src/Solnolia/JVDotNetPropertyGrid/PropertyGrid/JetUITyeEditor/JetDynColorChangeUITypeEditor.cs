/*
 * Property-grid editor that opens a modal DynColorChangeLimitsDialog to edit a limits value
 * handled as a string. EditValue finds the project and mask from the GUIDs in the property's
 * JetSelectTagOrVariableAttribute. The dialog's ReturnValue replaces the value only when the user
 * confirms with OK.
 */
namespace Solnolia.JVDotNetPropertyGrid.PropertyGrid.JetUITyeEditor
{
   using System;
   using System.Drawing.Design;
   using System.Windows.Forms.Design;
   using System.ComponentModel;
   using Solnolia.Common.Components.ComponentModel;

   using Solnolia.Controls.Dialogs.DynColorChangeLimits;
   using Solnolia.JVWorkspaceModel;
   using Solnolia.JVWorkspaceModel.Workspace;
   using Solnolia.JVWorkspaceModel.Workspace.Project;

   /// <summary>
   /// UI Type editor for the dynamic color change limits
   /// </summary>
   public class JetDynColorChangeUITypeEditor : UITypeEditor
   {
      /// <summary>
      /// No preview is painted next to the value in the grid.
      /// </summary>
      override public bool GetPaintValueSupported(ITypeDescriptorContext context)
      {
         return false;
      }

      public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
      {
         return UITypeEditorEditStyle.Modal;
      }

      public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
      {
         var propertyDescriptor = context.PropertyDescriptor;

         var selectAttribute = (JetSelectTagOrVariableAttribute)propertyDescriptor.Attributes[typeof(JetSelectTagOrVariableAttribute)];

         JVProjectItem selectedProject = null;
            JVFileItem selectedMask = null;

         // The mask lookup may give null even when the project is found, and the dialog then gets
         // a null mask.
         if (selectAttribute != null
            && selectAttribute.IsValid)
         {
            selectedProject = Model.Instance.GetProjectFromGuid(selectAttribute.ProjectGuid);
            selectedMask = Model.Instance.GetFileItemFromGuid(selectAttribute.MaskGuid);
         }


            // Without a valid attribute or a known project, the grid keeps the old value and no
            // dialog opens.
            if (selectedProject == null)
            {
                return value;
            }


            // A null value becomes an empty string, so the dialog always starts from a string.
            string valueStr = (value != null) ? Convert.ToString(value) : "";

         var editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
         var dlg = new DynColorChangeLimitsDialog(selectedProject, selectedMask, valueStr);

            // Without the editor service the dialog is never shown and the value comes back
            // unchanged, as it also does for any result other than OK.
            if (editorService != null)
            {
                  var result = editorService.ShowDialog(dlg);
                  if (result == System.Windows.Forms.DialogResult.OK)
                  {
                        value = dlg.ReturnValue;
                  }
            }

            return value;
      }
   }
}
