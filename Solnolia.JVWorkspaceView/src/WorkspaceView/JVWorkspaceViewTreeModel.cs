using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Solnolia.Common;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Controls.UserControls.TreeListView.Tree;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Solnolia.JVWorkspaceView.TreeViewBase;
using Solnolia.JVWorkspaceView.WorkspaceController;

namespace Solnolia.JVWorkspaceView.WorkspaceView
{
    /// <summary>
    /// Implementation of <see cref="ITreeModel"/>.
    /// </summary>
    [ComVisible(false)]
    public class JVWorkspaceViewTreeModel : IJVTreeModel
	{
		private bool _disposed;
		private bool _showHardwareItems;
		private bool _showMarkedForDelete;
		private JVTreeItemComparer.MaskSorting _maskSorting;

		/// <summary>
		/// The caches are keyed by native object pointer and are filled only while GetChildren
		/// builds children. They are replaced with empty ones whenever the root or the workspace
		/// level is requested.
		/// </summary>
		protected Dictionary<IntPtr, JVFileItem> m_MaskItemCache =
			new Dictionary<IntPtr, JVFileItem>();
		protected List<JVFileItem> m_FolderItemCache =
			new List<JVFileItem>();
		protected Dictionary<IntPtr, List<JVObjectItem>> m_ObjectItemCache =
			new Dictionary<IntPtr, List<JVObjectItem>>();
		protected Dictionary<JVItemBase, List<JVItemBase>> _bookmarkedItemPath =
			new Dictionary<JVItemBase, List<JVItemBase>>();


		/// <summary>
		/// Initializes a new instance of the <see cref="JVWorkspaceViewTreeModel"/> class.
		/// </summary>
		public JVWorkspaceViewTreeModel(TreeViewAdv view)
		{
			TreeView = view;
			MaskSorting = JVTreeItemComparer.MaskSorting.ByNameAscendending;
		}

		public TreeViewAdv TreeView {  get; private set; }

		public void Dispose()
		{
			if (!_disposed)
			{
				_disposed = true;
			}
		}	

		/// <summary>
		/// Sets or gets if the hardware items of the projects should be visible or not
		/// </summary>
		public bool ShowHardwareItem
		{
			get { return _showHardwareItems; }
			set
			{
				if (_showHardwareItems != value)
				{
					_showHardwareItems = value;
				}
			}
		}

		/// <summary>
		/// Sets or gets if marked for delete items will show up or not
		/// </summary>
		public bool ShowMarkedForDelete
		{
			get { return _showMarkedForDelete; }
			set
			{
				if (_showMarkedForDelete != value)
				{
					_showMarkedForDelete = value;
				}
			}
		}


		public JVTreeItemComparer.MaskSorting MaskSorting
		{
			get { return _maskSorting; }
			set
			{
				if (_maskSorting != value)
				{
					_maskSorting = value;
					OnMaskSortingChanged();
				}
			}
		}

		/// <summary>
		/// Raises StructureChanged only for each project's visu folder node that already exists in
		/// the tree. Nodes that have not been created yet get the new order when they are first
		/// built.
		/// </summary>
		private void OnMaskSortingChanged()
		{
			var changed = StructureChanged;
			if (changed != null && Model.Instance.WorkspaceItem != null)
			{
				foreach (var project in Model.Instance.WorkspaceItem.Projects)
				{
					var visuFolder = project.VisuFolderItem;
					var node = TreeView.FindNodeByTag(visuFolder);
					if (node != null)
					{
						var path = TreeView.GetPath(node);
						changed(this, new TreePathEventArgs(path));
					}
				}
			}
		}


