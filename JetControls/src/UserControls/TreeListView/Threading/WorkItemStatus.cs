using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls.TreeListView.Threading
{
   /// <summary>
   /// The status of a work item.
   /// </summary>
   [ComVisible(false)]
   public enum WorkItemStatus
   {
      /// <summary>
      /// The work item has completed.
      /// </summary>
      Completed,

      /// <summary>
      /// The work item is queued to execute.
      /// </summary>
      Queued,

      /// <summary>
      /// The work item is executing.
      /// </summary>
      Executing,

      /// <summary>
      /// The work item was aborted.
      /// </summary>
      Aborted
   }
}
