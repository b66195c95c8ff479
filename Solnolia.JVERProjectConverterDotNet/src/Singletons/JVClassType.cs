/*
 * Enumerates the kinds of objects the converter tells apart: shapes, controls, attributes and
 * variable types.
 */
namespace Solnolia.JVERProjectConverterDotNet.Singletons
{
    internal enum JVClassType
    {
        /// <summary>
        /// Being first, ctUndefined has value 0 and is therefore the default of an uninitialised
        /// JVClassType.
        /// </summary>
        ctUndefined,
        ctDataMask,
        ctLine,
        ctRectangle,
        ctEllipse,
        ctPolygon,
        ctText,
        ctEditNumber,
        ctImage,
        ctButton,
        ctEdit,
        ctCheckbox,
        ctListbox,
        ctCombobox,
        ctGroup,
        ctFrame,
        ctXYGraph,
        ctGrid,
        ctMeter,
        ctArc,
        ctMacro,
        ctFontAttributes,
        ctLineAttributes,
        ctFillAttributes,
        ctProxy,
        ctDummy_MaskImage,
        ctBoolVariable,
        ctNumberVariable,
        ctStringVariable,
        ctArrayVariable,
        ctStructVariable
    }
}