		#region ITreeModel Members
		/// <summary>
		/// GetChildren must return children of the node at the path passed.
		/// </summary>
		/// <param name="treePath">Gets a path from the treeview only to one child beneath the root node.</param>
		/// <returns>Returns child nodes of the Workspaceview.</returns>
		public IEnumerable GetChildren(TreePath treePath)
		{
			// Return the root node. Path is empty.
			if (treePath == null || treePath.IsEmpty())
			{
				// In order not to collect entries forever, clear them before collecting data in the tree model
				m_MaskItemCache = new Dictionary<IntPtr, JVFileItem>();
				m_FolderItemCache = new List<JVFileItem>();
				m_ObjectItemCache = new Dictionary<IntPtr, List<JVObjectItem>>();

				// Must always return null.
				return null;
			}

			List<JVItemBase> children = null;

			// Path with one node == root node --> WorkspaceItem.
			if (((object[])treePath.FullPath).Length == 1)
			{
				if (treePath.FirstNode is Model)
				{
					// In order not to collect entries forever, clear them before collecting data in the tree model
					m_MaskItemCache = new Dictionary<IntPtr, JVFileItem>();
					m_FolderItemCache = new List<JVFileItem>();
					m_ObjectItemCache = new Dictionary<IntPtr, List<JVObjectItem>>();

					// <--- Add the workspace item (starts at the root of the tree)

					children = new List<JVItemBase>();
					// Get the Workspace item.
					var model = (Model)treePath.FirstNode;
					children.Add(model.WorkspaceItem);

					return children;
					// ---> Add the workspace item (starts at the root of the tree)
				}
			}


			// <--- Add items below one project item...


			// Check if the last item is a project item.
			// If yes, add all inline programs and libraries.
			// So if no special item is in the path 
			// (e.g. libraries > folder > sub folder > sub sub folder ...)
			// Also add folder structure, especially add a folder's items 
			var item = treePath.LastNode as JVItemBase;
			if (item != null)
			{
				children = new List<JVItemBase>();

				// If the current item is a project item, get its children...
				var projectItem = item as JVProjectItem;
				if (projectItem != null)
				{
					// Add all inline programs and libraries (filtered - extended with catalogue v.1.39.0).
					foreach (var projectChildItem in item.Items)
					{
						// Exclude system item, visu item, hardware item, resources and languages folder
						if ((projectChildItem == projectItem.SystemResource) ||
						   (projectChildItem == projectItem.VisuFolderItem) ||
						   (projectChildItem == projectItem.HardwareItem) ||
						   (projectChildItem == projectItem.ResourcesFolderItem) ||
						   (projectChildItem == projectItem.LanguagesFolderItem))
						{
							// Ignore it - the folder items are added at the end of the list 
						}
						else
						{
							children.Add(projectChildItem);
						}
					}
					// The special folders are appended after sorting, always in the order
					// languages, resources, visu, then hardware. This keeps them at the end
					// whatever the comparer does.
					children.Sort(new JVTreeItemComparer());
					// Add languages folder item
					if (projectItem.LanguagesFolderItem != null)
					{
						children.Add(projectItem.LanguagesFolderItem);
					}

					// Add resources folder item
					if (projectItem.ResourcesFolderItem != null)
					{
						children.Add(projectItem.ResourcesFolderItem);
					}

					// Add visu folder item
					if (projectItem.VisuFolderItem != null)
					{
						children.Add(projectItem.VisuFolderItem);
					}

					// Add hardware item
					if (_showHardwareItems && (projectItem.HardwareItem != null))
					{
						children.Add(projectItem.HardwareItem);
					}
				}
				else
				{
					var objectItem = item as JVObjectItem;
					if ((objectItem != null) && (objectItem.StubOrObject != null))
					{
						foreach (var childObj in
							Model.Instance.GetChildObjects(objectItem.StubOrObject))
						{
							// A new wrapper is created on every call, so the object cache can
							// collect several items for one pointer.
							var newItem = new JVObjectItem(objectItem, childObj);
							if (CanChildObjectBeVisible(newItem))
							{
								children.Add(newItem);
								AddObjectItemToCache(newItem);
							}
						}
					}
					else
					{
						// Add contents of items (folders, system folders, inline programs and libraries).
						// Be aware that the items are assembled and keep this order. 
						// Because of this we need a sort function e.g. JVTreeItemComparer here too. 
						// Folders and items are stored in the order that they are written 
						// in the sysmgr.xml file --> see ZipSysmgrXml.LoadNode()...
						foreach (var childItem in item.Items)
						{
							children.Add(childItem);
							var fileItem = childItem as JVFileItem;
							if (fileItem != null)
							{
								if (fileItem.ItemType == WorkspaceItemType.MaskNative)
								{
									var mask = Model.Instance.GetNativeMaskObject(fileItem);
									if (mask != null)
									{
										// A later expansion that shows the same mask overwrites
										// this entry with the newer file item.
										m_MaskItemCache[mask.RawObjectPtr] = fileItem;
									}
								}
								else if (fileItem.ItemType == WorkspaceItemType.Folder)
								{
									// The Contains check keeps a folder from being subscribed
									// twice, which would run the rename twice for one edit.
									if (!m_FolderItemCache.Contains(fileItem))
									{
										m_FolderItemCache.Add(fileItem);
										fileItem.PropertyChanged -= FileItemOnPropertyChanged;
										fileItem.PropertyChanged += FileItemOnPropertyChanged;
									}
								}
							}				
						}

						var childItemTypes = new List<WorkspaceItemType>()
						{
							WorkspaceItemType.Declaration,WorkspaceItemType.Implementation, 
							WorkspaceItemType.ReferenceType, WorkspaceItemType.MaskNative, 
							WorkspaceItemType.Folder 
						};
						var childMaskTypes = new List<MaskType>()
						{
							MaskType.PLC, MaskType.ReferenceControl, MaskType.Project,
							MaskType.Task, MaskType.CSharp, MaskType.VisuElemDataType
						};

						// Last check: Note: This sorting is used for a kind of 
						//                   "custom folders" - setting inside the tree!
						children.Sort(new JVTreeItemComparer(childItemTypes, childMaskTypes, MaskSorting));


						// Add multiple instances (fb mask)
						if ((item is JVWorkspaceItemBase jvWorkspaceItemBase) && 
						    (jvWorkspaceItemBase.ItemType == WorkspaceItemType.MaskNative))
						{
							foreach (var childObj in
								Model.Instance.GetChildObjects(jvWorkspaceItemBase))
							{
								var newItem = new JVObjectItem(jvWorkspaceItemBase, childObj);
								if (CanChildObjectBeVisible(newItem))
								{
									children.Add(newItem);
									AddObjectItemToCache(newItem);
								}
							}
						}
					}
				}

				return children;
			}
			return null;
		}


