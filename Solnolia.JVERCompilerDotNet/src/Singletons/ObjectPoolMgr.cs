/*
 * Loads the project's object pool XML into a static document and finds data-mask pages in it. Load
 * always leaves a root element, falling back to an empty JetView-ObjectPool root when the file is
 * missing or cannot be parsed. GetPageIDFromPath then scans that root's CDataMask objects, and
 * returns 0 before Load or when nothing matches.
 */
using System;
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;

namespace Solnolia.JVERCompilerDotNet.Singletons
{
    public class ObjectPoolMgr
    {
        public static void Load( ProjectMgr PMgr )
        {
            m_xmlDoc = new XmlDocument();
            // Clearing the root first lets the check below catch both a missing file and a failed
            // parse.
            m_xmlRoot = null;

            string sPlatformXmlFilePathName = PMgr.ObjectPoolFile;
            if( System.IO.File.Exists( sPlatformXmlFilePathName ) )
            {
                try
                {
                    m_xmlDoc.Load( sPlatformXmlFilePathName );
                    m_xmlRoot = m_xmlDoc.DocumentElement;
                }
                catch( Exception e )
                {
                    // Logged only when reading or parsing fails; a missing file falls through
                    // silently to the empty root.
                    ErrorLogger.Log(2101,0, new object[] {sPlatformXmlFilePathName});
                    System.Diagnostics.Trace.TraceError( e.Message );
                }
            }
            //if os eines der obigen versagt oder Datei nicht existiert
            if( m_xmlRoot == null )
            {
                m_xmlDoc.LoadXml( "<JetView-ObjectPool></JetView-ObjectPool>" );
                m_xmlRoot   = m_xmlDoc.DocumentElement;
            }
        }

        public static bool IsValid
        {
            get{ return m_xmlDoc != null && m_xmlRoot != null; }
        }
        public static int GetPageIDFromPath( string sPath )
        {
            if( m_xmlRoot == null )
                return 0;

            XmlNodeList listNodes = m_xmlRoot.SelectNodes( "Objects/Object[@Class='CDataMask']");
		    foreach( XmlNode nodeDataMask in listNodes )
		    {
                string sObjPath = XmlUtils.GetXmlProperty(nodeDataMask, "PropertySheet[@Name='Model']/", "Path");
                if (!string.IsNullOrEmpty(sObjPath))
                {
                    // Only the stored path is lower-cased, so sPath must already be lower case to
                    // match; for example "Masks/Main" in the pool matches only "masks/main".
                    if(sObjPath.ToLower() == sPath)
                    {
                        return JVConvert.toInt(XmlUtils.GetXmlNodeAttribute(nodeDataMask, "JVS-ID"));
                    }
                }
            }

            return 0;
        }


        protected static XmlDocument    m_xmlDoc = new XmlDocument();
        protected static XmlElement     m_xmlRoot = null;
    }
}
