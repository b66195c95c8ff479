/*
 * Prepares Hardware elements for the Resource2012 conversion. Every Hardware element gets a GUID
 * attribute, generated when missing or not parseable, and the pair of name and GUID is recorded in
 * HardwareNameToGuid for callers to read afterwards. The Communication2012 variants change nothing
 * and report success. Convert logs start and stop, turns exceptions into a logged message and a
 * false result, and saves the document in every case.
 */
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVERProjectConverterDotNet.Singletons;
using System;
using System.Collections.Generic;
using System.Xml;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.Contracts.Enum;

namespace Solnolia.JVERProjectConverterDotNet.XMLConverter
{
    internal class JVHardwareConverter : CJVBaseConverter
    {
        /// <summary>
        /// Filled only by the Resource2012 path; a second Hardware element with the same name makes
        /// Add throw, which ends the loop and makes Convert return false.
        /// </summary>
        internal Dictionary<string, Guid> HardwareNameToGuid { get; private set; }

        internal JVHardwareConverter(SJVConverterInitialData initialData) :
            base(initialData, JVConversionItem.Hardware, PlatformType.Undefined)
        {
            HardwareNameToGuid = new Dictionary<string, Guid>();
        }

        internal override bool Convert()
        {
            bool bRetVal = false;

            Log(JVMessagetype.Start);

            try
            {
                // Conversion types not listed here leave the result false, though the document is
                // still saved.
                switch (ConversionType)
                {
                    case ConversionType.Resource2012:
                        bRetVal = ResourceFormat2012Conversion();
                        break;
                    case ConversionType.Communication2012:
                    case ConversionType.Communication2012_with_EditorDatatype:
                        bRetVal = Communication2012Conversion();

                        break;
                } // switch ConversionType
            }
            catch (Exception ex)
            {
                Log(JVMessagetype.Exception, ex.ToString());
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
            finally
            {
                // Saving in finally means GUIDs written before an exception are kept in the saved
                // document.
                SaveDocument();
            }

            Log(JVMessagetype.Stop);

            return bRetVal;
        }

        private bool ResourceFormat2012Conversion()
        {
            // select all Hardware nodes
            XmlNodeList oHardwareNodes = Document.DocumentElement.SelectNodes(string.Format("//{0}", ResXML.HARDWARE));

            if (oHardwareNodes != null)
            {
                // Loop over all Hardware nodes.
                foreach (XmlNode oHardwareNode in oHardwareNodes)
                {
                    // A new GUID is written back to the node, so later readers of the file see the
                    // same id recorded in the map.
                    if (!Guid.TryParse(XmlUtils.ReadAttribute(oHardwareNode, ResXML.GUID), out Guid oDeviceID))
                    {
                        // Guid attribute only available in newer Jverr project files. The attribute might be added automatically by the Hardware Engine during runtime
                        // thus it provides communication exchange error
                        oDeviceID = Guid.NewGuid();
                        XmlUtils.SetXmlNodeAttribute(oHardwareNode, ResXML.GUID, oDeviceID.ToString());
                    }

                    HardwareNameToGuid.Add(XmlUtils.ReadAttribute(oHardwareNode, ResXML.NAME), oDeviceID);
                }
            }

            // Reports success even when there are no Hardware elements.
            return true;
        }

        /// <summary>
        /// Nothing to convert for the hardware.
        /// </summary>
        /// <returns>TRUE</returns>
        private bool Communication2012Conversion()
        {
            return true;
        }

        protected override void ResolveLinkedItems()
        {
            // Nothing to do
        }
    }
}
