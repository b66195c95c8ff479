using System;
using System.Collections.Generic;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Singletons
{
    /// <summary>
    /// Collects unique strings and gives them 1-based IDs in insertion order; 0 means no string.
    /// </summary>
    public class StringMgr
    {
        public static void Clear()
        {
            m_listString.Clear();
            m_dictStringToID.Clear();
            m_nNextID = 1;
        }

        public static int GetRID(string sText, int ObjectID= 0)
        {
            if( string.IsNullOrEmpty(sText) )
                return 0;

            //wenn bereits eine RID existiert
            if( m_dictStringToID.ContainsKey(sText) )
            {
                // Equal text always reuses its ID, so each string is stored once.
                return m_dictStringToID[sText];
            }

            // Length cap of 10000 fits the runtime's 16-bit string length; such text gets ID 0.
            // Substring(0, 40) needs at least 40 characters, which the cap guarantees.
            if (sText.Length >= 10000) // why not: .Net-MaxLength == 2147483647, but CString length in JetCore/jvstring.h limits to INT16_MAX (short data type)
            {
                    ErrorLogger.Log(3504, ObjectID, new object[] { 10000, sText.Length, sText.Substring(0, 40).Replace("\n", "").Replace("\r", "") + "..." });
                    return 0;
            }

            // IDs follow list order, so the string's position in Save matches ID minus 1.
            int nRID = m_nNextID++;
            m_dictStringToID[sText] = nRID;
            m_listString.Add(sText);

            return nRID;
        }

        public static void Save(CompilerStreamWriter writer)
        {
            //CollectionWriter klasse (dient beim Schreiben der BlockSize, die später beim Laden wieder wichtig wird )
            CollectionWriter outWriter = new CollectionWriter(writer);

            //Schreibt die Anzahl der Elemente in den Writer (ist für den Loader bzw. index_to_rel_ptr wichtig.
            outWriter.WriteHeader(m_dictStringToID.Count, CollectionType.Strings);

            //schreibe den wirklichen, eigentlichen String
            foreach(string sString in m_listString)
            {
                writer.WriteText(sString);
            }

            //Schreibe die BlockSize an die letzte stelle des Blockes
            outWriter.Close();
        }



        protected static Dictionary<string, int> m_dictStringToID = new Dictionary<string, int>();
        protected static List<string> m_listString = new List<string>();
        protected static int m_nNextID = 1;
    }
}
