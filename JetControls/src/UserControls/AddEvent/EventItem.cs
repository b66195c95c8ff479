/*
 * Wraps event templates, key codes and macros in small item objects whose ToString gives a display
 * name. EventItem is filled either from a JVEventTemplate or by parsing an XML event node. When
 * parsing XML, it looks up that event's conditional parameters in a separate platform node by
 * matching ID. KeyCode and KeyCodeLink copy their values from the matching JV types. MacroItem can
 * be an empty placeholder, a copy of a managed macro item, or an item parsed from XML, and it
 * turns its code text into an HTML result/command table.
 */
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.JetViewSystem.Platforms;
using System;
using System.Xml;
using System.Collections.Generic;

namespace Solnolia.Controls.UserControls.AddEvent
{
    
#region Event-Item
    
//******************************************************************************
[System.Runtime.InteropServices.ComVisible(false)]
class EventItem
{
	#region Members

	protected int m_nID;
	protected String m_strName = "";
	protected String m_strDescription = "";
	protected String m_strParam = "";
	protected bool m_bHasParams;
	protected List<String> m_listParam = new List<String>();
	protected XmlNode m_node;
	protected bool m_bIsDefault;
	/// <summary>
	/// Keyed by parameter type, so an item holds at most one conditional parameter of each type.
	/// </summary>
	protected Dictionary<JVEventConditionalParameterType, JVEventConditionalParameter> m_dictConditionalParams
                = new Dictionary<JVEventConditionalParameterType, JVEventConditionalParameter>();

	#endregion

	/// <summary>
	/// Leaves m_bHasParams false, m_strParam empty and m_node null. Two template parameters of the
	/// same type make Dictionary.Add throw.
	/// </summary>
	public EventItem(JVEventTemplate template, bool isDefault)
	{
		m_nID = template.ID;
		m_strName = template.Name;
		m_strDescription = template.Description;
		m_bIsDefault = isDefault;
		foreach (JVEventConditionalParameter cp in template.EventConditionalParameters)
		{
			m_dictConditionalParams.Add(cp.Type, cp);
		}
		// Assigns the list that template.Parameters returns, so this item and that list are the
		// same object, not a copy.
		m_listParam = template.Parameters;
	}

	/// <summary>
	/// A null node leaves every field at its default. Any missing required attribute or child
	/// throws inside the try, and parsing stops there; fields assigned before that point keep their
	/// values.
	/// </summary>
	public EventItem(XmlNode node, XmlNode nodePlatform)
	{
		m_node = node;
		if (m_node == null) return;
		try
		{
			m_strName = JVConvert.toString(node.Attributes["Name"].Value);
			m_nID = JVConvert.toInt(node.Attributes["ID"].Value);
			m_strDescription = node.FirstChild.InnerText;
			m_bHasParams = node.Attributes["Parameter"] != null;
			m_strParam = m_bHasParams ? JVConvert.toString(node.Attributes["Parameter"].Value) : "";
			// The Default attribute is optional; when it is absent the item is not default.
			m_bIsDefault = node.Attributes["Default"] != null && JVConvert.toBool(node.Attributes["Default"].Value);

			if (nodePlatform != null)
			{
				// The XPath embeds the numeric ID, so ID 7 selects EventTemplate[@ID=7] under the
				// platform node.
				XmlNodeList nodeListCPs = nodePlatform.SelectNodes("EventTemplates/EventTemplate[@ID=" + m_nID + "]/ConditionalParameters/ConditionalParameter");

				foreach (XmlNode nodeCP in nodeListCPs)
				{
					string name = JVConvert.toString(nodeCP.Attributes["Name"].Value);
					string typeStr = JVConvert.toString(nodeCP.Attributes["Type"].Value);
					JVEventConditionalParameter cp = new JVEventConditionalParameter(name, typeStr);
					// Uses indexer assignment, so a later entry of the same type replaces an
					// earlier one instead of throwing as Add does in the template constructor.
					m_dictConditionalParams[cp.Type] = cp;
				}
			}


			// Splitting "a,b" gives ["a","b"]. With no Parameter attribute, splitting "" still
			// yields one empty string, so the list then holds one empty entry.
			string[] args = m_strParam.Split(',');
			foreach(string arg in args)
			{
				m_listParam.Add(arg);
			}
		}
		catch (Exception)
		{
		}
	}

