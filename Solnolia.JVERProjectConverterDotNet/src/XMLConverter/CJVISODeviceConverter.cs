/*
 * Converts the ISO device XML of a project to the current format. Convert either builds a new
 * generic device document from the start page's size and registers it in the hardware file, or
 * stamps the product version and walks every ISO device node. For each device, soft key mask
 * values are taken from a template file named by its service id or, failing that, from the
 * device's own sheet plus fixed defaults. These values are held in one shared ISODeciceProperties
 * instance; the device's obsolete properties are then removed and the values written back, and the
 * document is saved in a finally block.
 */
using System;
using System.IO;
using System.Xml;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.JVERProjectConverterDotNet.Singletons;
using Solnolia.JVERProjectConverterDotNet.Resources;

namespace Solnolia.JVERProjectConverterDotNet.XMLConverter
{
    /// <summary>
    /// Base class supplies Document, InitialData, Platform, AutoGenerate, the new file name and
    /// working directory, logging and saving; this subclass only fills and edits Document.
    /// </summary>
    internal class CJVISODeviceConverter : CJVBaseConverter
    {
        /// <summary>
        /// Folder searched for device templates; the file name inside it is the device's service
        /// id.
        /// </summary>
        private readonly string _isoDevicesTemplatesPath;

        /// <summary>
        /// Set per device and used only in warning messages; if a device lacks a name attribute the
        /// value from an earlier device stays in place.
        /// </summary>
        private string ISODeviceName { get; set; }
        /// <summary>
        /// Minimum soft keys per line, fixed at construction: 6 when PlatformIdentification reports
        /// Platform as ISO, otherwise 4.
        /// </summary>
        private int NoOfSoftKeysPerLine { get; set; }

        /// <summary>
        /// Per-device working state shared by ConvertISODevice, the two loaders and
        /// ConvertSoftKeyMaskProperties; it is replaced with a fresh instance for each device
        /// before being filled.
        /// </summary>
        private ISODeciceProperties _isoDeciceProperties;

        internal CJVISODeviceConverter(SJVConverterInitialData initialData)
            : base(initialData, JVConversionItem.ISODevice, PlatformType.UNKNOWN)
        {
            _isoDevicesTemplatesPath = JVSpecialFolder.DevicesPath;
            // Evaluated once here, so both the template path and the generic path use the same
            // value for every device.
            NoOfSoftKeysPerLine = PlatformIdentification.IsISOPlatform(Platform, true) ? 6 : 4;
        }

