/*
 * Edits a node value as a whole number: the editor is a NumericTextBox with the decimal separator
 * disabled, and the value committed is its IntValue.
 */
#region

using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

#endregion

namespace Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls
{
    [ComVisible(false)]
    public class NodeIntegerTextBox : NodeTextBox
    {
        #region Properties

        private bool _allowNegativeSign = true;

        [DefaultValue(true)]
        public bool AllowNegativeSign
        {
            set { _allowNegativeSign = value; }
            get { return _allowNegativeSign; }
        }

        #endregion

        #region Constructor

        public NodeIntegerTextBox()
            : base()
        {
        }

        #endregion

        protected override TextBox CreateTextBox()
        {
            var tb = new NumericTextBox();
            tb.AllowDecimalSeperator = false;
            // The sign setting is copied when each editor is created, so changing
            // AllowNegativeSign affects only editors opened afterwards.
            tb.AllowNegativeSign = AllowNegativeSign;
            return tb;
        }

        protected override void DoApplyChanges(TreeNodeAdv node, Control editor)
        {
            // Relies on the editor being the NumericTextBox from CreateTextBox; the integer, not
            // the text, is stored on the node.
            SetValue(node, (editor as NumericTextBox).IntValue);
        }

    
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
