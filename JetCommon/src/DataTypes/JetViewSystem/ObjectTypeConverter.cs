/*
 * Maps object-type names to ObjectType enum values and back again. GetObjectType accepts several
 * spellings for some types, such as spaced and unspaced forms or different casings, and turns any
 * unmatched string into ObjectType.Undefined. GetObjectTypeString writes one canonical spelling
 * per type and falls back to "Unknown". The two methods are separate switches, so a name added to
 * one must also be added to the other by hand for a round trip to work.
 */
using Solnolia.Common.Contracts.Enum;

namespace Solnolia.Common.DataTypes.JetViewSystem
{
	/// <summary>
	/// In Workbench some functionality use IsoObjectType to identify a member type and some uses ObjectType.
	/// Further there are translations from one type implementation to another for example in VersionManager.
	/// So this class tries to organize type comparing and converting.
	/// </summary>
	public static class ObjectTypeConverter
	{
		/// <summary>
		/// Matching is exact and case-sensitive, so "line" or " Line" falls to the default and
		/// returns Undefined. A null string does the same, since no case matches null. "Unknown",
		/// the fallback of GetObjectTypeString, also parses to Undefined.
		/// </summary>
		public static ObjectType GetObjectType(string objectTypeString)
		{
			switch (objectTypeString)
			{
				case "Line":
					return ObjectType.Line;
				case "Polygon":
					return ObjectType.Polygon;
				case "Rectangle":
					return ObjectType.Rectangle;
				case "Ellipse":
					return ObjectType.Ellipse;
				case "PolyCurve":
					return ObjectType.PolyCurve;
				case "ClosedCurve":
					return ObjectType.ClosedCurve;
				case "Button":
					return ObjectType.Button;
				case "Text":
					return ObjectType.Text;
				case "Edit":
					return ObjectType.Edit;
				case "EditMultiLine":
					return ObjectType.EditMultiLine;
				case "CheckBox":
					return ObjectType.CheckBox;
				case "RadioButton":
					return ObjectType.RadioButton;
				// Both casings are listed because the switch compares strings ordinally, and the
				// same holds for ListBox below.
				case "ComboBox":
				case "Combobox":
					return ObjectType.ComboBox;
				case "ListBox":
				case "Listbox":
					return ObjectType.ListBox;
				case "Image":
					return ObjectType.Image;
				case "Trendgraf":
					return ObjectType.Trendgraf;
				case "Grid":
					return ObjectType.Grid;
				case "Container":
					return ObjectType.Container;
				case "Frame":
					return ObjectType.Frame;
				case "XYGraph":
					return ObjectType.XYGraph;
				case "Meter":
					return ObjectType.Meter;
				case "Slider":
					return ObjectType.Slider;
				// This name does not follow the enum member. "SVG Control" is the only string that
				// yields SingleValueGraph, and GetObjectTypeString returns exactly this string for
				// it.
				case "SVG Control":
					return ObjectType.SingleValueGraph;
				case "Arc":
					return ObjectType.Arc;
				// Two spellings lead to ObjectPointer, but GetObjectTypeString returns only
				// "Pointer", so "Object Pointer" does not survive a round trip unchanged.
				case "Object Pointer":
				case "Pointer":
					return ObjectType.ObjectPointer;
				case "Proxy":
					return ObjectType.Proxy;
				case "MeterEx":
					return ObjectType.MeterEx;
				case "AlarmControl":
					return ObjectType.AlarmControl;
				case "VideoControl":
					return ObjectType.VideoControl;
				case "SoftKey":
					return ObjectType.SoftKey;
				case "ContainerButton":
					return ObjectType.ContainerButton;
				case "SoftKeyProxy":
					return ObjectType.SoftKeyProxy;
				case "LineStyle":
					return ObjectType.LineStyle;
				case "FillStyle":
					return ObjectType.FillStyle;
				case "FontStyle":
					return ObjectType.FontStyle;
				case "Macro":
					return ObjectType.Macro;
				case "NumberVariable":
					return ObjectType.NumberVariable;
				case "WorkingSet":
					return ObjectType.WorkingSet;
				case "DataMask":
					return ObjectType.DataMask;
				case "SoftKeyMask":
					return ObjectType.SoftKeyMask;
				case "AlarmMask":
					return ObjectType.AlarmMask;
				// Each variable and string type from here down accepts a form with and without a
				// space, while the reverse mapping always writes the unspaced form, e.g. "Bool
				// Variable" → BoolVariable → "BoolVariable".
				case "BoolVariable":
				case "Bool Variable":
					return ObjectType.BoolVariable;
				case "ArrayVariable":
				case "Array Variable":
					return ObjectType.ArrayVariable;
				case "StructVariable":
				case "Struct Variable":
					return ObjectType.StructVariable;
				case "StringVariable":
				case "String Variable":
					return ObjectType.StringVariable;
				case "OutputString":
				case "Output String":
					return ObjectType.OutputString;
				case "InputString":
				case "Input String":
					return ObjectType.InputString;
				case "PictureGraphic":
				case "Picture Graphic":
					return ObjectType.PictureGraphic;
				case "QR Code":
				case "QRCode":
					return ObjectType.QRCode;
				case "Animation":
					return ObjectType.Animation;
				case "Graphic Data":
					return ObjectType.GraphicData;
				default:
					return ObjectType.Undefined;
			}
		}

