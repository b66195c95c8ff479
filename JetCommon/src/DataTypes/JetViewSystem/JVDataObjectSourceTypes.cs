/*
 * Serializable struct holding only string constants: data-object format names and an opening and
 * closing marker for a JVS-Control element.
 */
using System;
using System.Runtime.InteropServices;

namespace Solnolia.Common.DataTypes.JetViewSystem;

[Serializable]
[ComVisible(false)]
public struct JVDataObjectSourceTypes
{
  /// <summary>
  /// Const values are copied into calling assemblies at compile time, so changing one needs those
  /// callers rebuilt.
  /// </summary>
  public const string JVSDataObjectFormat                 = "JetViewSoft-DragInfo-XML";
  public const string JVSDataObjectFormatManaged          = "JetViewSoft-DragInfo-Managed-XML";
  public const string JVSDataObjectFormatStingray         = "JVS Objective Views";
  public const string JVSDataObjectFormatItemBase         = "JetViewSoft-DragInfo-Workspace-ItemBase";
  /// <summary>
  /// The start marker has no closing '&gt;', so it also matches a start tag that carries
  /// attributes; JVSControlDataEnd closes it.
  /// </summary>
  public const string JVSControlDataStart                 = "<JVS-Control";
  public const string JVSControlDataEnd                   = "</JVS-Control>";
  public const string LibMgrDataObjectFormat              = "LibMgrClientDataObject";
  public const string LibMgrPngMemoryStream               = "PngMemoryStream";
}
