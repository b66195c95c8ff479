using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using Solnolia.Controls.UserControls.CustomProperty;

namespace Solnolia.Controls.JetUITypeEditor
{
    /// <summary>
    /// Drop-down editor of custom texts, images and SVGs (and their lists) of objects, and of the
    /// value of string variables; UCEditCustomProperty picks the editor from the instance.
    /// </summary>
    public class JetCustomPropertyUITypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override bool IsDropDownResizable => true;

        /// <summary>
        /// An empty result (no editor for the instance) keeps the value.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context == null || context.PropertyDescriptor == null || !(provider.GetService(typeof(IWindowsFormsEditorService)) is IWindowsFormsEditorService service))
            {
                return value;
            }

            using (var editor = new UCEditCustomProperty())
            {
                editor.Init(context.Instance, context.PropertyDescriptor, false);
                service.DropDownControl(editor);
                string result = editor.GetResult();
                return string.IsNullOrEmpty(result) ? value : result;
            }
        }
    }
}
