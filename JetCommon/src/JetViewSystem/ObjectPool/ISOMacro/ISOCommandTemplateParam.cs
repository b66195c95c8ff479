/*
 * Holds one parameter definition of a command template, read from a Parameter XML node. Load
 * stores Name, Min, Max, Default and DependsOn as raw strings without parsing them. It maps the
 * Type attribute text onto ISOCommandParam.ParamType. An Enum attribute, when present, overrides
 * whatever type was chosen and supplies the list of choices.
 */
using System;
using System.Xml;
using Solnolia.Common.Contracts.Xml;

namespace Solnolia.Common.JetViewSystem.ObjectPool.ISOMacro
{
	public class ISOCommandTemplateParam
	{
		#region Fields

		/// <summary>
		/// Back-reference to the owning template, set once in the constructor.
		/// </summary>
		private readonly ISOCommandTemplate _commandTemplate;
		private string _name;
		private string _min;
		private string _max;
		private string _default;
		private ISOCommandParam.ParamType _type;
		/// <summary>
		/// Newline-separated choices, set only when the node has an Enum attribute and null
		/// otherwise.
		/// </summary>
		private string _enumList;
		private string _dependsOnParam;

		#endregion

		public ISOCommandTemplateParam(ISOCommandTemplate commandTemplate)
		{
			_commandTemplate = commandTemplate;
		}

		public void Load(XmlNode paramNode)
		{
			_name = paramNode.GetXmlNodeAttribute("Name");
			_min = paramNode.GetXmlNodeAttribute("Min");
			_max = paramNode.GetXmlNodeAttribute("Max");
			_default = paramNode.GetXmlNodeAttribute("Default");
			_dependsOnParam = paramNode.GetXmlNodeAttribute("DependsOn");

			// The XML spelling does not always match the enum member name. Long maps to Integer,
			// EnumContainers to EnumContainer, EnumGraphicsRepresentations to
			// EnumGraphicsRepresentation and EnumSoftKeyMasks to EnumSoftkeyMasks. The switch
			// matches case-sensitively.
			var type = paramNode.GetXmlNodeAttribute("Type");
			switch (type)
			{
				case "Bool":
					_type = ISOCommandParam.ParamType.Bool;
					break;

				case "Long":
					_type = ISOCommandParam.ParamType.Integer;
					break;

				case "Float":
					_type = ISOCommandParam.ParamType.Float;
					break;

				case "String":
					_type = ISOCommandParam.ParamType.String;
					break;

				case "Color":
					_type = ISOCommandParam.ParamType.Color;
					break;

				case "DynamicValueRange":
					_type = ISOCommandParam.ParamType.DynamicValueRange;
					break;

				case "FontSize":
					_type = ISOCommandParam.ParamType.FontSize;
					break;
				case "FontType":
					_type = ISOCommandParam.ParamType.FontType;
					break;

				case "FontStyle":
					_type = ISOCommandParam.ParamType.FontStyle;
					break;

				case "LineArt":
					_type = ISOCommandParam.ParamType.LineArt;
					break;

				case "Enum":
					_type = ISOCommandParam.ParamType.Enum;
					break;

				case "EnumAlarmMasks":
					_type = ISOCommandParam.ParamType.EnumAlarmMasks;
					break;

				case "EnumChildObjects":
					_type = ISOCommandParam.ParamType.EnumChildObjects;
					break;

				case "EnumContainers":
					_type = ISOCommandParam.ParamType.EnumContainer;
					break;
				case "EnumDrawableObjects":
					_type = ISOCommandParam.ParamType.EnumDrawableObjects;
					break;
        case "EnumFillAttributes":
          _type = ISOCommandParam.ParamType.EnumFillAttributes;
          break;
        case "EnumFontAttributes":
          _type = ISOCommandParam.ParamType.EnumFontAttributes;
          break;

				case "EnumGraphicsRepresentations":
					_type = ISOCommandParam.ParamType.EnumGraphicsRepresentation;
					break;
        case "EnumLineAttributes":
          _type = ISOCommandParam.ParamType.EnumLineAttributes;
          break;
        case "EnumListInputs":
					_type = ISOCommandParam.ParamType.EnumListInputs;
					break;

				case "EnumListInputChilds":
					_type = ISOCommandParam.ParamType.EnumListInputChilds;
					break;

				case "EnumMasks":
					_type = ISOCommandParam.ParamType.EnumMasks;
					break;

				case "EnumObjects":
					_type = ISOCommandParam.ParamType.EnumObjects;
					break;
				case "EnumPictureObjects":
					_type = ISOCommandParam.ParamType.EnumPictureObjects;
					break;

				case "EnumPolygons":
					_type = ISOCommandParam.ParamType.EnumPolygons;
					break;

				case "EnumSoftKeyMasks":
					_type = ISOCommandParam.ParamType.EnumSoftkeyMasks;
					break;

				case "EnumStringVariables":
					_type = ISOCommandParam.ParamType.EnumStringVariables;
					break;

				case "EnumWorkingsets":
					_type = ISOCommandParam.ParamType.EnumWorkingsets;
					break;
				case "EnumMacros":
					_type = ISOCommandParam.ParamType.EnumMacros;
					break;
				// An empty Type attribute is treated as an integer.
				case "":
					_type = ISOCommandParam.ParamType.Integer;
					break;
				// Points, SelectedMaskType and any text not listed above leave _type at whatever
				// value it already had.
				case "Points":
					break;
				case "SelectedMaskType":
					break;
			}

			// This is checked after the switch, so an Enum attribute wins over any Type. For
			// example, Type Long with Enum Off;Low;High ends as type Enum with EnumList holding
			// Off, Low and High on separate lines.
			if (paramNode.HasXmlNodeAttribute("Enum"))
			{
				_enumList = paramNode.GetXmlNodeAttribute("Enum");
				_enumList = _enumList.Replace(';', '\n');
				_type = ISOCommandParam.ParamType.Enum;
			}
		}

		#region Public members

		public ISOCommandTemplate CommandTemplate
		{
			get { return _commandTemplate; }
		}

		public string Name
		{
			get { return _name; }
		}

		public string Min
		{
			get { return _min; }
		}

		public string Max
		{
			get { return _max; }
		}

		public string Default
		{
			get { return _default; }
		}

		public ISOCommandParam.ParamType Type
		{
			get { return _type; }
		}

		public string EnumList
		{
			get { return _enumList; }
		}

		public string DependsOnParam
		{
			get { return _dependsOnParam; }
		}

		#endregion // Public members
	}
}
