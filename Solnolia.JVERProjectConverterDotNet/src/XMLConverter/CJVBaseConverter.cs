/*
 * Provides the shared base for converters that each load one XML file of a project, change it and
 * write it back. The main constructor builds the file's full path from the conversion item and the
 * directories in the initial data, and loads the file into the document. When no platform is
 * passed, it takes the platform from the root element. A missing file is rethrown, logged as a
 * warning, or flagged for auto-generation, depending on its extension and name. Derived classes
 * implement Convert against Document and then call SaveDocument, which stamps the product version
 * and writes the file unless it is write-protected. Every log call adds the conversion item and
 * the old and new full file names.
 */
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVERProjectConverterDotNet;
using Solnolia.JVERProjectConverterDotNet.Resources;
using Solnolia.JVERProjectConverterDotNet.Singletons;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Solnolia.JVERProjectConverterDotNet.XMLConverter
{
    internal abstract class CJVBaseConverter
    {
        /// <summary>
        /// Decides which directories the path properties use. It is protected and not read-only, so
        /// a derived constructor can change it after the base constructor has run.
        /// </summary>
        protected JVConversionItem _conversionItem;
        private readonly CJVConversionLogger _conversionLogger;
        /// <summary>
        /// Has no root element if loading failed after the document was created; the renaming
        /// constructor never creates it.
        /// </summary>
        private readonly XmlDocument _xmlDocument;

        internal SJVConverterInitialData InitialData { get; set; }

        internal SJVConverterInitialRenamingData InitialRenamingData { get; set; }

        internal ConversionType ConversionType { get; set; }

        /// <summary>
        /// Set to true only in the constructor, and only when the missing file has the JVD
        /// extension; otherwise it stays false.
        /// </summary>
        protected bool AutoGenerate { get; set; }

        protected PlatformType Platform { get; private set; }

        protected CJVBaseConverter(
          SJVConverterInitialData initialData,
          JVConversionItem conversionItem,
          PlatformType platform = PlatformType.None)
        {
            // initialData is a struct copy, so the item is written into this copy before it is
            // stored in InitialData; the caller's value is not changed.
            this._conversionItem = conversionItem;
            initialData.ConversionItem = conversionItem;
            try
            {
                this._conversionLogger = CJVConversionLogger.Instance();
                // InitialData must be set before Load, because NewFullFileName builds the path
                // from it.
                this.InitialData = initialData;
                this.Platform = platform;
                this._xmlDocument = new XmlDocument();
                this._xmlDocument.Load(this.NewFullFileName);
                // An explicit platform wins. Only for None is the root element's platform
                // attribute read, and if that attribute is absent the platform stays None.
                if (this.Platform != PlatformType.None)
                    return;
                XmlNode namedItem = this._xmlDocument.DocumentElement.Attributes.GetNamedItem(ResXML.PLATFORMID);
                if (namedItem == null)
                    return;
                this.Platform = (PlatformType)System.Convert.ToInt32(namedItem.Value);
            }
            catch (FileNotFoundException ex)
            {
                // Missing JFI and JAS files are fatal and rethrown. A missing JVD file turns on
                // AutoGenerate. A missing CE device file, or a missing resource file in a standard
                // conversion, only gives a warning. Any other missing file is logged as an
                // exception, and in these cases construction still completes.
                if (Path.GetExtension(this.NewFileName).Equals(ResFile.EXT_JFI, StringComparison.OrdinalIgnoreCase))
                    throw;
                else if (Path.GetExtension(this.NewFileName).Equals(ResFile.EXT_JAS, StringComparison.OrdinalIgnoreCase))
                    throw;
                else if (Path.GetExtension(this.NewFileName).Equals(ResFile.EXT_JVD, StringComparison.OrdinalIgnoreCase))
                {
                    this.AutoGenerate = true;
                    string message = string.Format(ResWarnMsg.JVD_DEVICE_AUTO_GENERATE, ex.FileName);
                    this.Log(JVMessagetype.Warning, message);
                }
                else if (this.InitialData.Name.Equals(ResFile.JVER_DEVICE_CE, StringComparison.OrdinalIgnoreCase))
                {
                    string message = string.Format(ResWarnMsg.JVER_DEVICE_FILE_NOT_FOUND, ex.FileName);
                    this.Log(JVMessagetype.Warning, message);
                }
                else if (Path.GetExtension(this.NewFileName).Equals(ResFile.EXT_JRC, StringComparison.OrdinalIgnoreCase) && ConversionType.Standard.Equals(initialData.ConversionType))
                {
                    string message = string.Format(ResWarnMsg.INCLUDED_RESOURCEFILE_NOT_FOUND, ex.FileName);
                    this.Log(JVMessagetype.Warning, message);
                }
                else
                {
                    this.Log(JVMessagetype.Exception, ex.ToString());
                    System.Diagnostics.Trace.WriteLine((object)ex.ToString());
                }
            }
            catch (Exception ex)
            {
                // Any other failure, such as malformed XML or a platform value that is not an
                // integer, is logged and traced, and the object is still constructed.
                this.Log(JVMessagetype.Exception, ex.ToString());
                System.Diagnostics.Trace.WriteLine((object)ex.ToString());
            }
        }

        /// <summary>
        /// Sets only the logger and the renaming data; InitialData, the platform and the document
        /// are left at their defaults.
        /// </summary>
        internal CJVBaseConverter(SJVConverterInitialRenamingData initialRenamingData)
        {
            this._conversionLogger = CJVConversionLogger.Instance();
            this.InitialRenamingData = initialRenamingData;
        }

        internal abstract bool Convert();

        protected abstract void ResolveLinkedItems();

        protected XmlDocument Document
        {
            get
            {
                return this._xmlDocument;
            }
        }

        protected string NewFileName
        {
            get
            {
                return this.InitialData.Name;
            }
        }

        protected string NewFullFileName
        {
            get
            {
                // Mask and CommService items live in the mask directory. Example: for a Mask item
                // with NewMaskDir "masks" and Name "a.xml", the result is the absolute path of
                // "masks" combined with "a.xml".
                return !this._conversionItem.Equals(JVConversionItem.Mask) && !this._conversionItem.Equals(JVConversionItem.CommService) ? Path.Combine(this.NewWorkingDirectory, this.NewFileName) : Path.Combine(this.NewMaskDirectory, this.NewFileName);
            }
        }

        protected string OldFullFileName
        {
            get
            {
                // Unlike the new path, only Mask items use the old mask directory; CommService
                // items resolve against the old working directory.
                return !this._conversionItem.Equals(JVConversionItem.Mask) ? Path.Combine(this.OldWorkingDirectory, this.NewFileName) : Path.Combine(this.OldMaskDirectory, this.NewFileName);
            }
        }

        protected string OldFullFilePath
        {
            get
            {
                return new FileInfo(this.OldFullFileName).DirectoryName;
            }
        }

        protected string NewFullFilePath
        {
            get
            {
                return new FileInfo(this.NewFullFileName).DirectoryName;
            }
        }

        protected string OldWorkspaceDirectory
        {
            get
            {
                // Each directory property turns its setting into an absolute path, so a relative
                // setting is resolved against the process's current directory.
                return Path.GetFullPath(this.InitialData.OldWorkspaceDir);
            }
        }

        protected string OldWorkingDirectory
        {
            get
            {
                return Path.GetFullPath(this.InitialData.OldWorkingDir);
            }
        }

        protected string OldMaskDirectory
        {
            get
            {
                return Path.GetFullPath(this.InitialData.OldMaskDir);
            }
        }

        protected string NewWorkspaceDirectory
        {
            get
            {
                return Path.GetFullPath(this.InitialData.NewWorkspaceDir);
            }
        }

        protected string NewWorkingDirectory
        {
            get
            {
                return Path.GetFullPath(this.InitialData.NewWorkingDir);
            }
        }

        protected string NewMaskDirectory
        {
            get
            {
                return Path.GetFullPath(this.InitialData.NewMaskDir);
            }
        }

        protected string ProductVersion
        {
            get
            {
                try
                {
                    XmlAttribute namedItem = this.Document.DocumentElement.Attributes.GetNamedItem(ResXML.PRODUCTVERSION) as XmlAttribute;
                    // For a JRC file (extension compared case-sensitively here) that lacks the
                    // product-version attribute, the value of the resource attribute is moved into
                    // a new product-version attribute. The old attribute is removed and the file
                    // is saved at once, so the first read also migrates the file.
                    if (Path.GetExtension(this.NewFullFileName).Equals(ResFile.EXT_JRC) && namedItem == null)
                    {
                        XmlAttribute attribute = this.Document.CreateAttribute(ResXML.PRODUCTVERSION);
                        namedItem = this.Document.DocumentElement.Attributes.GetNamedItem(ResXML.JVRESOURCE) as XmlAttribute;
                        attribute.Value = namedItem.Value;
                        this.Document.DocumentElement.Attributes.Append(attribute);
                        this.Document.DocumentElement.RemoveAttribute(ResXML.JVRESOURCE);
                        this.SaveDocumentInternal();
                    }
                    return namedItem.Value;
                }
                catch (Exception ex)
                {
                    // Any failure while reading or migrating the attribute is logged and traced,
                    // and null is returned.
                    this.Log(JVMessagetype.Exception, ex.ToString());
                    System.Diagnostics.Trace.WriteLine((object)ex.ToString());
                }

                return null;
            }
        }

        protected virtual void SaveDocument()
        {
            // Overwrites only an existing product-version attribute with the target version; a
            // root without that attribute is saved unchanged.
            this.SetProduktVersion(this.Document.DocumentElement);
            this.SaveDocumentInternal();
        }

        private void SaveDocumentInternal()
        {
            try
            {
                // A write-protected target is skipped silently, and the file on disk stays as it
                // was.
                if (JetFileUtils.IsFileWriteProtected(this.NewFullFileName, true, false))
                    return;
                XmlUtils.SaveFormatted(this._xmlDocument, this.NewFullFileName);
            }
            catch (Exception ex)
            {
                this.Log(JVMessagetype.Exception, ex.ToString());
                System.Diagnostics.Trace.WriteLine((object)ex.ToString());
            }
        }

        protected void SetProduktVersion(XmlNode xmlNode)
        {
            try
            {
                if (!(xmlNode.Attributes.GetNamedItem(ResXML.PRODUCTVERSION) is XmlAttribute namedItem))
                    return;
                namedItem.Value = this.InitialData.JVSProductVersion;
            }
            catch (Exception ex)
            {
                this.Log(JVMessagetype.Exception, ex.ToString());
                System.Diagnostics.Trace.WriteLine((object)ex.ToString());
            }
        }

        protected void RemoveFiles(
          string strSourceDirectory,
          string strPattern,
          List<string> strExcludedFilesList,
          SearchOption searchOption)
        {
            // A missing directory means nothing to delete and is not an error.
            if (!Directory.Exists(strSourceDirectory))
                return;
            DirectoryInfo directoryInfo = new DirectoryInfo(strSourceDirectory);
            foreach (FileInfo file in directoryInfo.GetFiles(strPattern, searchOption))
            {
                // Exclusions are matched against the bare file name, not the full path, with
                // List.Contains, which is case-sensitive.
                if (!strExcludedFilesList.Contains(file.Name))
                {
                    // Delete failures are not caught here and propagate to the caller; files
                    // deleted before the failure stay deleted.
                    File.Delete(file.FullName);
                    this.Log(JVMessagetype.Message, string.Format(ResMsg.REMOVE_FILE, file.FullName));
                }
            }
        }

        protected void Log(JVConversionItem eConversionItem, JVMessagetype eMessagetype)
        {
            // Logs with an explicit item instead of the converter's own, which lets a converter
            // report on behalf of another item.
            this._conversionLogger.Log(eConversionItem, eMessagetype, this.OldFullFileName, this.NewFullFileName, string.Empty);
        }

        protected void Log(JVMessagetype eMessagetype)
        {
            this.Log(eMessagetype, string.Empty);
        }

        protected void Log(JVMessagetype eMessagetype, string strMessage)
        {
            this._conversionLogger.Log(this._conversionItem, eMessagetype, this.OldFullFileName, this.NewFullFileName, strMessage);
        }
    }
}
