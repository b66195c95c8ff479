/*
 * Holds one macro command: its id and subid, names, and an ordered list of parameter values. It
 * can be built from a macro XML node, from an ISOCommandTemplate, or empty. CreateFromMacroCode
 * reads id and subid first, looks up the matching template through JVPlatformMgr, copies that
 * template's name and parameters, and then overwrites the parameter values by position from the
 * node's Params/Param children. SaveToXml writes the id, subid and Params/Param layout that
 * CreateFromMacroCode reads back. The ISOCommandTemplate property looks the template up again on
 * every get, and its setter replaces all fields and parameters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.JetViewSystem.Platforms;

namespace Solnolia.Common.JetViewSystem.ObjectPool.ISOMacro
{
	public class ISOCommand
	{
		private readonly PlatformType _platformType;
		private string _name;
		private string _subname;
		private int _id = -1;
		private int _subID = -1;
		private List<ISOCommandParam> _listCommandParams = new List<ISOCommandParam>();

		private ISOCommand(PlatformType platformType)
		{
			_platformType = platformType;
		}

		public static ISOCommand CreateFromMacroCode(XmlNode cmdNode, PlatformType platformType)
		{
			var command = new ISOCommand(platformType);
			command.LoadCommandHeaderFromMacroCode(cmdNode);
			var platform = JVPlatformMgr.GetPlatformTemplate(platformType);
			// When the platform or the template is not found, the command keeps only the id and
			// subid read from the node. Name and SubName stay null and the parameter list stays
			// empty.
			if (platform == null)
				return command;
			if (!platform.GetISOCommandTemplate(command._id, command._subID, out var commandTemplate))
				return command;
			if (commandTemplate != null)
			{
				command.FillFromCommandTemplate(commandTemplate);
				// Must come after FillFromCommandTemplate, because values are written by position
				// into the parameter list that call builds.
				command.SetParamValues(cmdNode);
			}
			return command;
		}

		public static ISOCommand CreateFromCommandTemplate(ISOCommandTemplate commandTemplate)
		{
			var command = new ISOCommand(commandTemplate.PlatformType);
			command.FillFromCommandTemplate(commandTemplate);
			return command;
		}

		public static ISOCommand CreateEmptyCommand(PlatformType platformType)
		{
			var command = new ISOCommand(platformType);
			return command;
		}

		public bool IsEmpty()
		{
			// Both the initial -1 and an id of 0 count as empty.
			return _id <= 0;
		}

		private void FillFromCommandTemplate(ISOCommandTemplate cmdTemplate)
		{
			_id = cmdTemplate.ID;
			_subID = cmdTemplate.SubID;
			_name = cmdTemplate.Name;
			_subname = cmdTemplate.SubName;
			if (_listCommandParams == null)
			{
				_listCommandParams = new List<ISOCommandParam>();
			}
			else
			{
				// Clearing instead of replacing keeps the same list object, so a list obtained
				// earlier from ListCommandParams sees the new parameters.
				_listCommandParams.Clear();
			}
			foreach (var templateParam in cmdTemplate.Params)
			{
				var param = new ISOCommandParam();
				param.FillFromTemplateParam(templateParam);
				_listCommandParams.Add(param);
			}
		}

		public override string ToString()
		{
			// For name SetValue with params A=1 and B=2, ParamsToString builds ", A=1, B=2" and
			// the trim removes the leading separator, giving SetValue(A=1, B=2).
			return string.Format("{0}({1})", _name, ParamsToString());
		}

		private string ParamsToString()
		{
			string sRet = "";
			foreach (ISOCommandParam param in _listCommandParams)
			{
				sRet += string.Format(", {0}={1}", param.Name, param.Value);
			}
			sRet = sRet.Trim(',', ' ');
			return sRet;
		}

		private void LoadCommandHeaderFromMacroCode(XmlNode cmdNode)
		{
			_id = JVConvert.toInt(cmdNode.GetXmlNodeAttribute("id"), -1);
			_subID = JVConvert.toInt(cmdNode.GetXmlNodeAttribute("subid"), -1);
		}

		private void SetParamValues(XmlNode cmdNode)
		{
			XmlNodeList listNode = cmdNode.SelectNodes("Params/Param");
			if (listNode == null)
				return;
			var listValues = new List<string>();
			foreach (XmlNode node in listNode)
			{
				listValues.Add(node.InnerText);
			}

			// The i-th Param node's text goes to the i-th template parameter, and names in the XML
			// are not compared. With fewer Param children, the remaining parameters keep the
			// values set from the template.
			for (var i = 0; i < listValues.Count; i++)
			{
				_listCommandParams[i].Value = listValues[i];
			}
		}

		public void SaveToXml(XmlNode nodeCommand)
		{
			nodeCommand.AddNodeAttribute("id", _id.ToString(CultureInfo.InvariantCulture));
			nodeCommand.AddNodeAttribute("subid", _subID.ToString(CultureInfo.InvariantCulture));
			var xmlDocument = nodeCommand.OwnerDocument;
			// Without an owner document no child elements can be created, so only the id and subid
			// attributes are written.
			if (xmlDocument == null)
				return;
			XmlNode paramsNode = xmlDocument.CreateElement("Params");
			nodeCommand.AppendChild(paramsNode);
			foreach (ISOCommandParam param in _listCommandParams)
			{
				XmlNode paramNode = xmlDocument.CreateElement("Param");
				paramsNode.AppendChild(paramNode);

				paramNode.AddNodeAttribute("Name", param.Name);
				// Name and Type are written for each param, but SetParamValues reads back only the
				// inner text and matches by order.
				paramNode.AddNodeAttribute("Type", ((int) param.Type).ToString(CultureInfo.InvariantCulture));
				// InnerText stores the value as literal text, so "<" or "&" are escaped, not
				// read as XML.
				paramNode.InnerText = param.Value;
			}
		}

		public PlatformType PlatformType
		{
			get { return _platformType; }
		}

		public int ID
		{
			get { return _id; }
		}

		public int SubID
		{
			get { return _subID; }
		}

		public string Name
		{
			get { return _name; }
		}

		public string SubName
		{
			get { return _subname; }
		}

		public List<ISOCommandParam> ListCommandParams
		{
			get { return _listCommandParams; }
		}

		public ISOCommandTemplate ISOCommandTemplate
		{
			get
			{
				// The template is looked up again on each get rather than cached.
				JVPlatformMgr.GetPlatformTemplate(_platformType).GetISOCommandTemplate(_id, _subID, out var template);
				return template;
			}
			// Assigning a template replaces id, subid, names and every parameter, which discards
			// the current parameter values.
			set { FillFromCommandTemplate(value); }
		}
	}
}
