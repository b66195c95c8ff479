/*
 * Holds an event identifier and its conditional parameters as public fields, with no behavior.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Solnolia.JVERProjectConverterDotNet.Singletons
{
    class CJVEvent
    {
        public string m_strEventID;
        public List<CJVConditionalParam> m_listConditionalParam;

        public CJVEvent()
        {
        }
    }
}
