/*
 * Builds and runs a tabbed properties dialog for one workspace document. The pages shown depend on
 * the document type, the platform and whether user management is on. LoadData runs when the form
 * loads: it resolves the user-management object, then AddPropertyPages builds every page, and each
 * page gets the one shared PropertyChangedNotifier, which enables Apply. OK and Apply save every
 * page through the page tree, then copy deployment, user-management and boundary-line settings to
 * the loaded project. PropertiesStructConverter and PropertiesSupportedAttribute let a property
 * grid show IPropertiesDataStruct values as display text and decide whether each one expands.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Solnolia.Common;
using Solnolia.Common.Components.ComponentModel;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.DataTypes.Properties;
using Solnolia.Common.JetViewSystem.Compiler;
using Solnolia.Common.JetViewSystem.Deployment;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.Controls;
using Solnolia.Controls.Configuration;
using Solnolia.Controls.Dialogs;
using Solnolia.Controls.UserControls.PropertyPageTree;
using Solnolia.JetUserManagementDotNet;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.JVDotNetApplications.Dialogs.Properties
{
	/// <summary>
	/// Summary of DlgUCProperties.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class DlgUCProperties : StorableForm
	{
		#region fields

		/// <summary>
		/// PropertiesDotNetParameter structure
		/// </summary>
		private readonly PropertiesDotNetParameter _propertiesDotNetParameter;

		/// <summary>
		/// Deploy options instance
		/// </summary>
		private Deployment.PropertiesDeployment _propertiesDeployment;

		/// <summary>
		/// Object to manage user settings
		/// </summary>
		private JetUserManagement _jetUserManagement;

		/// <summary>
		/// Representation of the jver settings
		/// </summary>
		private Dialogs.Properties.JVER.PropertiesJVER _propertiesJver;

		/// <summary>
		/// Set only for installer documents on a JVER Linux platform whose template has the
		/// notification policy enabled; otherwise it stays null.
		/// </summary>
		private Notifications.PropertiesNotifications _propertiesNotifications;

		/// <summary>
		/// Kept so ButtonOkClick can check DataIsValid before saving; null for document types that
		/// get no object-templates page.
		/// </summary>
		private ObjectTemplates.PropertiesObjectTemplates _propertiesObjectTemplates;

		/// <summary>
		/// Notifies that the state of a property has changed, but not applied
		/// </summary>
		private readonly PropertyChangedNotifier _propertyChangedNotifier;

		/// <summary>
		/// Hosts every first-level page; SavePropertyPages(null) on it stores all page values at
		/// once.
		/// </summary>
		private Controls.UserControls.PropertyPageTree.PropertyPageTree m_PropertyPageTree;
		public Button m_ButtonOK;
		public Button m_ButtonCancel;
		public Button m_ButtonApply;

		/// <summary>
		/// Designer container, disposed in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;
		#endregion fields

		#region constructor/destructor

		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="sPropertiesDotNetParameter">the PropertiesDotNetParameter structure</param>
		/// <param name="sDeploymentOptions">A deployment options instance</param>
		/// <param name="compilerOptions">A compiler options instance</param>
		public DlgUCProperties(PropertiesDotNetParameter sPropertiesDotNetParameter, DeploymentOptions sDeploymentOptions, CompilerOptions compilerOptions)
		{
			// Must come first, because the handlers wired below need the buttons it creates.
			InitializeComponent();
			_propertiesDotNetParameter = sPropertiesDotNetParameter;
			DeployOptions = sDeploymentOptions;
			CompilerOptions = compilerOptions;
			// A single notifier is handed to every page, so a change on any page enables the one
			// Apply button.
			_propertyChangedNotifier = new PropertyChangedNotifier();

			// OK is wired here, while Apply is wired in InitializeComponent; OK's DialogResult.OK
			// is also set there.
			m_ButtonOK.Click += ButtonOkClick;
			_propertyChangedNotifier.PropertyChanged += PropertyChangedNotifierPropertyChanged;

		
		}

		/// <summary>
		/// Called when OnLoad is raised
		/// </summary>
		/// <param name="e">Event arguments</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			LoadData();
			Text = "Properties";
		}

		/// <summary>
		/// Loads all data and adds all property pages
		/// </summary>
		public void LoadData()
		{
			// ICD documents never get a user-management object, so for them _jetUserManagement
			// stays null.
			if (_propertiesDotNetParameter.DocType != WorkspaceItemType.ICD)
			{
				JVPlatformTemplate platform = JVPlatformMgr.GetPlatformTemplate(_propertiesDotNetParameter.PlatformID);
				if (platform != null)
				{
					if (platform.IsUserManagementEnabled())
					{
						// A loaded project's own user-management instance is preferred, so the
						// pages edit the same object the project uses.
						JVProjectItem project = Model.Instance.GetProjectFromGuid(_propertiesDotNetParameter.ProjectGuid);
						if (project != null)
						{
							_jetUserManagement = project.JetUserManagement;
						}
						else
						{
							// The project isn't loaded yet, so create the object manually
							_jetUserManagement = new JetUserManagement(_propertiesDotNetParameter.ProjectPath);
						}
					}
				}
			}

			// With no platform template, or with user management disabled, _jetUserManagement is
			// still null here, so the user-management page is skipped and the JVER page receives
			// null.
			AddPropertyPages();
			// Turned on only after every page exists and holds the shared notifier.
			_propertyChangedNotifier.NoficationAllowed = true;
		}

		#endregion constructor/destructor

		#region public methods

		#endregion public methods

		#region event handling

		/// <summary>
		/// Called when the OK button is clicked
		/// </summary>
		/// <param name="sender">The sender</param>
		/// <param name="e">Event arguments</param>
		private void ButtonOkClick(object sender, EventArgs e)
		{
			// The OK button carries DialogResult.OK, which is applied before Click is raised;
			// setting None keeps the dialog open so invalid template data can be corrected.
			if (_propertiesObjectTemplates != null && !_propertiesObjectTemplates.DataIsValid()) {
				this.DialogResult = DialogResult.None;
				return;
			}

			// The wait cursor covers the save and model updates and is reset at the end.
			Cursor = Cursors.WaitCursor;
			m_PropertyPageTree.SavePropertyPages(null);

			// The deployment page is created only for installer documents, so
			// _propertiesDeployment is not null inside this branch; its options are read after the
			// pages are saved.
			if(_propertiesDotNetParameter.DocType.Equals(WorkspaceItemType.INSTALLER))
			{
				DeployOptions = _propertiesDeployment.DeployOptions;
				var projectGuid = Model.Instance.GetGuidFromProjectPath(_propertiesDotNetParameter.ProjectPath);
				var projectItem = Model.Instance.GetProjectFromGuid(projectGuid);
				if (projectItem != null)
				{
					projectItem.JetUserManagement.ReloadData();

					// NeedsWorkingSet is copied only when that option is visible for this project.
					if (_propertiesDotNetParameter.ProjectNeedsAWorkingSetIsVisible)
						projectItem.NeedsWorkingSet = _propertiesDotNetParameter.ProjectNeedsAWorkingSet;
				}
				// Runs even when no loaded project matches, using the GUID looked up from the
				// project path.
				Model.Instance.SetLanguagesNotToDeploy(projectGuid, DeployOptions.GetLanguagesNotToDeploy());
			}

			// _propertiesJver is null unless the platform is a JVER platform; DPC documents can
			// have a JVER page, but its boundary-line value is not copied here.
			if (_propertiesDotNetParameter.DocType.Equals(WorkspaceItemType.BVP) || _propertiesDotNetParameter.DocType.Equals(WorkspaceItemType.INSTALLER))
			{
				var projectGuid = Model.Instance.GetGuidFromProjectPath(_propertiesDotNetParameter.ProjectPath);
				var projectItem = Model.Instance.GetProjectFromGuid(projectGuid);
				if (projectItem != null && _propertiesJver != null) {
					projectItem.DrawBoundaryLinesInwards = _propertiesJver.JVERData.ComponentsDataValue.DrawBoundaryLinesInwards;
				}
			}

			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Called when the Apply button is clicked
		/// </summary>
		/// <param name="sender">The sender</param>
		/// <param name="e">Event arguments</param>
		private void ButtonApplyClick(object sender, EventArgs e)
		{
			// Unlike OK, Apply runs no DataIsValid check on the object-templates page, and the
			// dialog stays open.
			Cursor = Cursors.WaitCursor;
			m_PropertyPageTree.SavePropertyPages(null);

			if (_propertiesDotNetParameter.DocType.Equals(WorkspaceItemType.INSTALLER))
			{
				DeployOptions = _propertiesDeployment.DeployOptions;
				var projectGuid = Model.Instance.GetGuidFromProjectPath(_propertiesDotNetParameter.ProjectPath);
				var projectItem = Model.Instance.GetProjectFromGuid(projectGuid);
				if (projectItem != null)
				{
					projectItem.JetUserManagement.ReloadData();

					if (_propertiesDotNetParameter.ProjectNeedsAWorkingSetIsVisible)
						projectItem.NeedsWorkingSet = _propertiesDotNetParameter.ProjectNeedsAWorkingSet;
				}
				Model.Instance.SetLanguagesNotToDeploy(projectGuid, DeployOptions.GetLanguagesNotToDeploy());
			}

			if (_propertiesDotNetParameter.DocType.Equals(WorkspaceItemType.BVP) ||
				_propertiesDotNetParameter.DocType.Equals(WorkspaceItemType.INSTALLER))
			{
				var projectGuid = Model.Instance.GetGuidFromProjectPath(_propertiesDotNetParameter.ProjectPath);
				var projectItem = Model.Instance.GetProjectFromGuid(projectGuid);
				if (projectItem != null && _propertiesJver != null)
				{
					projectItem.DrawBoundaryLinesInwards = _propertiesJver.JVERData.ComponentsDataValue.DrawBoundaryLinesInwards;
				}
			}

			// Apply stays disabled until the notifier next reports a change.
			m_ButtonApply.Enabled = false;
			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Called when a property has changed
		/// </summary>
		/// <param name="sender">The sender</param>
		/// <param name="e">Event arguments</param>
		private void PropertyChangedNotifierPropertyChanged(object sender, EventArgs e)
		{
			// Re-enables Apply after any change raised through the shared notifier.
			if (!m_ButtonApply.Enabled)
				m_ButtonApply.Enabled = true;
		}

		#endregion event handling

		#region helpers

		/// <summary>
		/// Adds all property pages
		/// </summary>
		private void AddPropertyPages()
		{
			// The page order here is the order in the tree. For example, a BVP document on a JVER
			// platform gets General, JVER and Object templates, while an installer can get every
			// page.
			AddGeneralPropertyPage();
			AddDeploymentPropertyPage();
			//Jver must be after deployment since it needs a deployment object reference
			AddJverPropertyPage();
			AddUserManagementPropertyPage();
			AddNotificationsPropertyPage();
			AddObjectTemplatesPropertyPage();
			AddCompilerPropertyPage();
			// After the pages are built, the JVER page receives the deployment page, which is null
			// for anything but installer documents.
			_propertyChangedNotifier.NoficationAllowed = true;
			if (_propertiesJver != null)
			{
				_propertiesJver.PropertiesDeployment = _propertiesDeployment;
			}
		}

		/// <summary>
		/// Adds general property page
		/// </summary>
		private void AddGeneralPropertyPage()
		{
			// General is the one page added for every document type, and it starts selected.
			var page = new Dialogs.Properties.General.PropertiesGeneral(_propertiesDotNetParameter);

			page.PropertyChangedNotifier = _propertyChangedNotifier;
			m_PropertyPageTree.AddFirstLevelPropertyPage(page);
			m_PropertyPageTree.SelectPropertyPage(page);
		}

		/// <summary>
		/// Adds deployment property page
		/// </summary>
		private void AddDeploymentPropertyPage()
		{
			// Installer documents only.
			if (!_propertiesDotNetParameter.DocType.Equals(WorkspaceItemType.INSTALLER))
				return;

			_propertiesDeployment = new Deployment.PropertiesDeployment(_propertiesDotNetParameter, DeployOptions);

			if (_propertiesDeployment == null)
				return;

			_propertiesDeployment.PropertyChangedNotifier = _propertyChangedNotifier;
			m_PropertyPageTree.AddFirstLevelPropertyPage(_propertiesDeployment);
		}

		/// <summary>
		/// Adds JVER property page
		/// </summary>
		private void AddJverPropertyPage()
		{
			// Only installer, BVP and DPC documents on a JVER platform get this page; it receives
			// _jetUserManagement, which may be null.
			if (!_propertiesDotNetParameter.DocType.Equals(WorkspaceItemType.INSTALLER) &&
				!_propertiesDotNetParameter.DocType.Equals(WorkspaceItemType.BVP) &&
				!_propertiesDotNetParameter.DocType.Equals(WorkspaceItemType.DPC))
				return;

			if (!PlatformIdentification.IsJVERPlatform(_propertiesDotNetParameter.PlatformID, false))
				return;

			_propertiesJver = new JVER.PropertiesJVER(_propertiesDotNetParameter, _jetUserManagement);

			if (_propertiesJver == null)
				return;

			_propertiesJver.PropertyChangedNotifier = _propertyChangedNotifier;
			m_PropertyPageTree.AddFirstLevelPropertyPage(_propertiesJver);
		}

		/// <summary>
		/// Adds user management property page
		/// </summary>
		private void AddUserManagementPropertyPage()
		{
			// Needs both an installer document and a user-management object from LoadData.
			if (!_propertiesDotNetParameter.DocType.Equals(WorkspaceItemType.INSTALLER))
				return;

			if (_jetUserManagement == null)
				return;

			var page = new UserManagement.PropertiesUserManagement(_propertiesDotNetParameter, _jetUserManagement);

			page.PropertyChangedNotifier = _propertyChangedNotifier;
			// The inner page control gets the notifier as well, so edits made inside it also
			// enable Apply.
			page.PropertyPageUserManagement.PropertyChangedNotifier = _propertyChangedNotifier;

			m_PropertyPageTree.AddFirstLevelPropertyPage(page);
		}

		/// <summary>
		/// Adds notifications property page
		/// </summary>
		private void AddNotificationsPropertyPage()
		{
			// Three gates: installer document, JVER Linux platform, and a platform template with
			// the notification policy enabled.
			if (!_propertiesDotNetParameter.DocType.Equals(WorkspaceItemType.INSTALLER))
				return;

			if (!PlatformIdentification.IsJVERLinuxPlatform(_propertiesDotNetParameter.PlatformID))
				return;

			JVPlatformTemplate platform = JVPlatformMgr.GetPlatformTemplate(_propertiesDotNetParameter.PlatformID);
			if (platform == null || !platform.IsNotificationPolicyEnabled())
				return;

			_propertiesNotifications = new Notifications.PropertiesNotifications(_propertiesDotNetParameter);

			_propertiesNotifications.PropertyChangedNotifier = _propertyChangedNotifier;
			if (_propertiesNotifications == null)
				return;

			m_PropertyPageTree.AddFirstLevelPropertyPage(_propertiesNotifications);
		}

		/// <summary>
		/// Adds object templates property page
		/// </summary>
		private void AddObjectTemplatesPropertyPage()
		{
			// Added for installer, BVP, DPC and safety-configurator documents.
			if (!_propertiesDotNetParameter.DocType.Equals(WorkspaceItemType.INSTALLER) &&
				!_propertiesDotNetParameter.DocType.Equals(WorkspaceItemType.BVP) &&
				!_propertiesDotNetParameter.DocType.Equals(WorkspaceItemType.DPC) &&
				!_propertiesDotNetParameter.DocType.Equals(WorkspaceItemType.SAFETY_CONFIGURATOR))
			{
				return;
			}

			_propertiesObjectTemplates = new ObjectTemplates.PropertiesObjectTemplates(_propertiesDotNetParameter);

			_propertiesObjectTemplates.PropertyChangedNotifier = _propertyChangedNotifier;
			m_PropertyPageTree.AddFirstLevelPropertyPage(_propertiesObjectTemplates);
		}

		/// <summary>
		/// Adds compiler page
		/// </summary>
		private void AddCompilerPropertyPage()
		{
			// Installer documents only; the page works on the CompilerOptions passed to the
			// constructor.
			if (!_propertiesDotNetParameter.DocType.Equals(WorkspaceItemType.INSTALLER))
				return;

			var propertiesCompiler = new Compiler.PropertiesPageCompiler(_propertiesDotNetParameter, CompilerOptions);

			propertiesCompiler.PropertyChangedNotifier = _propertyChangedNotifier;
			m_PropertyPageTree.AddFirstLevelPropertyPage(propertiesCompiler);
		}

		#endregion helpers

		#region properties

		/// <summary>
		/// Gets or sets the deploy options instance
		/// </summary>
		public DeploymentOptions DeployOptions { get; set; }


		/// <summary>
		/// Gets or sets the compiler options instance
		/// </summary>
		public CompilerOptions CompilerOptions { get; set; }

		#endregion properties

		#region design

		/// <summary>
		/// Only the designer container is disposed here; the controls added to Controls are
		/// disposed by the base form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Forms Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgUCProperties));
			this.m_ButtonOK = new System.Windows.Forms.Button();
			this.m_ButtonCancel = new System.Windows.Forms.Button();
			this.m_PropertyPageTree = new Solnolia.Controls.UserControls.PropertyPageTree.PropertyPageTree();
			this.m_ButtonApply = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_ButtonOK
			// 
			this.m_ButtonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_ButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_ButtonOK.Location = new System.Drawing.Point(317, 294);
			this.m_ButtonOK.Name = "m_ButtonOK";
			this.m_ButtonOK.Size = new System.Drawing.Size(75, 23);
			this.m_ButtonOK.TabIndex = 0x01;
			this.m_ButtonOK.Text = "&OK";
			// 
			// m_ButtonCancel
			// 
			this.m_ButtonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_ButtonCancel.CausesValidation = false;
			this.m_ButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_ButtonCancel.Location = new System.Drawing.Point(399, 294);
			this.m_ButtonCancel.Name = "m_ButtonCancel";
			this.m_ButtonCancel.Size = new System.Drawing.Size(75, 23);
			this.m_ButtonCancel.TabIndex = 0x02;
			this.m_ButtonCancel.Text = "&Cancel";
			// 
			// m_PropertyPageTree
			// 
			this.m_PropertyPageTree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_PropertyPageTree.Location = new System.Drawing.Point(9, 9);
			this.m_PropertyPageTree.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.m_PropertyPageTree.MinimumSize = new System.Drawing.Size(530, 275);
			this.m_PropertyPageTree.Name = "m_PropertyPageTree";
			this.m_PropertyPageTree.Size = new System.Drawing.Size(546, 278);
			this.m_PropertyPageTree.TabIndex = 0x00;
			// 
			// m_ButtonApply
			// 
			this.m_ButtonApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_ButtonApply.Enabled = false;
			this.m_ButtonApply.Location = new System.Drawing.Point(479, 294);
			this.m_ButtonApply.Name = "m_ButtonApply";
			this.m_ButtonApply.Size = new System.Drawing.Size(75, 23);
			this.m_ButtonApply.TabIndex = 0x03;
			this.m_ButtonApply.Text = "&Apply";
			this.m_ButtonApply.Click += new System.EventHandler(this.ButtonApplyClick);
			// 
			// DlgUCProperties
			// 
			this.AcceptButton = this.m_ButtonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_ButtonCancel;
			this.ClientSize = new System.Drawing.Size(567, 338);
			this.Controls.Add(this.m_ButtonApply);
			this.Controls.Add(this.m_PropertyPageTree);
			this.Controls.Add(this.m_ButtonCancel);
			this.Controls.Add(this.m_ButtonOK);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(583, 377);
			this.Name = "DlgUCProperties";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Properties";
			this.ResumeLayout(false);

		}
		
		#endregion

		#endregion
	}

	/// <summary>
	/// A simple attribute that determines if a properties grid property page
	/// should be created for a UITypeEditor.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	internal class PropertiesSupportedAttribute : Attribute
	{
		/// <summary>
		/// Read by PropertiesStructConverter.GetPropertiesSupported to decide whether a property
		/// expands in the grid.
		/// </summary>
		private readonly bool _propertiesSupported;
		public PropertiesSupportedAttribute(bool propertiesSupported)
		{
			_propertiesSupported = propertiesSupported;
		}

		public bool PropertiesSupported => _propertiesSupported;
	}

	/// <summary>
	/// Type converter for IPropertiesDataStruct values, layered on PropertySorter.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	internal class PropertiesStructConverter : PropertySorter
	{
		/// <summary>
		/// Reports IPropertiesDataStruct as a conversion target; every other target is left to the
		/// base converter.
		/// </summary>
		public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(IPropertiesDataStruct))
				return true;
			return base.CanConvertTo(context, destinationType);
		}

		/// <summary>
		/// A string request for an IPropertiesDataStruct value returns its DisplayText(); any other
		/// combination goes to the base.
		/// </summary>
		public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
				if (value is IPropertiesDataStruct)
					return (value as IPropertiesDataStruct).DisplayText();
			return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <summary>
		/// Refusing conversion from string means the grid offers no text editing for these values;
		/// they are changed through their sub-properties instead.
		/// </summary>
		public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
				return false;
			return base.CanConvertFrom(context, sourceType);
		}

		public override bool GetPropertiesSupported(System.ComponentModel.ITypeDescriptorContext context)
		{
			// Reads the attribute from context.PropertyDescriptor, so context must be non-null; a
			// property without the attribute counts as supported (true).
			var attr = (PropertiesSupportedAttribute)context.PropertyDescriptor.Attributes[typeof(PropertiesSupportedAttribute)];
			return attr == null || attr.PropertiesSupported;
		}

	}
}
