/*
 * Puts a button on a controller-data property that opens a Jet32 connection-test dialog. The Modal
 * edit style makes the grid show a button rather than a drop-down. EditValue runs the dialog for
 * the JVControllerData being inspected and returns the value unchanged, whatever the dialog's
 * result.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Solnolia.Common.JetViewSystem.Hardware;
using Solnolia.Controls.Dialogs;

namespace Solnolia.Controls.JetUITypeEditor
{
    public class JetJet32TestConnectionUITypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return false;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            base.PaintValue(e);
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            JVControllerData contData = context.Instance as JVControllerData;
            // Any other instance type opens nothing, and the value passes straight back.
            if (contData != null)
            {
                DlgTestJet32Connection dlgTestJet32Connection = new DlgTestJet32Connection(contData);
                dlgTestJet32Connection.ShowDialog();
            }
            return value;
        }
    }
}
