using System;
using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls.TreeListView.Tree
{
   /// <summary>
   /// The names are exposed through the tree list selection settings.
   /// </summary>
   [ComVisible(false)]
   public enum TreeSelectionMode
   {
      /// <summary>
      /// Only one node can be selected in the control at a time.
      /// </summary>
      Single,

      /// <summary>
      /// Tree nodes can only be selected independently from each other, ex. two nodes on 
      /// different levels can be selected at a time.
      /// </summary>
      Multi,

      /// <summary>
      /// A node can be selected together with other nodes on the same level and having the same parent node.
      /// </summary>
      MultiSameParent
   }
}
