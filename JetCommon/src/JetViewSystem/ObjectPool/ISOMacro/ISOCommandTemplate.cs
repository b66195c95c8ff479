/*
 * Describes one command type as loaded from a template XML node: id and subid, names, a trimmed
 * description, an enabled flag and an ordered list of parameter definitions. Load reads all of
 * these in one pass. ISOCommand copies the parameters from here in the same order, and its
 * SetParamValues relies on that order.
 */
using System.Collections.Generic;
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;

namespace Solnolia.Common.JetViewSystem.ObjectPool.ISOMacro
{
	public class ISOCommandTemplate
	{
		private int _id;
		private int _subID;
		private string _name;
		private string _subname;
		private string _description;
		private readonly PlatformType _platformType;

		public ISOCommandTemplate(PlatformType platformType)
		{
			_platformType = platformType;
		}

		/// <summary>
		/// Null until Load runs; each Load replaces it with a new list.
		/// </summary>
		private List<ISOCommandTemplateParam> _params;

		public void Load(XmlNode templateNode)
		{
			// The attribute names here are ID and SubID, unlike the lowercase id and subid read
			// from macro code.
			_id = JVConvert.toInt(templateNode.GetXmlNodeAttribute("ID"), -1);
			_subID = JVConvert.toInt(templateNode.GetXmlNodeAttribute("SubID"), -1);
			_name = templateNode.GetXmlNodeAttribute("Name");
			_subname = templateNode.GetXmlNodeAttribute("SubName");

			_params = new List<ISOCommandTemplateParam>();
			XmlNodeList nodeListParams = templateNode.SelectNodes("Parameters/Parameter");
			if (nodeListParams != null)
			{
				foreach (XmlNode paramNode in nodeListParams)
				{
					// Each parameter keeps a reference back to this template.
					var param = new ISOCommandTemplateParam(this);
					param.Load(paramNode);
					_params.Add(param);
				}
			}
			_description = "";
			XmlNode descriptionNode = templateNode.SelectSingleNode("Description");
			if (descriptionNode != null)
			{
				// The description defaults to an empty string when there is no Description child.
				_description = JVConvert.toString(descriptionNode.InnerText).Trim();
			}

		    // The template is enabled unless the disabled attribute reads as true.
		    Enabled = !JVConvert.toBool(templateNode.GetXmlNodeAttribute("disabled"), false);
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

		public string Description
		{
			get { return _description; }
		}

        public bool Enabled { get; private set; }

        public override string ToString()
		{
			// Returns Name alone when there is no subname, otherwise for example Fill.Color for
			// Name Fill and SubName Color.
			if (string.IsNullOrEmpty(_subname))
				return _name;
			return _name + "." + _subname;
		}

		public PlatformType PlatformType
		{
			get { return _platformType; }
		}

		public List<ISOCommandTemplateParam> Params
		{
			get { return _params; }
		}
	}
}
