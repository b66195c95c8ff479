/*
 * Gives a property grid a drop-down for an IsoLanguageCollection that opens a list with one line
 * per language and always returns the value it received.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Solnolia.JVWorkspaceModel.IsoLanguageManagement
{
    /// <summary>
    /// Drops down the list of the languages in the collection ("Name (Code)"); the value is not changed.
    /// </summary>
    public class JetIsoLanguageCollectionUiTypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var collection = value as IsoLanguageCollection;
            var service = provider?.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            // Without a collection or the editor service there is nothing to show, so the value
            // comes back unchanged.
            if (collection == null || service == null)
                return value;

            // SelectionMode.None stops items from being selected, so the list only displays and
            // the borderless style fits the drop-down frame.
            var listBox = new ListBox { BorderStyle = BorderStyle.None, SelectionMode = SelectionMode.None };
            foreach (IsoLanguage language in collection)
                listBox.Items.Add(string.Format("{0} ({1})", language.Name, language.Code));

            // DropDownControl blocks until the drop-down closes. The same value is then returned,
            // so the grid sees no edit.
            service.DropDownControl(listBox);
            return value;
        }
    }
}