	public bool HasConditionalParam(JVEventConditionalParameterType cpt)
	{
		return m_dictConditionalParams.ContainsKey(cpt);
	}

    /// <summary>
    /// Returns null when no parameter of that type exists; HasConditionalParam lets callers test
    /// for it first.
    /// </summary>
    public JVEventConditionalParameter GetConditionalParam(JVEventConditionalParameterType cpt)
	{
		if (m_dictConditionalParams.ContainsKey(cpt))
		{
			return m_dictConditionalParams[cpt];
		}
		return null;
	}

	public override string ToString()
	{
		return m_strName;
	}

	public bool IsDefault
	{
		get { return m_bIsDefault; }
		set { m_bIsDefault = value; }
	}

	public int ID
	{
		get { return m_nID; }
		set { m_nID = value; }
	}

	public String Name
	{
		get { return m_strName; }
		set { m_strName = value; }
	}

	public String Description
	{
		get { return m_strDescription; }
		set { m_strDescription = value; }
	}

	/// <summary>
	/// Setting this replaces the list object; it does not copy into the existing one.
	/// </summary>
	public List<String> ListParam
	{
		get { return m_listParam; }
		set { m_listParam = value; }
	}

	public XmlNode Node
	{
		get { return m_node; }
		set { m_node = value; }
	}	
	
	public bool HasParams
	{
		get { return m_bHasParams; }
		set { m_bHasParams = value; }
	}
}
#endregion    

#region Key-Code    
    
//******************************************************************************
[System.Runtime.InteropServices.ComVisible(false)]
class KeyCode
{
	public string Name { get; private set; }
	public int Code { get; private set; }
	public KeyCodeLink KeyCodeLink { get; private set; }
	public bool IgnoreFlags { get; private set; }

	/// <summary>
	/// KeyCodeLink stays null when the source key code has no link.
	/// </summary>
	public KeyCode(JVKeyCode keyCode)
	{
		this.Name = keyCode.Name;
		this.Code = keyCode.Value;
		this.IgnoreFlags = keyCode.IgnoreFlags;

		if (keyCode.KeyCodeLink != null)
		{
			this.KeyCodeLink = new KeyCodeLink(keyCode.KeyCodeLink);
		}
	}

	public override string ToString()
	{
		return Name;
	}
}
    
#endregion

#region Key-Code-Link

//******************************************************************************
[System.Runtime.InteropServices.ComVisible(false)]
class KeyCodeLink
{
	public string Name { get; private set; }
	public int Value { get; private set; }
	public string Operation { get; private set; }

	public KeyCodeLink(JVKeyCodeLink keyCodeLink)
	{
		this.Name = keyCodeLink.Name;
		this.Value = keyCodeLink.Value;
		this.Operation = keyCodeLink.Operation;
	}
}
#endregion

#region Macro-Item

//******************************************************************************
[System.Runtime.InteropServices.ComVisible(false)]
class MacroItem
{
	public XmlNode Node { get; private set; }
	public uint ID { get; private set; }
	public string Name { get; private set; }
	public string Enum { get; private set; }
	public string Tootip { get; private set; }
	public string Code { get; private set; }

	/// <summary>
	/// Builds a placeholder entry shown by its Enum text; Tootip stays null.
	/// </summary>
	public MacroItem()
	{
		Node = null;
		Name = "<Create new Macro>";
		// uint.MaxValue is also the value passed to JVConvert.ToUInt in the XML constructor.
		ID = uint.MaxValue;
		Enum = "<Create new Macro>";
		Code = string.Empty;
	}

	/// <summary>
	/// Enum joins ID and name, so ID 12 and name "Start" give "12 - Start". Node and Tootip stay
	/// null.
	/// </summary>
	public MacroItem(Solnolia.JetComponentFactory.Managed.MacroItem macroItem)
	{
		ID = macroItem.ObjectId;
		Name = macroItem.Name;
		Enum = string.Format("{0} - {1}", this.ID, this.Name);

		Code = Solnolia.JVWorkspaceModel.Utilities.MacroConversion.ConvertMacroCodeToObjectID(macroItem.Code, macroItem.ObjectPool_);

	}

