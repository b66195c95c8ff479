/*
 * Turns the tree's combo-box cell editor into one that also accepts typed text and commits when
 * the box loses focus. CreateEditor switches the box to the free-text DropDown style and hooks
 * CbLostFocus. That handler deals with the edit-object-list and create-new entries, or else
 * appends the typed text as an item, and it ends every run with EndEdit. DoApplyChanges then
 * writes the selected item, or the raw text, to the node.
 */
#region

using System;
using System.ComponentModel;
using System.Windows.Forms;

#endregion

namespace Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls
{
    public class NodeEditableComboBox : NodeComboBox
    {
       #region SubControls



        public NodeEditableComboBox()
        {
        }
        #endregion

        
        protected override Control CreateEditor(TreeNodeAdv node)
        {
            // A base editor that is not a ComboBox yields null and gets no focus handler.
            ComboBox cb = base.CreateEditor(node) as ComboBox;

            if (cb == null)
            {
                return null;
            }
            cb.DropDownStyle = ComboBoxStyle.DropDown;
            cb.LostFocus += CbLostFocus;

           

            return cb;
        }


        protected override void DoApplyChanges(TreeNodeAdv node, Control editor)
        {
            ComboBox cb = editor as ComboBox;
            if (cb == null)
            {
                return;
            }

            // With an empty item list nothing is written, so the node keeps its previous value.
            bool bItemsExist = (cb.Items != null) && (cb.Items.Count > 0);
            if (bItemsExist)
            {
                object oValue = cb.SelectedItem;
                // Text typed without matching a list entry leaves SelectedItem null, so the raw
                // text is stored instead.
                if (cb.SelectedItem == null)
                {
                    oValue = cb.Text;
                }
                SetValue(node, oValue);
            }
        }

        #region comboboxeditor stuff

        private void CbLostFocus(object sender, EventArgs e)
        {
            bool bChanged=false;
            // Every return inside the try still reaches the finally, which passes false to EndEdit
            // unless the end of the try was reached, and always clears _editNode.
            try
            {
                if (sender == null)
                {
                    return;
                }

                var cb = sender as ComboBox;
                if (cb == null)
                {
                    return;
                }

                object newValue;
                bool bItemsExist = (cb.Items != null) && (cb.Items.Count > 0);
                if (bItemsExist && cb.Text.Equals(EditObjectListDescription))
                {   //edit objectlist is selected
                    TreeNodeAdv editNode;
                    bool bChangeOK=OnEditObjectList(out newValue, out editNode);
                    // No value, or a value whose text equals the current text, ends the edit
                    // unchanged.
                    if (newValue == null || (cb.Text.Equals(newValue.ToString())))
                    {
                        return;
                    }
                    if (bChangeOK)
                    {
                        CreateItemList(EditNode, cb);
                    }
                    cb.Items.Add(newValue);
                    cb.SelectedIndex = cb.Items.Count - 1;
                    bChanged = true;
                    _editNode = editNode;
                }
                else if (bItemsExist && cb.Text.Equals(CreateNewObjectText))
                {   //CreateNew is selected
                    var oBindingList = DropDownItems as IBindingList;
                    if (oBindingList == null)
                    {
                        return;
                    }

                    // AddNew on the drop-down source creates the entry; when the source supports
                    // ICancelAddNew, EndNew commits it at its index.
                    newValue = oBindingList.AddNew();
                    if (newValue == null || (cb.Text.Equals(newValue.ToString())))
                    {
                        return;
                    }
                    var iNewCancelAdd = DropDownItems as ICancelAddNew;
                    int iNewIndex = oBindingList.IndexOf(newValue);
                    if(iNewCancelAdd!=null)
                        iNewCancelAdd.EndNew(iNewIndex);

                    cb.Items.Add(newValue);
                    cb.SelectedIndex = cb.Items.Count - 1;
                    bChanged = true;
                }
                else if(bItemsExist) //a regular value is selected
                {
                    // Typed text is added as an item and selected, so it becomes SelectedItem for
                    // DoApplyChanges.
                    cb.Items.Add(cb.Text);
                    cb.SelectedIndex = cb.Items.Count - 1;
                }
                bChanged = true;
            }
            finally
            {
                EndEdit(bChanged);
                _editNode = null;
            }
        }

        #endregion
    }
}
