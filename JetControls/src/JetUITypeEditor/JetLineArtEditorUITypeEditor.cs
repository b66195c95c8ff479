/*
 * Edits a line-art bit pattern stored as a string of '0' and '1' characters, using an
 * EditLineArtControl drop-down. The string is unpacked into a BitArray of
 * EditLineArtControl.MaxBits entries, edited, and packed back into a string with one character per
 * bit.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Solnolia.Controls.Dialogs.EditLineArt;

namespace Solnolia.Controls.JetUITypeEditor
{
    public class JetLineArtEditorUITypeEditor : UITypeEditor
    {
        #region UITypeEditor Members

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return false;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            base.PaintValue(e);
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            String sbit = value as String;
            // Non-string values go to the base editor, which hands the value back unchanged. Empty
            // strings and strings longer than MaxBits are handled the same way below.
            if (sbit == null)
                return base.EditValue(context, provider, value);

            char[] bits = sbit.ToCharArray();
            if (bits.Length == 0 || bits.Length > EditLineArtControl.MaxBits)
                return base.EditValue(context, provider, value);

            BitArray Bits = new BitArray((int)EditLineArtControl.MaxBits, false);
            // Any character other than '1' reads as a cleared bit, and positions past the end of
            // the string stay false. For example, "101" sets bits 0 and 2 and leaves the rest
            // clear.
            for (int i = 0; i < bits.Length; ++i)
                Bits[i] = (bits[i] == '1');

            IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

            EditLineArtControl EditLine = new EditLineArtControl();
            EditLine.Bits = Bits;
            // Without an editor service, the original string comes back as it was.
            if (editorService != null)
            {
                editorService.DropDownControl(EditLine);
                Bits = EditLine.Bits;
                sbit = "";
                // The result is rebuilt from the whole array, so it has one character per bit of
                // the returned array. If the control keeps MaxBits entries, "101" comes back
                // padded with zeros to MaxBits characters.
                for (int i = 0; i < Bits.Length; ++i)
                    sbit += Bits[i]?"1":"0";
            }

            return sbit;
        }
        #endregion
    }
}
