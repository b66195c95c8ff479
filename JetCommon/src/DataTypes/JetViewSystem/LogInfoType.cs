using System;
using System.Runtime.InteropServices;

namespace Solnolia.Common.DataTypes.JetViewSystem;
/// <summary>
/// Flags for EMLogInformation.Type
/// </summary>
[ComVisible(true)]
[Guid("ADCCBE54-3275-4010-8C86-81EC546B8EC4")]
public enum LogInfoType
{
  /// <summary>
  /// Values are explicit, from 0 to 5. The trailing comma is allowed.
  /// </summary>
  InfoUnknown = 0,            //!< Unknown message of the compiler
  InfoNormal = 1,             //!< Normal message of the compiler
  InfoWarning = 2,            //!< Warning from the compiler
  InfoError = 3,              //!< Error message of the compiler
  InfoFinished = 4,           //!< Finish message of the compiler
  InfoAbortion = 5,           //!< Abortion message of the compiler
  Info = InfoNormal,
  LogInfoType_BuildInfo = InfoNormal,
  Warning = InfoWarning,
  Error = InfoError,
  LogError = InfoError,
  LogInfoType_BuildFinishedSuccessfully = InfoFinished,
  LogInfoType_BuildFinishedWithState = InfoAbortion,
  Information = 6,
  InfoAutomaticSave = 7,
  InfoRebuild = 8,
  LogOnly = 9,
};
