/*
 * Attribute that names an XML property together with an indirect flag; both are read back
 * unchanged through XmlProperty and IsIndirect.
 */
using System;

namespace Solnolia.Common.Components.ComponentModel
{
	/// <summary>
	/// Summary for JetSelectTagOrVariableParamAttribute.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
    public class JetSelectTagOrVariableParamAttribute : Attribute
	{
		#region Fields
		private string _mXmlProperty;
		private readonly bool _isIndirect;
		#endregion

		#region Construction
		/// <summary>
		/// The one-argument form leaves IsIndirect false; _mXmlProperty is not readonly, but only
		/// the constructors assign it.
		/// </summary>
		public JetSelectTagOrVariableParamAttribute(string xmlProperty)
		{
			_mXmlProperty = xmlProperty;
			_isIndirect = false;
		}

		public JetSelectTagOrVariableParamAttribute(string xmlProperty, bool isIndirect)
		{
			_mXmlProperty = xmlProperty;
			_isIndirect = isIndirect;
		}

		#endregion

		#region Read Access
		//---------------------------------------------------------------------
		public string XmlProperty { get { return _mXmlProperty; } }

        //---------------------------------------------------------------------
		public bool IsIndirect { get { return _isIndirect; } }
		#endregion
	}
}
