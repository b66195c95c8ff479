/*
 * COM-hidden enum of the None, Standard and Continuous incremental search modes.
 */
using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls.TreeListView.Tree
{
   [ComVisible(false)]
   public enum IncrementalSearchMode
   {
      None,
      Standard,
      Continuous,
   }
}
