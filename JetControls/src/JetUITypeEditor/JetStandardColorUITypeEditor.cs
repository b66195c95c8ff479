/*
 * Edits JetColor properties with the standard Windows color dialog and paints a filled swatch of
 * the current color. The dialog's custom colors are loaded through UserCustomColors before it
 * opens and saved back after OK, so they carry over between edits.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Solnolia.Common.Contracts.Color;
using Solnolia.Controls.Dialogs;
using Solnolia.Controls.Properties;

namespace Solnolia.Controls.JetUITypeEditor
{
    public class JetStandardColorUITypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var currentColor = value as JetColor;

            // A value that is not a JetColor is replaced by black at once, without opening the
            // dialog.
            if (currentColor is null)
                return new JetColor(Color.Black);

            ColorDialog dialog = new ColorDialog
            {
                Color = currentColor.GetColor(),
                AnyColor = true,
                CustomColors = UserCustomColors.LoadCustomColors()
            };

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                value = new JetColor(dialog.Color);
                // Custom colors are saved only when the dialog is accepted, and
                // Settings.Default.Save then persists the application's settings.
                UserCustomColors.SaveCustomColors(dialog.CustomColors);
                Settings.Default.Save();
            }
            // Cancelling returns the original JetColor.
            return value;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            var color = e.Value as JetColor;
            // Values that are not a JetColor draw no swatch.
            if (color is null)
                return;
            Color c = color.GetColor();
            using (var brush = new SolidBrush(c))
                e.Graphics.FillRectangle(brush, e.Bounds);
        }
    }
}
