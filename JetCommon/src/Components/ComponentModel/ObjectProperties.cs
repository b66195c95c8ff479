namespace Solnolia.Common.Components.ComponentModel
{
  /// <summary>
  /// Part of a font that a property supplies (JetObjectPropertyAttribute); the FONT_* and the
  /// FontStyle_* names are two spellings of the same parts.
  /// </summary>
  public enum ObjectProperties
  {
    None = 0,
    FONT_POINTSIZE,
    FONT_COLOR,
    FONT_BOLD,
    FONT_UNDERLINE,
    FONT_ITALIC,
    FONT_CROSSEDOUT,
    FontSize = FONT_POINTSIZE,
    FontColors = FONT_COLOR,
    FontStyle_Bold = FONT_BOLD,
    FontStyle_Underline = FONT_UNDERLINE,
    FontStyle_Italic = FONT_ITALIC,
    FontStyle_StrikeOut = FONT_CROSSEDOUT
  }
}
