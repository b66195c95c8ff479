/*
 * Event data carrying an index and a NewObject slot, which the constructor leaves null for a
 * handler to fill.
 */
using System;
using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls
{
    [ComVisible(false)]
    public class NewObjectEventArgs : EventArgs
    {
        public int Index;
        public object NewObject;

        public NewObjectEventArgs(int index)
        {
            this.Index = index;
        }
    }
}
