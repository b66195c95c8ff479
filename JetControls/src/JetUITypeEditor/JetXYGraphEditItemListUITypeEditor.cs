/*
 * Edits the item list of an XY graph through a UCXYGraphItemsEditor in a resizable drop-down. The
 * value must be an XYGraphPropertyTable, and the editor works on that table's graph instance.
 * After the drop-down closes, the result is applied with RefreshItemList and the same table object
 * is returned.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Solnolia.Controls.UserControls.PropertyGrid.XYGraphPropertyGridHelper;
using Solnolia.Controls.UserControls.XYGraph;

namespace Solnolia.Controls.JetUITypeEditor
{
    public class JetXYGraphEditItemListUITypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override bool IsDropDownResizable => true;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService editorService = (IWindowsFormsEditorService) provider.GetService(typeof (IWindowsFormsEditorService));
            if (editorService == null)
                return value;

            XYGraphPropertyTable propertyTable = value as XYGraphPropertyTable;
            if (propertyTable == null)
                return value;

            UCXYGraphItemsEditor editor = new UCXYGraphItemsEditor(propertyTable.XYGraphInstance);

            // The Ok event closes the drop-down, which lets DropDownControl return.
            editor.Ok += (sender, args) =>
            {
                editorService.CloseDropDown();
            };

            editorService.DropDownControl(editor);

            // This runs after every close of the drop-down, whether through Ok or otherwise. The
            // change reaches the graph through this call rather than through a new return value.
            propertyTable.XYGraphInstance.RefreshItemList(editor.Result);
            return value;
        }
    }
}
