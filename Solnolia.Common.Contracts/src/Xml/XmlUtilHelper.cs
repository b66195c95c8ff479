/*
 * Gives COM clients checks on text before it is used as XML. One check reports whether content
 * parses, and the other reports whether a string holds characters that are refused in attribute
 * values.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;

namespace Solnolia.Common.Contracts.Xml
{
    [ComVisible(true)]
    [Guid("0FBEE0BE-34BC-4BB2-B548-03AADF9E9F79")]
    public class XmlUtilHelper : IXmlUtils
    {
        public string CheckLoadXmlContent(string xmlContent)
        {
            // Whitespace-only content counts as empty.
            if (string.IsNullOrEmpty(xmlContent) || xmlContent.Trim().Length < 1)
            {
                return "Error: Empty content!";
            }

            XmlDocument doc = new XmlDocument();
            try
            {
                doc.LoadXml(xmlContent);
            }
            catch (Exception ex)
            {
                return "Xml-Error: Invalid content. Exeption: " + ex.Message;
            }

            // An empty string means the content parsed. Any other result is an error message.
            return "";
        }

        public bool ContainsInvalidCharsForAttributes(string strContent)
        {
            //
            // Check whether there are chars in this string not allowed for storing as @attribute
            //
            if (string.IsNullOrEmpty(strContent)) { return false; }
            // The check fails on any one of these six characters.
            if (strContent.IndexOfAny(new char[] { '&', '\'', '"', '%', '<', '>' }) > -1)
            {
                return true;
            }
            return false;
        }
    }
}
