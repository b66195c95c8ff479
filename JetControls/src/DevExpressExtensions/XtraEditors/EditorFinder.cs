/*
 * Collects the editors in a control tree depth-first, in child order: a BaseEdit is returned
 * without searching its own children, and any other control is searched recursively.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Solnolia.Controls.DevExpressExtensions.XtraEditors
{
    public static class EditorFinder
    {
        public static List<BaseEdit> FindEditors(Control drawControl)
        {
            var result = new List<BaseEdit>();
            foreach (Control control in drawControl.Controls)
            {
                var edit = control as BaseEdit;
                if (edit != null)
                {
                    result.Add(edit);
                }
                else
                {
                    result.AddRange(FindEditors(control));
                }
            }
            return result;
        }
    }
}
