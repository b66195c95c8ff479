/*
 * Brings a JVER CE device configuration file up to the current format version by copying any
 * sections it lacks from the CE device template in the JVER template folder. The constructor
 * accepts only the CE device file name, switches the conversion item to the CE variant and loads
 * the template. Convert reads the file's version and runs the CE-specific steps and then the
 * common steps. Each step adds nodes or an attribute only for files older than its threshold.
 * Convert then writes the new version and saves. Existing nodes are never replaced.
 */
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVERProjectConverterDotNet;
using Solnolia.JVERProjectConverterDotNet.Resources;
using Solnolia.JVERProjectConverterDotNet.Singletons;
using System;
using System.IO;
using System.Xml;

namespace Solnolia.JVERProjectConverterDotNet.XMLConverter
{
    internal class CJVJVERDeviceConverter : CJVBaseConverter
    {
        /// <summary>
        /// Version read from the file before conversion; every step compares against it.
        /// </summary>
        private double _dOldVersion;
        private string _strNewVersion;
        private XmlDocument _jverDeviceTemplate;

        internal CJVJVERDeviceConverter(SJVConverterInitialData initialData)
          : base(initialData, JVConversionItem.JVERDevice)
        {
            // Written into the file after conversion. It equals the highest threshold, so a
            // converted file skips every step on a later run.
            this._strNewVersion = "0.97";
            this._jverDeviceTemplate = new XmlDocument();
            string path = JVSpecialFolder.JVERTemplatePath;
            // The name check is case-sensitive. Any other name ends construction with an
            // IOException after the base constructor has already loaded the file.
            if (this.InitialData.Name.Equals(ResFile.JVER_DEVICE_CE))
            {
                this._conversionItem = JVConversionItem.JVERDeviceCE;
                // InitialData is a struct returned by value, so it is copied, changed and assigned
                // back; otherwise the stored data would keep the old item.
                SJVConverterInitialData converterInitialData = this.InitialData;
                converterInitialData.ConversionItem = this._conversionItem;
                this.InitialData = converterInitialData;
                path = Path.Combine(path, ResFile.JVER_DEVICE_CE);
            }
            else
            {
                throw new IOException(ResExcept.UNKNOWN_JVER_DEVICE_TYPE);
            }
            this._jverDeviceTemplate.Load(path);
        }

        internal override bool Convert()
        {
            bool bResult = false;
            this.Log(JVMessagetype.Start);
            XmlNode deviceConfigNode = this.Document.SelectSingleNode(ResXML.JVER_DEVICE_CONFIG);
            if (deviceConfigNode != null)
            {
                try
                {
                    // 0.97 is passed as the fallback. Example: a stored version of 0.95 skips the
                    // 0.95 and 0.91 steps but adds scrollbars and the grid.
                    this._dOldVersion = JVConvert.toDouble(deviceConfigNode.Attributes.GetNamedItem(ResXML.VERSION).Value, 0.97);
                    if (this._conversionItem == JVConversionItem.JVERDeviceCE)
                        bResult = this.ConvertCESpecific();
                    // The two results are combined with AND, so a false from either step makes
                    // Convert return false.
                    bResult &= this.ConvertCEandPCCommon();
                    // Reached only if both steps finished; after an exception the old version
                    // stays in the file.
                    deviceConfigNode.Attributes.GetNamedItem(ResXML.VERSION).Value = this._strNewVersion;
                }
                catch (Exception ex)
                {
                    this.Log(JVMessagetype.Exception, ex.ToString());
                    System.Diagnostics.Trace.WriteLine(ex.ToString());
                }
                finally
                {
                    // Saves in every case once the config node was found, including after an
                    // exception, so partial changes are written.
                    this.SaveDocument();
                }
            }
            this.Log(JVMessagetype.Stop);
            return bResult;
        }

        protected override void ResolveLinkedItems()
        {
            System.Windows.MessageBox.Show("The method or operation is not implemented.");
        }

