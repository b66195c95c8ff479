/*
 * Holds one deployment setup as public fields with defaults, and exposes each value through a Get
 * method. The fields can be set directly. Each getter returns the current field value as it
 * stands, with no copy or check. The only exception is the CAN baud rate, which is converted to
 * its number.
 */
using System.Runtime.InteropServices;
using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.Deployment;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.DataTypes.Properties;

namespace Solnolia.Common.JetViewSystem.Deployment
{
	/// <summary>
	/// Exposed to COM under a fixed GUID; changing it or the public member layout breaks existing
	/// COM clients.
	/// </summary>
	[Guid("F5BD7539-8CB4-47C9-869A-96895C23C423")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	public class DeploymentOptions : IDeploymentOptions
	{
		public DeploymentTargetType TargetType;
		public bool AutoDeploy;
		public string Version = string.Empty;
		public bool SetProjectAsStartupProject;
		/// <summary>
		/// SystemRoot, DefaultFolder and PostDeploymentCommand start as null, unlike the string
		/// fields that start empty, so code reading them must handle null.
		/// </summary>
		public string SystemRoot { get; set; } = null;
		public string LanguagesNotToDeploy = string.Empty;
		public string DefaultFolder { get; set; } = null;
		public string PostDeploymentCommand { get; set; } = null;
		public string FilesystemPath = string.Empty;
		public bool FTPAnonymous = false;
		/// <summary>
		/// By default, FTP uses a named login (not anonymous) in passive mode.
		/// </summary>
		public bool FTPPassiveMode = true;
		public string FTPHostName = string.Empty;
		public string FTPUserID = string.Empty;
		public string FTPPassword = string.Empty;
		public string FTPLocalPath = string.Empty;
		/// <summary>
		/// Defaults: FTP waits 2000 ms, CAN 4000 ms, CAN at 250K with node, device and interface
		/// ids 1.
		/// </summary>
		public long FTPTimeoutInMilliseconds = 2000L;
		public uint CANNodeId = 1u;
		public uint CANTimeoutInMilliseconds = 4000u;
		public BaudrateTypeCAN CANBaudrate = BaudrateTypeCAN.e250K;
		public string CANLocalPath = "\\App\\JVER\\";
		public uint CANDeviceId = 1u;
		public uint CANInterfaceId = 1u;
		/// <summary>
		/// Interrupt and port both start at 0.
		/// </summary>
		public ushort CANInterrupt = 0;
		public ushort CANPort = 0;

		/// <summary>
		/// Each getter reads its field at call time, so a field written after construction is seen
		/// by the next call.
		/// </summary>
		public DeploymentTargetType GetTargetType()
		{
			return TargetType;
		}

		public bool GetAutoDeploy()
		{
			return AutoDeploy;
		}

		/// <summary>
		/// Returns the SetProjectAsStartupProject flag; the method name drops the word Set that the
		/// field has.
		/// </summary>
		public bool GetProjectAsStartupProject()
		{
			return SetProjectAsStartupProject;
		}

		public string GetVersion()
		{
			return Version;
		}

		public string GetLanguagesNotToDeploy()
		{
			return LanguagesNotToDeploy;
		}

		public string GetFilesystem_Path()
		{
			return FilesystemPath;
		}

		public bool GetFTP_Anonymous()
		{
			return FTPAnonymous;
		}

		public bool GetFTP_PassiveMode()
		{
			return FTPPassiveMode;
		}

		public string GetFTP_HostName()
		{
			return FTPHostName;
		}

		public string GetFTP_UserID()
		{
			return FTPUserID;
		}

		public string GetFTP_Password()
		{
			return FTPPassword;
		}

		public string GetFTP_LocalPath()
		{
			return FTPLocalPath;
		}

		public long GetFTP_TimeoutInMilliseconds()
		{
			return FTPTimeoutInMilliseconds;
		}

		public uint GetCAN_NodeId()
		{
			return CANNodeId;
		}

		public uint GetCAN_TimeoutInMilliseconds()
		{
			return CANTimeoutInMilliseconds;
		}

		/// <summary>
		/// Returns the enum's underlying number, not a bit rate; callers must map it back through
		/// BaudrateTypeCAN.
		/// </summary>
		public uint GetCAN_Baudrate()
		{
			// The cast yields e250K's underlying value under the default setting, whatever number
			// that enum member holds.
			return (uint)CANBaudrate;
		}

		public string GetCAN_LocalPath()
		{
			return CANLocalPath;
		}

		public uint GetCAN_DeviceId()
		{
			return CANDeviceId;
		}

		public uint GetCAN_InterfaceId()
		{
			return CANInterfaceId;
		}

		public ushort GetCAN_Interrupt()
		{
			return CANInterrupt;
		}

		public ushort GetCAN_Port()
		{
			return CANPort;
		}
	}
}
