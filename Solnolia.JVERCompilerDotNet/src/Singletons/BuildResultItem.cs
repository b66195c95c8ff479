/*
 * Holds one error or warning from a build (its number, the id of the object concerned and a
 * description) and writes it as one element of an XML result log.
 */
using System;
using System.Xml;
using System.Diagnostics;

using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Singletons
{
    [DebuggerDisplay("Number={m_nNumber}, Object={m_nObjectID}, Description={m_sDescription}")]
    public class BuildResultItem
    {
        protected long    m_nNumber;
        protected int     m_nObjectID;
        protected string  m_sDescription="";

        public BuildResultItem( long nNumber, int nObjectID, string sDescription )
        {
            m_nNumber       = nNumber;
            m_nObjectID     = nObjectID;
            m_sDescription  = sDescription;
        }



        /// <summary>
        /// Writes an Error or Warning element with Nr and ObjectID attributes and the description
        /// as CDATA in a Description child, e.g. number 1005 for object 12 gives &lt;Warning
        /// Nr="1005"
        /// ObjectID="12"&gt;&lt;Description&gt;&lt;![CDATA[...]]&gt;&lt;/Description&gt;&lt;/Warning&gt;.
        /// Both elements are closed, so the writer is back at the caller's level.
        /// </summary>
        public void Save( XmlTextWriter xmlWriter, bool bIsError )
        {
            if ( bIsError )
                xmlWriter.WriteStartElement("Error");
            else
                xmlWriter.WriteStartElement("Warning");


            xmlWriter.WriteAttributeString( "Nr"        , m_nNumber.ToString() );
            xmlWriter.WriteAttributeString( "ObjectID"  , m_nObjectID.ToString() );

            xmlWriter.WriteStartElement("Description");
            xmlWriter.WriteCData( m_sDescription );
            xmlWriter.WriteEndElement();

            xmlWriter.WriteEndElement();
        }
    }
}
