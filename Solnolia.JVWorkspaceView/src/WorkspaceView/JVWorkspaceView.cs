/*
 * Connects the columns of the workspace tree to the workspace model. ValueNeeded handlers read the
 * icon, file name, object name and object ID from the JVItemBase stored in each node's Tag.
 * ValuePushed handlers write the user's edits back through Model.Instance or the workspace
 * controller and show a message box when a change is refused or throws. DrawText handlers make the
 * active project bold and grey out items that are excluded from compile or whose file is missing
 * on disk. A bookmark set held by _findObjectByBookmark is toggled, cleared and walked with
 * _searchHelper, and GetContextMenuStrip picks a context menu from the kind of item that is
 * selected.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Workspace;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVERProjectConverterDotNet;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Controls.UserControls.TreeListView.Tree;
using Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls;
using System.Data.SqlClient;
using Solnolia.Common.DataTypes;

namespace Solnolia.JVWorkspaceView.WorkspaceView
{
	/// <summary>
	/// Control to provide simple file explorer
	/// </summary>
	public partial class JVWorkspaceView : UserControl, IJVWorkspaceView
	{
	    //-----------------------------------------------------------------------------
		private void NodeImage_ValueNeeded(object sender, Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeControlValueEventArgs e)
		{
			// With no event args or no node there is nothing to look up, so no value is set and
			// the control keeps its default image.
			if (e == null || e.Node == null) 
				return;

			// Nodes whose Tag is not a JVItemBase, such as grouping nodes without a model item,
			// get no image at all.
			JVItemBase item = e.Node.Tag as JVItemBase;
			if (item == null) 
				return;

			JVWorkspaceItemBase workspaceItem = item as JVWorkspaceItemBase;
			if (workspaceItem != null)
			{
				// A folder's image follows the node's expansion state, so it switches between the
				// open and closed images as the user expands or collapses it. Workspace items that
				// are not folders fall through to their own Icon.
				if (workspaceItem.ItemType == WorkspaceItemType.Folder)
				{
					if (e.Node.IsExpanded)
					{
						e.Value = Solnolia.JVWorkspaceView.Properties.Resources.OpenFolder;
					}
					else
					{
						e.Value = Solnolia.JVWorkspaceView.Properties.Resources.CloseFolder;
					}

					return;
				}
				e.Value = item.Icon;
				return;
			}
			// Items that are not workspace items, such as object items, also show their own Icon.
			e.Value = item.Icon;
		}
		//-----------------------------------------------------------------------------
        /// <summary>
        /// Handle the ValueNeeded event to indicate whether a node can be edited
        /// </summary>
		private void NodeType_IsEditEnabledValueNeeded(object sender, Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeControlValueEventArgs e)
		{
			// Only file items allow the Type column, which holds the file name, to be edited. Any
			// other tag yields false, so no editor opens.
			JVFileItem item = e.Node.Tag as JVFileItem;
			e.Value = (item != null);
		}
		//-----------------------------------------------------------------------------
        /// <summary>
        /// Handle the ValueNeeded event to retrieve the values that should be displayed in the Type Control
        /// </summary>
		private void NodeType_ValueNeeded(object sender, Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeControlValueEventArgs e)
		{
			// Nodes without a JVItemBase tag leave Value unset, so the cell stays blank.
			JVItemBase item = e.Node.Tag as JVItemBase;
			if (item != null)
				e.Value = item.VisuName; 
		}
	    //-----------------------------------------------------------------------------
	    /// <summary>
	    /// Supresses the next name editing value pushed event.
	    /// </summary>
	    private bool _eatNextNodeTypeValuePushed = false;
		/// <summary>
		/// Renames a file item from the text typed into the Type column. Folders are renamed
		/// through the controller. Any other file item is first checked for a known type and a free
		/// target name, then may have its object name changed too. Its project is saved if
		/// modified, the file is renamed, and the project is saved again. On success the cell shows
		/// the resulting file name. If the rename throws, an object name change made here is rolled
		/// back.
		/// </summary>
		private void NodeType_ValuePushed(object sender, Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeControlValueEventArgs e)
		{
		    // A push that arrives while the error box of a failed rename is open is swallowed. The
		    // flag is raised in the catch below only while that box is shown, and cleared here.
		    if (_eatNextNodeTypeValuePushed)
		    {
		        _eatNextNodeTypeValuePushed = false;
		        return;
		    }

            // we only support the name for non-workspace items
			JVFileItem item = e.Node.Tag as JVFileItem;
			if (item == null) 
				return;

            // Folder renames go to the controller. If it returns a non-empty error message, that
            // text is written back into the cell value; no dialog is shown.
            if (item.ItemType == WorkspaceItemType.Folder)
            {
                // Only the part before the last extension of the typed text is kept. For example,
                // "Pages.old" becomes "Pages".
                string orgBaseName  = Path.GetFileNameWithoutExtension(e.Value.ToString());
                string errorMessage = WorkspaceController.JVWorkspaceController.Instance.ChangeFolderName(item, orgBaseName);
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    e.Value = errorMessage;
                }
                return;
            }

            string filterExtension;
            // The extension comes from the item type, not from the typed text. Typing "Main.txt"
            // for an item therefore still yields "Main" plus the extension of that item's type.
            if (JVTypes.TryGetExtensionFromWorkspaceItemType(item.ItemType, out filterExtension) == false)
            {
				MessageBox.Show(this, "Unknown item type", Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceView_NodeName_ValuePushed_Error_changing_mask_file_name);
                return;
            }

            string baseFileNameWithoutExtension = Path.GetFileNameWithoutExtension(e.Value.ToString());
            // The target path is built in the item's current directory. For an item in folder D
            // renamed to B, the path D\B plus the type's extension is checked, and an existing
            // file there stops the rename with an error.
            if (System.IO.File.Exists(Path.GetDirectoryName(item.ItemPath) + @"\" + baseFileNameWithoutExtension + filterExtension))
            {
                MessageBox.Show(this, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceView_Cannot_rename_mask_file__because_a_file_with_the_same_name_exists_already_at_the_target_location_, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceView_Change_file_name, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            bool changeObjectName = false;
            // The question is asked only when the model allows the item's object ID or name to
            // change. Yes also renames the object, No renames only the file, Cancel abandons the
            // whole rename, and any other result throws.
            if (Model.Instance.ChangingObjectIDorNameIsEditEnabled(item))
            {
                switch (MessageBox.Show(this, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceView_Do_want_to_change_the_Object_Name_too, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceView_Change_file_name, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
                {
                    case DialogResult.No:
                        break;
                    case DialogResult.Yes:
                        changeObjectName = true;
                        break;
                    case DialogResult.Cancel:
                        return;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            // A modified project is saved before renaming. If that save reports failure, the
            // rename is not attempted.
            if (item.Project.IsModified)
            { // we can only handle unmodified projects
                if(!item.Project.Save(true,true, false))
                { 
                    MessageBox.Show(this, String.Format(Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceView_Cannot_save_project_0, item.Project.Name), Solnolia.Controls.Properties.Resources.MessageBox_Error);
                    return;
                }
            }

            // Derived from the typed text the same way as the base name checked above, so the
            // checked target and the applied name agree.
            string newBaseFileNameWithoutExtension = Path.GetFileNameWithoutExtension(e.Value.ToString());
            
            string orgObjectName = null;
            if (changeObjectName)
            {
                // The old object name is kept so the catch block below can restore it if the file
                // rename throws.
                orgObjectName = item.Name;
                string answer;
                // If the model refuses the new object name, its answer text is shown and neither
                // the object nor the file is renamed.
                if (!Model.Instance.SetObjectName(item, newBaseFileNameWithoutExtension, out answer))
                {
                    MessageBox.Show(this, answer, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceView_MessageBox_Title_Cannot_change_the_Object_Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            try
            {
                // The file rename comes first, then the project is saved. The cell value is then
                // replaced with the file name taken from the item's updated path, so the tree
                // shows the real name including its extension.
                Model.Instance.SetBaseFileNameWithoutExtension(item, newBaseFileNameWithoutExtension);
                item.Project.Save(true, true, false);
                e.Value = Path.GetFileName(item.ItemPath);
            }
            catch (System.Exception ex)
            {
                // Undoes the object name change made above, so a failed file rename does not leave
                // the object renamed on its own. The answer from this call is not shown.
                if (changeObjectName)
                {
                    string crappyAnswer;
                    Model.Instance.SetObjectName(item, orgObjectName, out crappyAnswer);
                }
                Model.Instance.TraceEvent(JVTraceEventType.Error, 0, "Error changing mask file name: " + ex.Message);
                Console.WriteLine(ex);
                // Raised while the message box is open, so the push of the edit control losing
                // its focus to the box does not run the failing rename again, and lowered after
                // it, so the user's next rename is not swallowed.
                _eatNextNodeTypeValuePushed = true;
                MessageBox.Show(this, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceView_NodeName_ValuePushed_Error_changing_mask_file_name + ex.Message, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceView_NodeName_ValuePushed_Changing_mask_file_name, MessageBoxButtons.OK, MessageBoxIcon.Error);
                _eatNextNodeTypeValuePushed = false;
            }
		}
		//-----------------------------------------------------------------------------
        /// <summary>
        /// Eventhandler for TreeList Draw event
        /// </summary>
		private void OnNodeType_DrawText(object sender, Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.DrawEventArgs e)
		{
			// A project node is bold only while it is the active project. Every other node goes
			// through the shared greying rule for excluded items.
			Solnolia.JVWorkspaceModel.Workspace.Project.JVProjectItem project = e.Node.Tag as Solnolia.JVWorkspaceModel.Workspace.Project.JVProjectItem;
			if (project != null)
			{
				if (project.IsActiveProject)
				{
					e.Font = _boldFont;
				}
				else
				{
					e.Font = _treeView.Font;
				}
			}
			else
			{
                HandleCommonDrawTextEventArgs(e);
            }

            // Applies to file items other than folders and communication folders. If the file is
            // missing on disk the text is greyed; if it exists, the font is reset to the tree's
            // font.
            JVFileItem item = e.Node.Tag as JVFileItem;
            if( item != null &&
                item.ItemType != WorkspaceItemType.Folder &&
                item.ItemType != WorkspaceItemType.CommunicationFolder)
            {
                
                if (System.IO.File.Exists(item.ItemPath) == false)
                {
                    e.TextColor = System.Drawing.SystemColors.GrayText;
                }
                else
                {
                    e.Font = _treeView.Font;
                }
            }
		}

	    //-----------------------------------------------------------------------------
        /// <summary>
        /// Handle the ValueNeeded event to indicate whether a object name can be edited
        /// </summary>
		private void NodeName_IsEditEnabledValueNeeded(object sender, Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeControlValueEventArgs e)
		{
			// The cell is editable only when the model allows object ID or name changes for the
			// item. A tag that is not a JVItemBase is passed in as null.
			e.Value = Model.Instance.ChangingObjectIDorNameIsEditEnabled(e.Node.Tag as JVItemBase);
		}
		//-----------------------------------------------------------------------------
        /// <summary>
        /// Handle the ValueNeeded event to retrieve the values that should be displayed in the name Control
        /// </summary>
		private void NodeName_ValueNeeded(object sender, Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeControlValueEventArgs e)
		{
			JVItemBase item = e.Node.Tag as JVItemBase;
			// Nodes without a model item show an empty string instead of a blank, unset value.
			e.Value = item != null ? item.ObjectName : string.Empty;
		}
		//-----------------------------------------------------------------------------
	    /// <summary>
	    /// Supresses the next name editing value pushed event.
	    /// </summary>
        private bool _eatNextNodeNameValuePushed = false;
		/// <summary>
		/// Applies an edited object name. Only when the model allows the change, file items and
		/// object items are renamed through the controller together with their project; other item
		/// kinds are ignored. Any exception is reported in a message box rather than thrown to the
		/// tree control.
		/// </summary>
		private void NodeName_ValuePushed(object sender, Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeControlValueEventArgs e)
		{
		    // When set, the flag swallows exactly one push and is cleared again.
		    if (_eatNextNodeNameValuePushed)
		    {
		        _eatNextNodeNameValuePushed = false;
		        return;
		    }

			JVItemBase item = e.Node.Tag as JVItemBase;
			if (item == null) 
				return;

            try
            {
                if (Model.Instance.ChangingObjectIDorNameIsEditEnabled(item))
                {
                    // File items are checked before object items. Each passes its own project to
                    // the controller along with the new name.
                    JVFileItem fileItem = e.Node.Tag as JVFileItem;
                    if (fileItem != null)
                    {
                        WorkspaceController.JVWorkspaceController.Instance.ChangeObjectName(this, fileItem.Project, fileItem, e.Value.ToString());
                    }
                    else
                    {
                        JVObjectItem objectItem = e.Node.Tag as JVObjectItem;
                        if (objectItem != null)
                        {
                            WorkspaceController.JVWorkspaceController.Instance.ChangeObjectName(this, objectItem.Project, objectItem, e.Value.ToString());
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
				MessageBox.Show(this, ex.Message, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceView_MessageBox_Title_Internal_error_while_changing_the_ObjectName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }
		//-----------------------------------------------------------------------------
        /// <summary>
        /// Eventhandler for TreeList Draw event
        /// </summary>
		private void OnNodeName_DrawText(object sender, Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.DrawEventArgs e)
		{
            HandleCommonDrawTextEventArgs(e);
		}
		//-----------------------------------------------------------------------------
        /// <summary>
        /// Handle the ValueNeeded event to indicate whether an object ID can be edited
        /// </summary>
		private void NodeObjectID_IsEditEnabledValueNeeded(object sender, Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeControlValueEventArgs e)
		{
			e.Value = Model.Instance.ChangingObjectIDorNameIsEditEnabled(e.Node.Tag as JVItemBase);
		}
		//-----------------------------------------------------------------------------
        /// <summary>
        /// Handle the ValueNeeded event to retrieve the values that should be displayed in the ObjectID Control
        /// </summary>
		private void NodeObjectID_ValueNeeded(object sender, Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeControlValueEventArgs e)
		{
			JVItemBase item = e.Node.Tag as JVItemBase;
			e.Value = item != null ? item.ObjectID : string.Empty;
		}
		//-----------------------------------------------------------------------------
	    /// <summary>
	    /// Supresses the next object ID editing value pushed event.
	    /// </summary>
        private bool _eatNextNodeObjectIDValuePushed = false;
		/// <summary>
        /// Eventmethod for column ObjectID.
        /// </summary>
		private void NodeObjectID_ValuePushed(object sender, Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeControlValueEventArgs e)
		{
		    // When set, the flag swallows exactly one push and clears itself, so only the push
		    // that follows a shown error is skipped.
		    if (_eatNextNodeObjectIDValuePushed)
		    {
		        _eatNextNodeObjectIDValuePushed = false;
                return;
		    }

			JVItemBase item = e.Node.Tag as JVItemBase;
            try
            {
                if (Model.Instance.ChangingObjectIDorNameIsEditEnabled(item))
                {
                    uint objectID;
                    string answer;
                    // Only text that parses as an unsigned 32-bit integer is accepted. "42"
                    // passes, while "-1", "4294967296" and "abc" fail and show an error.
                    if (!uint.TryParse(e.Value.ToString(), out objectID))
                    {
                        // Raised before the message box, so the push caused by the editor losing
                        // focus to the box is swallowed. That swallowed push then clears the flag
                        // in the check above.
                        _eatNextNodeObjectIDValuePushed = true;
						MessageBox.Show(this, e.Value + Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceView_MessageBox_Text_is_an_invalid_Object_ID, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceView_MessageBox_Title_Cannot_change_the_Object_ID, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else if (!Model.Instance.SetObjectID(item, objectID, out answer))
                    {
                        // The same suppression is used when the model refuses the ID. Its answer
                        // text explains the refusal.
                        _eatNextNodeObjectIDValuePushed = true;
						MessageBox.Show(this, answer, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceView_MessageBox_Title_Cannot_change_the_Object_ID, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            catch (System.Exception ex)
            {
				// Exceptions do not raise the suppression flag, so a following push is processed
				// normally.
				MessageBox.Show(this, ex.Message, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceView_MessageBox_Title_Internal_error_while_changing_the_Object_ID, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
		}
		//-----------------------------------------------------------------------------
        /// <summary>
        /// Eventhandler for TreeList Draw event
        /// </summary>
		private void OnNodeObjectID_DrawText(object sender, Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.DrawEventArgs e)
		{
            HandleCommonDrawTextEventArgs(e);
		}
		//-----------------------------------------------------------------------------
        /// <summary>
        /// Eventhandler for TreeList Draw event
        /// </summary>
		private void OnNodePosition_DrawText(object sender, Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.DrawEventArgs e)
		{
            HandleCommonDrawTextEventArgs(e);
		}
		//-----------------------------------------------------------------------------
        /// <summary>
        /// Eventhandler for TreeList Draw event
        /// </summary>
		private void OnNodeSize_DrawText(object sender, Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.DrawEventArgs e)
		{
            HandleCommonDrawTextEventArgs(e);
		}
        //-----------------------------------------------------------------------------
        /// <summary>
        /// Eventhandler for TreeList Draw event
        /// </summary>
        private void HandleCommonDrawTextEventArgs(Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.DrawEventArgs e)
        {
            // An object item is greyed when its native pool item is excluded from compile. A file
            // item is greyed only when it is a mask whose pool item is excluded. Other items keep
            // the colour already set on the event args.
            JVObjectItem objectItem                     = e.Node.Tag as JVObjectItem;
            if (objectItem != null)
            {
                Solnolia.JetComponentFactory.Managed.ObjectPoolItem nativeObjectPoolItem = objectItem.NativeObjectPoolItem;
                Solnolia.JetComponentFactory.Managed.ObjectPoolItemProxy proxy = nativeObjectPoolItem as Solnolia.JetComponentFactory.Managed.ObjectPoolItemProxy;
                if (proxy != null)
                {
                    // For a proxy the flag is read from its Stub, not from the proxy itself.
                    nativeObjectPoolItem = proxy.Stub;
                }

                if (nativeObjectPoolItem.IsExcludeFromCompile)
                {
                    e.TextColor = System.Drawing.SystemColors.GrayText;
                }
                // Object items return here, so the file-item rule below never applies to them.
                return;
            }

            JVFileItem fileItem = e.Node.Tag as JVFileItem;
            if (fileItem != null
                && fileItem.ItemType == WorkspaceItemType.Mask
                && fileItem.ObjectPoolItem != null
                && fileItem.ObjectPoolItem.IsExcludeFromCompile)
            {
                e.TextColor = System.Drawing.SystemColors.GrayText;
            }
        }
        //-----------------------------------------------------------------------------
        /// <summary>
        /// IsBookmarked
        /// </summary>
		internal bool IsBookmarked(Solnolia.Controls.UserControls.TreeListView.Tree.TreeNodeAdv node)
		{
          // A null node throws. A node without a JVItemBase tag is never bookmarked. Otherwise the
          // bookmark finder's Compare decides.
          if (node == null)
            throw new System.ArgumentNullException(nameof (node));
          if (!(node.Tag is JVItemBase))
            return false;
          return this._findObjectByBookmark.Compare(node);
		}
		//-----------------------------------------------------------------------------
        /// <summary>
        /// Bookmark_ValueNeeded
        /// </summary>
		public void Bookmark_ValueNeeded(object sender, Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeControlValueEventArgs e)
		{
			e.Value = IsBookmarked(e.Node);
		}
		//-----------------------------------------------------------------------------
        /// <summary>
        /// Bookmark_ValuePushed
        /// </summary>
		public  void Bookmark_ValuePushed(object sender, Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeControlValueEventArgs e)
		{
	    	// A null value counts as not bookmarked.
	    	bool bookmarked	= e.Value != null ? (bool) e.Value : false;

			JVItemBase item = e.Node.Tag as JVItemBase;
			if (item == null || _findObjectByBookmark == null)
				return;

	    	bool curBookmarked	= _findObjectByBookmark.Compare(e.Node);

	    	// The set is changed only when the requested state differs from the current one, so a
	    	// repeated push neither adds the item twice nor removes it twice.
	    	if (bookmarked != curBookmarked) 
	    	{
	    		if (bookmarked)
	    		{
	    			_findObjectByBookmark.Items.Add(item);
	    		}
	    		else
	    		{
	    			_findObjectByBookmark.Items.Remove(item);
	    		}
	    	}
		}

		//-----------------------------------------------------------------------------
        /// <summary>
        /// OnBookmarkToggle
        /// </summary>
		public void OnBookmarkToggle()
		{
			// Toggles the bookmark of the selected node. An empty selection or a node without a
			// model item is reported in a message box and changes nothing.
			Solnolia.Controls.UserControls.TreeListView.Tree.TreeNodeAdv selectedNode = _treeView.SelectedNode;

			if (selectedNode == null)
			{
				MessageBox.Show(this, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceView_OnBookmarkToggle_Cannot_toggle_bookmark__nothing_selected, 
								Solnolia.Common.Contracts.Environment.JVEnvironment.AppName,
								MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			

			JVItemBase item = selectedNode.Tag as JVItemBase;
			if (item == null)
			{
				MessageBox.Show(this, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceView_OnBookmarkToggle_Cannot_toggle_bookmark__invalid_selection, 
								Solnolia.Common.Contracts.Environment.JVEnvironment.AppName,
								MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}

			// The current state is read through IsBookmarked, and the node is redrawn afterwards
			// so the bookmark column shows the new state.
			if (IsBookmarked(selectedNode))
			{
				// Remove bookmark if currently bookmarked
				_findObjectByBookmark.Items.Remove(item);
			}
			else
			{
				// Add bookmark if not already bookmarked
				_findObjectByBookmark.Items.Add(item);
			}

			// Visualise bookmark
			_treeView.RedrawNode(selectedNode);
		}
		
		/// <summary>
		/// OnBookmarkNext
		/// </summary>
		public void OnBookmarkNext()
		{
			DoBookmark(FindDialogSearchDirection.Next);
		}
		//-----------------------------------------------------------------------------
        /// <summary>
        /// OnBookmarkPrevious
        /// </summary>
        public void OnBookmarkPrevious()
		{
			DoBookmark(FindDialogSearchDirection.Previous);
		}
		/// <summary>
		/// Empties every bookmark. The whole tree is refreshed because any node may have been
		/// showing a mark.
		/// </summary>
		internal void OnBookmarkClear()
		{
          this._findObjectByBookmark.Items.Clear();
          this._treeView.Refresh();
		}
		//-----------------------------------------------------------------------------
        /// <summary>
        /// DoBookmark
        /// </summary>
		internal void DoBookmark(FindDialogSearchDirection direction)
		{
			// The direction name is used only to build the two error messages below.
			string directionName 		= direction == FindDialogSearchDirection.Next ? "next" : "previous";
			Solnolia.Controls.UserControls.TreeListView.Tree.TreeNodeAdv selectedNode 	= _treeView.SelectedNode;

			if (selectedNode == null)
			{
				MessageBox.Show(this, string.Format("Cannot goto {0} bookmark, nothing selected", directionName), 
								Solnolia.Common.Contracts.Environment.JVEnvironment.AppName,
								MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}

			if ((selectedNode.Tag as JVItemBase) == null)
			{
				MessageBox.Show(this, string.Format("Cannot goto {0} bookmark, invalid selection", directionName), 
								Solnolia.Common.Contracts.Environment.JVEnvironment.AppName,
								MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}

			// Both search settings are reset before every search, so state and direction left over
			// from an earlier search do not carry over.
			_findObjectByBookmark.WasStartedOnce = false;
			_findObjectByBookmark.FindDialogSearchDirection = direction;

			// Search next bookmarked
			Solnolia.Controls.UserControls.TreeListView.Tree.TreeNodeAdv nextNode;
			// The search starts at the selected node. Only a Found result moves the selection and
			// scrolls the node into view; any other result leaves the selection unchanged and
			// shows nothing.
			TreeViewBase.JVTreeItemSearch.Result found = _searchHelper.Search(selectedNode, _findObjectByBookmark, out nextNode);
			if (found == TreeViewBase.JVTreeItemSearch.Result.Found)
			{
				// Highlight found node
				_treeView.SelectedNode = nextNode;

				_treeView.EnsureVisible(_treeView.SelectedNode);
			}
		}
		//-----------------------------------------------------------------------------
        public bool HasBookmarks()
		{
			// True as soon as at least one item is bookmarked.
			return _findObjectByBookmark.Items.Count > 0;
		}

		#region IJVWorkspaceView implementation
        
        public void DoBookmarkToggle()
		{
			// Can be called from any thread. Off the UI thread, the call is queued with
			// BeginInvoke to re-enter on the UI thread, and it returns before the toggle has run.
			if (this.InvokeRequired)
				this.BeginInvoke(new System.Action(DoBookmarkToggle));
			else
			{
				OnBookmarkToggle();
			}
		}
		//-----------------------------------------------------------------------------
        public void DoBookmarkNext(bool bDown)
		{
			// True goes to the next bookmark and false to the previous one. The argument travels
			// with the queued call when the method is marshalled to the UI thread.
			if (this.InvokeRequired)
				this.BeginInvoke(new System.Action<bool>(DoBookmarkNext),bDown);
			else
			{
				if (bDown)
					OnBookmarkNext();
				else
					OnBookmarkPrevious();
			}
		}
		//-----------------------------------------------------------------------------
        public void DoDeleteAllBookmarks()
		{
			// Marshalled to the UI thread in the same way before the bookmarks are cleared.
			if (this.InvokeRequired)
				this.BeginInvoke(new System.Action(DoDeleteAllBookmarks));
			else
			{
				OnBookmarkClear();
			}
		}

		#endregion
		//-----------------------------------------------------------------------------
        /// <summary>
        /// handle the conttextmenu based on the current selected item in the tree
        /// </summary>
		private ContextMenuStrip GetContextMenuStrip()
		{
			// The checks run in a fixed order and the first match wins. No selection, a
			// communication folder, or a tag of no known kind returns null, meaning no menu.
			if (_treeView.SelectedNode == null) 
				return null;
			//get the project	
			JVWorkspaceItem jvWorkspaceItem =	_treeView.SelectedNode.Tag as JVWorkspaceItem;
			if (jvWorkspaceItem != null)
			{
				                
                // Renaming the workspace is disabled when its workspace file does not exist on
                // disk.
                if(System.IO.File.Exists(jvWorkspaceItem.WorkspacePath) == false)
                {
                    this.contextRenameWorkspace.Enabled = false;
                }
				return contextMSWorkspace;
			}

			if (_treeView.SelectedNode.Tag is JVProjectItem)
			{
				return contextMSProject;
			}

			if (_treeView.SelectedNode.Tag is JVVisuFolderItem)
			{
				return contextMSVisualization;
			}

			if (_treeView.SelectedNode.Tag is JVResourcesFolderItem)
			{
				return contextMSResourcesFolder;
			}

			JVLanguagesFolderItem resLangItem = _treeView.SelectedNode.Tag as JVLanguagesFolderItem;
			if (resLangItem != null)
			{
				// Selecting deploy languages is enabled only when
				// PlatformIdentification.IsNonSTXJVERPlatform returns false for the project's
				// platform.
				_toolStripMenuItemSelectDeployLanguages.Enabled = !Solnolia.Common.JetViewSystem.Platforms.PlatformIdentification.IsNonSTXJVERPlatform(resLangItem.Project.Platform);

						return _contextMSResourceLanguages;
			}

			if (_treeView.SelectedNode.Tag is JVLanguageItem)
			{
				return _contextMSResourceLanguage;
			}

			JVObjectItem objectItem = _treeView.SelectedNode.Tag as JVObjectItem;
			if (objectItem != null)
			{
                // The three user-area object types share the attributes menu. Events and macros
                // get their own menus, and every other object type gets the generic object menu.
                switch (objectItem.ObjectType)
                {
                    case NativeObjectType.Event:
                        return contextMSEvent;
                    case NativeObjectType.Macro:
                        return contextMSMacro;
                    case NativeObjectType.UserAreaDisplay:
                    case NativeObjectType.UserAreaPanel:
                    case NativeObjectType.UserAreaWindow:
                        return contextMSAttributes;
                    default:
            			return contextMSObject;
                }
			}

			JVFileItem fileItem = null;
			// The as-cast is wrapped in a try block. A caught exception is traced and leaves
			// fileItem null, which then returns no menu.
			try
			{
				fileItem = _treeView.SelectedNode.Tag as JVFileItem;
			}
			catch(System.Exception ex)
			{
				Trace.TraceError("Error getting context menu: " + ex.Message);
			}

			if (fileItem != null)
			{
				switch (fileItem.ItemType)
				{
					// Communication folders break out of the switch and reach the final null, so
					// they get no menu.
					case WorkspaceItemType.CommunicationFolder:
						break;

					case WorkspaceItemType.Mask:
                        // Masks on a multi-display platform get their own mask menu.
                        if (Solnolia.Common.JetViewSystem.Platforms.PlatformIdentification.IsMultiDisplayPlatform(fileItem.Project.PlatformType))
                        {
                            return contextMSMaskMultiDisplay;
                        }
                        else
                        {
                            return contextMSMask;
                        }
					case WorkspaceItemType.Data:
						return contextMSOtherFile;
					case WorkspaceItemType.Image:
						return contextMSImageFile;

					case WorkspaceItemType.Folder:
						return contextMSFolder;

					// The resource menu is reset on every call: exchanging namespaces is hidden
					// and disabled, and delete is disabled. System and hardware resources only get
					// their own open image. Any other resource enables delete, and enables
					// exchange when its project has more than one resource namespace.
					case WorkspaceItemType.Resource:
						_toolStripMenuItemExchangeResourceNamespaces.Visible = false;
						_toolStripMSResourceMenuItemDelete.Enabled = false;
						_toolStripMenuItemExchangeResourceNamespaces.Enabled = false;
						if (fileItem.IsSystemResource)
							_toolStripMSResourceMenuItemOpen.Image = (System.Drawing.Image)Solnolia.JVWorkspaceView.Properties.Resources.OpenSystemResource;
						else if (fileItem.IsHardwareResource)
							_toolStripMSResourceMenuItemOpen.Image = (System.Drawing.Image)Solnolia.JVWorkspaceView.Properties.Resources.OpenHardwareResource;
						else
						{
							_toolStripMSResourceMenuItemDelete.Enabled = true;
							_toolStripMSResourceMenuItemOpen.Image = (System.Drawing.Image)Solnolia.JVWorkspaceView.Properties.Resources.OpenResource;
							if (fileItem.Project.ResourceManager.ResourceNamespaces.Count > 1)
							{
								_toolStripMenuItemExchangeResourceNamespaces.Enabled = true;
							}
						}
						return contextMSResource;
                    // Modbus TCP clients get the communication service menu, while OPC UA clients
                    // and unlisted file types share the generic file menu.
                    case WorkspaceItemType.ModbusTCPClient:
                        return contextMSCommService;

                    case WorkspaceItemType.OPCUAClient:
                        return contextMSOtherFile;

                    case WorkspaceItemType.ModbusTCPTagDatabase:
                        return contextMSTagDB;

                    default:
                        return contextMSOtherFile;
                }
			}

			// Reached only for communication folders and for tags of no known kind; null means no
			// context menu is shown.
			return null;
		}

		#region --- IJVItemView stuff ---

		/// <summary>
		/// Returns the IJVItemBase object "behind" the next tree node 
		/// or null if the next node hasn't got a defined ItemBaseType, 
		/// because the node is no VisuProject Item (e.g. Masks node, 
		/// Resources node, etc.)
		/// </summary>
		/// <returns></returns>
		public IJVItemBase GetContextNextItem()
		{
			// Returns the item held in _contextNextTreeItem as it is; nothing is computed here.
			return this._contextNextTreeItem;
		}

		#endregion
	}
}
