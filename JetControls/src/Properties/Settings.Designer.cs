using System.CodeDom.Compiler;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.JVWorkspaceModel.Hardware;
using Solnolia.JVWorkspaceModel.Workspace;

namespace Solnolia.Controls.Properties
{
	[GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
	internal sealed class Settings : ApplicationSettingsBase
	{
		private static Settings defaultInstance = (Settings)Synchronized(new Settings());

		[UserScopedSetting]
		[DebuggerNonUserCode]
		public StringCollection CustomColors
		{
			get
			{
				return (StringCollection)this["CustomColors"];
			}
			set
			{
				this["CustomColors"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("349, 146")]
		public Size SelectResourceFormSize
		{
			get
			{
				return (Size)this["SelectResourceFormSize"];
			}
			set
			{
				this["SelectResourceFormSize"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("0, 0")]
		public Point SelectResourceFormLocation
		{
			get
			{
				return (Point)this["SelectResourceFormLocation"];
			}
			set
			{
				this["SelectResourceFormLocation"] = value;
			}
		}

		[ApplicationScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string UpdateDevicePath
		{
			get
			{
				return (string)this["UpdateDevicePath"];
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string UpdateDeviceSelectedDevice
		{
			get
			{
				return (string)this["UpdateDeviceSelectedDevice"];
			}
			set
			{
				this["UpdateDeviceSelectedDevice"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("False")]
		public bool UpdateDeviceCreateAutoRun
		{
			get
			{
				return (bool)this["UpdateDeviceCreateAutoRun"];
			}
			set
			{
				this["UpdateDeviceCreateAutoRun"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string UpdateDeviceSelectedFolder
		{
			get
			{
				return (string)this["UpdateDeviceSelectedFolder"];
			}
			set
			{
				this["UpdateDeviceSelectedFolder"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("True")]
		public bool UpdateDeviceEthernetConn
		{
			get
			{
				return (bool)this["UpdateDeviceEthernetConn"];
			}
			set
			{
				this["UpdateDeviceEthernetConn"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("0")]
		public uint UpdateDeviceLastIPListLAstSelectedIndex
		{
			get
			{
				return (uint)this["UpdateDeviceLastIPListLAstSelectedIndex"];
			}
			set
			{
				this["UpdateDeviceLastIPListLAstSelectedIndex"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		public JVIPAdressList UpdateDeviceLastIPList
		{
			get
			{
				return (JVIPAdressList)this["UpdateDeviceLastIPList"];
			}
			set
			{
				this["UpdateDeviceLastIPList"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("0, 0")]
		public Point UpdateDeviceViewStartPosition
		{
			get
			{
				return (Point)this["UpdateDeviceViewStartPosition"];
			}
			set
			{
				this["UpdateDeviceViewStartPosition"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		public SerializableStringList UpdateDevicePathsToCapFile
		{
			get
			{
				return (SerializableStringList)this["UpdateDevicePathsToCapFile"];
			}
			set
			{
				this["UpdateDevicePathsToCapFile"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string UpdateDeviceLastInitialDirectory
		{
			get
			{
				return (string)this["UpdateDeviceLastInitialDirectory"];
			}
			set
			{
				this["UpdateDeviceLastInitialDirectory"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("150")]
		public int LibraryTreeViewHeight
		{
			get
			{
				return (int)this["LibraryTreeViewHeight"];
			}
			set
			{
				this["LibraryTreeViewHeight"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n  <string>opc.tcp://127.0.0.1:48030</string>\r\n</ArrayOfString>")]
		public StringCollection OpcUaConnectionHistory
		{
			get
			{
				return (StringCollection)this["OpcUaConnectionHistory"];
			}
			set
			{
				this["OpcUaConnectionHistory"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string OpcUaLastUsedConnection
		{
			get
			{
				return (string)this["OpcUaLastUsedConnection"];
			}
			set
			{
				this["OpcUaLastUsedConnection"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("500, 300")]
		public Size UITypeEditorImageList
		{
			get
			{
				return (Size)this["UITypeEditorImageList"];
			}
			set
			{
				this["UITypeEditorImageList"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("500, 300")]
		public Size UITypeEditorSVGList
		{
			get
			{
				return (Size)this["UITypeEditorSVGList"];
			}
			set
			{
				this["UITypeEditorSVGList"] = value;
			}
		}

		public static Settings Default => defaultInstance;
	}
}
