/*
 * Turns a tree-list selection into a text drag. The DevExpress drag manager's start event collects
 * the selected nodes, the first node's data model serializes them, and a WPF drag-and-drop starts
 * from the element the manager is attached to.
 */
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.DragDrop;
using Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.DataModels;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.Views
{
    public partial class Resources : ResourceDictionary
    {
        private void TreeListDragDropManager_OnStartDrag(Object sender, TreeListStartDragEventArgs e)
        {
            BaseDataModel dataModel = null;
            List<BaseDataNode> treeNodes = new List<BaseDataNode>();
            foreach (BaseDataNode selectedItem in e.DataControl.SelectedItems)
            {
                // Only the first node's model is used, so that one model serializes every selected
                // node.
                if (dataModel == null)
                    dataModel = selectedItem.DataModel;
                treeNodes.Add(selectedItem);
            }

            if (dataModel == null)
                return;

            String sDragDropData = dataModel.CreateDragDropData(treeNodes);
            // A null or empty payload from the model means no drag starts.
            if (!string.IsNullOrEmpty(sDragDropData))
            {
                DataObject dataObj = new DataObject();
                dataObj.SetText(sDragDropData);
                System.Windows.DragDrop.DoDragDrop(((AttachableObjectBase)e.Manager).AssociatedObject, dataObj, DragDropEffects.All);
            }
        }

    }
}
