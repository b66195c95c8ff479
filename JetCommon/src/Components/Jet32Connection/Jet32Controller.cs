/*
 * Holds one controller entry: a numeric ID paired with a display name, as built from the
 * controller list that Jet32Ex2DotNet parses. Both values can still be changed after construction.
 */
using System;

namespace Solnolia.Common.Components.Jet32Connection
{
    public class Jet32Controller
    {
        private UInt32 m_nControllerID;
        private string m_strControllerName;

        public Jet32Controller(UInt32 nControllerID, string strControllerName)
        {
            this.ControllerID = nControllerID;
            this.ControllerName = strControllerName;
        }

        /// <summary>
        /// Returns only the name, so anything that shows these objects through ToString displays
        /// the name and never the ID. A null name gives null.
        /// </summary>
        public override string ToString()
        {
            return (this.ControllerName);
        }

        public UInt32 ControllerID 
        { 
            get { return m_nControllerID; } 
            set { m_nControllerID = value; } 
        }

        public string ControllerName
        {
            get { return m_strControllerName; }
            set { m_strControllerName = value; }
        }
    }
}