		/// <summary>
		/// Returns the unspaced, canonically cased name for each type handled below. Any value
		/// without a case returns "Unknown", including Undefined and values cast from integers
		/// outside the enum.
		/// </summary>
		public static string GetObjectTypeString(ObjectType objectType)
		{
			switch (objectType)
			{
				case ObjectType.Line:
					return "Line";
				case ObjectType.Polygon:
					return "Polygon";
				case ObjectType.Rectangle:
					return "Rectangle";
				case ObjectType.Ellipse:
					return "Ellipse";
				case ObjectType.PolyCurve:
					return "PolyCurve";
				case ObjectType.ClosedCurve:
					return "ClosedCurve";
				case ObjectType.Button:
					return "Button";
				case ObjectType.Text:
					return "Text";
				case ObjectType.Edit:
					return "Edit";
				case ObjectType.EditMultiLine:
					return "EditMultiLine";
				case ObjectType.CheckBox:
					return "CheckBox";
				case ObjectType.RadioButton:
					return "RadioButton";
				case ObjectType.ComboBox:
					return "ComboBox";
				case ObjectType.ListBox:
					return "ListBox";
				case ObjectType.Image:
					return "Image";
				case ObjectType.Trendgraf:
					return "Trendgraf";
				case ObjectType.Grid:
					return "Grid";
				case ObjectType.Container:
					return "Container";
				case ObjectType.Frame:
					return "Frame";
				case ObjectType.XYGraph:
					return "XYGraph";
				case ObjectType.Meter:
					return "Meter";
				case ObjectType.Slider:
					return "Slider";
				case ObjectType.SingleValueGraph:
					return "SVG Control";
				case ObjectType.Arc:
					return "Arc";
				case ObjectType.ObjectPointer:
					return "Pointer";
				case ObjectType.Proxy:
					return "Proxy";
				case ObjectType.MeterEx:
					return "MeterEx";
				case ObjectType.AlarmControl:
					return "AlarmControl";
				case ObjectType.VideoControl:
					return "VideoControl";
				case ObjectType.SoftKey:
					return "SoftKey";
				case ObjectType.ContainerButton:
					return "ContainerButton";
				case ObjectType.SoftKeyProxy:
					return "SoftKeyProxy";
				case ObjectType.LineStyle:
					return "LineStyle";
				case ObjectType.FillStyle:
					return "FillStyle";
				case ObjectType.FontStyle:
					return "FontStyle";
				case ObjectType.Macro:
					return "Macro";
				case ObjectType.NumberVariable:
					return "NumberVariable";
				case ObjectType.WorkingSet:
					return "WorkingSet";
				case ObjectType.DataMask:
					return "DataMask";
				case ObjectType.SoftKeyMask:
					return "SoftKeyMask";
				case ObjectType.AlarmMask:
					return "AlarmMask";
				case ObjectType.BoolVariable:
					return "BoolVariable";
				case ObjectType.ArrayVariable:
					return "ArrayVariable";
				case ObjectType.StructVariable:
					return "StructVariable";
				case ObjectType.OutputString:
					return "OutputString";
				case ObjectType.InputString:
					return "InputString";
				case ObjectType.PictureGraphic:
					return "PictureGraphic";
				// QRCode, Animation and GraphicData are produced by GetObjectType but have no case
				// above and land here, so converting them to a string and back yields Undefined.
				default:
					return "Unknown";
			}
		}
	}
}
