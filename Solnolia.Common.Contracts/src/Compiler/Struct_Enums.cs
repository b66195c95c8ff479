/*
 * Declares message severities and four validator kinds; the uppercase and alternate names alias
 * those same values.
 */
namespace Solnolia.Common.Contracts.Compiler
{
public enum MessageType { info, warning, error }

public enum ValidatorType
{
    linestyle, fillstyle, fontstyle, image,
    LINE_STYLE = linestyle, Line = linestyle,
    BRUSH_STYLE = fillstyle, Fill = fillstyle,
    FONT = fontstyle, Font = fontstyle,
    IMAGE = image, ErrorImageFile = image
}
}