        private bool ConvertCESpecific()
        {
            bool result = true;
            if (this._dOldVersion < 0.95)
            {
                string strXPathTemplate = string.Format("{0}/{1}", ResXML.JVER_DEVICE_CONFIG, ResXML.KEYBOARD);
                // The same XPath selects the template node and the document node. The layout
                // attribute is added empty, not copied from the template.
                this.AppendMissingNodeAttribute(strXPathTemplate, strXPathTemplate, ResXML.LAYOUTID);
                string strXPathLayouts = string.Format("{0}/{1}/{2}", ResXML.JVER_DEVICE_CONFIG, ResXML.KEYBOARD, ResXML.LAYOUTS);
                string strXPatJVERDevice = string.Format("{0}/{1}", ResXML.JVER_DEVICE_CONFIG, ResXML.KEYBOARD);
                this.AppendMissingNode(strXPathLayouts, strXPatJVERDevice);
            }
            if (this._dOldVersion < 0.96)
            {
                string strXPathScrollbars = string.Format("{0}/{1}", ResXML.JVER_DEVICE_CONFIG, ResXML.SCROLLBARS);
                string strXPatJVERDevice = ResXML.JVER_DEVICE_CONFIG;
                this.AppendMissingNode(strXPathScrollbars, strXPatJVERDevice);
            }
            return result;
        }

        private static bool ConvertPCSpecific()
        {
            return true;
        }

        private bool ConvertCEandPCCommon()
        {
            bool result = true;
            string strXPathRegistry;
            string strXPatJVERDevice;
            if (this._dOldVersion < 0.91)
            {
                strXPathRegistry = string.Format("{0}/{1}", ResXML.JVER_DEVICE_CONFIG, ResXML.REGISTRY);
                strXPatJVERDevice = ResXML.JVER_DEVICE_CONFIG;
                this.AppendMissingNode(strXPathRegistry, strXPatJVERDevice);
            }
            if (this._dOldVersion < 0.97)
            {
                string strXPathGrid = string.Format("{0}/{1}", ResXML.JVER_DEVICE_CONFIG, ResXML.GRID);
                string strXPatJVERDevice1 = ResXML.JVER_DEVICE_CONFIG;
                this.AppendMissingNode(strXPathGrid, strXPatJVERDevice1);
            }
            return result;
        }

        private void AppendMissingNodeAttribute(
          string strXPathTemplate,
          string strXPatJVERDevice,
          string strAttributeName)
        {
            if (!(this._jverDeviceTemplate.SelectSingleNode(strXPathTemplate) is XmlNode templateNode))
                return;
            if (!(this.Document.SelectSingleNode(strXPatJVERDevice) is XmlNode xmlNode))
                return;
            // CreateAttribute always yields a new attribute, so whenever the attribute is absent
            // an empty one is appended.
            if (!(xmlNode.Attributes.GetNamedItem(strAttributeName) is XmlAttribute xmlAttribute) && (xmlAttribute = this.Document.CreateAttribute(strAttributeName)) != null)
                xmlNode.Attributes.Append(xmlAttribute);
        }

        private void AppendMissingNode(string strXPathTemplate, string strXPatJVERDevice)
        {
            // An existing section is kept as it is, which makes each step harmless to repeat.
            if (this.Document.SelectSingleNode(strXPathTemplate) != null)
                return;
            XmlNode xmlNode = this._jverDeviceTemplate.SelectSingleNode(strXPathTemplate);
            XmlNode parentNode = this.Document.SelectSingleNode(strXPatJVERDevice);
            if (xmlNode == null || parentNode == null)
                return;
            // ImportNode makes a deep copy owned by this document, because nodes from the template
            // document cannot be appended directly; the copy becomes the parent's last child.
            parentNode.AppendChild(this.Document.ImportNode(xmlNode, true));
        }
    }
}
