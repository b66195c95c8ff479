/*
 * Reads an optional "RangeMaster" property from an XML node and splits it into a sub-item ID and a
 * master cell. If the property is missing or has too few fields, the defaults of -1 and
 * Cell(-1,-1) stay in place.
 */
using System;
using System.Runtime.InteropServices;
using Solnolia.Common.COM;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Controls.GuiThread;
using System.Diagnostics.CodeAnalysis;
using Solnolia.Common.Contracts.Conversion;
using System.Xml;

namespace Solnolia.JVDotNetApplications.CommonUtilities
{
    [ComVisible(false)]
    public class RangeMaster
    {

        /// <summary>
        /// -1 means no ID was read; a value of "" or null leaves it at -1.
        /// </summary>
        protected int m_nDynIOSubItemID = -1;
        protected Cell m_MasterCell = new Cell(-1,-1);


        public RangeMaster(XmlNode node)
        {
            string s = XmlUtils.GetPropertyValue(node,"RangeMaster");

            if (string.IsNullOrEmpty(s))
            {
                return;
            }

            // Fields are separated by '|'. The first field becomes the ID and the second is handed
            // to the Cell string constructor. A value such as "7" sets only the ID and leaves the
            // cell at (-1,-1); fields after the second are ignored.
            string[] v = s.Split('|');
            if (v.Length > 0)
            {
                m_nDynIOSubItemID = JVConvert.toInt(v[0]);
            }
            if (v.Length > 1)
            {
                m_MasterCell = new Cell(v[1]);
            }
        }


        public int DynIOSubItemID
        {
            get
            {
                return m_nDynIOSubItemID;
            }
            set
            {
                m_nDynIOSubItemID = value;
            }
        }

        public Cell MasterCell
        {
            get
            {
                return m_MasterCell;
            }
            set
            {
                m_MasterCell = value;
            }
        }
    }
}
