/*
 * Node text box whose editor is a NumericTextBox; when changes are applied, the editor's decimal
 * value is written back to the node.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls
{
    [ComVisible(false)]
    public class NodeDecimalTextBox : NodeTextBox
    {
        /// <summary>
        /// Both options default to true, matching their DefaultValue attributes, so the designer
        /// only persists them when they are changed.
        /// </summary>
        private bool _allowDecimalSeperator = true;

        [System.ComponentModel.DefaultValue(true)]
        public bool AllowDecimalSeperator
        {
            get { return _allowDecimalSeperator; }
            set { _allowDecimalSeperator = value; }
        }

        private bool _allowNegativeSign = true;

        [System.ComponentModel.DefaultValue(true)]
        public bool AllowNegativeSign
        {
            get { return _allowNegativeSign; }
            set { _allowNegativeSign = value; }
        }

        public NodeDecimalTextBox()
            : base()
        {
        }

        protected override TextBox CreateTextBox()
        {
            // The two flags are copied when the editor is created, so later changes affect only
            // editors created afterwards.
            var c = new NumericTextBox
            {
                AllowDecimalSeperator = AllowDecimalSeperator,
                AllowNegativeSign = AllowNegativeSign
            };              
            return c;
        }

        protected override void DoApplyChanges(TreeNodeAdv node, Control editor)
        {
            // The editor is taken to be the NumericTextBox from CreateTextBox. The stored value is
            // its DecimalValue rather than the raw text.
            SetValue(node, (editor as NumericTextBox).DecimalValue);
        }
    }
}