		private void FileItemOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// A model that the tree has replaced lets go of the folder, so only the tree's current
			// model carries out the rename.
			if (TreeView.Model != this)
			{
				((JVFileItem)sender).PropertyChanged -= FileItemOnPropertyChanged;
				return;
			}

			if (e.PropertyName.Equals(nameof(JVFileItem.EditableName)))
			{
				var fileItem = sender as JVFileItem;
				if (fileItem == null)
				{
					return;
				}

				// An empty or null path means the rename was not carried out, so the displayed
				// name goes back to the previous one.
				var path = JVWorkspaceController.Instance.ChangeFolderName(fileItem, fileItem.EditableName);
				if (string.IsNullOrEmpty(path))
				{
					fileItem.Name = fileItem.PreviousEditableName;
					return;
				}

				var nodes = TreeView.FindNodesByTag(fileItem);
				if (nodes.Count > 0)
				{
					// Only the first node found for the folder raises NodesChanged.
					var args = new TreeModelEventArgs(TreeView.GetPath(nodes[0]), null, new object[] { fileItem });
					NodesChanged?.Invoke(this, args);
				}
			}
		}

		/// <summary>
		/// IsLeaf must return true if the node is a leaf.
		/// </summary>
		/// <param name="treePath">Gets a path from the treeview only to one child beneath the root node.</param>
		/// <returns>Returns true if the node is a leaf (has no child nodes).</returns>
		public bool IsLeaf(TreePath treePath)
		{
			if (treePath != null)
			{
				var item = treePath.LastNode as JVItemBase;
				if (item != null)
				{
					// Leaf detection builds temporary child items only to test their visibility.
					// These items are not cached. A mask whose only children are hidden
					// marked-for-delete objects counts as a leaf.
					if (item.HasChildren)
					{
						return false;
					}

					// There is a need to compute children for this object
					Collection<ObjectPoolItem> children = null;

					// Possible multiple instances
					var fileItem = item as JVWorkspaceItemBase;
					if ((fileItem != null) && 
					    (fileItem.ItemType == WorkspaceItemType.MaskNative))
					{
						children = Model.Instance.GetChildObjects(fileItem);
					}
					else
					{
						var objectItem = item as JVObjectItem;
						if ((objectItem != null) && (objectItem.StubOrObject != null))
						{
							children = Model.Instance.GetChildObjects(objectItem.StubOrObject);
						}
					}

					if (children == null)
					{
						return true;
					}

					foreach (var childObj in children)
					{
						var childItem = new JVObjectItem(item, childObj);
						if (CanChildObjectBeVisible(childItem))
						{
							return false;
						}
					}
					return true;
				}
				else
				{
					var returnValue = treePath.LastNode as Model;
					if (returnValue != null)
					{
						// The Model node is a leaf only while no workspace is open.
						return returnValue.WorkspaceItem == null;
					}
				}
			}
			// A null path or an unknown tag is reported as not a leaf, so the node stays
			// expandable.
			return false;
		}


