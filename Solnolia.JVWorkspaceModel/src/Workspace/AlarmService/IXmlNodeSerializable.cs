using System;
using System.Xml;


namespace Solnolia.JVWorkspaceModel.Workspace.AlarmService
{
    /// <summary>
    /// IXmlNodeSerializable
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public interface IXmlNodeSerializable
    {
        #region Methode(n)

        /// <summary>
        /// Read from Xml-File (Archiv)
        /// </summary>
        /// <param name="doc">Xml-Document</param>
        /// <param name="myNode">Xml-Node</param>
        /// <param name="guidProject">Project-Guid</param>
        bool ReadFromXml(XmlDocument doc, XmlNode myNode, Guid guidProject);

        /// <summary>
        /// Write to Xml-File (Archiv)
        /// </summary>
        /// <param name="doc">Xml-Document</param>
        /// <param name="parentElement">Parent Xml-Element</param>
        /// <param name="suppressWritingChildren">True: Unterelemente der Onjekte nicht schreiben</param>
        XmlElement WriteToXml(XmlDocument doc, XmlElement parentElement, bool suppressWritingChildren);

        #endregion
    }
}
