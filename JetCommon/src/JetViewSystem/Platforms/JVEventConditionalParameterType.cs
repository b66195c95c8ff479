namespace Solnolia.Common.JetViewSystem.Platforms;

/// <summary>
/// "Normal" means, that the event procedure also terminates, when the defined part of the object pool changes its destination (same 
/// working set: another data mask; other working set: another applicatio); all others kind of macros wait ion the bottom of te macro 
/// until the destination changes. 
/// The attribute "alive while visible" means: 
/// - NOT visible & no background macro - checkbox enabled. The fixed background macro will NOT be called, because the background macro 
/// IS deleted, when the macro session terminates, either here, or at the next SelectInputObject command. 
/// - NOT visible & background macro - nothing happens 
/// - visible & no background macro & checkbox not checked - background macro is called, WDGM disables (means imports 'FALSE') the events
/// of macros, which do not support alive while visible. 
/// - visible & background macro & checkbox not checked - background macro is called, events of wdgm will NOT be disabled, macro terminates,
/// when visiblility goes. 
/// - visible & no background macro & checkbox checked - background macro is called, at the first possibility WDGM disables (inports
/// 'FALSE') the event, until the macro has final terminated. The user can not open the data mask as long as this macro runs. 
/// - visible & background macro & checkbox checked - background macro is called, at the first possibility WDGM disables (inports 'FALSE')
/// the event, until the macro has final terminated. The user can not open the data mask as long as this macro runs. 
/// The "alive while visible" concept allows to let a datamask-event run, while any other object is visible. 
/// </summary>
public enum JVEventConditionalParameterType
{
  /// <summary>
  /// None is 0. KeyCodes through SwipeDirections follow as 1 to 5 in declaration order, so a new
  /// kind of parameter goes at the end to keep the stored numbers. The summary above describes
  /// event macro behaviour, while these members name only the kind of parameter an event condition
  /// carries.
  /// </summary>
  None,
  /// <summary>
  /// Keycodes, see CS.VIRTUAL_TERMINAL.CODES
  /// </summary>
  KeyCodes,
  /// <summary>
  /// Keys flags, see class CS.VirtualKeyFlags
  /// </summary>
  KeyFlags,
  /// <summary>
  /// Individual Tags of either @11 or @12 type List
  /// </summary>
  TagList,
  /// <summary>
  /// Varaibles of either @11 or @12 type List
  /// </summary>
  VarList,
  /// <summary>
  /// CS_VIRTUAL_TERMINAL.EV_TMP_CODES.bDirection
  /// </summary>
  SwipeDirections,
  KeyCode = KeyCodes,
  KeyFlag = KeyFlags,
  Tag = TagList,
  Variable = VarList,
  SwipeDirection = SwipeDirections
}
