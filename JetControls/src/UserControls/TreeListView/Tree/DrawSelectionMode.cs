/*
 * COM-hidden enum listing the None, Active, Inactive and FullRowSelect drawing modes.
 */
using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls.TreeListView.Tree
{
   [ComVisible(false)]
   public enum DrawSelectionMode
   {
      None,
      Active,
      Inactive,
      FullRowSelect
   }
}
