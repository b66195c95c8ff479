/*
 * Event data for a node event that also carries a settable value, left null by the constructor for
 * handlers to read or fill.
 */
using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls
{
    [ComVisible(false)]
    public class NodeControlValueEventArgs : NodeEventArgs
    {
        private object _value;
        public object Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public NodeControlValueEventArgs(TreeNodeAdv node)
            : base(node)
        {
        }
    }
}
