/*
 * Picks a tag or variable name for a property from a project, shown in a resizable drop-down in
 * the property grid. EditValue takes a JetSelectTagOrVariableAttribute from the property itself,
 * or builds one from a string held in another property of the edited object. It then resolves the
 * attribute's project and reads the saved editor layout for it. Projects on STX JVER platforms use
 * UCSelectSTXVariable, which can also create a new variable; all others use
 * SelectDynVariableUserControl with the attribute's mask file. The drop-down size lives in one
 * static field shared by every instance, and the layout writer runs after each drop-down closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using DevExpress.XtraEditors;
using DevExpress.XtraVerticalGrid;
using Solnolia.Common.Components.ComponentModel;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.Controls.Dialogs.DlgSelectDynVariable;
using Solnolia.Controls.Dialogs.DlgSelectDynVariable.SelectSTXVariable;
using Solnolia.Controls.UserControls.PropertyGrid;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.JetUITypeEditor
{
    public class JetSelectTagOrVariableUITypeEditor : UITypeEditor
    {
        /// <summary>
        /// This field is shared by all instances, so a size the user chose on one property is
        /// reused the next time any property opens this editor. A zero in either dimension means no
        /// size is stored.
        /// </summary>
        private static Size _editorSize;

        //control only can be resized away from default width (styles do not take care of the current width)
        internal int EditorWidth
        {
            get { return _editorSize.Width; }
            set { _editorSize.Width = value; }
        }

        internal int EditorHeight
        {
            get { return _editorSize.Height; }
            set { _editorSize.Height = value; }
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override bool IsDropDownResizable => true;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            PropertyDescriptor descriptor = context.PropertyDescriptor;

            // Without a descriptor there are no attributes to read, and the value is returned as
            // it is.
            if (descriptor is null)
                return value;
            JetSelectTagOrVariableAttribute taggAttribute = descriptor.Attributes[typeof (JetSelectTagOrVariableAttribute)] as JetSelectTagOrVariableAttribute;

            if (taggAttribute is null)
            {
                // As a fallback, the parameter attribute names another property of the edited
                // object. That property's string value is passed, together with true, to a new
                // JetSelectTagOrVariableAttribute.
                var paramAttribute = descriptor.Attributes[typeof (JetSelectTagOrVariableParamAttribute)] as JetSelectTagOrVariableParamAttribute;
                if (paramAttribute is not null)
                {
                    // The property is found by name through reflection on the instance's runtime
                    // type. An unknown name leaves the attribute null, and the value is returned
                    // unchanged at the end.
                    var param = context.Instance.GetType().GetProperty(paramAttribute.XmlProperty);
                    if (param != null)
                        taggAttribute = new JetSelectTagOrVariableAttribute((string) param.GetValue(context.Instance, null), true);
                }
            }

            // A missing attribute, or one that reports itself invalid, leaves the value unchanged.
            if (taggAttribute is not null &&  taggAttribute.IsValid)
            {
                JVProjectItem project = Model.Instance.GetProjectFromGuid(taggAttribute.ProjectGuid);

                // An unknown project guid leaves nothing to select from.
                if (project is null)
                    return value;

                var reader = new JetSelectTagOrVariableUiTypeEditorLayoutReader(this, project.ItemPath);
                // The layout for this project is read before any selection control is created. The
                // writer below saves it again after each drop-down closes.
                reader.ReadLayout(project.Guid);
                var writer = new JetSelectTagOrVariableUiTypeEditorLayoutWriter(this, project.ItemPath);

                var platform = Model.Instance.GetProjectPlatform(project.Guid);
                if (PlatformIdentification.IsSTXJVERPlatform(platform, false))
                {
                    var currentVarName = Convert.ToString(value).Trim();
                    var currentIndirectPrefix = "";
                    // IndexOf returning 0 means the name starts with '@'. The prefix is remembered
                    // so the result keeps it, and Trim strips every '@' at either end, so "@Speed"
                    // is passed on as "Speed".
                    if (currentVarName.IndexOf("@", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        currentIndirectPrefix = "@";
                        currentVarName = currentVarName.Trim('@');
                    }

                    var dlgDynVariableDialog = new UCSelectSTXVariable(project, 
                        currentVarName,
                        taggAttribute.GetInParam("VarTypes").toInt(), 
                        taggAttribute.GetGridRange(), false, false);

                    var propshost = provider as PropertyGridControl;
                    int current = -1;
                    PopupContainerEdit editor = null;
                    // A stored size is applied only when both dimensions are positive. The grid's
                    // popup editor is then widened to match, and its old width is kept in current
                    // so it can be restored below.
                    if (_editorSize.Width > 0 && _editorSize.Height > 0)
                    {
                        if (propshost != null)
                        {
                            editor = propshost.ActiveEditor as PopupContainerEdit;
                            if (editor != null)
                            {
                                current = editor.Width;
                                editor.Width = _editorSize.Width;
                            }
                        }
                        dlgDynVariableDialog.Size = _editorSize;
                    }

                    var editorService = (IWindowsFormsEditorService) provider.GetService(typeof(IWindowsFormsEditorService));
                    // Any action the control reports closes the drop-down, which lets
                    // DropDownControl below return.
                    dlgDynVariableDialog.UserTakenAction += (sender, args) =>
                    {
                        if (editorService != null)
                            editorService.CloseDropDown();
                    };
                    if (editorService != null)
                        editorService.DropDownControl(dlgDynVariableDialog);

                    // Whatever size the user left the control at becomes the shared size for the
                    // next opening.
                    _editorSize = dlgDynVariableDialog.Size;

                    writer.WriteLayout(project.Guid);
                    // The popup editor goes back to the width it had before the stored width was
                    // applied.
                    if (editor != null && current > 0)
                    {
                        editor.Width = current;
                    }

                    if (!String.IsNullOrEmpty(dlgDynVariableDialog.ResultVarName))
                    {
                        // A result such as "JVSAddingNew:Speed" splits on ':' into "JVSAddingNew"
                        // and "Speed". The variable Speed is created in the project and returned,
                        // with the remembered '@' in front unless the name already starts with
                        // one.
                        if (dlgDynVariableDialog.ResultVarName.StartsWith("JVSAddingNew:"))
                        {
                            var newVarName = "";
                            var split = dlgDynVariableDialog.ResultVarName.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                            if (split.Length > 1)
                                newVarName = split[1];
                            // If nothing follows the colon, the whole result string takes the
                            // ordinary path below.
                            if (!String.IsNullOrEmpty(newVarName))
                            {
                                AddNewVarHelper(project, newVarName, dlgDynVariableDialog.ResultVarTyp);

                                if (newVarName.IndexOf("@", StringComparison.OrdinalIgnoreCase) != 0)
                                {
                                    newVarName = currentIndirectPrefix + newVarName;
                                }
                                return newVarName;
                            }
                        }
                        var varName = dlgDynVariableDialog.ResultVarName.Trim();
                        if (varName.IndexOf("@", StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            varName = currentIndirectPrefix + varName;
                        }
                        return varName;
                    }
                    // If nothing was selected, a non-null value is returned as it was. A null
                    // value instead continues to the mask-based control below.
                    if (value is not null)
                    {
                        return value;
                    }
                }

                var maskFile = Model.Instance.GetFileItemFromGuid(taggAttribute.MaskGuid);
                // The mask-based control receives the current value with every leading and
                // trailing '@' removed.
                var currentValue = Convert.ToString(value).Trim('@');
                var dlg = new SelectDynVariableUserControl(project, maskFile, currentValue, true);
                if (_editorSize.Width > 0 && _editorSize.Height > 0)
                    dlg.Size = _editorSize;

                var editorService2 = (IWindowsFormsEditorService) provider.GetService(typeof(IWindowsFormsEditorService));
                dlg.UserTakenAction += (sender, args) =>
                {
                    if (editorService2 != null)
                        editorService2.CloseDropDown();
                };
                if (editorService2 != null)
                    editorService2.DropDownControl(dlg);

                //write back varName or indirect pattern match
                _editorSize = dlg.Size;
                writer.WriteLayout(project.Guid);
                var returnObject = value;
                if (!String.IsNullOrEmpty(dlg.RetDialogParam))
                {
                    // For indirect attributes, a single '@' is put in front of the returned
                    // selection.
                    if (taggAttribute.IsIndirect)
                        returnObject = "@" + dlg.RetDialogParam;
                    else
                        returnObject = dlg.RetDialogParam;
                }

                // A null incoming value takes the selection, if one was made.
                if (value is null)
                {
                    value = returnObject;
                }
                else
                {
                    if (value.ToString() != returnObject.ToString()) //make sure that no property change notification is sent if we select the same tagName/variable and simply close the window
                        value = returnObject;
                }
            }
            return value;
        }

        /// <summary>
        /// The handler is subscribed before AddNewVar runs so that it sees the item the model adds.
        /// The pending name is stored for the handler to apply.
        /// </summary>
        private void AddNewVarHelper(JVProjectItem project, string sNewName, Common.Contracts.Enum.JVSVarType newVarType)
        {
            project.ObjectPool.ItemAdded += ObjectPool_ItemAdded;
            _addingNewVarName = sNewName;
            Model.Instance.AddNewVar(project.Guid, sNewName, newVarType, false);
        }

        private string _addingNewVarName;

        private void ObjectPool_ItemAdded(ObjectPoolItem obj)
        {
            var vItem = obj as VariableItem;
            if (vItem == null)
                return;
            obj.ObjectPool_.ItemAdded -= ObjectPool_ItemAdded;
            if (!String.IsNullOrEmpty(_addingNewVarName) && vItem is not null)
            {
                vItem.Name = _addingNewVarName;
                var varNameWithId = "@" + vItem.ObjectId + " - " + vItem.Name;
                JVPropertyGridControl.InstanceOfMainFrameWithSink.SetCurrentEditorValue(varNameWithId, true);
                _addingNewVarName = "";
            }
        }
    }
}