		private bool CanChildObjectBeVisible(JVObjectItem item)
		{
			if (item.StubOrObject == null)
			{
				return false;
			}

			// Objects marked for deletion are hidden unless ShowMarkedForDelete is set. Items
			// without an object are never shown.
			if (!_showMarkedForDelete && item.StubOrObject.MarkedToDelete)
			{
				return false;
			}

			return true;
		}

		protected void AddObjectItemToCache(JVObjectItem item)
		{
			List<JVObjectItem> items;
			var objPtr = item.RawObjectPtr;
			// Items are appended, never replaced, so every node showing the same object pointer is
			// kept in one list.
			if (m_ObjectItemCache.ContainsKey(objPtr))
			{
				items = m_ObjectItemCache[objPtr];
			}
			else
			{
				items = new List<JVObjectItem>();
			}
			items.Add(item);
			m_ObjectItemCache[objPtr] = items;
		}

		public JVFileItem GetMaskItemFromObjectPointer(IntPtr objectPtr)
		{
			if (m_MaskItemCache.ContainsKey(objectPtr))
			{
				return m_MaskItemCache[objectPtr];
			}
			return null;
		}


		public void ResetMaskObjectsItemCache()
		{
			m_MaskItemCache.Clear();
		}

		public void ResetObjectsItemCache()
		{
			m_ObjectItemCache.Clear();
		}

		public List<JVObjectItem> GetObjectItems(IntPtr ObjectPtr)
		{
			if (m_ObjectItemCache.ContainsKey(ObjectPtr))
			{
				return m_ObjectItemCache[ObjectPtr];
			}
			// A missing pointer yields a new empty list that is not stored. Callers never get
			// null, and adding to this list does not change the cache.
			return new List<JVObjectItem>();
		}


		//call a routine in DAL to serialize the node expand/collapse states
		public void SaveState(TreeViewAdv tree)
		{
			// SaveState and RestoreState must use the same key, otherwise the saved expansion
			// states are not found again.
			JVTreeViewItemStateSerializer.SaveState(tree, "Workspace");
		}

		//it is called by the UI when the treeview starts up
		//it reads the states from tree caches into the treeview.
		public void RestoreState(TreeViewAdv tree)
		{
			JVTreeViewItemStateSerializer.RestoreState(tree, "Workspace");
		}



		/// <summary>
		/// This method should be called by the model when a node is changed.
		/// </summary>
		/// <param name="node">The changed node.</param>
		public void OnNodeChanged(TreeNodeAdv node)
		{
			if ((TreeView == null)||
			    (node == null))
			{
				return;
			}

			// Wrapping the notification in BeginUpdate and EndUpdate lets the tree repaint once
			// after the change.
			TreeView.BeginUpdate();
			var e = new TreeModelEventArgs(TreeView.GetPath(node), null, new object[] { node.Tag });
			NodesChanged?.Invoke(this, e);
			TreeView.EndUpdate();
		}

		public void OnNodesChanged(List<TreeNodeAdv> nodes)
		{
			if ((TreeView == null)||
			    (nodes == null) ||
			    (nodes.Count <1))
			{
				return;
			}

			// Every node in the list is reported inside the same update bracket, so one batch
			// causes a single repaint.
			TreeView.BeginUpdate();
			foreach (var node in nodes)
			{
				var e = new TreeModelEventArgs(TreeView.GetPath(node), null, new object[] { node.Tag });
				NodesChanged?.Invoke(this, e);
			}
			TreeView.EndUpdate();
		}

		/// <summary>
		/// These events must be fired when children of some node has changed.
		/// Please, see <see cref="TreeModelEventArgs"/> for more info.
		/// </summary> 
		public event EventHandler<TreeModelEventArgs> NodesChanged;
		public event EventHandler<TreeModelEventArgs> NodesInserted;
		public event EventHandler<TreeModelEventArgs> NodesRemoved;
		public event EventHandler<TreePathEventArgs> StructureChanged;

		#endregion
	}
}
