using System;
using System.Runtime.InteropServices;

namespace Solnolia.Common.DataTypes.JetViewSystem;

/// <summary>
/// Bit flags that are combined with OR, for example compressObjectPool | renameProject = 0x10004.
/// Each member is a single bit, so a new member needs the next unused bit, 0x100000, to avoid
/// overlapping. errorInvalidFile is one of these bits and is carried in the same mask as the update
/// steps. Test a member with a bitwise AND.
/// </summary>
[ComVisible(true)]
[Guid("C41DF348-A96D-4EF2-B4AF-8726FE967CDF")]
[FlagsAttribute]
public enum ConversionType
{
  none = 0x0,
  noneOOProjectsToOOProjects = 0x1,									//use output to reference correct ISOObjectPool-Version
  removeDeploymentFromProjectFile = 0x2,
  compressObjectPool = 0x4,
  errorInvalidFile = 0x8,
  updateISODeviceConfiguration = 0x10,
  updateISOPolygonAndLinePoints = 0x20,
  updateResourceFormat2012 = 0x40,
  updateCommunication2012 = 0x80,
  updateMoveProjectChildsToVisuFolder = 0x100,
  updateCommunicationER2STX2012 = 0x200,
  /// <summary>
  /// Look for macro commands: JCI_ClearAlarmSet and JCI_ClearAlarmReset.
  /// If one of the commands is found and the 'Clear Message' checkbox is checked, 
  /// the DLGS and the MSGS native data-files are added to the external data and
  /// included references in build are added.
  /// </summary>
  updateMacroCmdClearAlarmDlg = 0x400,
  /// <summary>
  /// Grid Format of the Vectorplatforms have been changed during this conversion,
  /// so that a good initial grid format is applied to the given object type.
  /// </summary>
  updateGridFormatForVectorPlatform = 0x800,
  /// <summary>
  /// This is the platform update type if a resource file is converted, which has a platform that is not supported by the target version.
  /// </summary>
  updateUnsupportedPlatforms = 0x1000,
  updateAddNeededWorkingset = 0x2000,
  updateAddAnimationParameterForCmd = 0x4000,
  renameWorkspace = 0x8000,
  renameProject = 0x10000,
  updateListboxLineStyle = 0x20000,
  updateCheckboxStyles = 0x40000,
  updateRemoveTagDbArraySize = 0x80000

};
