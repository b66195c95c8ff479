/*
 * Opens the matching edit dialog for an alarm service tree item and returns the edited item, or
 * null when the user cancels. TryEditItem forwards to TryEditNewItem, using the item's current
 * parent. TryEditNewItem moves onto the stored control's UI thread, dispatches by item type, and
 * then refocuses the given control. Category and alarm event items get a name dialog whose taken
 * names come from the intended parent. Trigger items get a trigger dialog built with the stored
 * AlarmServiceFile.
 */
using Solnolia.JVWorkspaceModel.Workspace.AlarmService;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService.TreeNodeItems;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Solnolia.Controls.Dialogs.AlarmService
{
    [ComVisible(false)]
    internal class EditItemDlgHandler
    {
        #region Private Properties
        /// <summary>
        /// Owner of the dialogs and the control whose thread the edits run on. If it is null or has
        /// no handle, no dialog is shown.
        /// </summary>
        private Control Control { get; set; }
        #endregion

        #region Public Properties
        public AlarmServiceFile AlarmServiceFile { private get; set; }
        #endregion

        #region Constructor
        public EditItemDlgHandler(Control control, AlarmServiceFile alarmServiceFile)
        {
            Control = control;
            AlarmServiceFile = alarmServiceFile;
        }
        #endregion

        #region Public Methods
        public TreeBaseItem TryEditNewItem(TreeBaseItem item, TreeCompositeBaseItem futureParent,
            Control focusedModelAfterEdit)
        {
            if (item == null)
            {
                return null;
            }

            // Without a window handle, Invoke and ShowDialog can't be used. The item is therefore
            // returned unchanged, just as for an accepted edit.
            if (Control == null || Control.IsHandleCreated == false)
            {
                return item;
            }

            // A call from another thread re-enters this method on the control's UI thread through
            // Invoke, which blocks until the dialog closes. The result comes back as object and is
            // cast back here.
            if (Control.InvokeRequired)
            {
                return
                    Control.Invoke(new Func<TreeBaseItem, TreeCompositeBaseItem, Control, TreeBaseItem>(TryEditNewItem),
                        item, futureParent, focusedModelAfterEdit) as TreeBaseItem;
            }

            // The finally block moves focus to focusedModelAfterEdit whether the dialog was
            // confirmed, cancelled or threw. The early returns above skip it.
            try
            {
                if (item is CategoryItem)
                {
                    return EditItemName<CategoryItem>(Control, item, futureParent);
                }

                if (item is TriggerItem)
                {
                    return EditTriggerItem(item as TriggerItem);
                }

                if (item is AlarmEventItem)
                {
                    return EditItemName<AlarmEventItem>(Control, item, futureParent);
                }

                // Any other item type is returned without a dialog.
                return item;
            }
            finally
            {
                if (focusedModelAfterEdit != null)
                {
                    focusedModelAfterEdit.Focus();
                }
            }
        }

        public TreeBaseItem TryEditItem(TreeBaseItem item, Control focusedModelAfterEdit)
        {
            if (item == null)
            {
                return null;
            }
            // Editing an existing item reuses the new-item path, with its present parent as the
            // future parent. If that parent is null, no used names are set.
            return TryEditNewItem(item, item.Parent, focusedModelAfterEdit);
        }
        #endregion

        #region Private Methods
        private TreeBaseItem EditTriggerItem(TriggerItem trigger)
        {
            if (trigger == null)
            {
                return null;
            }

            // The dialog's Trigger property is returned rather than the argument. Null means the
            // dialog was not confirmed.
            var dlg = new DlgTrigger(AlarmServiceFile, trigger);
            var dr = dlg.ShowDialog(Control);

            if (dr == DialogResult.OK)
            {
                return dlg.Trigger;
            }
            return null;
        }

        /// <summary>
        /// TItemType only decides which descendant names count as taken. The item itself is not
        /// checked against it.
        /// </summary>
        private static TreeBaseItem EditItemName<TItemType>(Control parentControl, TreeBaseItem item, TreeCompositeBaseItem futureParent)
            where TItemType : TreeBaseItem
        {
            if (item == null)
            {
                return null;
            }

            var dlg = new DlgNewItem();

            var name = item.ItemTypeName;
            // For a type name X, the title is "New X" for an empty element, "Edit an X" for an
            // alarm event and "Edit a X" for anything else.
            if (item.IsEmptyElement())
            {
                dlg.Text = $"New {name}";
            }
            else if (item is AlarmEventItem)
            {
                dlg.Text = $"Edit an {name}";
            }
            else
            {
                dlg.Text = $"Edit a {name}";
            }

            dlg.NewItemName = item.Name;
            // The ampersand makes N the label's access key. The type name is joined to "name"
            // without a space.
            dlg.NewItemLabelText = $"&New {name}name:";
            // Taken names come from the future parent when one is given, otherwise from the
            // current parent. With neither, UsedNames stays null and only the blank-name check
            // applies.
            if (futureParent != null)
            {
                dlg.UsedNames = futureParent.GetNamesFromTypedDescendands<TItemType>();
            }
            else if (item.Parent != null)
            {
                dlg.UsedNames = item.Parent.GetNamesFromTypedDescendands<TItemType>();
            }

            var dr = dlg.ShowDialog(parentControl);

            if (dr == DialogResult.OK)
            {
                // The name is written onto the passed item itself, so the caller's object changes
                // even before it is placed anywhere.
                item.Name = dlg.NewItemName;
                return item;
            }
            return null;
        }
        #endregion
    }
}
