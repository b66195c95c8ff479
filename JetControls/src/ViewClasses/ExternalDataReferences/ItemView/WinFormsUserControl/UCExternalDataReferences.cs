using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media;

using Solnolia.Common.Contracts.Enum;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Solnolia.JVDotNetApplications.CommonViewClasses;
using Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.DataModels;
using Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.ViewModels;
using Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.Views;
using System.Windows.Input;
using Solnolia.JVWorkspaceModel.Hardware;

namespace Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.WinFormsUserControl
{
	/// <summary>
	/// the winforms based implementation of the control for a .net windows form application
	/// </summary>
	[Guid("02089902-A1E7-49C2-A93E-172ACB695165")]
	[ProgId("JetControls.ExternalDataReferences")]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	public class UCExternalDataReferences : System.Windows.Forms.UserControl, IUCExternalDataReferences
	{
		private bool _disposed;
		internal System.Windows.Forms.Integration.ElementHost ElementHost;
		internal bool m_isConnectedToWorkspace;	// true while connected to the workspace
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// the main window
		/// </summary>
		internal ExternalDataReferencesControl WpfControl { get; private set; }

		/// <summary>
		/// the constructor
		/// </summary>
		public UCExternalDataReferences()
		{
			m_isConnectedToWorkspace = false;
			InitializeComponent();

			WpfControl = new ExternalDataReferencesControl();
			WpfControl.ShowWaitCursor += show => { System.Windows.Forms.Cursor.Current = show ? System.Windows.Forms.Cursors.WaitCursor : System.Windows.Forms.Cursors.Default; };

			ElementHost = new System.Windows.Forms.Integration.ElementHost
			{
				Parent = this,
				Dock = DockStyle.Fill,
				Child = WpfControl,
				MinimumSize = new System.Drawing.Size(240, (int)WpfControl.DesiredSize.Height)
			};
		}

		/// <summary>
		/// executed when control will be disposed...
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Disposal runs only once, and it unsubscribes from the workspace events so the model
			// no longer holds a reference to this control.
			if (_disposed)
				return;
			_disposed = true;
			DisconnectFromWorkspace();
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// event function which is executed when workspace will be closed...
		/// </summary>
		void OnCloseWorkspace(object sender, EventArgs e)
		{
			// Unsubscribes the handler added in WorkspaceItemBaseLoaded or ConnectToWorkspace
			// before the workspace item goes away.
			if(JVWorkspaceModel.Model.Instance != null && JVWorkspaceModel.Model.Instance.WorkspaceItem != null)
				JVWorkspaceModel.Model.Instance.WorkspaceItem.ActiveProjectChanged -= ActiveProjectChanged;
			DataRepository.Instance.CloseWorkspace();
		}

		/// <summary>
		/// event function which is executed when a new item has been added to the workspace
		/// </summary>
		/// <param name="itemBase">the newly added workspace item</param>
		void WorkspaceItemAdded(JVItemBase itemBase)
		{
			// Changes are ignored while the workspace is loading; WorkspaceItemBaseLoaded adds all
			// projects at once when loading ends.
			if (JVWorkspaceModel.Model.Instance == null || JVWorkspaceModel.Model.Instance.IsLoading || JVWorkspaceModel.Model.Instance.WorkspaceItem == null)
				return;
			JVTagDbFileItem tagDbFileItem = itemBase as JVTagDbFileItem;
			JVProjectItem project = tagDbFileItem?.Project;
			if (project != null && tagDbFileItem.TagDBFile != null)
			{
				SplashScreenControl.RemoveSplashScreenCtrl(this);
				DataRepository.Instance.AddTagDbFile(project, tagDbFileItem.TagDBFile);
			}
			// An item can be a tag database or an OPC UA connection, so both casts are tried
			// without an else.
			JVOpcUaEndpointItem opcUaEndpointItem = itemBase as JVOpcUaEndpointItem;
			project = opcUaEndpointItem?.Project;
			if (project != null)
			{
				SplashScreenControl.RemoveSplashScreenCtrl(this);
				DataRepository.Instance.AddOpcUaConnection(project, opcUaEndpointItem);
			}
		}

		/// <summary>
		/// event function which is executed when an item has been removed to the workspace
		/// </summary>
		/// <param name="itemBase">the workspace item which has been removed</param>
		void WorkspaceItemRemoved(JVItemBase itemBase)
		{
			if (JVWorkspaceModel.Model.Instance == null || JVWorkspaceModel.Model.Instance.IsLoading || JVWorkspaceModel.Model.Instance.WorkspaceItem == null)
				return;

			JVTagDbFileItem tagDbFileItem = itemBase as JVTagDbFileItem;
			JVProjectItem project = tagDbFileItem?.Project;
			if (project != null && tagDbFileItem.TagDBFile != null)
			{
				SplashScreenControl.RemoveSplashScreenCtrl(this);
				DataRepository.Instance.RemoveTagDbFile(project, tagDbFileItem.TagDBFile);
			}
			else
			{
				JVOpcUaEndpointItem opcUaEndpointItem = itemBase as JVOpcUaEndpointItem;
				project = opcUaEndpointItem?.Project;
				if (project != null)
				{
					SplashScreenControl.RemoveSplashScreenCtrl(this);
					DataRepository.Instance.RemoveOpcUaConnection(project, opcUaEndpointItem);
				}
				else
				{
					// Only items that are neither tag databases nor OPC UA connections are checked
					// as a project to remove.
					project = itemBase as JVProjectItem;
					if (project != null)
						DataRepository.Instance.RemoveProject(project);
				}
			}
		}

		/// <summary>
		/// event function which is executed when the workspace has been build up
		/// </summary>
		/// <param name="itemBase">the binary model of this app</param>
		void WorkspaceItemBaseLoaded(JVItemBase itemBase)
		{
			JVWorkspaceItem wsItem = itemBase as JVWorkspaceItem;
			if (wsItem == null)
				return;
			// Subscribes on every load event; repeated loads of the same workspace item would add
			// the handler more than once.
			wsItem.ActiveProjectChanged += ActiveProjectChanged;
			SplashScreenControl.RemoveSplashScreenCtrl(this);
			var lProject = JVWorkspaceModel.Model.Instance.WorkspaceItem.Projects;
			if (lProject.Count < 1)
				SplashScreenControl.CreateSplashScreen(this, "", "No Projects available", null);
			else
			{
				foreach (var project in lProject)
				{
					DataRepository.Instance.AddProject(project);
				}
			}

			var active = JVWorkspaceModel.Model.Instance.GetActiveProject();
			// A project becomes active in the view only if it has at least one tag database.
			if (active != null && active.GetTagDBFiles().Count > 0)
				MainViewModel.Instance.SetActiveProject(active);
		}

		/// <summary>
		/// event function which is executed when the active project is changed
		/// </summary>
		/// <param name="project">the project which becomes active</param>
		void ActiveProjectChanged(JVProjectItem project)
		{
			MainViewModel.Instance.SetActiveProject(project);
		}

		/// <summary>
		/// check if some content is available
		/// </summary>
		void CheckContent()
		{
			// Unlike ConnectToWorkspace, this does not check Model.Instance for null before using
			// it.
			if (JVWorkspaceModel.Model.Instance.WorkspaceItem == null)
				return;
			var lProject = JVWorkspaceModel.Model.Instance.WorkspaceItem.Projects;
			foreach (var project in lProject)
			{
				DataRepository.Instance.AddProject(project);
			}

			var active = JVWorkspaceModel.Model.Instance.GetActiveProject();
			if (active != null && active.GetTagDBFiles().Count > 0)
				MainViewModel.Instance.SetActiveProject(active);
		}

		/// <summary>
		/// connects to the workspace events and loads the current content
		/// </summary>
		void ConnectToWorkspace()
		{
			// Showing the control again only reloads the content; the subscriptions are made just
			// once.
			if (m_isConnectedToWorkspace)
			{
				CheckContent();
				return;
			}
			// The flag is set after the null check, so if the model was missing, a later call
			// subscribes once it exists.
			if (JVWorkspaceModel.Model.Instance == null)
				return;
			m_isConnectedToWorkspace = true;
			JVWorkspaceModel.Model.Instance.ItemLoaded += WorkspaceItemBaseLoaded;
			JVWorkspaceModel.Model.Instance.ItemAdded += WorkspaceItemAdded;
			JVWorkspaceModel.Model.Instance.ItemRemoved += WorkspaceItemRemoved;
			JVWorkspaceModel.Model.Instance.OnCloseWorkspace += OnCloseWorkspace;
			if (JVWorkspaceModel.Model.Instance.WorkspaceItem != null)
				JVWorkspaceModel.Model.Instance.WorkspaceItem.ActiveProjectChanged += ActiveProjectChanged;

			CheckContent();
		}


		/// <summary>
		/// disconnects from the workspace events and clears the models
		/// </summary>
		void DisconnectFromWorkspace()
		{
			if (!m_isConnectedToWorkspace)
				return;
			m_isConnectedToWorkspace = false;

			if (JVWorkspaceModel.Model.Instance == null)
				return;
			JVWorkspaceModel.Model.Instance.ItemLoaded -= WorkspaceItemBaseLoaded;
			JVWorkspaceModel.Model.Instance.ItemAdded -= WorkspaceItemAdded;
			JVWorkspaceModel.Model.Instance.ItemRemoved -= WorkspaceItemRemoved;
			JVWorkspaceModel.Model.Instance.OnCloseWorkspace -= OnCloseWorkspace;
			if (JVWorkspaceModel.Model.Instance.WorkspaceItem != null)
				JVWorkspaceModel.Model.Instance.WorkspaceItem.ActiveProjectChanged -= ActiveProjectChanged;

			// Clears the shared repository and main view model, which all views using these
			// singletons share.
			DataRepository.Instance.ClearModels();
			MainViewModel.Instance.Clear();
		}

		/// <summary>
		/// event which is triggered if the control is visible
		/// </summary>
		/// <param name="isVisible">if true, is becomes visible</param>
		public void OnVisibilityChanged(bool isVisible)
		{
			// Runs on both showing and hiding; the isVisible value is not used.
			ConnectToWorkspace();
		}

		/// <summary>
		/// shows the selected TagDbFile in the content if available
		/// </summary>
		/// <param name="guidProject">the project guid</param>
		/// <param name="guidTagDbItem">the TagDbItem guid</param>
		/// <returns>true on success</returns>
		public bool OpenTagDbFile(Guid guidProject, Guid guidTagDbItem)
		{
			// The project is looked up first; if it or the tag database is not found, the method
			// returns false and nothing changes.
			JVProjectItem project = JVWorkspaceModel.Model.Instance.GetProjectFromGuid(guidProject);
			if (project == null)
				return false;

			List<JVFileItem> items = JVWorkspaceModel.Model.Instance.GetFileItemsByType(project, WorkspaceItemType.JetFileTAE, true);
			foreach (var item in items)
			{
				JVTagDbFileItem tagDbFileItem = item as JVTagDbFileItem;
				if (tagDbFileItem != null && tagDbFileItem.Guid == guidTagDbItem)
				{
					MainViewModel.Instance.SelectedProjectOrJdeFile(project, tagDbFileItem.TagDBFile);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// initialize the control
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// UCExternalDataReferences
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "UCExternalDataReferences";
			this.Size = new System.Drawing.Size(341, 179);
			this.ResumeLayout(false);
		}
	}
}
