/*
 * Design-time collection editor for node controls that limits the types offered for new items to a
 * fixed list.
 */
using System;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls
{
    [ComVisible(false)]
    class NodeControlCollectionEditor : CollectionEditor
    {
        private Type[] _types;

        public NodeControlCollectionEditor(Type type)
            : base(type)
        {
            // Only the types listed here can be added through the designer's collection editor,
            // and they are offered in this order.
            _types = new[] { typeof(NodeTextBox), typeof(NodeIntegerTextBox), typeof(NodeDecimalTextBox), typeof(NodeComboBox), typeof(NodeEditableComboBox),  typeof(NodeCheckBox), 
                typeof(NodeStateIcon), typeof(NodeIcon), typeof(NodeNumericUpDown), typeof(ExpandingIcon), typeof(NodeButton), typeof(NodeColorButton), typeof(NodeTextWithDottedButton), 
                typeof(NodeColorTextWithDottedButton), typeof(NodeColorBox) };
        }

        protected override Type[] CreateNewItemTypes()
        {
            return _types;
        }
    }
}
