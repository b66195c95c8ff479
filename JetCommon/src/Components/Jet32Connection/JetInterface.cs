/*
 * Holds one interface entry, an unsigned ID with its display name, as created by Jet32Ex2DotNet
 * while parsing the interface XML. Both properties can be changed after construction.
 */
using System;

namespace Solnolia.Common.Components.Jet32Connection
{
    public class Jet32Interface
    {
        private UInt32 m_nInterfaceID;
        private string m_strInterfaceName;
        public Jet32Interface(UInt32 nInterfaceID, string strInterfaceName)
        {
            this.InterfaceID = nInterfaceID;
            this.InterfaceName = strInterfaceName;
        }

        /// <summary>
        /// Returns only the name, so anything that shows these objects through ToString displays
        /// the name rather than the ID.
        /// </summary>
        public override string ToString()
        {
            return (this.InterfaceName);
        }

        public UInt32 InterfaceID
        {
            get { return m_nInterfaceID; }
            set { m_nInterfaceID = value; }
        }

        public string InterfaceName
        {
            get { return m_strInterfaceName; }
            set { m_strInterfaceName = value; }
        }
    }
}