	public MacroItem(XmlNode node)
	{
		Node = node;
		if (Node == null) return;
		try
		{
			if (node.Attributes == null) return;
			Name = JVConvert.toString(node.Attributes["Name"].Value);
			ID = JVConvert.ToUInt(node.Attributes["ID"].Value, uint.MaxValue);
			Enum = JVConvert.toString(node.Attributes["EnumText"].Value);
			XmlNode child = node.SelectSingleNode("Code");
			if (child != null)
			{
				Code = child.InnerText;
			}
			// Code is still null when no Code child exists, and IsNullOrEmpty covers both that
			// case and empty text.
			if (String.IsNullOrEmpty(Code))
			{
				Tootip = Name;
			}
			else
			{
				CreateToolTip();
			}
		}
		catch (Exception)
		{
		}
	}

	public override string ToString()
	{
		return Enum;
	}

	/// <summary>
	/// Needs Code to be non-null; the XML constructor only calls it once Code is known to be
	/// non-empty.
	/// </summary>
	protected void CreateToolTip()
	{
		Tootip = "<div style=\"font-size:8pt; padding-right:10px\">";
		Tootip += "<table cellspacing=2 cellpadding=2 border=0 style=\"width:100%;font-size:8pt;\">";
		Tootip += "<tr>";
		Tootip += "<td style=\"width:50px;font-weight:bold\">Result</td>";
		Tootip += "<td style=\"font-weight:bold\">Command</td>";
		Tootip += "</tr>";
		Tootip += "<tr>";
		Tootip += "<td colspan=2><hr></td>";
		Tootip += "</tr>";
		// A blank line ("\n\n") separates entries and a single "\n" separates result from command.
		string[] lines = Code.Split(new[] { "\n\n" }, StringSplitOptions.None);
		foreach (string line in lines)
		{
			string result = "";
			string command;
			string[] cmd = line.Split('\n');
			// A block "OK\nSTART" gives result "OK" and command "START". A block with one line, or
			// with three or more, shows only its first line as the command and leaves the result
			// blank.
			if (cmd.Length == 2)
			{
				result = cmd[0];
				command = cmd[1];
			}
			else
			{
				command = cmd[0];
			}
			Tootip += "<tr>";
			Tootip += "<td>" + result + "</td>";
			Tootip += "<td style=\"padding-right:50px\">" + command + "</td>";
			Tootip += "</tr>";
		}
		Tootip += "</table>";
		Tootip += "</div>";
	}

	/// <summary>
	/// Builds the same table as CreateToolTip, but sizes it with the default control font instead
	/// of a fixed 8pt.
	/// </summary>
	public string GetHtmlForDialog()
	{
		System.Drawing.Font font = System.Windows.Forms.Control.DefaultFont;

		// Invariant formatting plus the comma replacement keeps a dot decimal in the CSS, e.g.
		// "8.25pt".
		string cssStyle = string.Format("font-size: {0}pt; font-family: {1}", font.SizeInPoints.ToString(System.Globalization.CultureInfo.InvariantCulture).Replace(',','.'), font.FontFamily.Name);
		string result = string.Format("<div style=\"{0}; padding-right:10px\">", cssStyle);
		result += "<table cellspacing=2 cellpadding=2 border=0 style=\"width:100%;\">";
		result += "<tr>";
		result += "<td style=\"width:50px;font-weight:bold\">Result</td>";
		result += "<td style=\"font-weight:bold\">Command</td>";
		result += "</tr>";
		result += "<tr>";
		result += "<td colspan=2><hr></td>";
		result += "</tr>";
		// Null code is treated as empty, which yields one row with blank cells.
		string[] lines = (Code ?? string.Empty).Split(new[] { "\n\n" }, StringSplitOptions.None);
		foreach (string line in lines)
		{
			string resultValue = "";
			string command;
			string[] cmd = line.Split('\n');
			if (cmd.Length == 2)
			{
				resultValue = cmd[0];
				command = cmd[1];
			}
			else
			{
				command = cmd[0];
			}
			result += "<tr>";
			result += "<td>" + resultValue + "</td>";
			result += "<td style=\"padding-right:50px\">" + command + "</td>";
			result += "</tr>";
		}
		result += "</table>";
		result += "</div>";


		return result;
	}		
}
#endregion
}
