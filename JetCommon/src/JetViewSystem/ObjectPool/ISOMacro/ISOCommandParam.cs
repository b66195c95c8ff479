/*
 * Holds one command parameter copied from a template parameter. ISOCommand builds one per template
 * parameter, in template order, then overwrites Value by position from saved Param nodes. The Type
 * number is what ISOCommand writes to XML.
 */
namespace Solnolia.Common.JetViewSystem.ObjectPool.ISOMacro
{
	/// <summary>
	/// One parameter of a command, created from a template parameter with its value starting at the
	/// template default.
	/// </summary>
	public class ISOCommandParam
	{
		#region Fields

		private string _name;
		private ParamType _type;
		private string _enum;
		/// <summary>
		/// Not set by FillFromTemplateParam, so it stays false unless a caller sets EnumIsObjectID.
		/// </summary>
		private bool _enumIsObjectID;
		private string _default;
		private string _value;
		private string _dependsOnParam;

		#endregion

		public override string ToString()
		{
			// An empty value is shown as the default.
			return string.Format("{0}={1}", _name, string.IsNullOrEmpty(_value) ? _default : _value);
		}

		public void FillFromTemplateParam(ISOCommandTemplateParam templateParam)
		{
			_name = templateParam.Name;
			_type = templateParam.Type;
			_default = templateParam.Default;
			_enum = templateParam.EnumList;
			// The value starts at the default, so a command built from a template and saved
			// without edits writes the defaults as its Param text.
			_value = _default;
			_dependsOnParam = templateParam.DependsOnParam;
		}

		#region Public members

		public string Name
		{
			get { return _name; }
		}

		public ParamType Type
		{
			get { return _type; }
		}

		public string EnumString
		{
			get { return _enum; }
			set { _enum = value; }
		}

		public bool EnumIsObjectID
		{
			get { return _enumIsObjectID; }
			set { _enumIsObjectID = value; }
		}

		public string Default
		{
			get { return _default; }
		}

		/// <summary>
		/// ISOCommand.SetParamValues writes this from saved Param text, and SaveToXml writes it
		/// back as InnerText.
		/// </summary>
		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}

		public string DependsOnParam
		{
			get { return _dependsOnParam; }
		}

		#endregion Public members

		/// <summary>
		/// Type is saved as the integer value, so reordering or renumbering members changes what
		/// saved macros mean. Members from EnumFontAttributes on take the next numbers, 26 to 31.
		/// </summary>
		public enum ParamType
		{
			Unknown = 0,
			Integer = 1,
			Enum = 2,
			EnumObjects = 3,
			EnumChildObjects = 4,
			EnumContainer = 5,
			EnumPictureObjects = 6,
			EnumWorkingsets = 7,
			EnumMasks = 8,
			EnumSoftkeyMasks = 9,
			EnumAlarmMasks = 10,
			EnumListInputs = 11,
			Color = 12,
			String = 13,
			Bool = 14,
			FontSize = 15,
			FontStyle = 16,
			LineArt = 17,
			DynamicValueRange = 18,
			SelectedMaskType = 19,
			EnumListInputChilds = 20,
			EnumMacros = 21,
			EnumPolygons = 22,
			EnumStringVariables = 23,
			Points = 24,
			EnumDrawableObjects = 25,
			/// <summary>
			/// EnumFontAttributes is 26 and each later member adds one, so FontType is 31 and
			/// TypeOutputString is 44.
			/// </summary>
			EnumFontAttributes,
      EnumLineAttributes,
      EnumFillAttributes,
			Float, 
			EnumGraphicsRepresentation,
			FontType,
			TypeInputAttributes,
			TypeInputNumber,
			TypeInputString,
			TypeLanguageCodes,
			TypeLinkList,
			TypeNumberVariable,
			TypeObjectLabel,
			TypeObjectLabelReferenceList,
			TypeObjectLabelReferenceListExtended,
			TypeObjectPointer,
			TypeOutputList,
			TypeOutputNumber,
			TypeOutputString,
			/// <summary>
			/// Members from here on reuse the number of the member they name, so TypeSingle equals
			/// Float and both save as 29; they add no new numbers.
			/// </summary>
			TypeInteger = Integer,
			TypeStringEnum = Enum,
			TypeDataMask = EnumMasks,
			TypeAlarmMask = EnumAlarmMasks,
			TypeInputList = EnumListInputs,
			TypeXColour = Color,
			TypeBoolean = Bool,
			TypeLineAttributesBitmap = LineArt,
			TypeLineAttributes = EnumLineAttributes,
			TypeFillAttributes = EnumFillAttributes,
			TypeSingle = Float
		}
	}
}
