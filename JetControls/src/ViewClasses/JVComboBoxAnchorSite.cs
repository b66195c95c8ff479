/*
 * COM-hidden enum giving a combo box anchor site of Left, Right or Both.
 */
using System.Drawing.Design;
using System.Runtime.InteropServices;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace Solnolia.Controls.ViewClasses
{
   [ComVisible(false)]
   public enum JVComboBoxAnchorSite
   {
      Left,
      Right,
      Both
   }
}
