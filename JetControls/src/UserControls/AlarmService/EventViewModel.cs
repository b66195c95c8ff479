/*
 * Backs the alarm-event tree list view with a model built on the workspace's tree items. A tooltip
 * provider reads each node's tooltip from its tagged item, and EventViewModel answers the view's
 * IsLeaf and GetChildren queries from the item hierarchy. Inserts, removals, pastes and edits
 * first change the parent composite item's child list, then raise NodesInserted, NodesRemoved,
 * NodesChanged or StructureChanged with a path taken from the tree view so it refreshes. The model
 * also chooses which columns and context-menu entries the owning alarm control shows, based on the
 * selected item's type. The tree view and edit handler are fixed at construction.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Solnolia.JVWorkspaceModel.Workspace.AlarmService;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService.TreeNodeItems;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService.ValueItems;

using Solnolia.Controls.UserControls.TreeListView.Tree;
using Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls;
using Solnolia.Controls.Dialogs.AlarmService;
using Solnolia.Controls.Properties;
using Solnolia.Common.Components.NamedItem;


namespace Solnolia.Controls.UserControls.AlarmService
{
    /// <summary>
    /// RepositoryTreeListViewItems的工具提示
    /// </summary>
    [ComVisible(false)]
    public class EventViewItemToolTipPrivider : IToolTipProvider
    {
        /// <summary>
        /// 获取工具提示
        /// </summary>
        /// <param name="node"></param>
        /// <param name="nodeControl"></param>
        /// <returns></returns>
        public string GetToolTip(TreeNodeAdv node, NodeControl nodeControl)
        {
            if (node != null && node.Tag != null)
            {
                if (node.Tag is TreeBaseItem item)
                {
                    return item.GetToolTip();
                }
            }

            // An empty string rather than null is returned for null nodes, untagged nodes and tags
            // of any other type.
            return string.Empty;
        }
    }

    /// <summary>
    /// 报警与数模转换的事件的树模型
    /// </summary>
    [ComVisible(false)]
    public class EventViewModel : ITreeModel, IDisposable
    {
        /// <summary>
        /// Set once by Dispose so that repeated calls skip the cleanup.
        /// </summary>
        protected bool Disposed;

        /// <summary>
        /// 通知节点改变时的事件
        /// </summary>
        public event EventHandler<TreeModelEventArgs> NodesChanged;

        /// <summary>
        /// 通知基础结构更改事件
        /// </summary>
        public event EventHandler<TreePathEventArgs> StructureChanged;

        /// <summary>
        /// 当树节点被插入时的事件
        /// </summary>
        public event EventHandler<TreeModelEventArgs> NodesInserted;

        /// <summary>
        /// 将给定的树节点插入到父节点中
        /// </summary>
        /// <param name="parentNode">父Node，item会被插入到该节点,当插入根节点时，此值请设置为modelTreeView.Root</param>
        /// <param name="item">即将插入的对象</param>
        /// <param name="sendEvent">是否发送通知给树状视图</param>
        /// <returns>返回插入的位置，如失败返回-1</returns>
        public int OnNodeInserted(TreeNodeAdv parentNode, TreeBaseItem item, bool sendEvent)
        {
            // Insertion needs the tree view to build the event path and a parent node that carries
            // a tag; if any of these is missing, the method returns -1 without touching the model.
            if ((_treeView == null) || (parentNode == null) || (item == null) || (parentNode.Tag == null))
            {
                return -1;
            }

            // Only composite items can hold children, so a parent node tagged with a plain item
            // also fails with -1.
            TreeCompositeBaseItem parent = parentNode.Tag as TreeCompositeBaseItem;
            if (parent == null)
            {
                return -1;
            }

            // 以唯一方式命名该项目。
            item.Name = ItemNameHandler.CheckStringInCollection(parent.Children, item.Name, StringComparison.OrdinalIgnoreCase);

            // InsertChild decides the position and may refuse the item; a negative result is
            // passed on as -1 and no event is raised.
            int insertedIndex = parent.InsertChild(item);
            if (insertedIndex < 0)
            {
                return -1;
            }

            // Runs on the inserted item once it is attached to the parent, before any view
            // notification is sent.
            item.AfterChildBranchComputed();
            if (sendEvent)
            {
                // Visible items get an insertion event carrying the parent path and the item.
                // Hidden items, or a missing NodesInserted handler, fall back to a change event
                // naming the parent, so the view still revisits it. If neither handler is
                // attached, nothing is sent.
                if ((NodesInserted != null) && (item.TreeNodeVisible))
                {
                    TreeModelEventArgs arge = new TreeModelEventArgs(_treeView.GetPath(parentNode),
                                                                           null,
                                                                           new object[] { item });

                    NodesInserted(this, arge);
                }
                else if (NodesChanged != null)
                {
                    TreeModelEventArgs arge = new TreeModelEventArgs(_treeView.GetPath(parentNode),
                                                                           null,
                                                                           new object[] { parent });

                    NodesChanged(this, arge);
                }
            }

            // This non-negative position from the parent's InsertChild is the only success result.
            return insertedIndex;
        }

        /// <summary>
        /// 将节点列表插入到模型的树状视图中。
        /// </summary>
        /// <param name="parentNode">父Node，item会被插入到该节点,当插入根节点时，此值请设置为modelTreeView.Root</param>
        /// <param name="itemList">即将插入的对象列表。</param>
        /// <param name="updateView">如果为真，则在操作开始和结束时调用BeginUpdate和EndUpdate方法。</param>
        public void OnNodeListInserted(TreeNodeAdv parentNode, List<TreeBaseItem> itemList, bool updateView)
        {
            if ((_treeView == null) || (parentNode == null) || (itemList == null))
            {
                return;
            }

            // An empty list returns before BeginUpdate, so no update cycle is opened for nothing.
            if (itemList.Count < 1)
            {
                return;
            }

            // OnPasteNodes passes false, so its insertions run without a BeginUpdate/EndUpdate
            // pair from this method.
            if (updateView)
            {
                _treeView.BeginUpdate();
            }

            // Each item goes through OnNodeInserted with events on; a -1 for one item is ignored
            // and the loop moves on to the next.
            foreach (TreeBaseItem item in itemList)
            {
                OnNodeInserted(parentNode, item, true);
            }

            if (updateView)
            {
                _treeView.EndUpdate();
            }
        }


        /// <summary>
        /// 编辑树状视图的节点
        /// </summary>
        /// <param name="node"></param>
        /// <returns>返回编辑后的节点</returns>
        internal TreeBaseItem EditItem(TreeNodeAdv node)
        {
            if (node == null)
            {
                return null;
            }

            // 编辑节点并获取返回值。
            TreeBaseItem returnValue = EditItem(node.Tag as TreeBaseItem, _treeView);
            // 如果节点不再是旧的节点，则通知节点
            // 需要更新。
            if ((node.Tag as TreeBaseItem) != returnValue)
            {
                // Compares references. When the edit dialog hands back a replacement object, the
                // parent branch is refreshed. An aborted edit (null) also differs from a tagged
                // item and triggers the same refresh. A node whose tag is not a tree item yields
                // null on both sides, so no refresh happens.
                OnNodeChanged(node);
            }

            // Null means the node had no tree item, there was no edit handler, or the edit was
            // aborted.
            return returnValue;
        }

        /// <summary>
        /// 当树节点移除时的事件
        /// </summary>
        public event EventHandler<TreeModelEventArgs> NodesRemoved;

        /// <summary>
        /// 将给定的树节点从树状视图中移除。
        /// </summary>
        /// <param name="itemNode">要删除的节点。</param>
        /// <param name="sendEvent">是否发送通知给树状视图</param>
        /// <returns>返回移除的位置，如失败返回-1</returns>
        public int OnNodeRemoved(TreeNodeAdv itemNode, bool sendEvent)
        {
            // A node with no parent node returns -1, because the item is removed from the parent's
            // composite.
            if ((_treeView == null) || (itemNode == null) || (itemNode.Parent == null))
            {
                return -1;
            }

            TreeBaseItem item = itemNode.Tag as TreeBaseItem;
            if (item == null)
            {
                return -1;
            }

            // The item is removed from the composite tagged on the parent node, not from
            // item.Parent, so the tree's node hierarchy must match the item hierarchy.
            TreeCompositeBaseItem parent = itemNode.Parent.Tag as TreeCompositeBaseItem;
            if (parent == null)
            {
                return -1;
            }

            // A negative result from RemoveChild is passed on as -1, and no event is raised.
            int removedIndex = parent.RemoveChild(item);
            if (removedIndex < 0)
            {
                return -1;
            }

            // Runs on the detached item after removal, mirroring the call made after insertion.
            item.AfterChildBranchComputed();
            if (sendEvent && NodesRemoved != null)
            {
                // The path is taken from the parent node, and the removed item travels as the
                // single child in the event.
                TreeModelEventArgs arge = new TreeModelEventArgs(_treeView.GetPath(itemNode.Parent),
                                                                       null,
                                                                       new object[] { item });

                NodesRemoved(this, arge);
            }

            return removedIndex;
        }

        /// <summary>
        /// 从树状视图中移除节点列表。
        /// </summary>
        /// <param name="nodeList">要从树状视图中移除的节点列表。</param>
        public void OnNodeListRemoved(IEnumerable<TreeNodeAdv> nodeList)
        {
            if ((_treeView == null) || (nodeList == null))
            {
                return;
            }

            // All removals share one update cycle, so the view is not refreshed separately for
            // each node.
            _treeView.BeginUpdate();

            foreach (TreeNodeAdv node in nodeList)
            {
                // Individual failures return -1 and are ignored; the remaining nodes are still
                // processed.
                OnNodeRemoved(node, true);
            }

            _treeView.EndUpdate();
        }

        /// <summary>
        /// 通知树状视图指定的节点已经改变
        /// </summary>
        /// <param name="node">改变后的节点</param>
        public void OnNodeChanged(TreeNodeAdv node)
        {
            if ((_treeView == null) || (node == null))
            {
                return;
            }

            _treeView.BeginUpdate();
            // Raises a structure change for the parent's path instead of a node change, so the
            // view rebuilds the parent's whole child list, including the changed node and its
            // siblings. For a top-level node, the parent is the tree's root node.
            TreePathEventArgs arge = new TreePathEventArgs(TreeView.GetPath(node.Parent));
            // 当传递路径时，树状视图会更新所有节点
            // 改变后。
            StructureChanged?.Invoke(this, arge);
            _treeView.EndUpdate();
        }

        /// <summary>
        /// 获取树状视图
        /// </summary>
        public TreeViewAdv TreeView
        {
            // Returns the tree taken from the view at construction, or null when the model was
            // built without a view.
            get { return _treeView; }
        }

        /// <summary>
        /// 用于确定节点是否应该有一个可扩展的树形符号。
        /// </summary>
        /// <param name="treePath">要检查的树状视图中的节点的路径。</param>
        /// <returns>当节点是叶节点(不应有可扩展的树符号)时返回真，否则返回假。</returns>
        public bool IsLeaf(TreePath treePath)
        {
            if (treePath != null)
            {
                // A composite item counts as a leaf only while it holds no children, so an empty
                // composite shows no expander until something is added.
                TreeCompositeBaseItem item = treePath.LastNode as TreeCompositeBaseItem;
                if (item != null)
                {
                    return !item.HasChildren();
                }
                else
                {
                    // Plain items decide for themselves through IsLeaf. A null path, or a last
                    // node of any other type, counts as not a leaf.
                    TreeBaseItem simpleItem = treePath.LastNode as TreeBaseItem;
                    if (simpleItem != null)
                    {
                        if (simpleItem.IsLeaf())
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 枚举子节点
        /// </summary>
        /// <param name="treePath">在树TreeView节点的路径</param>
        /// <returns>返回子节点的枚举类型</returns>
        public virtual IEnumerable GetChildren(TreePath treePath)
        {
            if (treePath != null)
            {
                // An empty path yields no children from this method.
                if (treePath.IsEmpty())
                {
                    yield break;
                }

                TreeCompositeBaseItem parent = treePath.LastNode as TreeCompositeBaseItem;
                if (parent != null)
                {
                    if (parent.Children != null)
                    {
                        if (parent.Children.Count < 1)
                        {
                            yield break;
                        }

                        // Items whose TreeNodeVisible is false stay in the model but are filtered
                        // out here, which is why OnNodeInserted sends a change event instead of an
                        // insertion for them.
                        foreach (TreeBaseItem child in  parent.Children)
                        {
                            if ((child != null) && child.TreeNodeVisible)
                            {
                                yield return child;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// nodes已经粘贴到树状视图中
        /// </summary>
        /// <param name="selectedNode">选择的节点</param>
        /// <param name="lastNodesCutted">最后的节点是否被剪切</param>
        /// <param name="itemsToPaste">粘贴的项目</param>
        /// <param name="nodesToPaste">粘贴的节点</param>
        public void OnPasteNodes(TreeNodeAdv               selectedNode, 
                                 bool                      lastNodesCutted, 
                                 List<TreeBaseItem>        itemsToPaste, 
                                 List<TreeNodeAdv>         nodesToPaste)
        {
            if (selectedNode == null)
            {
                return;
            }
            
            if (itemsToPaste == null)
            {
                return;
            }

            if(itemsToPaste.Count < 1)
            { 
                return; 
            }

            // Only a composite item can receive pasted items; pasting onto anything else does
            // nothing.
            TreeCompositeBaseItem selectedItem = selectedNode.Tag as TreeCompositeBaseItem;
            if (selectedItem == null)
            {
                return;
            }

            // Pasting a single item onto the same item is ignored. For example, cutting a category
            // and pasting it onto itself returns here, before the removal below could detach it.
            if ((itemsToPaste.Count == 1) && selectedItem.Equals(itemsToPaste[0]))
            {
                return;
            }

            if (lastNodesCutted)
            {
                // For a cut, the source nodes are removed before the items are inserted, so each
                // item ends up only under the target; the node list is copied before being handed
                // over.
                OnNodeListRemoved(new List<TreeNodeAdv>(nodesToPaste));
            }
            
            // Insertion raises events but opens no update cycle of its own, because updateView is
            // false.
            OnNodeListInserted(selectedNode, itemsToPaste, false);
        }

        /// <summary>
        /// 将树节点插入树状视图的根节点
        /// </summary>
        /// <param name="item">要添加到树状视图的对象。</param>
        /// <returns>如果成功，返回插入对象，如果失败，返回null。</returns>
        protected TreeBaseItem InsertItemToRoot(TreeBaseItem item)
        {
            // Also fails when the tree has no root node.
            if (item == null || _treeView == null || _treeView.Root == null)
            {
                return null;
            }

            // The view's root node stands for the top level. OnNodeInserted needs its tag to be a
            // composite item, otherwise the -1 it returns makes this method return null.
            if (OnNodeInserted(_treeView.Root, item, true) >= 0)
            {
                return item;
            }

            return null;
        }

        /// <summary>
        /// 将给定的树节点添加到树节点上(节点则已选中)。
        /// </summary>
        /// <param name="parentNodeList">将要插入的项目的父节点。</param>
        /// <param name="item">要添加到树状视图的对象。</param>
        /// <param name="deepClone">是否插入item的副本</param>
        /// <param name="suppressCloneForFirstItem">如果为真，则第一个节点直接插入item本身，不创建副本。</param>
        /// <returns>给定的项目；失败时返回null</returns>
        protected TreeBaseItem AddItemAsChildTo(IEnumerable<TreeNodeAdv>    parentNodeList, 
                                                TreeBaseItem                item,
                                                bool                        deepClone,
                                                bool                        suppressCloneForFirstItem)
        {
            if (item == null)
            {
                return null;
            }

            try
            {
                // The update cycle opens before the root shortcut, so that path is also closed by
                // the finally block.
                _treeView.BeginUpdate();
                if (parentNodeList == null)
                {
                    return InsertItemToRoot(item);
                }

                // itemToAdd holds the object waiting to be inserted. With
                // suppressCloneForFirstItem set, the original goes to the first parent that
                // accepts it, and later parents get clones.
                TreeBaseItem itemToAdd = null;
                if (suppressCloneForFirstItem)
                {
                    itemToAdd = item;
                }

                foreach (TreeNodeAdv parentNode in parentNodeList)
                {
                    // A new clone is made only after the previous object has been placed; if a
                    // parent refuses, the same object is tried on the next parent. Example:
                    // parents A, B and C, with suppression on and B refusing, put the original
                    // under A, try clone 1 at B, and then place clone 1 under C.
                    if (itemToAdd == null)
                    {
                        itemToAdd = item.Clone(deepClone);
                    }
                    if (OnNodeInserted(parentNode, itemToAdd, true) >= 0)
                    {
                        itemToAdd = null;
                    }
                }

                // Returns the given item whatever the individual insertions did; null comes only
                // from the null-item and root paths.
                return item;
            }
            finally
            {
                _treeView.EndUpdate();
            }
        }

        /// <summary>
        /// 将树项目作为新插入的树项目插入到选定的树节点中
        /// </summary>
        /// <param name="nodeList">将插入树项目的树节点列表</param>
        /// <param name="item">将插入树节点的树项目</param>
        internal void AddNewItemTo(IEnumerable<TreeNodeAdv> nodeList, TreeBaseItem item)
        {
            if (item == null)
            {
                return;
            }

            if (nodeList == null)
            {
                return;
            }

            // The sequence is materialised once because it is walked three times: to find the
            // parent, inside AddItemAsChildTo, and to select the result.
            IList<TreeNodeAdv> nodes = nodeList as IList<TreeNodeAdv> ?? nodeList.ToList();
            TreeCompositeBaseItem parentItem = null;

            // The first node tagged with a composite item gives the parent context for the edit
            // dialog; if no node has one, parentItem stays null.
            foreach (TreeNodeAdv node in nodes)
            {
                parentItem = node.Tag as TreeCompositeBaseItem;
                if (parentItem != null)
                {
                    break;
                }
            }

            // The handler's result, not the original item, is inserted: first the object itself,
            // then deep clones for the other nodes. A null result makes AddItemAsChildTo return
            // null, and the method stops.
            TreeBaseItem itemToCompare = _editItemHandler.TryEditNewItem(item, parentItem, _treeView);
            TreeBaseItem itemInserted = AddItemAsChildTo(nodes, 
                                                         itemToCompare,
                                                         true, 
                                                         true);
            if (itemInserted == null)
            {
                return;
            }

            // Each target node is expanded, and any child whose tag equals the inserted item is
            // selected and scrolled into view. The match uses Equals, so children holding clones
            // are selected only when the item type treats them as equal.
            TreeView.BeginUpdate();
            try
            {
                TreeView.ClearSelection();
                foreach (TreeNodeAdv node in nodes)
                {
                    node.Expand();
                    foreach (TreeNodeAdv childNode in node.Children)
                    {
                        if (childNode.Tag.Equals(itemInserted))
                        {
                            childNode.IsSelected = true;
                            TreeView.EnsureVisible(childNode);
                        }
                    }
                }

                return;
            }
            catch (Exception error)
            {
                // Errors while expanding or selecting are only traced; the insertion has already
                // happened and is not undone.
                System.Diagnostics.Trace.WriteLine(error);
            }
            finally
            {
                TreeView.EndUpdate();
            }
        }

        /// <summary>
        /// 应该从树状视图中删除选定的节点
        /// </summary>
        /// <param name="nodeList">要从树ListView中移除的节点列表</param>
        internal void RemoveItems(IEnumerable<TreeNodeAdv> nodeList)
        {
            // Removal events are raised for each node inside one update cycle.
            OnNodeListRemoved(nodeList);
        }

        /// <summary>
        /// 编辑树状视图中的给定节点
        /// </summary>
        /// <param name="item">编辑给定的节点</param>
        /// <param name="focusedModelAfterEdit">编辑完成后应该在树状视图中聚焦的控件</param>
        /// <returns>如果成功返回编辑后的对象；如果中止返回null</returns>
        private TreeBaseItem EditItem(TreeBaseItem item, Control focusedModelAfterEdit)
        {
            if (item == null)
            {
                return null;
            }

            if (_editItemHandler == null)
            {
                return null;
            }

            // A null focus target falls back to the model's tree view.
            if (focusedModelAfterEdit == null)
            {
                focusedModelAfterEdit = _treeView;
            }

            TreeBaseItem itemResult = _editItemHandler.TryEditItem(item, focusedModelAfterEdit);
            if (itemResult == null)
            {
                // 错误的或中止的输入。
                return null;
            }

            if (item != itemResult)
            {
                // 编辑返回的是克隆后的新项目，
                // 因此必须在父节点中用新项目替换旧项目，
                // 否则新的克隆不会有父级。

                TreeCompositeBaseItem parentItem = item.Parent;
                // The swap needs a parent that accepts the new object. If there is no parent, or
                // IsInsertionAllowed refuses, the old item stays in place and the unattached
                // result is still returned.
                if (parentItem != null)
                {
                    if(parentItem.IsInsertionAllowed(itemResult))
                    {
                        // Removing before inserting keeps the parent from holding both versions at
                        // once; the new item's position is whatever InsertChild chooses.
                        parentItem.RemoveChild(item);
                        parentItem.InsertChild(itemResult);
                    }
                }
            }

            return itemResult;
        }

        /// <summary>
        /// 一个事件被选中后，您可以向事件添加说明
        /// </summary>
        /// <param name="nodes">选中的项目</param>
        public void CreateDescription(List<TreeNodeAdv> nodes)
        {
            if (nodes == null)
            {
                return;
            }

            // Exactly one selected node is required; zero or several nodes do nothing.
            if (nodes.Count != 1)
            {
                return;
            }

            // Only alarm event items carry a description; other tags are ignored.
            AlarmEventItem selectedItem = nodes[0].Tag as AlarmEventItem;
            if (selectedItem != null)
            {
                DlgStringValue dlg = new DlgStringValue();
                dlg.Text = Resources.EventViewModel_CreateDescription_Dialog_Tilte;
                if (AlarmFile != null)
                {
                    // The project is passed to the dialog only when an alarm file is set.
                    dlg.Project = AlarmFile.Project;
                }

                if (selectedItem.Description != null)
                {
                    // The dialog edits a clone of the current value, so cancelling leaves the
                    // item's own value untouched.
                    dlg.String = selectedItem.Description.Value.Clone() as StringValue;
                }

                DialogResult dlgResult = dlg.ShowDialog(_view);
                if (dlgResult == DialogResult.OK)
                {
                    Description newDesc = new Description(dlg.String);
                    bool valueChanged;
                    if (selectedItem.Description != null)
                    {
                        valueChanged = !selectedItem.Description.Value.Equals(newDesc.Value);
                    }
                    else
                    {
                        // With no previous description, any non-empty text counts as a change;
                        // concatenating with "" turns a null value into an empty string before the
                        // comparison.
                        valueChanged = newDesc.Value + "" != string.Empty;
                    }

                    // The description object is replaced, and the parent branch refreshed, every
                    // time OK is pressed, even if the text is unchanged.
                    selectedItem.Description = newDesc;
                    // 描述经常会破坏树的外观。
                    OnNodeChanged(nodes[0]);

                    // 如果描述值已更改-较少的字符-重新创建引用id缓存
                    if (valueChanged)
                    {
                        // The project's cache of referenced resource ids is rebuilt only when the
                        // text has actually changed.
                        selectedItem.AlarmServiceFile.Project.ResourceManager.RefreshCacheForReferencedResourceIds();
                    }
                }
            }
        }

        /// <summary>
        /// 只显示项目的名称可见
        /// </summary>
        internal bool SetDefaultColumnsVisibility()
        {
            if (_view == null)
            {
                return false;
            }

            if (_view.treeListViewEventView == null)
            {
                return false;
            }

            // Every column except the name column is hidden; the type branches in
            // SetColumnVisibility then switch their own columns back on.
            foreach (Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn column in _view.treeListViewEventView.Columns)
            {
                if (column == _view.treeColumnName)
                {
                    column.IsVisible = true;
                }
                else
                {
                    column.IsVisible = false;
                }
            }

            return true;
        }

        /// <summary>
        /// 将与选定的节点相关的属性设置为可见
        /// </summary>
        /// <param name="item">选择的节点</param>
        internal bool SetColumnVisibility(TreeBaseItem item)
        {
            // Resetting to the name column first means columns from the previous selection never
            // linger; the return value is not checked.
            SetDefaultColumnsVisibility();

            // Root and directory items show only the name and return false. A null item and
            // unknown types end the same way in the last branch.
            if (item is RootItem || item is DirectoryItem)
            {
                return false;
            }
            else if (item is CategoryItem)
            {
                _view.treeColumnPriority.IsVisible = true;
                return true;
            }
            else if (item is AlarmEventItem)
            {
                _view.treeColumnDialogMode.IsVisible = true;
                _view.treeColumnMustAck.IsVisible = true;
                _view.treeColumnAckUserLevel.IsVisible = true;
                _view.treeColumnActiveColor.IsVisible = true;
                _view.treeColumnInactiveColor.IsVisible = true;
                _view.treeColumnAckColor.IsVisible = true;
                _view.treeColumnActiveEventMacro.IsVisible = true;
                _view.treeColumnInactiveEventMacro.IsVisible = true;
                _view.treeColumnAckEventMacro.IsVisible = true;
                _view.treeColumnLogToFileEvent.IsVisible = true;
                _view.treeColumnDescription.IsVisible = true;

                return true;
            }
            else if (item is TriggerItem)
            {
                _view.treeColumnDynamicValue.IsVisible = true;
                // The header is set on every trigger selection because one column serves all
                // triggers, whatever comparer the previously selected trigger used.
                if ((item as TriggerItem).Comparer.IsRangeComparer)
                {
                    _view.treeColumnTriggerValue.Header = "Trigger Range";
                }
                else
                {
                    _view.treeColumnTriggerValue.Header = "Trigger";
                }
                _view.treeColumnTriggerValue.IsVisible = true;
                _view.treeColumnTriggerComparer.IsVisible = true;
                _view.treeColumnTriggerCompareNoCase.IsVisible = true;
                _view.treeColumnTriggerResetValue.IsVisible = true;
                _view.treeColumnTriggerAutoReset.IsVisible = true;
                _view.treeColumnResetUserLevel.IsVisible = true;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 显示右键菜单的默认条目
        /// </summary>
        internal bool SetDefaultContextMenuVisibility()
        {
            if (_view == null)
            {
                return false;
            }

            if (_view.TreeContextMenuStrip == null)
            {
                return false;
            }

            // The strip is rebuilt from empty: the add-category entry, then the debug step, which
            // only checks the view.
            _view.TreeContextMenuStrip.Items.Clear();
            return AddDefaultSubItemContextMenuItems()
                && AddDebugContextMenuItems();
        }

        /// <summary>
        /// 把它当做根的菜单项目
        /// </summary>
        /// <returns>成功返回true，失败返回false</returns>
        internal bool AddDefaultSubItemContextMenuItems()
        {
            if (_view != null)
            {
                // Root-level menu, containing only the add-category entry.
                _view.TreeContextMenuStrip.Items.Add(_view.ToolStripMenuItemAddCategory);
                return true;
            }

            return false;
        }

        /// <summary>
        /// 将上下文菜单项设置为已知类型的树节点的可见
        /// </summary>
        /// <param name="item">当前被选中的节点</param>
        internal bool SetContextMenuVisibility(TreeBaseItem item)
        {
            if (_view == null)
            {
                return false;
            }

            if (_view.TreeContextMenuStrip == null)
            {
                return false;
            }

            // The strip is cleared and refilled in three steps; && stops at the first step that
            // returns false, leaving the entries added so far.
            _view.TreeContextMenuStrip.Items.Clear();
            return AddSubItemContextMenuItems(item)
                && AddItemDependedContextMenuItems(item)
                && AddDebugContextMenuItems();
        }

        /// <summary>
        /// 具有特殊功能的菜单项用DEBUG
        /// </summary>
        /// <returns>成功返回true，失败返回false</returns>
        private bool AddDebugContextMenuItems()
        {
            if (_view == null)
            {
                return false;
            }
            // Adds nothing; it returns true whenever a view exists, so it does not stop the chain
            // while the view is set.
            return true;
        }

        /// <summary>
        /// 将菜单项附加到选择的节点上
        /// </summary>
        /// <param name="item">当前被选中的节点</param>
        /// <returns>成功返回true，失败返回false</returns>
        private bool AddItemDependedContextMenuItems(TreeBaseItem item)
        {
            if (_view == null)
            {
                return false;
            }

            if (_view.TreeContextMenuStrip == null)
            {
                return false;
            }

            // The separator is added only when earlier steps put entries in the strip, so the menu
            // does not start with a separator.
            if (_view.TreeContextMenuStrip.Items.Count > 0)
            {
                _view.TreeContextMenuStrip.Items.Add(_view.ToolStripSeparatorRemove);
            }

            _view.TreeContextMenuStrip.Items.Add(_view.ToolStripMenuItemRemove);

            // The description entry depends on the selected item's own type, and is added only for
            // alarm events.
            if (item is AlarmEventItem)
            {
                _view.TreeContextMenuStrip.Items.Add(_view.ToolStripMenuItemEditDescription);
            }

            // The clipboard entries follow a second separator and are added for every item type.
            _view.TreeContextMenuStrip.Items.Add(_view.ToolStripSeparatorCut);
            _view.TreeContextMenuStrip.Items.Add(_view.ToolStripMenuItemCut);
            _view.TreeContextMenuStrip.Items.Add(_view.ToolStripMenuItemCopy);
            _view.TreeContextMenuStrip.Items.Add(_view.ToolStripMenuItemPaste);
            return true;
        }

        /// <summary>
        /// 作为核心项目的子项目的菜单项目
        /// </summary>
        /// <param name="item">当前被选中的节点</param>
        /// <returns>成功返回true，失败返回false</returns>
        internal bool AddSubItemContextMenuItems(TreeBaseItem item)
        {
            if (_view == null)
            {
                return false;
            }

            if (_view.TreeContextMenuStrip == null)
            {
                return false;
            }
            
            // Root and null reuse the default menu, which clears the strip itself before adding
            // add-category.
            if ((item is RootItem) || (item == null))
            {
                return SetDefaultContextMenuVisibility();
            }
            else if (item is DirectoryItem)
            {
                // A directory takes the entries of its nearest non-directory ancestor by recursing
                // on Parent. For example, a directory inside an alarm event gets add-trigger and
                // add-directory, and one inside a category gets add-event and add-directory. A
                // directory with no parent returns false.
                DirectoryItem directoryItem = item as DirectoryItem;
                if (directoryItem.Parent == null)
                {
                    return false;
                }

                if (AddSubItemContextMenuItems(directoryItem.Parent))
                {
                    if (item.Parent is AlarmEventItem)
                    {
                        _view.TreeContextMenuStrip.Items.Remove(_view.ToolStripMenuItemEditDescription);
                    }
                    return true;
                }
            }
            else if (item is CategoryItem)
            {
                _view.TreeContextMenuStrip.Items.Add(_view.ToolStripMenuItemAddEvent);
                _view.TreeContextMenuStrip.Items.Add(_view.ToolStripMenuItemAddDirectory);
                return true;
            }
            else if (item is AlarmEventItem)
            {
                _view.TreeContextMenuStrip.Items.Add(_view.ToolStripMenuItemAddTrigger);
                _view.TreeContextMenuStrip.Items.Add(_view.ToolStripMenuItemAddDirectory);
                return true;
            }

            // Other item types add nothing here but return true so the later steps run; a
            // directory whose ancestor step returned false also ends here with true.
            return true;
        }

        /// <summary>
        /// 处置对象
        /// </summary>
        public void Dispose()
        {
            // Drops the references to the view and the alarm file. The tree view and edit handler
            // fields are readonly and keep theirs.
            if (!Disposed)
            {
                Disposed = true;
                _view = null;
                _alarmFile = null;
            }
        }

        #region 属性

        #region 字段
        private AlarmServiceFile _alarmFile;                         // 报警服务文件
        private AlarmCtrl _view;                                     // 报警服务视图
        /// <summary>
        /// Taken from the view's event tree list at construction and never replaced; null when no
        /// view was given.
        /// </summary>
        private readonly TreeViewAdv _treeView;                      // 树
        /// <summary>
        /// Created once in the constructor; the AlarmFile setter keeps its alarm file in step with
        /// the model's.
        /// </summary>
        private readonly EditItemDlgHandler _editItemHandler;        // 编辑项目的处理程序
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="view">视图</param>
        /// <param name="alarmFile">报警服务文件</param>
        public EventViewModel(AlarmCtrl view, AlarmServiceFile alarmFile)
        {
            _view = view;
            if (_view != null)
            {
                _treeView = _view.treeListViewEventView;
            }
            _alarmFile = alarmFile;
            // The handler receives the view and the file as they are now; later file changes reach
            // it only through the AlarmFile setter.
            _editItemHandler = new EditItemDlgHandler(_view, _alarmFile);
        }
        #endregion

        /// <summary>
        /// 报警服务文件
        /// </summary>
        public AlarmServiceFile AlarmFile
        {
            get
            {
                return _alarmFile;
            }
            set
            {
                _alarmFile = value;
                // Forwarding the new file keeps the edit handler's file the same as the model's;
                // assigning the field directly would skip this.
                _editItemHandler.AlarmServiceFile = value;
            }
        }
        #endregion
    }
}
