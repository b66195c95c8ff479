/*
 * Provides a property-grid drop-down editor. EditValue converts the current value to a string and
 * passes it to a UCSelectISOLanguageAndCountry control. That control is shown in the editor
 * service's drop-down, and its SelectedLanguages is returned once the drop-down closes.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using Solnolia.Controls.UserControls.ISOLanguageAndCountry;

namespace Solnolia.Controls.JetUITypeEditor
{
    /// <summary>
    /// Drop-down that picks ISO languages together with their country codes.
    /// </summary>
    public class JetISOLanguagesAndCountryCodesUITypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override bool IsDropDownResizable => true;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Without the Windows Forms editor service no drop-down can be shown, so the value is
            // returned unchanged.
            if (!(provider.GetService(typeof(IWindowsFormsEditorService)) is IWindowsFormsEditorService service))
            {
                return value;
            }

            using (var selectLanguage = new UCSelectISOLanguageAndCountry())
            {
                // Convert.ToString turns a null value into an empty string.
                selectLanguage.InitData(Convert.ToString(value));
                service.DropDownControl(selectLanguage);
                // DropDownControl blocks until the drop-down closes, so the selection is read
                // afterwards. The control is disposed when the using block ends.
                return selectLanguage.SelectedLanguages;
            }
        }
    }
}
