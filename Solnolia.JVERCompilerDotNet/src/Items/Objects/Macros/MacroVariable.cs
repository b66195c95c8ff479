/*
 * Represents a named macro variable, read from an XML element or given directly; a missing or
 * "<undefined>" value is replaced with the platform's default for that extern variable name.
 */
using Solnolia.JVERCompilerDotNet.Singletons;
using System;
using System.Diagnostics;
using System.Xml;

namespace Solnolia.JVERCompilerDotNet.Items.Objects.Macros
{
    [DebuggerDisplay("Name = {m_sName}, Wert = {m_sValue}")]
    public class MacroVariable
    {
        protected string m_sValue;

        public string Name { get => m_sName; set => m_sName = value; }
        public string Value { get => m_sValue; set => m_sValue = value; }
        /// <summary>
        /// A variable is valid only when its name is non-empty.
        /// </summary>
        public bool IsValid => !string.IsNullOrEmpty(m_sName);

        protected string m_sName = "";

        public MacroVariable(XmlNode node)
        {
            Name = (node as XmlElement).GetAttribute("name");
            Value = node.InnerText;
            if (Value == null || Value.Equals("<undefined>", StringComparison.OrdinalIgnoreCase))
            {
                Value = PlatformMgr.GetExternVarDefaultValue(Name);
            }
        }

        public MacroVariable(string sName, string sValue = null)
        {
            Name = sName;
            Value = sValue;
            if (Value == null || Value.Equals("<undefined>", StringComparison.OrdinalIgnoreCase))
            {
                Value = PlatformMgr.GetExternVarDefaultValue(Name);
            }
        }

        /// <summary>
        /// Lowercased name, so lookups by Key ignore case.
        /// </summary>
        public string Key => m_sName.ToLower();
    }
}
