/*
 * Provides a property-grid drop-down editor for ISO languages. EditValue takes the project GUID
 * from the ResourceAttribute on the edited property and loads a UCSelectISOLanguage control with
 * that GUID and the current value as a string. It shows the control in the editor service's
 * drop-down and returns its SelectedLanguages.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using Solnolia.Common.Components.ComponentModel;
using Solnolia.Controls.UserControls.ISOLanguage;

namespace Solnolia.Controls.JetUITypeEditor
{
    /// <summary>
    /// Drop-down that picks ISO languages of the project named by ResourceAttribute.
    /// </summary>
    public class JetISOLanguagesUITypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override bool IsDropDownResizable => true;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The attribute stays null when there is no context, no property descriptor, or no
            // ResourceAttribute on the property.
            var attribute = context == null || context.PropertyDescriptor == null ? null : context.PropertyDescriptor.Attributes[typeof(ResourceAttribute)] as ResourceAttribute;
            // Without the attribute or the editor service nothing is shown, and the value is
            // returned unchanged.
            if (attribute == null || !(provider.GetService(typeof(IWindowsFormsEditorService)) is IWindowsFormsEditorService service))
            {
                return value;
            }

            using (var selectLanguage = new UCSelectISOLanguage())
            {
                // A null value reaches InitData as an empty string.
                selectLanguage.InitData(attribute.ProjectGuid, Convert.ToString(value));
                service.DropDownControl(selectLanguage);
                // The drop-down blocks until it closes. The control is disposed when the using
                // block ends.
                return selectLanguage.SelectedLanguages;
            }
        }
    }
}
