/*
 * Draws color swatches for color properties in the property grid and lets the user edit them.
 * PaintValue fills the preview cell from a JetColor, a Color or a hex string. EditValue reads
 * JetColorListAttribute from the property. A Continuous color type opens a free color picker in
 * the grid's drop-down, any other type shows a modal JetColorDialog limited to the attribute's
 * colors, and a property without the attribute goes to the base editor. Both paths return a new
 * JetColor when the user accepts and the original value when they cancel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Solnolia.Common.Components.ComponentModel;
using Solnolia.Common.Contracts.Color;
using Solnolia.Controls.Dialogs;
using Solnolia.Controls.UserControls.ColorPicker;

namespace Solnolia.Controls.JetUITypeEditor
{
    public class JetCustomColorUITypeEditor : UITypeEditor
    {
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            if (e.Value is null) return;
            // either JetColor, Colors or texts are supported
            if (!e.Value.GetType().Equals(typeof(JetColor)) && !e.Value.GetType().Equals(typeof(Color)) && !e.Value.GetType().Equals(typeof(string)))
            {
                base.PaintValue(e);
                return;
            }
            Color c;
            //check color type
            if (e.Value.GetType().Equals(typeof(JetColor)))
            {
                var color = e.Value as JetColor;
                if (color is null)
                {
                    base.PaintValue(e);
                    return;
                }
                c = color.GetColor();
            }
            else if (e.Value is Color)
            {
                c = (Color)e.Value;
            } 
            else if (e.Value is string)
            {
                // assume Hex values as string (no KnownColors support here!)
                var val = e.Value.ToString();
                c = new JetColor(val).GetColor();
            }
            else
            {
                return; //not supported type
            }
            // The whole preview rectangle supplied by the grid is filled with the resolved color.
            e.Graphics.FillRectangle(new SolidBrush(c), e.Bounds);
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var descriptor = context.PropertyDescriptor;
            // check to see if custom color list exists for this ColorProperty
            if (descriptor is null)
                return value;
            var attribute = descriptor.Attributes[typeof(JetColorListAttribute)] as JetColorListAttribute;

            if (attribute is not null) // found a ColorList for this property.
            {
                // If the value is not a JetColor, colorObj stays null, and the picker or dialog
                // opens with its own default selection.
                var colorObj = value as JetColor;
                if (attribute.ColorType.Equals(JetColorListAttribute.eColorType.Continuous))
                {
                    var clrPicker = new ColorPickerCtrl();
                    if (colorObj is not null)
                        clrPicker.SelectedColor = colorObj.GetColor();
                    // The service is fetched after the picker is built. If the host has no
                    // service, the original value is returned and the picker is never shown.
                    var svc = provider.GetService(typeof (IWindowsFormsEditorService)) as IWindowsFormsEditorService;
                    if (svc is null)
                        return value; // can't use
                    svc.DropDownControl(clrPicker);
                    // Escape returns the original value.
                    if (clrPicker.EscapePressed)
                        return value;
                    // Any close other than Escape takes the picker's current SelectedColor, even
                    // if the user never changed it.
                    return new JetColor(clrPicker.SelectedColor);
                }
                // For the discrete-list case, the attribute's JetColors are converted to plain
                // Colors for the dialog.
                var clrList = attribute.GetColorList();

                List<Color> netColorList = new List<Color>();
                foreach (var item in clrList)
                {
                    netColorList.Add(item.GetColor());
                }

                // Swatches are 15 by 15 pixels, with 1 pixel of padding on every side of each
                // button.
                JetColorDialog dlg = new JetColorDialog
                {
                    Colors = netColorList,
                    ColorSize = new Size(15, 15),
                    ButtonPadding = new Padding(1)
                };

                if (colorObj is not null)
                    dlg.SelectedColor = colorObj.GetColor();
                // This dialog is shown modally on its own, not through the editor service, so it
                // opens even when the host offers no service.
                if (dlg.ShowDialog() == DialogResult.OK)
                    return new JetColor(dlg.SelectedColor);
                return value;
            }
            return base.EditValue(context, provider, value);
        }

    }
}
