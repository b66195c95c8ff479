/*
 * Attribute whose parameter string is parsed once as XML in the constructor. The Guid properties
 * and the Get methods then read child nodes from that document. They fall back to Guid.Empty, an
 * empty string or a range of -1 values when parsing failed or a node is absent. IsValid tells
 * callers whether the XML loaded.
 */
using System.Xml;
using System;
using System.Diagnostics;

using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.DataTypes.JetViewSystem;

namespace Solnolia.Common.Components.ComponentModel
{
	/// <summary>
	/// Summary for JetSelectTagOrVariableAttribute.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
    public class JetSelectTagOrVariableAttribute : Attribute
	{
		#region Fields
		private readonly string _inParam;
		private readonly bool	_isIndirect;
		private readonly XmlDocument _xmlInParamDoc;
		/// <summary>
		/// True only when LoadXml succeeded and produced a root element; every reader checks it
		/// first.
		/// </summary>
		private readonly bool	_bIsValid;
		#endregion

		#region Properties
		public bool IsValid { get { return _bIsValid; } }
		#endregion

		#region Construction
		public JetSelectTagOrVariableAttribute(string inParam, bool isIndirect)
		{
			_inParam = inParam;
			_isIndirect = isIndirect;
			_bIsValid = false;
			_xmlInParamDoc = new XmlDocument();
			try{
				// Reads through InParam, so _inParam must be assigned above; an exception from
				// LoadXml is caught and traced, and IsValid stays false.
				_xmlInParamDoc.LoadXml(InParam);
        _bIsValid = (_xmlInParamDoc.DocumentElement != null);
			} catch {
				Trace.TraceError("Cannot load XML");
			}
		}
		#endregion

		#region Read Access
		//---------------------------------------------------------------------
		/// <summary>
		/// ProjectGuid read access
		/// </summary>
		//---------------------------------------------------------------------
		public Guid ProjectGuid
		{
			get
			{
				if (!IsValid)
					return Guid.Empty;
				else
				{
					// The path starts at the document node, so it matches only when the root
					// element is named InParam.
					XmlNode node = _xmlInParamDoc.SelectSingleNode("InParam/ProjectGuid");
					if (node != null)
						return JVConvert.toGuid(node.InnerText);
					else
						return Guid.Empty;
				}
			}
		}

		//---------------------------------------------------------------------
		/// <summary>
		/// MaskGuid read access
		/// </summary>
		//---------------------------------------------------------------------
		public Guid MaskGuid
		{
			get
			{
				if (!IsValid)
					return Guid.Empty;
				else
				{
					XmlNode node = _xmlInParamDoc.SelectSingleNode("InParam/MaskGuid");
					if (node != null)
						return JVConvert.toGuid(node.InnerText);
					else
						return Guid.Empty;
				}
			}
		}
		//---------------------------------------------------------------------
		/// <summary>
		/// GetInParam read access
		/// </summary>
		/// <param name="sName"></param>
		/// <returns></returns>
		//---------------------------------------------------------------------
		public string GetInParam(string sName)
		{
			if (!IsValid)
				return "";
			if (_xmlInParamDoc.DocumentElement == null)
				return "";
			// sName is an XPath relative to the root element, whatever the root is called;
			// InnerText joins the text of the node and all its descendants, and a missing node
			// returns the same empty string as an empty one.
			XmlNode node = _xmlInParamDoc.DocumentElement.SelectSingleNode(sName);
			if (node == null)
				return "";

			return node.InnerText;
		}

		//---------------------------------------------------------------------
		/// <summary>
		/// GetGridRange read access
		/// </summary>
		/// <returns></returns>
		//---------------------------------------------------------------------
		public JVGridRange GetGridRange()
		{
			if (!IsValid)
				return new JVGridRange(-1, -1, -1, -1);
			if (_xmlInParamDoc.DocumentElement == null)
				return new JVGridRange(-1, -1, -1, -1);
			XmlNode node = _xmlInParamDoc.DocumentElement.SelectSingleNode("Range");
			if (node == null)
				return new JVGridRange(-1, -1, -1, -1);

			// The text of the Range child goes to JVGridRange's string constructor.
			return new JVGridRange( node.InnerText);
		}

		//---------------------------------------------------------------------
		public string InParam { get { return _inParam; } }

        //---------------------------------------------------------------------
		public bool IsIndirect { get { return _isIndirect; } }
		#endregion
	}
}
