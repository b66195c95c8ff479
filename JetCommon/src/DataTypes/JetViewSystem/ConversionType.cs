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
  updateRemoveTagDbArraySize = 0x80000,

  // The same bits under the UPPER names of the conversion check and the Pascal names of the converters
  None = none,
  NOCONVERSIONNEEDED = none,
  Standard = none,
  NONOOPROJECTSTOOOPROJECTS = noneOOProjectsToOOProjects,
  NoneOO_ProjectsToOO_Projects = noneOOProjectsToOOProjects,
  Project = noneOOProjectsToOOProjects,
  REMOVEDEPLOYMENTFROMPROJECTFILE = removeDeploymentFromProjectFile,
  Deployment = removeDeploymentFromProjectFile,
  XMLEXCEPTION = errorInvalidFile,
  ISODEVICECONFIGURATION = updateISODeviceConfiguration,
  ISODevice = updateISODeviceConfiguration,
  ISOPOLYGONANDLINEPOINTS = updateISOPolygonAndLinePoints,
  ISOPolygonAndLinePoints = updateISOPolygonAndLinePoints,
  ISOPolygonAndLinePointsConversion = updateISOPolygonAndLinePoints,
  UPDATERESOURCEFORMAT2012 = updateResourceFormat2012,
  ResourceFormat2012 = updateResourceFormat2012,
  NeedForConversionOfResourceFormat2012 = updateResourceFormat2012,
  JvpResourceFormat2012 = updateResourceFormat2012,
  Resource2012 = updateResourceFormat2012,
  UPDATECOMMUNICATION2012 = updateCommunication2012,
  Communication2012 = updateCommunication2012,
  NeedForConversionOfCommunication2012 = updateCommunication2012,
  JvpCommunication = updateCommunication2012,
  UPDATEPROJECTCHILDS = updateMoveProjectChildsToVisuFolder,
  MoveProjectChildsToVisuFolder = updateMoveProjectChildsToVisuFolder,
  MInMProjectChilds = updateMoveProjectChildsToVisuFolder,
  JvpCommunication535 = updateCommunicationER2STX2012,
  Communication2012_with_EditorDatatype = updateCommunicationER2STX2012,
  UPDATE_CMD_CLEARALARMDLG = updateMacroCmdClearAlarmDlg,
  MacroCmdClearAlarmDlg = updateMacroCmdClearAlarmDlg,
  Grid2Vector = updateGridFormatForVectorPlatform,
  UNSUPPORTEDPLATFORM = updateUnsupportedPlatforms,
  UNSUPPORTED_PLATFORMS_PROJECT = updateUnsupportedPlatforms,
  NEEDED = noneOOProjectsToOOProjects,
  AddNeededWorkingsetConversion = updateAddNeededWorkingset,
  NeededWorkingsetConversion = updateAddNeededWorkingset,
  UPDATEANIMATIONPARAMETER = updateAddAnimationParameterForCmd,
  AddAnimationParameterForCmdConversion = updateAddAnimationParameterForCmd,
  RENAMEWORKSPACE = renameWorkspace,
  RENAMEPROJECT = renameProject,
  UPDATE_LISTBOX_LINESTYLE = updateListboxLineStyle,
  ListBoxLineStyle = updateListboxLineStyle,
  UPDATE_CHECKBOX_LINESTYLE = updateCheckboxStyles,
  CheckBoxStyles = updateCheckboxStyles,
  UPDATE_REMOVE_TAGDB_ARRAYSIZE = updateRemoveTagDbArraySize,
  RemoveTagDbArraySizeConversion = updateRemoveTagDbArraySize,

  NeedForConversionOfNewGrid = 0x100000,
  GridStx2CmdStxConversion = 0x200000,
  GridStx2StxVectorConversion = 0x400000,
  ReplaceStringsConversion = 0x800000,
  NoIssueConversion = 0x1000000,
  JVSIncrementally = 0x2000000,
  WORKING_COPY = 0x4000000,
  EVENTS = 0x8000000,
  UNSUPPORTED_DATA_AGGREGATION = 0x10000000,
  UNSUPPORTED_DISPLAYS = 0x20000000,
  UNSUPPORTED_DPD_MODE_IN_INDICATION_MSG = 0x40000000,
  NEED_RT_UPDATE_40 = unchecked((int)0x80000000)
};
