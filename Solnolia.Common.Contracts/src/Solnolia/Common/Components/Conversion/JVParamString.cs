/*
 * Stores a semicolon-separated list of colon-separated key/value pairs in a dictionary. The
 * constructor parses the text, the indexer reads and writes single entries, toString rebuilds the
 * text from the dictionary, and GetAsGuid reads one entry as a Guid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Security.Cryptography;

namespace Solnolia.Common.Components.Conversion
{
    public class JVParamString
    {
        private string m_strParam;
        private Dictionary<string, string> m_dictParams = new Dictionary<string, string>();

        public JVParamString(string strParam)
        {
            this.m_strParam = strParam;
            foreach (string strPair in m_strParam.Split(new char[] { ';' }))
            {
                // Only the first two colon parts are kept, so "a:1;b:2:3;c" yields a=1 and b=2 and
                // skips "c". A repeated key keeps its last value.
                string[] paramAndValue = strPair.Split(new char[] { ':' });
                if (paramAndValue.Length >= 2)
                {
                    m_dictParams[paramAndValue[0]] = paramAndValue[1];
                }
            }
        }

        public string this[string index]
        {
            get
            {
                // Missing, null or empty keys all read as null rather than throwing.
                if (string.IsNullOrEmpty(index)) { return null; }
                if (m_dictParams.ContainsKey(index)) { return m_dictParams[index]; }
                return null;
            }
            set
            {
                if (string.IsNullOrEmpty(index)) { return; }
                m_dictParams[index] = value;
            }
        }

        public string toString()
        {
            string res = "";
            foreach (var strKey in m_dictParams.Keys)
            {
                string strValue = m_dictParams[strKey];
                // A null value is written as an empty value, so "k" becomes "k:".
                if (string.IsNullOrEmpty(strValue)) { strValue = ""; }
                if (res.Length > 0) { res += ";"; }
                res += strKey + ":" + strValue;
            }
            return res;
        }
        public Guid GetAsGuid(string sName)
        {
            string sGuid = this[sName];
            // An absent key and text that does not parse both give Guid.Empty.
            if (string.IsNullOrEmpty(sGuid)) { return Guid.Empty; }

            Guid result = Guid.Empty;
            if (!Guid.TryParse(sGuid, out result)) { return Guid.Empty; }
            return result;
        }
    }
}
