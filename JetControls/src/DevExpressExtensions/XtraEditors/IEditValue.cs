
/*
 * Declares a settable object value and a change event for editors.
 */
using System;

namespace Solnolia.Controls.DevExpressExtensions.XtraEditors
{
    public interface IEditValue
    {
        object EditValue { get; set; }
        event EventHandler EditValueChanged;
    }
}