        internal override bool Convert()
        {
            bool result = false;
            Log(JVMessagetype.Start);

            try
            {
                // With no Document nothing is converted, yet result still becomes true and
                // SaveDocument still runs.
                if (Document != null)
                {
                    if (AutoGenerate)
                        AutoGenerateJVDFile();
                    else
                    {
                        // The root's product version attribute is created when missing and
                        // overwritten when present, so every converted file carries the current
                        // version.
                        XmlAttribute productVersion = Document.DocumentElement.Attributes.GetNamedItem(ResXML.PRODUCTVERSION)
                            as XmlAttribute;
                        if (productVersion == null)
                        {
                            productVersion = Document.CreateAttribute(ResXML.PRODUCTVERSION);
                            Document.DocumentElement.Attributes.Append(productVersion);
                        }
                        productVersion.Value = InitialData.JVSProductVersion;

                        // Each node matched by ResXML.ISO_DEVICE relative to the root is converted
                        // in turn, and each call resets _isoDeciceProperties first.
                        foreach (XmlNode isoDevice in Document.DocumentElement.SelectNodes(ResXML.ISO_DEVICE))
                            ConvertISODevice(isoDevice);
                    }
                }

                // Reached only if no step threw; any exception leaves result false after being
                // logged and traced.
                result = true;
            }
            catch (Exception ex)
            {
                Log(JVMessagetype.Exception, ex.ToString());
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
            finally
            {
                // Runs on success and on failure, so a document that was partly converted before
                // an exception is still saved.
                SaveDocument();
            }

            Log(JVMessagetype.Stop);
            return result;
        }

        private void AutoGenerateJVDFile()
        {
            //----------------------------------------------------------------
            //--- Extract Width and Height from Start Page -------------------
            //----------------------------------------------------------------
            string jvpFilePath = Path.Combine(NewWorkingDirectory, (Path.GetFileNameWithoutExtension(NewFileName) + ResFile.EXT_JVP));
            // The project file shares the new file's base name and sits in the new working
            // directory.
            XDocument jvpDocument = XDocument.Load(jvpFilePath);

            // The start page attribute holds a path relative to the working directory; a missing
            // attribute throws a NullReferenceException, which Convert catches.
            string startPagePath = Path.Combine(NewWorkingDirectory, (jvpDocument.Root).Attribute(ResXML.STARTPAGE).Value);
            // First throws InvalidOperationException when no GENERAL property sheet exists, and
            // likewise below for a missing WIDTH or HEIGHT property.
            XElement propertySheet = XDocument.Load(startPagePath).Root.Elements(ResXML.PROPERTYSHEETS)
                    .Elements(ResXML.PROPERTYSHEET).First(p => p.Attribute(ResXML.NAME).Value.Equals(ResXML.GENERAL));
            string width = propertySheet.Elements(ResXML.PROPERTY).First(p => p.Attribute(ResXML.NAME).Value.Equals(ResXML.WIDTH)).Value;
            string height = propertySheet.Elements(ResXML.PROPERTY).First(p => p.Attribute(ResXML.NAME).Value.Equals(ResXML.HEIGHT)).Value;
            //----------------------------------------------------------------

            //----------------------------------------------------------------
            //--- Generate xml wit auto generated ISODevice ------------------
            //----------------------------------------------------------------
            jvpFilePath = string.Format(ResXML.GENERIC_DISPLAY_JVD,
                                        InitialData.JVSProductVersion,
                                        ResXML.GENERIC_DISPLAY_NAME,
                                        ResXML.GENERIC_DISPLAY_SERVICEID,
                                        width,
                                        height,
                                        NoOfSoftKeysPerLine,
                                        "1");
            // The formatted string is XML text rather than a path; loading it replaces all
            // existing content of Document with one generic device that uses the start page size,
            // NoOfSoftKeysPerLine and the flag "1".
            Document.LoadXml(jvpFilePath);
            //----------------------------------------------------------------

            //----------------------------------------------------------------
            //--- Append new Generic ISO Device in jhw -----------------------
            //----------------------------------------------------------------
            jvpFilePath = Path.Combine(NewWorkingDirectory, (Path.GetFileNameWithoutExtension(NewFileName) + ResFile.EXT_JHW));
            // The hardware file shares the same base name; the generic device is added there so
            // the project refers to it by name and service id.
            XDocument jhwDocument = XDocument.Load(jvpFilePath);
            XAttribute nameAttrib = new XAttribute(ResXML.NAME, ResXML.GENERIC_DISPLAY_NAME);
            XAttribute IdAttrib = new XAttribute(ResXML.SERVICEID, ResXML.GENERIC_DISPLAY_SERVICEID);

            // Only the first hardware list gets the new entry; First throws when the root has
            // none.
            jhwDocument.Root.Elements(ResXML.HARDWARELIST).First().Add(
                new XElement(ResXML.HARDWARE, nameAttrib, IdAttrib));

            // Assumes the hardware root already has a product version attribute; Attribute returns
            // null otherwise.
            jhwDocument.Root.Attribute(ResXML.PRODUCTVERSION).Value = InitialData.JVSProductVersion;
            // When the hardware file is write-protected the appended entry is not saved, while
            // Document is still saved later by Convert.
            if (!JetFileUtils.IsFileWriteProtected(jvpFilePath, true, false))
                XmlUtils.SaveFormatted(jhwDocument, jvpFilePath);
        }

        protected override void ResolveLinkedItems()
        {
            MessageBox.Show("The method or operation is not implemented.");
        }

        private void ConvertISODevice(XmlNode isoDevice)
        {
            // Name and service id are both optional; each branch below ends with
            // _isoDeciceProperties fully set before ConvertProperties reads it.
            XmlAttribute nameAttrib = isoDevice.Attributes.GetNamedItem(ResXML.NAME) as XmlAttribute;
            if(nameAttrib != null)
                ISODeviceName = nameAttrib.Value;

            XmlAttribute idAttrib = isoDevice.Attributes.GetNamedItem(ResXML.SERVICEID) as XmlAttribute;
            if (idAttrib != null)
            {
                _isoDeciceProperties = new ISODeciceProperties();

                if (!string.IsNullOrEmpty(idAttrib.Value))
                {
                    string templatePath = Path.Combine(_isoDevicesTemplatesPath, idAttrib.Value);
                    if (File.Exists(templatePath))
                    {
                        // A template that exists but has no soft key mask sheet falls back to
                        // generic values, and AutoGenerateGenericDisplay then sets _isGeneric to
                        // true whatever the template declared.
                        if (LoadISODevicePropertiesFromTemplate(templatePath).Equals(false))
                            AutoGenerateGenericDisplay(isoDevice);
                    }
                    else
                        AutoGenerateGenericDisplay(isoDevice);
                }
                else
                    AutoGenerateGenericDisplay(isoDevice);
            }
            else
            {
                // With no service id there is no template to look up, so defaults are built
                // straight from the device node.
                _isoDeciceProperties = new ISODeciceProperties();
                AutoGenerateGenericDisplay(isoDevice);
            }
            
            // Runs on every path, so each device is rewritten from the values chosen above.
            ConvertProperties(isoDevice);
        }

        /// <summary>
        /// Returns true only when the template has a soft key mask property sheet; the generic flag
        /// is read first and may be overwritten by the caller when this returns false.
        /// </summary>
        private bool LoadISODevicePropertiesFromTemplate(string templatePath)
        {
            XmlDocument templateDocument = new XmlDocument();
            templateDocument.Load(templatePath);

            // The descendant axis finds the first matching device at any depth below the
            // template's root.
            string cpath =  string.Format("descendant::{0}", ResXML.ISO_DEVICE);
            
            if(templateDocument.DocumentElement != null)
            {
                XmlNode isoDevice = templateDocument.DocumentElement.SelectSingleNode(cpath);
                if(isoDevice != null)
                    _isoDeciceProperties._isGeneric = XmlUtils.GetXmlNodeAttribute(isoDevice, ResXML.ISGENERIC).Equals("1");
                else
                    _isoDeciceProperties._isGeneric = false;
            }

            // Selects the property sheet whose name attribute equals the soft key mask sheet name,
            // anywhere below the root.
            cpath =  string.Format("descendant::{0}[@{1}='{2}']", ResXML.PROPERTYSHEET2, 
                                                                        ResXML.NAME, 
                                                                        ResXML.SOFTKEYMASKROPERTIES);
            XmlNode softkeyMaskProperties = templateDocument.DocumentElement.SelectSingleNode(cpath);
            if (softkeyMaskProperties != null)
            {
                _isoDeciceProperties._maskWidth = XmlUtils.GetPropertyValue(softkeyMaskProperties, ResXML.PAGEWIDTH);
                _isoDeciceProperties._maskHeight = XmlUtils.GetPropertyValue(softkeyMaskProperties, ResXML.PAGEHEIGHT);
                _isoDeciceProperties._softKeyMaskWidth = XmlUtils.GetPropertyValue(softkeyMaskProperties, ResXML.MASKWIDTH);
                _isoDeciceProperties._softKeyMaskHeight = XmlUtils.GetPropertyValue(softkeyMaskProperties, ResXML.MASKHEIGHT);
                _isoDeciceProperties._softKeyWidth = XmlUtils.GetPropertyValue(softkeyMaskProperties, ResXML.KEYWIDTH);
                _isoDeciceProperties._softKeyHeight = XmlUtils.GetPropertyValue(softkeyMaskProperties, ResXML.KEYHEIGHT);
                _isoDeciceProperties._orientation = XmlUtils.GetPropertyValue(softkeyMaskProperties, ResXML.ORIENTATION);
                _isoDeciceProperties._order = XmlUtils.GetPropertyValue(softkeyMaskProperties, ResXML.ORDER);
                _isoDeciceProperties._noOfSoftKeysPerLine = XmlUtils.GetPropertyValue(softkeyMaskProperties, ResXML.NOOFSOFTKEYSPERLINE);
                // The template's count is raised to the platform minimum but never lowered: with 4
                // in the template and an ISO platform (6) the stored value becomes "6", while 8
                // stays "8". A value that is not an integer throws a FormatException, which
                // reaches Convert's catch.
                if (System.Convert.ToInt32(_isoDeciceProperties._noOfSoftKeysPerLine) < NoOfSoftKeysPerLine)
                    _isoDeciceProperties._noOfSoftKeysPerLine = NoOfSoftKeysPerLine.ToString();
                _isoDeciceProperties._navigationKeys = XmlUtils.GetPropertyValue(softkeyMaskProperties, ResXML.NAVIGATIONKEYS);

                // The warning names the template file the values came from.
                string message = string.Format(ResWarnMsg.DISPLAY_CONVERSION_TO_NEW_FORMAT, ISODeviceName, templatePath);
                Log(JVMessagetype.Warning, message);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Fills the shared properties for a device without a usable template, reading only the six
        /// sizes from the device's own soft key mask sheet and fixing layout values.
        /// </summary>
        private void AutoGenerateGenericDisplay(XmlNode isoDevice)
        {
            _isoDeciceProperties._isGeneric = true;

            string cpath = String.Format("descendant::{0}[@{1}='{2}']", ResXML.PROPERTYSHEET2,
                                                                        ResXML.NAME,
                                                                        ResXML.SOFTKEYMASKROPERTIES);
            // Searches only inside this device node, not the whole document.
            XmlNode softkeyMaskProperties = isoDevice.SelectSingleNode(cpath);
            if (softkeyMaskProperties != null)
            {
                _isoDeciceProperties._maskWidth = XmlUtils.GetPropertyValue(softkeyMaskProperties, ResXML.PAGEWIDTH);
                _isoDeciceProperties._maskHeight = XmlUtils.GetPropertyValue(softkeyMaskProperties, ResXML.PAGEHEIGHT);
                _isoDeciceProperties._softKeyMaskWidth = XmlUtils.GetPropertyValue(softkeyMaskProperties, ResXML.MASKWIDTH);
                _isoDeciceProperties._softKeyMaskHeight = XmlUtils.GetPropertyValue(softkeyMaskProperties, ResXML.MASKHEIGHT);
                _isoDeciceProperties._softKeyWidth = XmlUtils.GetPropertyValue(softkeyMaskProperties, ResXML.KEYWIDTH);
                _isoDeciceProperties._softKeyHeight = XmlUtils.GetPropertyValue(softkeyMaskProperties, ResXML.KEYHEIGHT);

                _isoDeciceProperties._orientation = "3"; //ComboBoxIsoSoftKeyPosition.Right
                _isoDeciceProperties._order = "1"; //ComboBoxIsoDeviceSoftkeyOrder.TopLeft
                // Uses the platform minimum directly, so generic devices get 6 or 4 keys per line.
                _isoDeciceProperties._noOfSoftKeysPerLine = NoOfSoftKeysPerLine.ToString();
                _isoDeciceProperties._navigationKeys = "0"; ; //Not Used
            }
            else
                _isoDeciceProperties = new ISODeciceProperties();

            // "None" in the message marks that no template file was used.
            string message = string.Format(ResWarnMsg.DISPLAY_CONVERSION_TO_NEW_FORMAT, ISODeviceName, "None"); 
            Log(JVMessagetype.Warning, message);
        }

        private void ConvertProperties(XmlNode isoDevice)
        {
            // Removal runs before values are written, so the obsolete padding, margin and key grid
            // properties and the listed property sheets are gone from the device before the soft
            // key mask sheet is updated.
            RemoveSoftKeyMaskProperties(isoDevice);
            ConvertSoftKeyMaskProperties(isoDevice);
        }

        private static void RemoveSoftKeyMaskProperties(XmlNode isoDevice)
        {
            RemoveNodes(ResXML.PROPERTY, ResXML.PADDING_LEFT, isoDevice);
            RemoveNodes(ResXML.PROPERTY, ResXML.PADDING_TOP, isoDevice);
            RemoveNodes(ResXML.PROPERTY, ResXML.MARGIN_LEFT, isoDevice);
            RemoveNodes(ResXML.PROPERTY, ResXML.MARGIN_TOP, isoDevice);
            RemoveNodes(ResXML.PROPERTY, ResXML.KEYCOLS, isoDevice);
            RemoveNodes(ResXML.PROPERTY, ResXML.KEYROWS, isoDevice);

            RemoveNodes(ResXML.PROPERTYSHEET2, ResXML.DESIGNATOR, isoDevice);
            RemoveNodes(ResXML.PROPERTYSHEET2, ResXML.DATAMASK, isoDevice);
            RemoveNodes(ResXML.PROPERTYSHEET2, ResXML.WORKINGSET, isoDevice);
            RemoveNodes(ResXML.PROPERTYSHEET2, ResXML.ALARMMASK, isoDevice);
            RemoveNodes(ResXML.PROPERTYSHEET2, ResXML.KEYGROUP, isoDevice);
            RemoveNodes(ResXML.PROPERTYSHEET2, ResXML.WINDOWMASK, isoDevice);
        }

        private static void RemoveNodes(string nodeName, string attributeName, XmlNode isoDevice)
        {
            // Matches nodes of the given element name, at any depth below the device, whose name
            // attribute equals the given value.
            string cpath = string.Format("descendant::{0}[@{1}='{2}']", nodeName, ResXML.NAME, attributeName);
            XmlNodeList nodeList = isoDevice.SelectNodes(cpath);
            if (nodeList == null) 
                return;

            foreach (XmlNode node in nodeList)
            {
                // A node already detached has no parent and is skipped instead of throwing.
                if (node.ParentNode != null) 
                    node.ParentNode.RemoveChild(node);
            }
        }

        /// <summary>
        /// Writes the shared properties into every soft key mask sheet of the device; with no such
        /// sheet the device's generic flag attribute is not written either.
        /// </summary>
        private void ConvertSoftKeyMaskProperties(XmlNode isoDevice)
        {
            string cpath = string.Format("descendant::{0}[@{1}='{2}']", ResXML.PROPERTYSHEET2,
                                                                        ResXML.NAME,
                                                                        ResXML.SOFTKEYMASKROPERTIES);
            XmlNodeList nodeList = isoDevice.SelectNodes(cpath);
            if (nodeList == null) 
                return;

            foreach (XmlNode propertysheet in nodeList)
            {
                // The flag is stored as "1" or "0" on the device node itself, the same form
                // LoadISODevicePropertiesFromTemplate reads back from templates.
                XmlUtils.SetXmlNodeAttribute(isoDevice, ResXML.ISGENERIC, _isoDeciceProperties._isGeneric ? "1" : "0");
                XmlUtils.SetPropertyValue(propertysheet, ResXML.PAGEWIDTH, _isoDeciceProperties._maskWidth, false);
                XmlUtils.SetPropertyValue(propertysheet, ResXML.PAGEHEIGHT, _isoDeciceProperties._maskHeight, false);
                XmlUtils.SetPropertyValue(propertysheet, ResXML.MASKWIDTH, _isoDeciceProperties._softKeyMaskWidth, false);
                XmlUtils.SetPropertyValue(propertysheet, ResXML.MASKHEIGHT, _isoDeciceProperties._softKeyMaskHeight, false);
                XmlUtils.SetPropertyValue(propertysheet, ResXML.KEYWIDTH, _isoDeciceProperties._softKeyWidth, false);
                XmlUtils.SetPropertyValue(propertysheet, ResXML.KEYHEIGHT, _isoDeciceProperties._softKeyHeight, false);
                XmlUtils.SetPropertyValue(propertysheet, ResXML.ORIENTATION, _isoDeciceProperties._orientation, false);
                XmlUtils.SetPropertyValue(propertysheet, ResXML.ORDER, _isoDeciceProperties._order, false);
                XmlUtils.SetPropertyValue(propertysheet, ResXML.NOOFSOFTKEYSPERLINE, _isoDeciceProperties._noOfSoftKeysPerLine, false);
                XmlUtils.SetPropertyValue(propertysheet, ResXML.NAVIGATIONKEYS, _isoDeciceProperties._navigationKeys, false);
            }
        }

        #region ISODeone properties

        /// <summary>
        /// All values are kept as strings because they are copied from and written back to XML
        /// text; the initializers are the fallbacks used when neither a template nor a device sheet
        /// provides values.
        /// </summary>
        private class ISODeciceProperties
        {
            public string _maskWidth = "200";
            public string _maskHeight = "200";
            public string _softKeyMaskWidth = "320";
            public string _softKeyMaskHeight = "200";
            public string _softKeyWidth = "60";
            public string _softKeyHeight = "32";
            public string _orientation = "3"; //ComboBoxIsoSoftKeyPosition.Right
            public string _order = "1";
            /// <summary>
            /// This default of "6" is not adjusted to the platform; it applies only when
            /// AutoGenerateGenericDisplay finds no soft key mask sheet.
            /// </summary>
            public string _noOfSoftKeysPerLine = "6";
            public string _navigationKeys = "0"; //Not Used
            public bool _isGeneric = true;
        }

        #endregion
    }
}
