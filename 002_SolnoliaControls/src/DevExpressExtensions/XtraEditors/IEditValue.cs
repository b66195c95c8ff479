using Solnolia.Controls.DevExpressExtensions.XtraGrid.Columns;

using System;

namespace Solnolia.Controls.DevExpressExtensions.XtraEditors
{
    public interface IEditValue
    {
        object EditValue { get; set; }
        event EventHandler EditValueChanged;
    }
}
