/*
 * Backs a property grid with the deployment settings of one project, using two stores. The first
 * is a DeploymentOptions object. The second is a device XML file in the project's folder. The
 * constructor hides property groups that the platform does not use and fills the target combo box.
 * LoadData then builds one data container per deployment target and fills every group from both
 * stores. SaveData writes the groups back. Groups the constructor hid are skipped on both load and
 * save, because each step checks IsPropertyUnfiltered. The three target containers are filesystem,
 * FTP and CAN. The selected combo item decides which container is the active target. Nested
 * containers share the PropertyChangedNotifier reference that exists when LoadData runs, and
 * GetValuesCollection hands the grid its dropdown lists by name.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Design;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using Solnolia.Common.Components.ComponentModel;
using Solnolia.Common.Components.FileUtils;
using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Extensions;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Properties;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.JetViewSystem.Deployment;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.Controls.JetUITypeEditor;
using Solnolia.Controls.UserControls.PropertyPageTree;
using Solnolia.JVDotNetApplications.Dialogs.Properties.Deployment.Jet32ScanCANDevice;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.ResourceManagement;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using System.Xml.Linq;
using StandardValuesCollection = System.ComponentModel.TypeConverter.StandardValuesCollection;

namespace Solnolia.JVDotNetApplications.Dialogs.Properties.Deployment
{
	/// <summary>
	/// Expected call order is constructor, LoadData, then SaveData. Several setters below write
	/// straight into the DeploymentOptions object, so they take effect even if SaveData is never
	/// called.
	/// </summary>
	[ComVisibleAttribute(false)]
	[TypeConverter(typeof (PropertySorter))]
	internal class DeploymentData : PropertyFilter, IJetTypeListConverterConformable
	{
		private ProtectedFilesAndFoldersData _excludedDeploymentFilesAndFoldersData;
		private CANData _canData;
		private PostDeploymentData _postDeploymentData;
		private ComboBox _comboBoxDeploymentTarget;
		private DeploymentOptions _deploymentOptions;
		/// <summary>
		/// The container shown under Deployment Target. It is set by ChangeDeploymentTarget and
		/// read by both Target and ActiveDeploymentTarget.
		/// </summary>
		private IPropertiesDataStruct _activeDeploymentTarget;
		private PlatformType _platformType;
		private string _projectPath;
		/// <summary>
		/// Full path of JVERDeviceCE.xml in the project's folder, set by LoadData. Dialog size,
		/// input dialog settings and window placement all read and write this file.
		/// </summary>
		private string _dataPathJver;
		private StringCollection _scalingAspectRatioModeStringCollection;
		private StandardValuesCollection _scalingAspectRatioModeStandardValuesCollection;
		/// <summary>
		/// -1 is not a member value. It marks that LoadScalingAspectRatioMode has not run yet, and
		/// GetScalingAspectRatioMode returns it unchanged in that case.
		/// </summary>
		private ScalingAspectRatioMode _scalingAspectRatioMode = (ScalingAspectRatioMode) (-1);
		private UserManagmentDialogSize _userManagmentDialogSize;
		private StandardValuesCollection _userManagementDlgSizeColl;
		private FilesystemData _filesystemData;
		private FTPData _ftpData;
		private InputDialogSettingsData _inputDialogSettingsData;
		/// <summary>
		/// This is a struct, so the JVERWindowPlacement getter returns a copy. Edits reach this
		/// field only through the setter or through the Load method that assigns its members in
		/// place.
		/// </summary>
		private JVERWindowPlacementData m_sJVERWindowPlacementData;
		/// <summary>
		/// Also a struct, filled in place by LoadLanguagesData when the Languages group is shown.
		/// </summary>
		private LanguagesData _languagesData;

		#region FileUtils

		/// <summary>
		/// Copies the excluded list from the static JetFileUtils store into the grid container. The
		/// container object must already exist when this runs.
		/// </summary>
		private void LoadExcludedDeploymentFilesOrFolderData()
		{
			_excludedDeploymentFilesAndFoldersData.ProtectedFilesAndFolders =
				JetFileUtils.ExcludedDeploymentFilesAndFolders;
		}

		private void FilterExcludedDeploymentFilesAndFoldersData()
		{
		}

		/// <summary>
		/// Puts the edited list back into the static store, then persists it. The assignment must
		/// come first so the save writes the new list.
		/// </summary>
		private void SaveExcludedDeploymentFilesAndFoldersData()
		{
			JetFileUtils.ExcludedDeploymentFilesAndFolders = _excludedDeploymentFilesAndFoldersData.ProtectedFilesAndFolders;
			JetFileUtils.SaveProtectedFilesAndFolder(ProtectedFilesAndFoldersType.ExcludedDeploymentFilesAndFolders);
		}

		#region group-exclude-deploy-folders-and-files

		[PropertyOrder(501)]
		[Browsable(true)]
		[Category("Excluded Files And Folders")]
		[DisplayName("List Of Files And Folders")]
		[Description("Excluded Files And Folders will not be deployed")]
		[JetAllowResetByProperyGrid(true)]
		public ProtectedFilesAndFoldersData ExcludedDeploymentFilesAndFolders
		{
			get { return _excludedDeploymentFilesAndFoldersData; }
			set
			{
				_excludedDeploymentFilesAndFoldersData = value;
				if (PropertyChangedNotifier != null)
				{
					PropertyChangedNotifier.OnPropertyChanged("DeploymentData.ExcludedDeploymentFilesAndFolders");
				}
			}
		}

		public bool ShouldSerializeExcludedDeploymentFilesAndFoldersData()
		{
			return false;
		}

		#endregion

		#endregion

		#region CAN

		/// <summary>
		/// The CAN defaults path comes from DefaultRemotePath, which uses _projectPath. LoadData
		/// therefore has to set the project path before this runs.
		/// </summary>
		public void LoadCANData()
		{
			_canData.NodeId = DeployOptions.CANNodeId;
			_canData.Timeout = DeployOptions.CANTimeoutInMilliseconds;
			// The options keep the baud rate as an enum, but the grid property is a string. The
			// enum is turned into its description text so it matches a key of
			// BaudrateValuesMapCAN.
			_canData.Baudrate = new EnumType<BaudrateTypeCAN>(DeployOptions.CANBaudrate).Description;
			_canData.PathCAN = DeployOptions.CANLocalPath;
			_canData.DeviceId = DeployOptions.CANDeviceId;
			_canData.InterfaceID = DeployOptions.CANInterfaceId;
			_canData.Interrupt = DeployOptions.CANInterrupt;
			_canData.Port = DeployOptions.CANPort;

			_canData.DefaultPathCAN = DefaultRemotePath;
		}

		public void SaveCANData()
		{
			DeployOptions.CANNodeId = _canData.NodeId;
			DeployOptions.CANTimeoutInMilliseconds = _canData.Timeout;
			// Maps the grid text back to the enum through the description dictionary. A string
			// that is not one of its keys throws KeyNotFoundException.
			DeployOptions.CANBaudrate = _canData.BaudrateValuesMapCAN[_canData.Baudrate].EnumValue;
			DeployOptions.CANLocalPath = _canData.PathCAN;
			DeployOptions.CANDeviceId = _canData.DeviceId;
			DeployOptions.CANInterfaceId = _canData.InterfaceID;
			DeployOptions.CANInterrupt = _canData.Interrupt;
			DeployOptions.CANPort = _canData.Port;
		}

		#endregion

		#region PostDeploy

		/// <summary>
		/// Only runs when the PostDeployment group is not filtered. The command text and the
		/// project path are copied so the post-deployment editor has both.
		/// </summary>
		public void LoadPostDeploymentData()
		{
			if (IsPropertyUnfiltered("PostDeployment"))
			{
				_postDeploymentData.PostDeploymentCommand = DeployOptions.PostDeploymentCommand;
				_postDeploymentData.ProjectPath = _projectPath;
			}
		}

		public void SavePostDeploymentData()
		{
			if (IsPropertyUnfiltered("PostDeployment"))
			{
				// _deploymentOptions and DeployOptions are the same field, so this writes into the
				// object the caller passed in.
				_deploymentOptions.PostDeploymentCommand = _postDeploymentData.PostDeploymentCommand;
			}
		}

		////////////////////////////////////group-post-deployment////////////////////////////////////////////////
		[PropertyOrder(401)]
		[Browsable(true)]
		[Category("Post Deployment")]
		[Description("Command to execute when deployment finished")]
		public PostDeploymentData Command
		{
			get { return _postDeploymentData; }
			set
			{
				_postDeploymentData = value;
				if (PropertyChangedNotifier != null)
				{
					PropertyChangedNotifier.OnPropertyChanged("PostDeployment.Command");
				}
			}
		}

		public bool ShouldSerializeCommand()
		{
			return false;
		}

		////////////////////////////////////group-post-deployment-end////////////////////////////////////////////

		#endregion PostDeploy

		#region property-grid-controls

		#region ctor

		public DeploymentData(PlatformType ePlatformType, ComboBox comboBoxDeploymentTarget,
			DeploymentOptions sDeploymentOptions)
		{
			// Filtering happens here, once, before any load. ISO platforms hide the three device
			// dialog groups. Languages stays visible only on STX-JVER or ISO platforms, and
			// ScalingAspectRatioMode only on JVER STX vector platforms. The platform check with
			// false hides AutoStart.
			_comboBoxDeploymentTarget = comboBoxDeploymentTarget;
			_deploymentOptions = sDeploymentOptions;
			_platformType = ePlatformType;

			if (!PlatformIdentification.IsSTXJVERPlatform(ePlatformType, true)&&
				!PlatformIdentification.IsISOPlatform(ePlatformType, true))
			{
				AddPropertyToFilter("Languages");
			}

			if (PlatformIdentification.IsISOPlatform(ePlatformType, true))
			{
				AddPropertyToFilter("UserManagmentDialogSize");
				AddPropertyToFilter("InputDialogSettings");
				AddPropertyToFilter("JVERWindowPlacement");
			}
			if (!PlatformIdentification.IsJVERSTXVectorPlatform(ePlatformType))
			{
				AddPropertyToFilter("ScalingAspectRatioMode");
			}

			if (PlatformIdentification.IsISOPlatform(ePlatformType, false))
			{
				AddPropertyToFilter("AutoStart");
			}
			// Items are added in the order Filesystem, FTP, CAN. LoadData finds the item by its
			// description text, so the items' descriptions must match the EnumType descriptions
			// used there.
			_comboBoxDeploymentTarget.Items.Add(
				new EnumType<DeploymentTargetType>(DeploymentTargetType.Filesystem));
			_comboBoxDeploymentTarget.Items.Add(new EnumType<DeploymentTargetType>(DeploymentTargetType.FTP));
			_comboBoxDeploymentTarget.Items.Add(new EnumType<DeploymentTargetType>(DeploymentTargetType.CAN));
			if (_comboBoxDeploymentTarget.Items.Count <= 1)
				_comboBoxDeploymentTarget.Enabled = false;
		}

		#endregion

		/// <summary>
		/// Order matters in this method. _projectPath is used by InitializeDataContainer and
		/// DefaultRemotePath. The containers must exist before the Load calls fill them, and
		/// _dataPathJver must be set before the XML loads. For example, C:\Work\Demo\Demo.prj gives
		/// C:\Work\Demo\JVERDeviceCE.xml.
		/// </summary>
		public void LoadData(string strProjectPath)
		{
			_projectPath = strProjectPath;
			InitializeDataContainer();
			_dataPathJver = Path.GetDirectoryName(_projectPath) + "\\" + "JVERDeviceCE.xml";
			// The project item is looked up by the project's Guid. Only LoadLanguagesData uses it.
			Guid projectGuid = Model.Instance.GetGuidFromProjectPath(strProjectPath);
			JVProjectItem projectItem = Model.Instance.GetProjectFromGuid(projectGuid);
			LoadGeneralData();
			LoadFTPData();
			LoadFilesystemData();
			LoadCANData();
			LoadLanguagesData(projectItem);
			LoadJVERWindowPlacementData();
			LoadInputDialogSettingsData();
			LoadUserManagementDialogSize();
			LoadScalingAspectRatioMode();
			LoadPostDeploymentData();
			LoadExcludedDeploymentFilesOrFolderData();

			// FindString returns -1 when no item starts with the text, as for TargetTool. Setting
			// SelectedIndex to -1 clears the selection.
			int deploymentTargetComboIndex = _comboBoxDeploymentTarget.FindString(
				new EnumType<DeploymentTargetType>(DeployOptions.TargetType).Description);
			_comboBoxDeploymentTarget.SelectedIndex = deploymentTargetComboIndex;
			// For TargetTool no case matches, so the active target keeps whatever it held before.
			ChangeDeploymentTarget(DeployOptions.TargetType);
		}

		/// <summary>
		/// Assigning through the properties writes the same values back into the options. It also
		/// raises change notifications when a notifier is set.
		/// </summary>
		private void LoadGeneralData()
		{
			AutomaticDeployment = DeployOptions.AutoDeploy;
			AutoStart = DeployOptions.SetProjectAsStartupProject;
		}

		/// <summary>
		/// Builds fresh containers on every call, so repeating LoadData drops unsaved grid edits.
		/// The notifier reference is copied now; setting PropertyChangedNotifier later does not
		/// reach these containers.
		/// </summary>
		private void InitializeDataContainer()
		{
			_filesystemData = new FilesystemData(_projectPath);
			_filesystemData.PropertyChangedNotifier = PropertyChangedNotifier;

			_ftpData = new FTPData();
			_ftpData.PropertyChangedNotifier = PropertyChangedNotifier;

			_canData = new CANData();
			_canData.PropertyChangedNotifier = PropertyChangedNotifier;

			_inputDialogSettingsData = new InputDialogSettingsData();
			_inputDialogSettingsData.PropertyChangedNotifier = PropertyChangedNotifier;

			// The dialog size starts at Size800x480. LoadUserManagementDialogSize writes this
			// value into the file when the attribute is absent, and
			// ShouldSerializeUserManagmentDialogSize compares against it.
			_userManagmentDialogSize = Solnolia.Common.DataTypes.Properties.UserManagmentDialogSize.Size800x480;
			_userManagementDlgSizeColl = new StandardValuesCollection(_userManagmentDialogSize.GetDescriptionValues());
		}

		/// <summary>
		/// Save steps mirror the load steps, except that the scaling mode has no save step here;
		/// callers read it through GetScalingAspectRatioMode. Filtered groups return without
		/// touching their store.
		/// </summary>
		public void SaveData()
		{
			SaveGeneralData();
			SaveFTPData();
			SaveFilesystemData();
			SaveCANData();
			SaveLanguagesData();
			SaveJVERWindowPlacementData();
			SaveInputDialogSettingsData();
			SaveUserManagementDialogSize();
			SavePostDeploymentData();
			SaveExcludedDeploymentFilesAndFoldersData();
		}

		/// <summary>
		/// The target type comes from the combo selection rather than from the active container.
		/// AutoStart needs no line here because its setter already writes into the options.
		/// </summary>
		private void SaveGeneralData()
		{
			EnumType<DeploymentTargetType> selectedItem = (EnumType<DeploymentTargetType>) _comboBoxDeploymentTarget.SelectedItem;
			_deploymentOptions.TargetType = selectedItem.EnumValue;
			_deploymentOptions.AutoDeploy = AutomaticDeployment;
		}

		#region group-deploy-target-selection

		/// <summary>
		/// Switches which container the grid shows. The assignment goes through
		/// ActiveDeploymentTarget, so a change notification is raised.
		/// </summary>
		public void ChangeDeploymentTarget(DeploymentTargetType eDeploymentTargetType)
		{
			switch (eDeploymentTargetType)
			{
				case DeploymentTargetType.Filesystem:
					ActiveDeploymentTarget = _filesystemData;
					break;
				case DeploymentTargetType.FTP:
					ActiveDeploymentTarget = _ftpData;
					break;
				case DeploymentTargetType.CAN:
					{
						ActiveDeploymentTarget = _canData;
						break;
					}
				case DeploymentTargetType.TargetTool:
					break;
			}
		}

		#endregion

		#region group-general-deploy-settings

		[PropertyOrder(101)]
		[Browsable(true)]
		[DefaultValue(true)]
		[Category("General")]
		[DisplayName("Autostart")]
		[Description("Project to be launched automaticly on display startup")]
		public bool AutoStart
		{
			// No backing field of its own: reads and writes go straight to the options object.
			get { return _deploymentOptions.SetProjectAsStartupProject; }
			set
			{
				_deploymentOptions.SetProjectAsStartupProject = value;
				if (PropertyChangedNotifier != null)
				{
					PropertyChangedNotifier.OnPropertyChanged("DeploymentData.AutoStart");
				}
			}
		}

		[PropertyOrder(102)]
		[Browsable(true)]
		[DefaultValue(false)]
		[Category("General")]
		[DisplayName("Automatic Deployment")]
		[Description("Project to be deployed automaticly after build")]
		public bool AutomaticDeployment
		{
			// Like AutoStart, this setting has no separate field and lives only in the options
			// object.
			get { return _deploymentOptions.AutoDeploy; }
			set
			{
				_deploymentOptions.AutoDeploy = value;
				if (PropertyChangedNotifier != null)
				{
					PropertyChangedNotifier.OnPropertyChanged("DeploymentData.AutomaticDeployment");
				}
			}
		}

		#endregion

		#region group-deploy-target

		[Browsable(true)]
		[Category("Deployment Target")]
		[Description("Active Deployment Target")]
		[TypeConverter(typeof (PropertiesStructConverter))]
		public object Target
		{
			get { return _activeDeploymentTarget; }
			set
			{
				// Target and ActiveDeploymentTarget share this field but raise different
				// notification names.
				_activeDeploymentTarget = value as IPropertiesDataStruct;
				if (PropertyChangedNotifier != null)
				{
					PropertyChangedNotifier.OnPropertyChanged("DeploymentData.Target");
				}
			}
		}

		[Browsable(false)]
		public IPropertiesDataStruct ActiveDeploymentTarget
		{
			get { return _activeDeploymentTarget; }
			set
			{
				_activeDeploymentTarget = value;
				if (PropertyChangedNotifier != null)
				{
					PropertyChangedNotifier.OnPropertyChanged("DeploymentData.ActiveDeploymentTarget");
				}
			}
		}

		[Browsable(false)]
		public string DefaultRemotePath
		{
			get
			{
				// Returns an empty string only while no options object is set; otherwise it always
				// builds a path.
				if (DeployOptions == null)
				{
					return string.Empty;
				}

				return DeployOptions.SystemRoot + DeployOptions.DefaultFolder +
				       Path.GetFileNameWithoutExtension(_projectPath) + "\\";
			}
		}

		public bool ShouldSerializeTarget()
		{
			return false;
		}

		#endregion

		#endregion

		#region properties

		#region DeploymentOptions

		/// <summary>
		/// The same field the constructor set. Replacing it after LoadData changes where setters
		/// write, but the containers are not reloaded.
		/// </summary>
		[Browsable(false)]
		public DeploymentOptions DeployOptions
		{
			get { return _deploymentOptions; }
			set { _deploymentOptions = value; }
		}

		#endregion

		/// <summary>
		/// Returns the value set by LoadScalingAspectRatioMode or the grid, or -1 cast to the enum
		/// if neither has run.
		/// </summary>
		internal ScalingAspectRatioMode GetScalingAspectRatioMode()
		{
			return _scalingAspectRatioMode;
		}

		#region PropertyChangedNotifier

		[Browsable(false)]
		public PropertyChangedNotifier PropertyChangedNotifier { get; set; }

		#endregion

		#region  UserManagmentDialogSize

		[PropertyOrder(290)]
		[Browsable(true)]
		[Category("ER Device Configuration")]
		[DisplayName("User Management Dialogs")]
		[Description("Select the Font depended size of the User Management Dialogs, like the Login Dialog or User List Dialog")]
		[TypeConverter(typeof (JetStringListConverter))]
		[PropertyJetStringList("UserManagementDlgSizeColl")]
		public string UserManagmentDialogSize
		{
			get { return _userManagmentDialogSize.ToDescription(); }
			set
			{
				_userManagmentDialogSize = _userManagmentDialogSize.ParseFrom(value);
				if (PropertyChangedNotifier != null)
				{
					PropertyChangedNotifier.OnPropertyChanged("DeploymentData.UserManagmentDialogSize");
				}
			}
		}

		#endregion

		#region AspectRatio

		[PropertyOrder(291)]
		[Browsable(true)]
		[Category("ER Device Configuration")]
		[DisplayName("Aspect Ratio Mode For Scaling")]
		[Description("Defines what happens to the aspect ratio when scaling the screen on the device.")]
		[TypeConverter(typeof (JetStringListConverter))]
		[PropertyJetStringList("ScalingAspectRatioModeStandardValuesCollection")]
		public string ScalingAspectRatioMode
		{
			get { return _scalingAspectRatioMode.ToDescription(); }
			set
			{
				_scalingAspectRatioMode = _scalingAspectRatioMode.ParseFrom(value);
				if (PropertyChangedNotifier != null)
				{
					PropertyChangedNotifier.OnPropertyChanged("DeploymentData.ScalingAspectRatioMode");
				}
			}
		}

		public void LoadScalingAspectRatioMode()
		{
			// Throws if the file does not exist on a platform that shows the setting; unlike the
			// dialog size load there is no try/catch here.
			string propertyFile = Path.GetDirectoryName(_projectPath) + "\\" + ResFile.JVER_FILE;
			// Returns early only when both the setting is hidden and the file is absent. In every
			// other case the file is loaded.
			if (!IsPropertyUnfiltered("ScalingAspectRatioMode") && !File.Exists(propertyFile))
			{
				return;
			}
			XmlDocument doc = new XmlDocument();
			doc.Load(propertyFile);
			string path = ResXML.DISPLAYSETTINGS + "/" + ResXML.MAGNIFICATION_ASPECT_RATIO_MODE;
			// A document with no root element leaves both the mode and the dropdown list unset.
			if (doc.DocumentElement == null)
			{
				return;
			}
			XmlNode node = doc.DocumentElement.SelectSingleNode(path);
			// Missing node or empty node falls back to IgnoreAspectRatio. Otherwise the text child
			// is read as an integer, so text "2" becomes the member whose value is 2.
			if (node == null || node.FirstChild == null)
			{
				_scalingAspectRatioMode = Solnolia.Common.DataTypes.JetViewSystem.ScalingAspectRatioMode.IgnoreAspectRatio;
			}
			else
			{
				_scalingAspectRatioMode = (ScalingAspectRatioMode) JVConvert.toInt(node.FirstChild.Value);
			}

			_scalingAspectRatioModeStringCollection = new StringCollection();
			foreach (ScalingAspectRatioMode mode in Enum.GetValues(typeof (ScalingAspectRatioMode)))
			{
				// Another spelling of a mode already listed gives the same description once.
				string description = new EnumType<ScalingAspectRatioMode>(mode).ToDescription();
				if (!_scalingAspectRatioModeStringCollection.Contains(description))
				{
					_scalingAspectRatioModeStringCollection.Add(description);
				}
			}


			// Wrapped for GetValuesCollection. The grid only offers entries present in this list.
			_scalingAspectRatioModeStandardValuesCollection =
				new StandardValuesCollection(_scalingAspectRatioModeStringCollection);
		}

		public bool ShouldSerializeScalingAspectRatioMode()
		{
			return false;
		}

		#endregion

		/// <summary>
		/// Serialize only when the size differs from the Size800x480 default, which lets the grid
		/// mark the value as changed.
		/// </summary>
		public bool ShouldSerializeUserManagmentDialogSize()
		{
			return _userManagmentDialogSize == Solnolia.Common.DataTypes.Properties.UserManagmentDialogSize.Size800x480 ? false : true;
		}

		#endregion

		#region Dialog

		/// <summary>
		/// Makes sure the root has a direct UserManagement child carrying a DialogSize attribute.
		/// If either was missing, it adds the current default and saves the file. It then parses
		/// the attribute.
		/// </summary>
		public void LoadUserManagementDialogSize()
		{	
			if (!(IsPropertyUnfiltered("UserManagmentDialogSize")))
			{
				return;
			}
			// Repeats the check above.
			if (!(IsPropertyUnfiltered("UserManagmentDialogSize")))
			{
				return;
			}

			try
			{
				var xDoc = XElement.Load(_dataPathJver);
				var isDirty = false; // Flag to force a save if one of the nodes did not exist yet

				var xDisplayCE = xDoc.Element("UserManagement");
				if (xDisplayCE == null)  //element does not exist
				{
					xDisplayCE = new XElement("UserManagement"); // Create a new one
					xDoc.Add(xDisplayCE);  // And add it to the config
					isDirty = true;
				}
				
				var xAttr = xDisplayCE.Attribute("DialogSize");
				if (xAttr == null) //element does not exist
				{
					xAttr = new XAttribute("DialogSize", _userManagmentDialogSize.ToValueString()); // Create a new one
					xDisplayCE.Add(xAttr);  // And add it to the config
					isDirty = true;
				}

				if (isDirty)
				{
					// The file is rewritten only when a node or attribute was added, so an already
					// complete file is left untouched.
					xDoc.SaveFormatted(_dataPathJver);
				}
				
				_userManagmentDialogSize = _userManagmentDialogSize.ParseFrom(xAttr.Value);
			}
			catch (Exception e)
			{
				// Any failure, such as a missing file, bad XML or a parse error, is traced. The
				// size keeps the Size800x480 default set in InitializeDataContainer.
				Trace.WriteLine(e.ToString());
			}
		}

		/// <summary>
		/// Has no try/catch, so load or save errors reach the caller of SaveData. The steps after
		/// this one in SaveData then do not run.
		/// </summary>
		public void SaveUserManagementDialogSize()
		{
			if (!(IsPropertyUnfiltered("UserManagmentDialogSize")))
			{
				return;
			}

			XElement document = XElement.Load(_dataPathJver);

			// Find the Element
			var xDisplayCE = document.Element("UserManagement");
			// A missing element means nothing is written. LoadUserManagementDialogSize normally
			// creates it, so this only happens if the file changed in between.
			if (xDisplayCE == null)
				return;

			// Modify it
			xDisplayCE.SetAttributeValue("DialogSize", _userManagmentDialogSize.ToValueString());

			// Save it (formatted = readable)
			document.SaveFormatted(_dataPathJver);
		}

		/// <summary>
		/// The names must match the PropertyJetStringList attributes on this class. Any other name
		/// returns null.
		/// </summary>
		public StandardValuesCollection GetValuesCollection(string strName)
		{
			if (strName.Equals("UserManagementDlgSizeColl"))
				return _userManagementDlgSizeColl;
			else if (strName.Equals("ScalingAspectRatioModeStandardValuesCollection"))
				return _scalingAspectRatioModeStandardValuesCollection;
			else
				return null;
		}

		#endregion

		#region FilesystemData

		/// <summary>
		/// Goes through the Path setter, so the stored value is normalised to a full path with a
		/// trailing backslash.
		/// </summary>
		public void LoadFilesystemData()
		{
			_filesystemData.Path = DeployOptions.FilesystemPath;
		}

		public void SaveFilesystemData()
		{
			_deploymentOptions.FilesystemPath = _filesystemData.Path;
		}

		#endregion

		#region FTPData

		/// <summary>
		/// Uses the same DefaultRemotePath as the CAN container, so both targets share one default
		/// remote folder.
		/// </summary>
		private void LoadFTPData()
		{
			_ftpData.Anonymous = DeployOptions.FTPAnonymous;
			_ftpData.PassiveMode = DeployOptions.FTPPassiveMode;
			_ftpData.HostName = DeployOptions.FTPHostName;
			_ftpData.LocalPathFTP = DeployOptions.FTPLocalPath;

			_ftpData.UserID = DeployOptions.FTPUserID;
			_ftpData.Password = DeployOptions.FTPPassword;

			_ftpData.TimeoutInMilliseconds = DeployOptions.FTPTimeoutInMilliseconds;

			_ftpData.DefaultLocalPath = DefaultRemotePath;
		}

		/// <summary>
		/// DefaultLocalPath is not saved, because it is derived again from the options on every
		/// load.
		/// </summary>
		public void SaveFTPData()
		{
			_deploymentOptions.FTPHostName = _ftpData.HostName;
			_deploymentOptions.FTPUserID = _ftpData.UserID;
			_deploymentOptions.FTPPassword = _ftpData.Password;
			_deploymentOptions.FTPLocalPath = _ftpData.LocalPathFTP;
			_deploymentOptions.FTPAnonymous = _ftpData.Anonymous;
			_deploymentOptions.FTPPassiveMode = _ftpData.PassiveMode;
			_deploymentOptions.FTPTimeoutInMilliseconds = _ftpData.TimeoutInMilliseconds;
		}

		#endregion

		#region InputSettings

		/// <summary>
		/// Reads the first Numpad and Keyboard elements at any depth in the device file. For each
		/// it reads the small-version flag, the selected LayoutID and every Layouts/Layout child.
		/// The file must exist when this group is shown, since there is no try/catch.
		/// </summary>
		public void LoadInputDialogSettingsData()
		{
			if (IsPropertyUnfiltered("InputDialogSettings"))
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(_dataPathJver);

				// Lists are reset before reading, so a file without a Numpad element leaves an
				// empty list.
				_inputDialogSettingsData._numpadLayoutList = new List<KeyboardLayout>();
				_inputDialogSettingsData._numpadLayoutsStringCollection = new StringCollection();
				XmlNode nodeNumpad = doc.SelectSingleNode("descendant::Numpad");
				if (nodeNumpad != null)
				{
					_inputDialogSettingsData.UseSmallVersionNumpad = XmlUtils.ReadIntegerAttributeAsBool(nodeNumpad,
						"UseSmallVersion", false);
					// LayoutID is used as an index into the layout display list, not matched
					// against each layout's ID. It must therefore lie between 0 and the layout
					// count minus 1.
					_inputDialogSettingsData._numpadLayoutID = XmlUtils.ReadAttributeAsInt(nodeNumpad, "LayoutID");

					XmlNodeList nodeList = nodeNumpad.SelectNodes("descendant::Layouts/Layout");
					foreach (XmlNode node in nodeList)
					{
						KeyboardLayout layout = new KeyboardLayout();
						layout.m_nID = XmlUtils.ReadAttributeAsInt(node, "ID");
						// LayoutName and FontName are required. GetNamedItem returns null for a
						// missing attribute, and reading Value then throws.
						layout.m_strLayoutName = node.Attributes.GetNamedItem("LayoutName").Value;
						layout.m_strFontName = node.Attributes.GetNamedItem("FontName").Value;
						layout.m_nFontSize = XmlUtils.ReadAttributeAsUInt(node, "FontSize");
						layout.m_nWidth = XmlUtils.ReadAttributeAsUInt(node, "Width");
						layout.m_nHeight = XmlUtils.ReadAttributeAsUInt(node, "Height");
						layout.m_bIsSmallVersion = XmlUtils.ReadIntegerAttributeAsBool(node, "IsSmallVersion", false);

						_inputDialogSettingsData._numpadLayoutList.Add(layout);
					}
				}

				_inputDialogSettingsData._keyboardLayoutList = new List<KeyboardLayout>();
				_inputDialogSettingsData._keyboardLayoutsStringCollection = new StringCollection();
				XmlNode nodeKeyboard = doc.SelectSingleNode("descendant::Keyboard");
				if (nodeKeyboard != null)
				{
					_inputDialogSettingsData.UseSmallVersionKeyboard = XmlUtils.ReadIntegerAttributeAsBool(nodeKeyboard,
						"UseSmallVersion", false);
					_inputDialogSettingsData._keyboardLayoutID = XmlUtils.ReadAttributeAsInt(nodeKeyboard, "LayoutID");

					XmlNodeList nodeList = nodeKeyboard.SelectNodes("descendant::Layouts/Layout");
					foreach (XmlNode node in nodeList)
					{
						KeyboardLayout layout = new KeyboardLayout();
						layout.m_nID = XmlUtils.ReadAttributeAsInt(node, "ID");
						layout.m_strLayoutName = node.Attributes.GetNamedItem("LayoutName").Value;
						layout.m_strFontName = node.Attributes.GetNamedItem("FontName").Value;
						layout.m_nFontSize = XmlUtils.ReadAttributeAsUInt(node, "FontSize");
						layout.m_nWidth = XmlUtils.ReadAttributeAsUInt(node, "Width");
						layout.m_nHeight = XmlUtils.ReadAttributeAsUInt(node, "Height");
						layout.m_bIsSmallVersion = XmlUtils.ReadIntegerAttributeAsBool(node, "IsSmallVersion", false);

						_inputDialogSettingsData._keyboardLayoutList.Add(layout);
					}
				}

				// Builds the display strings only after both lists are filled, since the
				// collections are made from them.
				_inputDialogSettingsData.LoadNumpadLayoutsColl();
				_inputDialogSettingsData.LoadKeyboardLayoutsColl();
			}
		}

		/// <summary>
		/// Writes back only the small-version flags and the selected layout index; the layout
		/// definitions are left as they are. A missing Numpad or Keyboard element is skipped, but
		/// the file is still saved.
		/// </summary>
		public void SaveInputDialogSettingsData()
		{
			if (IsPropertyUnfiltered("InputDialogSettings"))
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(_dataPathJver);

				XmlElement nodeNumpad = doc.SelectSingleNode("descendant::Numpad") as XmlElement;
				if (nodeNumpad != null)
				{
					XmlUtils.WriteBoolAsIntegerAttribute(nodeNumpad, "UseSmallVersion",
						_inputDialogSettingsData.UseSmallVersionNumpad);
					// Invariant culture keeps the number free of culture-specific formatting,
					// matching how it is read back as an integer.
					nodeNumpad.SetAttribute("LayoutID", _inputDialogSettingsData._numpadLayoutID.ToString(CultureInfo.InvariantCulture));
				}

				XmlElement nodeKeyboard = doc.SelectSingleNode("descendant::Keyboard") as XmlElement;
				if (nodeKeyboard != null)
				{
					XmlUtils.WriteBoolAsIntegerAttribute(nodeKeyboard, "UseSmallVersion",
						_inputDialogSettingsData.UseSmallVersionKeyboard);
					nodeKeyboard.SetAttribute("LayoutID", _inputDialogSettingsData._keyboardLayoutID.ToString(CultureInfo.InvariantCulture));
				}

				XmlUtils.SaveFormatted(doc, _dataPathJver);
			}
		}

		[PropertyOrder(200)]
		[Browsable(true)]
		[Category("ER Device Configuration")]
		[DisplayName("Input Dialog Settings")]
		[Description("Settings of keyboard or numpad dialogs to be used for input in Textboxes on CE platform")]
		[TypeConverter(typeof (PropertiesStructConverter))]
		public InputDialogSettingsData InputDialogSettings
		{
			get { return _inputDialogSettingsData; }
			set
			{
				_inputDialogSettingsData = value;

				if (PropertyChangedNotifier != null)
				{
					PropertyChangedNotifier.OnPropertyChanged("DeploymentData.InputDialogSettingsData");
				}
			}
		}

		#endregion

		#region JVERWINDOW

		/// <summary>
		/// Reads Top and Left from the first Display element at any depth. The notifier is attached
		/// even when no Display element exists, so the grid can still edit the zero values.
		/// </summary>
		public void LoadJVERWindowPlacementData()
		{
			if (IsPropertyUnfiltered("JVERWindowPlacement"))
			{
				XmlDocument doc = new XmlDocument();
				if (doc != null)
				{
					doc.Load(_dataPathJver);
					XmlNode nodeDisplay = doc.SelectSingleNode("descendant::Display");
					if (nodeDisplay != null)
					{
						m_sJVERWindowPlacementData.Top = XmlUtils.ReadAttributeAsUInt(nodeDisplay, "Top");
						m_sJVERWindowPlacementData.Left = XmlUtils.ReadAttributeAsUInt(nodeDisplay, "Left");
						// The platform type is stored only when a Display element is found;
						// otherwise the struct keeps its earlier value.
						m_sJVERWindowPlacementData.m_ePlatformType = _platformType;
					}
				}
				m_sJVERWindowPlacementData.PropertyChangedNotifier = PropertyChangedNotifier;
			}
		}

		public void SaveJVERWindowPlacementData()
		{
			if (IsPropertyUnfiltered("JVERWindowPlacement"))
			{
				XmlDocument doc = new XmlDocument();
				if (doc != null)
				{
					doc.Load(_dataPathJver);
					XmlNode nodeDisplay = doc.SelectSingleNode("descendant::Display");
					if (nodeDisplay != null)
					{
						// Top and Left attributes must already exist, since GetNamedItem returns
						// null for a missing attribute and no attribute is created here.
						nodeDisplay.Attributes.GetNamedItem("Top").Value = m_sJVERWindowPlacementData.Top.ToString();
						nodeDisplay.Attributes.GetNamedItem("Left").Value = m_sJVERWindowPlacementData.Left.ToString();

						FileInfo fileInfo = new FileInfo(_dataPathJver);
						// The read-only flag is cleared first so the save below can write the
						// file.
						if (fileInfo.Exists && fileInfo.IsReadOnly)
						{
							fileInfo.IsReadOnly = false;
						}

						XmlUtils.SaveFormatted(doc, _dataPathJver);
					}
				}
			}
		}

		[PropertyOrder(210)]
		[Browsable(true)]
		[Category("ER Device Configuration")]
		[DisplayName("Window Placement")]
		[Description("Position and size of ER window on display")]
		public JVERWindowPlacementData JVERWindowPlacement
		{
			get { return m_sJVERWindowPlacementData; }
			set { m_sJVERWindowPlacementData = value; }
		}

		/// <summary>
		/// Serialize when either coordinate is non-zero, zero being the default for both.
		/// </summary>
		public bool ShouldSerializeJVERWindowPlacement()
		{
			return (m_sJVERWindowPlacementData.ShouldSerializeTop() || m_sJVERWindowPlacementData.ShouldSerializeLeft());
		}

		/// <summary>
		/// Resets both coordinates to zero directly, without raising notifications.
		/// </summary>
		public void ResetSerializeJVERWindowPlacement()
		{
			m_sJVERWindowPlacementData.ResetTop();
			m_sJVERWindowPlacementData.ResetLeft();
		}

		#endregion

		#region LANGUAGES

		/// <summary>
		/// When the group is shown, projectItem must not be null, because its languages are read
		/// here.
		/// </summary>
		public void LoadLanguagesData(JVProjectItem projectItem)
		{
			if (IsPropertyUnfiltered("Languages"))
			{
				_languagesData.LanguagesNotToDeploy = DeployOptions.LanguagesNotToDeploy;
				_languagesData.ResourceLanguages = projectItem.GetProjectLanguages();
			}
		}

		/// <summary>
		/// Only the excluded-languages string is saved. The resource language list is read from the
		/// project again on every load.
		/// </summary>
		public void SaveLanguagesData()
		{
			if (IsPropertyUnfiltered("Languages"))
			{
				_deploymentOptions.LanguagesNotToDeploy = _languagesData.LanguagesNotToDeploy;
			}
		}

		//////////////////////////////////group-languages//////////////////////////////////////////
		[PropertyOrder(301)]
		[Browsable(true)]
		[Category("Languages")]
		[Description("Languages to deploy")]
		public LanguagesData Languages
		{
			get { return _languagesData; }
			set
			{
				_languagesData = value;
				if (PropertyChangedNotifier != null)
				{
					PropertyChangedNotifier.OnPropertyChanged("DeploymentData.Languages");
				}
			}
		}

		public bool ShouldSerializeLanguages()
		{
			return false;
		}

		//////////////////////////////////group-languages-end//////////////////////////////////////////

		#endregion

		#region USER_INPUT_SETTINGS

		#region CANData

		[TypeConverter(typeof (PropertiesStructConverter))]
		public class CANData : IPropertiesDataStruct, IJetTypeListConverterConformable
		{
			#region fields

			/// <summary>
			/// These starting values match the DefaultValue attributes below: node 1, timeout 4000,
			/// 250K, device 1, interface 1, interrupt and port 0.
			/// </summary>
			private uint _nodeId = 1;
			private uint _timeout = 4000;
			private EnumType<BaudrateTypeCAN> _baudrate = new EnumType<BaudrateTypeCAN>(BaudrateTypeCAN.Baud250K);
			/// <summary>
			/// Replaced by LoadCANData. ShouldSerializePathCAN compares with DefaultPathCAN, not
			/// with this literal.
			/// </summary>
			private string _localPath = "\\App\\JVER\\";
			private uint _deviceId = 1;
			private uint _interfaceId = 1;
			private ushort _interrupt;
			private ushort _port;
			private StandardValuesCollection _baudrateCollCAN;

			#endregion

			#region ctor

			/// <summary>
			/// The baud rate map must exist before the Baudrate property is read or set, so it is
			/// built here first.
			/// </summary>
			public CANData()
			{
				LoadBaudrateCollCAN();
			}

			#endregion

			#region properties

			[PropertyOrder(1)]
			[Browsable(true)]
			[DisplayName("Node ID")]
			[Description("Unique Node Id")]
			[DefaultValue(typeof (uint), "1")]
			public uint NodeId
			{
				get { return _nodeId; }
				set
				{
					// Notifies only on a real change, so assigning the same value raises nothing.
					if (_nodeId != value)
					{
						_nodeId = value;
						if (PropertyChangedNotifier != null)
						{
							PropertyChangedNotifier.OnPropertyChanged("CANData.NodeId");
						}
					}
				}
			}

			[PropertyOrder(2)]
			[Browsable(true)]
			[DisplayName("Timeout")]
			[Description("Timeout In Milliseconds")]
			[DefaultValue(typeof (uint), "4000")]
			public uint Timeout
			{
				get { return _timeout; }
				set
				{
					if (_timeout != value)
					{
						_timeout = value;
						if (PropertyChangedNotifier != null)
						{
							PropertyChangedNotifier.OnPropertyChanged("CANData.Timeout");
						}
					}
				}
			}

			[PropertyOrder(3)]
			[Browsable(true)]
			[DisplayName("Baud Rate")]
			[Description("Baud Rate Of Connection")]
			[DefaultValue("250K")]
			[TypeConverter(typeof (JetTypeListConverter))]
			[PropertyJetTypeList("BaudrateCollCAN", "Description")]
			public string Baudrate
			{
				// The setter looks the text up in BaudrateValuesMapCAN, so only descriptions
				// listed there are accepted. Any other text throws KeyNotFoundException.
				get { return _baudrate.ToString(); }
				set
				{
					_baudrate = BaudrateValuesMapCAN[value];
					if (PropertyChangedNotifier != null)
					{
						PropertyChangedNotifier.OnPropertyChanged("CANData.Baudrate");
					}
				}
			}

			[PropertyOrder(4)]
			[Browsable(true)]
			[JetAllowResetByProperyGrid(true)]
			[DisplayName("Local Path")]
			[Description("Output Path On Target Host")]
			public string PathCAN
			{
				get { return _localPath; }
				set
				{
					// Normalises to backslashes with one leading and one trailing separator. For
					// example, "App/JVER" becomes \App\JVER\. A null value throws at Replace.
					string newPathCAN = value.Replace('/', '\\');
					if (!newPathCAN.StartsWith("\\"))
					{
						newPathCAN = "\\" + newPathCAN;
					}

					if (!newPathCAN.EndsWith("\\"))
					{
						newPathCAN += "\\";
					}

					// Comparison happens after normalisation, so "App/JVER" and "\App\JVER\" count
					// as the same path and raise no notification.
					if (_localPath == newPathCAN)
					{
						return;
					}

					_localPath = newPathCAN;
					if (PropertyChangedNotifier != null)
					{
						PropertyChangedNotifier.OnPropertyChanged("CANData.LocalPath");
					}
				}
			}

			/// <summary>
			/// The default is the DefaultRemotePath copied in by LoadCANData. Before that it is
			/// null, so any path counts as changed.
			/// </summary>
			public bool ShouldSerializePathCAN()
			{
				return _localPath != DefaultPathCAN;
			}

			/// <summary>
			/// Sets the field directly, bypassing normalisation and notification.
			/// </summary>
			public void ResetPathCAN()
			{
				_localPath = DefaultPathCAN;
			}

			[PropertyOrder(5)]
			[Browsable(true)]
			[DisplayName("Device ID")]
			[Description("Device ID")]
			[DefaultValue(typeof (uint), "1")]
			public uint DeviceId
			{
				get { return _deviceId; }
				set
				{
					if (_deviceId != value)
					{
						_deviceId = value;
						if (PropertyChangedNotifier != null)
						{
							PropertyChangedNotifier.OnPropertyChanged("CANData.DeviceID");
						}
					}
				}
			}

			[PropertyOrder(6)]
			[Browsable(true)]
			[DisplayName("Interface ID")]
			[Description("Interface ID")]
			[DefaultValue(typeof (uint), "1")]
			public uint InterfaceID
			{
				get { return _interfaceId; }
				set
				{
					if (_interfaceId != value)
					{
						_interfaceId = value;
						if (PropertyChangedNotifier != null)
						{
							PropertyChangedNotifier.OnPropertyChanged("CANData.InterfaceID");
						}
					}
				}
			}

			[PropertyOrder(10)]
			[Browsable(true)]
			[DisplayName("Interrupt")]
			[Description("Interrupt")]
			[DefaultValue(typeof (ushort), "0")]
			public ushort Interrupt
			{
				get { return _interrupt; }
				set
				{
					if (_interrupt != value)
					{
						_interrupt = value;
						if (PropertyChangedNotifier != null)
						{
							PropertyChangedNotifier.OnPropertyChanged("CANData.Interrupt");
						}
					}
				}
			}

			[PropertyOrder(11)]
			[Browsable(true)]
			[DisplayName("Port")]
			[Description("Port")]
			[DefaultValue(typeof (ushort), "0")]
			public ushort Port
			{
				get { return _port; }
				set
				{
					if (_port != value)
					{
						_port = value;
						if (PropertyChangedNotifier != null)
						{
							PropertyChangedNotifier.OnPropertyChanged("CANData.Port");
						}
					}
				}
			}

			[PropertyOrder(20)]
			[Browsable(true)]
			[DisplayName("Scan Nodes")]
			[Description("Scan For Available CAN Nodes.")]
			[DefaultValue("Scan ...")]
			[Editor(typeof (Jet32ScanCANDeviceUITypeEditor), typeof (UITypeEditor))]
			public string TestConnection
			{
				// Constant text shown in the grid. The attached editor provides the scan action,
				// and with no setter the value never changes.
				get { return "Scan ..."; }
			}

			[Browsable(false)]
			public Dictionary<string, EnumType<BaudrateTypeCAN>> BaudrateValuesMapCAN { get; private set; }

			#endregion

			#region methods

			/// <summary>
			/// Builds both the dropdown list and the map keyed by description text from every enum
			/// value. The list keeps enum order.
			/// </summary>
			private void LoadBaudrateCollCAN()
			{
				List<EnumType<BaudrateTypeCAN>> typeList = new List<EnumType<BaudrateTypeCAN>>();
				BaudrateValuesMapCAN = new Dictionary<string, EnumType<BaudrateTypeCAN>>();
				foreach (object obj in Enum.GetValues(typeof (BaudrateTypeCAN)))
				{
					BaudrateTypeCAN baudrateType = (BaudrateTypeCAN) obj;

					EnumType<BaudrateTypeCAN> baudrate = new EnumType<BaudrateTypeCAN>(baudrateType);
					// Keyed by description; another spelling of a rate already listed (same value,
					// same description) is skipped.
					if (BaudrateValuesMapCAN.ContainsKey(baudrate.Description))
					{
						continue;
					}
					typeList.Add(baudrate);
					BaudrateValuesMapCAN.Add(baudrate.Description, baudrate);
				}
				// Holds EnumType objects rather than strings. The grid reads them through the
				// type-list converter named on Baudrate.
				_baudrateCollCAN = new StandardValuesCollection(typeList);
			}

			#endregion

			#region interface implementations

			#region IPropertiesDataStruct

			[Browsable(false)]
			public string DefaultPathCAN { get; set; }

			public string DisplayText()
			{
				return "CAN";
			}

			#endregion

			#region INotifyProperChanges

			[Browsable(false)]
			public PropertyChangedNotifier PropertyChangedNotifier { get; set; }

			#endregion

			#region IJetTypeListConvertable

			/// <summary>
			/// Only "BaudrateCollCAN" is known; any other name returns null.
			/// </summary>
			public StandardValuesCollection GetValuesCollection(string name)
			{
				if (name == "BaudrateCollCAN")
				{
					return _baudrateCollCAN;
				}
				return null;
			}

			#endregion

			#endregion
		}

		#endregion

		#region PostDeploymentData

		[TypeConverter(typeof (PropertiesStructConverter))]
		[Editor(typeof (PostDeploymentCommandUITypeEditor), typeof (UITypeEditor))]
		[PropertiesSupportedAttribute(false)]
		public struct PostDeploymentData : IPropertiesDataStruct
		{
			/// <summary>
			/// Value type: LoadPostDeploymentData sets these members in place on the DeploymentData
			/// field.
			/// </summary>
			public string PostDeploymentCommand { get; set; }
			public string ProjectPath { get; set; }

			/// <summary>
			/// Shows the command itself, so it is null when no command was loaded.
			/// </summary>
			public string DisplayText()
			{
				return PostDeploymentCommand;
			}
		}

		#endregion

		#region FilesystemData

		[TypeConverter(typeof (PropertiesStructConverter))]
		public class FilesystemData : IPropertiesDataStruct
		{
			#region fields

			private string _path;
			private readonly string _projectPath;

			#endregion

			#region ctor

			/// <summary>
			/// Stores the project's folder, not the project file. The default is that folder's
			/// Deployment subfolder with a trailing backslash, for example
			/// C:\Work\Demo\Deployment\.
			/// </summary>
			public FilesystemData(string strProjectPath)
			{
				_projectPath = System.IO.Path.GetDirectoryName(strProjectPath);
				if (_projectPath != null)
					DeploymentPathDefault = System.IO.Path.Combine(_projectPath, "Deployment\\");
			}

			#endregion

			#region properties

			[Browsable(true)]
			[Description("Output path on target host")]
			[JetAllowResetByProperyGrid(true)]
			[Editor(typeof (JetFolderNameUITypeEditor), typeof (UITypeEditor))]
			public string Path
			{
				get { return _path; }
				set
				{
					// With no project folder, for example a root or null project path, every
					// assignment is ignored.
					if (_projectPath == null)
					{
						return;
					}
					// Relative input is resolved against the project folder and then normalised.
					// For example, "..\Out" under C:\Work\Demo becomes C:\Work\Demo\..\Out, then
					// C:\Work\Out, then C:\Work\Out\.
					string newPath = System.IO.Path.IsPathRooted(value)
						? value
						: System.IO.Path.Combine(_projectPath, value);

					newPath = System.IO.Path.GetFullPath(newPath);
					if (!newPath.EndsWith("\\"))
					{
						newPath += "\\";
					}

					// Compared after normalisation, so equivalent spellings of the current path
					// raise no notification.
					if (_path == newPath)
					{
						return;
					}

					_path = newPath;
					if (PropertyChangedNotifier != null)
					{
						PropertyChangedNotifier.OnPropertyChanged("DeploymentData.FilesystemData.Path");
					}
				}
			}

			public bool ShouldSerializePath()
			{
				// Equals is called on the default, so the result depends on DeploymentPathDefault
				// having been set by the constructor.
				return !DeploymentPathDefault.Equals(_path);
			}

			public void ResetPath()
			{
				_path = DeploymentPathDefault;
			}

			#endregion

			#region interface implementations

			#region IPropertyStruct

			[Browsable(false)]
			public string DeploymentPathDefault { get; private set; }

			public string DisplayText()
			{
				return "Filesystem";
			}

			#endregion

			#region INotifyPropertyChanges

			[Browsable(false)]
			public PropertyChangedNotifier PropertyChangedNotifier { get; set; }

			#endregion

			#endregion
		}

		#endregion

		#region FTPDataStruct

		[TypeConverter(typeof (PropertiesStructConverter))]
		public class FTPData : IPropertiesDataStruct
		{
			#region fields

			private string _strHostName;
			private string _strUserID;
			private string _strPassword;
			private string _strLocalPath;
			private bool _bAnonymous;
			private bool _bPassiveMode;
			private long _lTimeoutInMilliseconds;

			#endregion

			#region properties

			[PropertyOrder(1)]
			[Browsable(true)]
			[DisplayName("Host Name / IP")]
			[Description("Name or IP address of target host")]
			public string HostName
			{
				get { return _strHostName; }
				set
				{
					_strHostName = value;
					if (PropertyChangedNotifier != null)
					{
						PropertyChangedNotifier.OnPropertyChanged("DeploymentData.FTPData.HostName");
					}
				}
			}

			/// <summary>
			/// Returning false keeps the grid from treating the host name as changed, whatever its
			/// value.
			/// </summary>
			public bool ShouldSerializeHostName()
			{
				return false;
			}

			[PropertyOrder(2)]
			[Browsable(true)]
			[DisplayName("User ID")]
			[Description("Name of user for FTP authentication")]
			public string UserID
			{
				get { return _strUserID; }
				set
				{
					_strUserID = value;
					if (PropertyChangedNotifier != null)
					{
						PropertyChangedNotifier.OnPropertyChanged("DeploymentData.FTPData.UserID");
					}
				}
			}

			public bool ShouldSerializeUserID()
			{
				return false;
			}

			[PropertyOrder(3)]
			[Browsable(true)]
			[Description("Password for FTP authentication")]
			[PasswordPropertyText(true)]
			public string Password
			{
				get { return _strPassword; }
				set
				{
					_strPassword = value;
					if (PropertyChangedNotifier != null)
					{
						PropertyChangedNotifier.OnPropertyChanged("DeploymentData.FTPData.Password");
					}
				}
			}

			public bool ShouldSerializePassword()
			{
				return false;
			}

			[PropertyOrder(4)]
			[Browsable(true)]
			[JetAllowResetByProperyGrid(true)]
			[DisplayName("Local Path")]
			[Description("Output path on target host")]
			public string LocalPathFTP
			{
				get { return _strLocalPath; }
				set
				{
					// Same normalisation as the CAN path: backslashes, with one leading and one
					// trailing separator. For example, "ftp/out" becomes \ftp\out\.
					string newLocalPathFTP = value.Replace('/', '\\');
					if (!newLocalPathFTP.StartsWith("\\"))
					{
						newLocalPathFTP = "\\" + newLocalPathFTP;
					}

					if (!newLocalPathFTP.EndsWith("\\"))
					{
						newLocalPathFTP += "\\";
					}

					if (_strLocalPath == newLocalPathFTP)
					{
						return;
					}

					_strLocalPath = newLocalPathFTP;
					if (PropertyChangedNotifier != null)
					{
						PropertyChangedNotifier.OnPropertyChanged("DeploymentData.FTPData.LocalPathFTP");
					}
				}
			}

			/// <summary>
			/// DefaultLocalPath is set by LoadFTPData from DefaultRemotePath.
			/// </summary>
			public bool ShouldSerializeLocalPathFTP()
			{
				return _strLocalPath != DefaultLocalPath;
			}

			public void ResetLocalPathFTP()
			{
				_strLocalPath = DefaultLocalPath;
			}

			[Browsable(false)]
			public string DefaultLocalPath { get; set; }

			[PropertyOrder(5)]
			[Browsable(true)]
			[DefaultValue(false)]
			[Description("Anonymous FTP authentication")]
			public bool Anonymous
			{
				get { return _bAnonymous; }
				set
				{
					_bAnonymous = value;
					if (PropertyChangedNotifier != null)
					{
						PropertyChangedNotifier.OnPropertyChanged("DeploymentData.FTPData.Anonymous");
					}
				}
			}

			/// <summary>
			/// Fixed false, so this field is never shown as changed.
			/// </summary>
			public bool ShouldSerializeAnonymous()
			{
				return false;
			}

			[PropertyOrder(15)]
			[Browsable(true)]
			[DefaultValue(true)]
			[DisplayName("Passive Mode")]
			[Description("Use passive FTP")]
			public bool PassiveMode
			{
				get { return _bPassiveMode; }
				set
				{
					_bPassiveMode = value;
					if (PropertyChangedNotifier != null)
					{
						PropertyChangedNotifier.OnPropertyChanged("DeploymentData.FTPData.PassiveMode");
					}
				}
			}

			public bool ShouldSerializePassiveMode()
			{
				// Passive mode on is the default, matching DefaultValue(true), so only false
				// counts as changed.
				return (!_bPassiveMode);
			}

			[PropertyOrder(16)]
			[Browsable(true)]
			[DefaultValue(typeof (long), "10000")]
			[DisplayName("Timeout")]
			[Description("Timeout in milliseconds for blocking synchronous operation")]
			public long TimeoutInMilliseconds
			{
				get { return _lTimeoutInMilliseconds; }
				set
				{
					_lTimeoutInMilliseconds = value;
					if (PropertyChangedNotifier != null)
					{
						PropertyChangedNotifier.OnPropertyChanged("DeploymentData.FTPData.TimeoutInMilliseconds");
					}
				}
			}

			public bool ShouldSerialzeTimeoutInMilliseconds()
			{
				// 10000 matches the DefaultValue attribute. The field itself starts at 0 until
				// LoadFTPData assigns the stored timeout.
				return (_lTimeoutInMilliseconds != 10000);
			}

			#endregion

			#region interface implementations

			#region IPropertyStruct

			public string DisplayText()
			{
				return "FTP";
			}

			#endregion

			#region INotifyPropertyChanges

			[Browsable(false)]
			public PropertyChangedNotifier PropertyChangedNotifier { get; set; }

			#endregion

			#endregion
		}

		#endregion

		#region InputDialogSettingsData

		public class InputDialogSettingsData : IPropertiesDataStruct, IJetTypeListConverterConformable
		{
			#region fields

			/// <summary>
			/// These fields are public because LoadInputDialogSettingsData writes the IDs and
			/// layout lists directly, without notifications.
			/// </summary>
			public bool _useSmallVersionNumpad;
			public int _numpadLayoutID;
			public List<KeyboardLayout> _numpadLayoutList;
			public StringCollection _numpadLayoutsStringCollection;
			private StandardValuesCollection _numpadLayoutsColl;

			public List<KeyboardLayout> _keyboardLayoutList;
			public StringCollection _keyboardLayoutsStringCollection;
			public int _keyboardLayoutID;
			public bool _useSmallVersionKeyboard;
			private StandardValuesCollection _keyboardLayoutsColl;

			#endregion

			#region methods

			/// <summary>
			/// Turns each layout into "W x H" text in list order, so index i of the strings is
			/// layout i. A 200 by 200 layout gives "200 x 200", the DefaultValue shown below.
			/// </summary>
			public void LoadNumpadLayoutsColl()
			{
				_numpadLayoutsStringCollection = new StringCollection();
				const string layoutFormatString = "{0} x {1}";
				foreach (KeyboardLayout layout in _numpadLayoutList)
				{
					string layoutString = string.Format(layoutFormatString, layout.m_nWidth, layout.m_nHeight);
					_numpadLayoutsStringCollection.Add(layoutString);
				}
				// The grid gets this collection through GetValuesCollection under the name
				// "NumpadLayoutsColl".
				_numpadLayoutsColl = new StandardValuesCollection(_numpadLayoutsStringCollection);
			}

			/// <summary>
			/// Same as the numpad method, but for the keyboard layouts. For example, width 270 and
			/// height 170 give "270 x 170".
			/// </summary>
			public void LoadKeyboardLayoutsColl()
			{
				_keyboardLayoutsStringCollection = new StringCollection();
				const string layoutFormatString = "{0} x {1}";
				foreach (KeyboardLayout layout in _keyboardLayoutList)
				{
					string layoutString = string.Format(layoutFormatString, layout.m_nWidth, layout.m_nHeight);
					_keyboardLayoutsStringCollection.Add(layoutString);
				}
				_keyboardLayoutsColl = new StandardValuesCollection(_keyboardLayoutsStringCollection);
			}

			#endregion

			#region properties

			[PropertyOrder(201)]
			[Browsable(false)]
			[DefaultValue(true)]
			[DisplayName("Use small version for Numeric Input")]
			[Description("Use small numpad for input on small displays")]
			public bool UseSmallVersionNumpad
			{
				get { return _useSmallVersionNumpad; }
				set
				{
					_useSmallVersionNumpad = value;
					if (PropertyChangedNotifier != null)
					{
						PropertyChangedNotifier.OnPropertyChanged("DeploymentData.InputDialogSettingsData.UseSmallVersionNumpad");
					}
				}
			}

			[PropertyOrder(202)]
			[Browsable(false)]
			[DefaultValue(false)]
			[DisplayName("Use small version for Keyboard Input")]
			[Description("Use small keyboard for input on small displays")]
			public bool UseSmallVersionKeyboard
			{
				get { return _useSmallVersionKeyboard; }
				set
				{
					_useSmallVersionKeyboard = value;
					if (PropertyChangedNotifier != null)
					{
						PropertyChangedNotifier.OnPropertyChanged(
							"DeploymentData.InputDialogSettingsData.UseSmallVersionKeyboard");
					}
				}
			}

			[PropertyOrder(203)]
			[Browsable(true)]
			[DefaultValue("200 x 200")]
			[DisplayName("Numpad Size (in Pixel)")]
			[Description("Numpad Size (in Pixel)")]
			[TypeConverter(typeof (JetStringListConverter))]
			[PropertyJetStringList("NumpadLayoutsColl")]
			public string NumpadLayoutId
			{
				// The stored ID is an index into the display strings. The getter throws when it
				// falls outside the list, for example with an empty list.
				get { return _numpadLayoutsStringCollection[_numpadLayoutID]; }
				set
				{
					// IndexOf returns the first match, so when two layouts share a size the first
					// one's index is stored. Text not in the list gives -1.
					_numpadLayoutID = _numpadLayoutsStringCollection.IndexOf(value);
					if (PropertyChangedNotifier != null)
					{
						PropertyChangedNotifier.OnPropertyChanged("DeploymentData.InputDialogSettingsData.NumpadLayoutID");
					}
				}
			}

			[PropertyOrder(204)]
			[Browsable(true)]
			[DefaultValue("270 x 170")]
			[DisplayName("Keyboard Size (in Pixel)")]
			[Description("Keyboard Size (in Pixel)")]
			[TypeConverter(typeof (JetStringListConverter))]
			[PropertyJetStringList("KeyboardLayoutsColl")]
			public string KeyboardLayoutId
			{
				// Same indexing rule as NumpadLayoutId, using the keyboard list.
				get { return _keyboardLayoutsStringCollection[_keyboardLayoutID]; }
				set
				{
					// Like the numpad setter, the first matching index is kept, and unknown text
					// stores -1.
					_keyboardLayoutID = _keyboardLayoutsStringCollection.IndexOf(value);
					if (PropertyChangedNotifier != null)
					{
						PropertyChangedNotifier.OnPropertyChanged("DeploymentData.InputDialogSettingsData.KeyboardLayoutID");
					}
				}
			}

			#endregion

			#region interface implementations

			#region IPropertiesDataStruct

			public string DisplayText()
			{
				return string.Empty;
			}

			#endregion

			#region IJetTypeListConverterConformable

			/// <summary>
			/// The names match the PropertyJetStringList attributes on the two layout properties.
			/// Any other name returns null.
			/// </summary>
			public StandardValuesCollection GetValuesCollection(string strName)
			{
				if (strName.Equals("NumpadLayoutsColl"))
				{
					return _numpadLayoutsColl;
				}
				else if (strName.Equals("KeyboardLayoutsColl"))
				{
					return _keyboardLayoutsColl;
				}
				else
					return null;
			}

			#endregion

			#region INotifyPropertyChanged

			[Browsable(false)]
			public PropertyChangedNotifier PropertyChangedNotifier { get; set; }

			#endregion

			#endregion
		}

		#endregion

		#region KeyboardLayout

		/// <summary>
		/// One layout entry read from the device file. Only the width and height are used here, to
		/// build the display strings.
		/// </summary>
		public struct KeyboardLayout
		{
			public int m_nID;
			public string m_strLayoutName;
			public string m_strFontName;
			public uint m_nFontSize;
			public uint m_nWidth;
			public uint m_nHeight;
			public bool m_bIsSmallVersion;

			public string DisplayText()
			{
				return string.Empty;
			}
		}

		#endregion

		#region JVERWindowPlacementData

		[TypeConverter(typeof (DeploymentDataJVERWindowPlacementConverter))]
		public struct JVERWindowPlacementData
		{
			#region fields

			/// <summary>
			/// Public so the converter and loaders can reach them. Zero is the default for both
			/// coordinates.
			/// </summary>
			public uint m_nTop;
			public uint m_nLeft;
			public PlatformType m_ePlatformType;
			/// <summary>
			/// Set by LoadJVERWindowPlacementData. As a struct member it travels with each copy of
			/// the value.
			/// </summary>
			private PropertyChangedNotifier m_PropertyChangedNotifier;

			#endregion

			#region properties

			[PropertyOrder(211)]
			[Browsable(true)]
			[Description("Top of JVER window")]
			public uint Top
			{
				get { return m_nTop; }
				set
				{
					// Runs on whichever copy the setter was called on. A copy from
					// DeploymentData's getter does not update its field.
					m_nTop = value;
					if (PropertyChangedNotifier != null)
					{
						PropertyChangedNotifier.OnPropertyChanged("DeploymentData.JVERWindowPlacementData.Top");
					}
				}
			}

			/// <summary>
			/// Zero counts as the default position, so any non-zero top is serialised.
			/// </summary>
			public bool ShouldSerializeTop()
			{
				return m_nTop != 0;
			}

			public void ResetTop()
			{
				m_nTop = 0;
			}

			[PropertyOrder(212)]
			[Browsable(true)]
			[Description("Left of JVER window")]
			public uint Left
			{
				get { return m_nLeft; }
				set
				{
					m_nLeft = value;
					if (PropertyChangedNotifier != null)
					{
						PropertyChangedNotifier.OnPropertyChanged("DeploymentData.JVERWindowPlacementData.Left");
					}
				}
			}

			public bool ShouldSerializeLeft()
			{
				return m_nLeft != 0;
			}

			public void ResetLeft()
			{
				m_nLeft = 0;
			}

			#endregion

			#region INotifyPropertyChanges

			[Browsable(false)]
			public PropertyChangedNotifier PropertyChangedNotifier
			{
				get { return m_PropertyChangedNotifier; }
				set { m_PropertyChangedNotifier = value; }
			}

			#endregion
		}

		#endregion

		#region LanguagesData

		[TypeConverter(typeof (PropertiesStructConverter))]
		[Editor(typeof (DeploymentDataLanguagesEditor), typeof (UITypeEditor))]
		[PropertiesSupportedAttribute(false)]
		public struct LanguagesData : IPropertiesDataStruct
		{
			/// <summary>
			/// The list of excluded languages, kept as one string. DeploymentOptions reads and
			/// writes it as is.
			/// </summary>
			public string _languagesNotToDeploy;

			[Browsable(false)]
			public string LanguagesNotToDeploy
			{
				get { return _languagesNotToDeploy; }
				set { _languagesNotToDeploy = value; }
			}

			/// <summary>
			/// Filled from the project each load and never saved. The editor can offer these
			/// languages to choose from.
			/// </summary>
			private List<ResourceLanguage> m_ResourceLanguages;

			[Browsable(false)]
			public List<ResourceLanguage> ResourceLanguages
			{
				get { return m_ResourceLanguages; }
				set { m_ResourceLanguages = value; }
			}

			/// <summary>
			/// Fixed label. The actual selection is edited through the
			/// DeploymentDataLanguagesEditor attached to the struct.
			/// </summary>
			public string DisplayText()
			{
				return "(List Of Languages To Deploy)";
			}
		}

		#endregion

		#endregion
	}
}
