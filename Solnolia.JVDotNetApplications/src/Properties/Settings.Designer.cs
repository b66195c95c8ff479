using System.CodeDom.Compiler;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using Solnolia.Common.DataTypes.JetViewSystem;

namespace Solnolia.JVDotNetApplications.Properties
{
	[GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
	internal sealed class Settings : ApplicationSettingsBase
	{
		private static Settings defaultInstance = (Settings)Synchronized(new Settings());

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string Author
		{
			get
			{
				return (string)this["Author"];
			}
			set
			{
				this["Author"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string Company
		{
			get
			{
				return (string)this["Company"];
			}
			set
			{
				this["Company"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("False")]
		public bool OpenControlConfigAutomatically
		{
			get
			{
				return (bool)this["OpenControlConfigAutomatically"];
			}
			set
			{
				this["OpenControlConfigAutomatically"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		public JVShortcut ControlConfigurationKey
		{
			get
			{
				return (JVShortcut)this["ControlConfigurationKey"];
			}
			set
			{
				this["ControlConfigurationKey"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		public JVShortcut DeleteKey
		{
			get
			{
				return (JVShortcut)this["DeleteKey"];
			}
			set
			{
				this["DeleteKey"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		public JVShortcut ViewSelectionKey
		{
			get
			{
				return (JVShortcut)this["ViewSelectionKey"];
			}
			set
			{
				this["ViewSelectionKey"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		public JVShortcut CreateNewDirectoryKey
		{
			get
			{
				return (JVShortcut)this["CreateNewDirectoryKey"];
			}
			set
			{
				this["CreateNewDirectoryKey"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		public JVShortcut CreateNewLibraryKey
		{
			get
			{
				return (JVShortcut)this["CreateNewLibraryKey"];
			}
			set
			{
				this["CreateNewLibraryKey"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		public JVShortcut CreateNewStdLibraryKey
		{
			get
			{
				return (JVShortcut)this["CreateNewStdLibraryKey"];
			}
			set
			{
				this["CreateNewStdLibraryKey"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		public JVShortcut ExportLibraryKey
		{
			get
			{
				return (JVShortcut)this["ExportLibraryKey"];
			}
			set
			{
				this["ExportLibraryKey"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		public JVShortcut ImportLibraryKey
		{
			get
			{
				return (JVShortcut)this["ImportLibraryKey"];
			}
			set
			{
				this["ImportLibraryKey"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		public JVShortcut ExportToNewLibKey
		{
			get
			{
				return (JVShortcut)this["ExportToNewLibKey"];
			}
			set
			{
				this["ExportToNewLibKey"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("0")]
		public int LibSelectionType
		{
			get
			{
				return (int)this["LibSelectionType"];
			}
			set
			{
				this["LibSelectionType"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<JvClientState />")]
		public JvClientState LastClientState
		{
			get
			{
				return (JvClientState)this["LastClientState"];
			}
			set
			{
				this["LastClientState"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("10")]
		public ushort SearchForComboBoxItemsCounter
		{
			get
			{
				return (ushort)this["SearchForComboBoxItemsCounter"];
			}
			set
			{
				this["SearchForComboBoxItemsCounter"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		public SerializableStringList SearchForComboBoxItems
		{
			get
			{
				return (SerializableStringList)this["SearchForComboBoxItems"];
			}
			set
			{
				this["SearchForComboBoxItems"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("")]
		public string DialogSettings
		{
			get
			{
				return (string)this["DialogSettings"];
			}
			set
			{
				this["DialogSettings"] = value;
			}
		}

		[UserScopedSetting]
		[DebuggerNonUserCode]
		[DefaultSettingValue("230, 220")]
		public Size DlgLEDSettings
		{
			get
			{
				return (Size)this["DlgLEDSettings"];
			}
			set
			{
				this["DlgLEDSettings"] = value;
			}
		}

		public static Settings Default => defaultInstance;
	}
}
