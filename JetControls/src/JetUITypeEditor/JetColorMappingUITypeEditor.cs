/*
 * Lets a property grid edit a color-mapping string through a drop-down. EditValue reads
 * JetColorMappingAttribute from the edited property and builds a UCColorMapping from the
 * attribute's MappingType and the current value as text. It shows that control through the Windows
 * Forms editor service and returns the control's ColorMapping once the drop-down closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Solnolia.Common.Components.ComponentModel;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Controls.UserControls.ColorMap;

namespace Solnolia.Controls.JetUITypeEditor
{
    public class JetColorMappingUITypeEditor : UITypeEditor
    {
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return false;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            e.Graphics.DrawString("...", Control.DefaultFont, new SolidBrush(Color.Black), new PointF(0, 0));
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Access the property descriptor to get the attribute
            PropertyDescriptor propertyDescriptor = context.PropertyDescriptor;
            // If the property has no such attribute, or the host offers no editor service, control
            // falls to the base editor, which returns the value unchanged.
            JetColorMappingAttribute attribute = propertyDescriptor.Attributes[typeof(JetColorMappingAttribute)] as JetColorMappingAttribute;

            if (attribute is not null)
            {
                // Retrieve dynamic information from the attribute
                var editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                // JVConvert.toString hands the current value to the control as text, whatever type
                // it arrives as.
                UCColorMapping editor = new UCColorMapping(attribute.MappingType, JVConvert.toString(value));

                if (editorService is not null)
                {
                    // DropDownControl blocks until the drop-down closes, so the next line reads
                    // the control's final state. Whatever ColorMapping holds then is returned,
                    // since there is no separate cancel path here.
                    editorService.DropDownControl(editor);
                    value = editor.ColorMapping;
                    return value;
                }
            }

            return base.EditValue(context, provider, value);
        }
    }
}
