/*
 * Maps numeric warning codes to message templates, formats them with the caller's arguments and
 * reports each resulting message once to several sinks: the compiler callback, the build result
 * logger and the output list, plus a trace line for object warnings. The public Log overloads
 * build the text with GetMessage and pass it to one of two InternalLog variants, chosen by whether
 * a non-negative object ID was given. All state is static and shared by every caller: the
 * SuppressOutput switch and a history of already reported messages. That history grows until
 * ResetHistory is called. Nothing is reported unless Compiler.This and its JverCompiler are set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Controls.UserControls.OutputWindow;

namespace Solnolia.JVERCompilerDotNet.Singletons
{
  public class WarningLogger
  {
    #region Properties

    /// <summary>
    /// While true, InternalLog returns before touching the history, so warnings raised during
    /// suppression are not remembered and can still appear once output is enabled again.
    /// </summary>
    public static bool SuppressOutput { get; set; }

    #endregion

    #region Fields

    /// <summary>
    /// Message templates keyed by warning code; key 0 is the fallback text for codes not in the
    /// table. The number of arguments a caller passes must cover the highest placeholder index, or
    /// GetMessage yields an empty message.
    /// </summary>
    private static readonly Dictionary<int, string> m_dictItems = new Dictionary<int, string>
                                                                  {
                                                                    { 0, "Unknown warning!" }, // default
                                                                    { 1000, "The font {0} is not available on the target device!" },
                                                                    { 1001, "Empty macro!" }, 
                                                                    { 1002, "Event '{0}' doesn't support param {1} in Macro: {2}" },
                                                                    { 1003, "Macro command {0} has no effect, the LED-Driver is disabled. (Project/Properties/ER/LED-Driver)" },
                                                                    { 1004, @"Macro command {0}: none of the LEDs are enabled for visu. (See settings of LED-Driver)." },
                                                                    { 1005, "Use this controller is enabled in Project/Properties" },
                                                                    { 1006, @"Macro command {0}: selected LED-No {1} is not enabled for visu. (See settings of LED-Driver)." },
                                                                    { 1008, @"XY-Graph: No graph settings found." },
                                                                    { 1009, @"XY-Graph: no graphs defined" },
                                                                    { 1010, "Invalid Dynamic IO, Min is greater than Max (Min: {0}; Max: {1})"}, 
                                                                    { 1011, "Dynamic IO of target property '{0}' has only effect on state buttons"}, 
                                                                    { 1012, "Invalid DynBargraph, Variable '{0}' for '{1}' not found"}, 
                                                                    { 1013, "Invalid Dynamic, '{0}' is empty"}, 
                                                                    { 1014, "Invalid {0}, Variable '{1}' not found"}, 
                                                                    { 1015, "Invalid {0}, Variable '{1}' for {2} not found"}, 
                                                                    { 1016, "Resource ID '{0}' not found"},
                                                                    { 1017, "Resource ID '{0}' for Input-Dialog-Label not found"}, 
                                                                    { 1018, "Empty Variable-Group '{0}' was found in '{1}'. The group will be ignored."}, 
                                                                    { 1019, "Alarmservice - Trigger: {0}, Variable: {1} --> State is automatically set to true." + Environment.NewLine + "   To disable this warning, manually set the state to true"}, 
                                                                    { 1021, @"Alarmservice - Trigger ({0})" + Environment.NewLine + @"   The resetValue will activate the trigger ({1} {2} {3})"}, 
                                                                    { 1022, @"Alarmservice - Trigger ({0})" + Environment.NewLine + @"   Identical Source and Reset values --> Reset is useless!)" },
                                                                    { 1023, "Alarmservice - Description: {0}, Variable: {1} --> State is automatically set to true." + Environment.NewLine + "   To disable this warning, manually set the state to true" }, 
                                                                    { 1024, "The mask contains too many variables (n={0}). This can affect runtime performance negatively! " }, 
                                                                    { 1030, "Data mask doesn't fit on the display. Size of display: {0}px; size of data mask: {1}px" },
                                                                    { 1031, "Data mask doesn't fit on the display. Display height: {0}px; datamask height: {1}px" }, 
                                                                    { 1032, @"Data mask doesn't fit on the display. Display width: {0}px; datamask width: {1}px" }, 
                                                                    { 1033, "For a softkey mask remains less space as defined in designator size. Display height minus datamask height: {0}px, {1} x Designator height {2}px = {3}px"}, 
                                                                    { 1034, "For a softkey mask remains less space as defined in designator size. Display width minus datamask width: {0}px, {1} x Designator width {2}px = {3}px"},
                                                                    { 1035, "The image has greater resolution as the default display. Reduce the image size to increase performance." }, 
                                                                    { 1036, "The imagelist (index {0}) has greater resolution as the default display. Reduce the image size to increase performance." }, 
                                                                    { 1037, "The image will be resized to a large bitmap, resizing slows down the runtime. Resize it in an external tool or enable 'PreCompile Images' in the compiler settings." }, 
                                                                    { 1038, "The precompiled image has greater resolution as the default display. Reduce the image size to increase performance." }, 
                                                                    { 1039, "The precompiled imagelist (index {0}) has greater resolution as the default display. Reduce the image size to increase performance." }, 
                                                                    { 1040, "No Object name defined, name in STX interface is generated to '{0}'" },
                                                                    { 1041, "The Object name '{0}' isn't STX-conform, name for STX interface is generated to '{1}'" }, 
                                                                    { 1042, "The Object name '{0}' is ambiguous to '{1}'" }, 
                                                                    { 1043, "The Object of Type '{0}' is not available on this platform. It will be skipt at runtime." }, 
                                                                    { 1044, "The imagelist (index {0}) will be resized to a large bitmap, resizing slows down the runtime. Resize it in an external tool or enable 'PreCompile Images' in the compiler settings." },
                                                                    { 1050, "Macro command {0}: The active display doesn't support this command" },
                                                                    { 1060, "Source-Definition has a value for Array-Size ({0}) and Array-Dimensions ({1}). Array-Dimensions will be ignored!" },
                                                                    { 1070, "Value of Resource ID '{0}' exceeds the maximum allowed length of '{1}' in language '{2}'!" },
                                                                    { 1080, "No Color FillStyle-Object defined for SVG-Object!" },
                                                                    { 1081, "No BackColor FillStyle-Object defined for SVG-Object!" },
                                                                    { 1090, "DynIO for Target Property '{0}': The overwriten update interval {1} is less than variable refresh interval {2}" },
                                                                    { 1100, @"'Camera Name' should not be empty" },
                                                                    { 1101, "No Camera defined for Video Control '{0}'" },
                                                                    { 1102, "No Channel defined for Camera '{0}'." },
                                                                    { 1103, @"Invalid Channel defined for Camera '{0}'. The Channel should be a single number or a formatted string like '/dev/video/by-name/camX', where X is the channelNo" },
                                                                    { 1110, @"Invalid DynamicIO, '{0}' is not allowed for ImageLists and SvgLists" },
                                                                  };

    /// <summary>
    /// Entries are the full log text plus "|" and the object ID (or "-1"), so the same text for two
    /// different objects counts as two distinct warnings. Lookups are linear over the list.
    /// </summary>
    private static readonly List<string> _listHistory = new List<string>();

    #endregion

    #region Public Methods

    /// <summary>
    /// Call between builds so messages already reported in an earlier run are logged again.
    /// </summary>
    public static void ResetHistory()
    {
      _listHistory.Clear();
    }

    /// <summary>
    /// Reports a warning that is not tied to an object; all trailing arguments are format values.
    /// </summary>
    public static void Log(int nWarning, params object[] paramList)
    {
      InternalLog(nWarning, GetMessage(nWarning, paramList));
    }

    /// <summary>
    /// A call whose second argument is an int binds to this overload under C# overload resolution,
    /// so that int is taken as the object ID and not as a format value.
    /// </summary>
    public static void Log(int nWarning, int nObjectId, params object[] paramList)
    {
      // Negative IDs fall back to the object-less form, for example Log(1016, -1, "X") is logged
      // like Log(1016, "X").
      if (nObjectId >= 0)
        InternalLog(nWarning, nObjectId, GetMessage(nWarning, paramList));
      else
        InternalLog(nWarning, GetMessage(nWarning, paramList));
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Builds the final warning text, returning the unformatted fallback for unknown codes and an
    /// empty string when formatting fails.
    /// </summary>
    private static string GetMessage(int warningId, params object[] paramList)
    {
      string message;
      // Unknown codes are not formatted, so any arguments passed with them are dropped.
      if (!m_dictItems.TryGetValue(warningId, out message))
      {
        return m_dictItems[0];
      }

      try
      {
        // Extra arguments are ignored by string.Format; too few throw, for example code 1002 with
        // only two arguments references {2} and fails.
        return string.Format(message, paramList);
      }
      catch
      {
      }

      // Reached only when formatting threw; the empty text is still reported by the caller.
      return string.Empty;
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// Writes a warning message to the output window and the compiler
    /// </summary>
    /// <param name="nWarning">Warning no.</param>
    /// <param name="nObjectId">Id der Objektes, welches den Fehler verursacht hat</param>
    /// <param name="sText">Text der Warnung</param>
    protected static void InternalLog(long nWarning, int nObjectId, string sText)
    {
      // Checked before the history update, so nothing is recorded while no compiler is active.
      if (SuppressOutput || Compiler.This == null || Compiler.This.JverCompiler == null)
      {
        return;
      }
      // The same text, including the trailing newline, is sent to the callback below, so the
      // history key matches what was shown.
      string sLogText = "Warning(" + nWarning + ") => Object[" + nObjectId + "]: " + sText + "\n";

      // Duplicate check, for example a second Log(1016, 5, "X") produces the same key
      // "Warning(1016) => Object[5]: Resource ID 'X' not found\n|5" and is dropped.
      if (_listHistory.Contains((sLogText + "|" + nObjectId)))
      {
        return;
      }
      else
      {
        // Recorded before the ProjectMgr check, so a warning first raised while ProjectMgr is null
        // is never added to the build results later unless the history is reset.
        _listHistory.Add((sLogText + "|" + nObjectId));
      }

      // Schnittstelle 
      Compiler.This.JverCompiler.JvsCallback.LogInfo(LogInfoType.Warning, "Warning(" + nWarning + ") => Object[" + nObjectId + "]: " + sText + "\n", nObjectId);

      // Only this object variant writes a trace line; the object-less variant does not.
      Trace.TraceError("Compiler-Warning(" + nWarning + ") => Object[" + nObjectId + "]: " + sText);

      // The callback above is reached without a project manager; the build result and output list
      // entries need one.
      if (Compiler.This.ProjectMgr != null)
      {
        Compiler.This.ProjectMgr.BuildResultLogger.AddWarning(nWarning, nObjectId, sText);

        // The object ID is passed so the output list entry can refer to the object that raised the
        // warning.
        OutputListController.AddItem(Compiler.This.ProjectMgr.GuidProject, nObjectId, JvlErrorType.Warning, sText, nWarning);
      }
    }

    /// <summary>
    /// Writes a warning message to the output window and the compiler
    /// </summary>
    /// <param name="nWarning">Warning no.</param>
    /// <param name="sText">Text der Warnung</param>
    protected static void InternalLog(long nWarning, string sText)
    {
      if (SuppressOutput || Compiler.This == null || Compiler.This.JverCompiler == null)
      {
        return;
      }
      // Unlike the object form, the key text has no object part and the history key always ends in
      // "|-1".
      string sLogText = "Warning(" + nWarning + "): " + sText + "\n";

      // Identical code and text reported without an object is logged only once until ResetHistory.
      if (_listHistory.Contains((sLogText + "|-1")))
      {
        return;
      }
      else
      {
        _listHistory.Add((sLogText + "|-1"));
      }

      // Schnittstelle 
      Compiler.This.JverCompiler.JvsCallback.LogInfo(LogInfoType.Info, sLogText, -1);

      // As in the object form, build results and the output list are updated only when a project
      // manager exists.
      if (Compiler.This.ProjectMgr != null)
      {
        // The build result logger gets object ID 0 here, while the output list below gets -1.
        Compiler.This.ProjectMgr.BuildResultLogger.AddWarning(nWarning, 0, sText);

        OutputListController.AddItem(Compiler.This.ProjectMgr.GuidProject, -1, JvlErrorType.Warning, sText, nWarning);
      }
    }

    #endregion
  }
}
