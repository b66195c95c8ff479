/*
 * Reads and writes control layouts in an XML file that sits beside the project file and has the
 * layout extension. The root holds one item element per GUID, each item holds one element per
 * serializer and control name, and those hold named property elements read back as int or string.
 * Readers and writers share the document in LayoutFile. The writer loads or builds it when
 * constructed, while the reader only sets the file name, so its subclasses must call
 * LoadLayoutFile before any Select method reads LayoutFile.
 */
namespace Solnolia.Controls.DevExpressExtensions.JVBaseClasses
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    using Solnolia.Common.Contracts.Environment;
    using Solnolia.Common.Contracts.ProductVersionInfo;
    using Solnolia.Common.Contracts.Xml;
    using Solnolia.Common.DataTypes.Resources;

    internal class JVLayoutIOBase
    {
        #region Constructors

        internal JVLayoutIOBase(string projectFullFileName)
        {
            // Only the extension is swapped, so the layout file keeps the project's folder and
            // base name.
            this.LayoutFileName = Path.ChangeExtension(projectFullFileName, ResFile.EXT_LAY);
        }

        #endregion Constructors

        protected internal XDocument LayoutFile;

        protected internal string LayoutFileName;

        #region Protected Methods

        protected internal XElement SelectGuidElement(Guid guid)
        {
            if (this.LayoutFile.Root == null)
            {
                return null;
            }

            // The GUID attribute text is compared exactly with Guid.ToString, which gives the
            // lowercase hyphenated form, so the stored value must use that form. The first match
            // is returned, or null when there is no match or the document has no root.
            IEnumerable<XElement> guidElements
                = this.LayoutFile.Root.Elements(ResXML.ITEM).Where(i => i.Attribute(ResXML.GUID).Value.Equals(guid.ToString()));
            XElement guidElement = null;
            // Where yields a lazy sequence, so it is materialized once here before Any and First
            // run over it.
            IList<XElement> tables = (guidElements as IList<XElement>) ?? guidElements.ToList();
            if (tables.Any())
            {
                guidElement = tables.First();
            }

            return guidElement;
        }

        /// <summary>
        /// No check for an existing item is made, so calling this for a GUID already present adds a
        /// second item that SelectGuidElement never returns, because it takes the first.
        /// </summary>
        protected internal XElement CreateGuidElement(Guid guid)
        {
            if (this.LayoutFile.Root == null)
            {
                this.CreateLayoutFile();
            }

            if (this.LayoutFile.Root == null)
            {
                return null;
            }

            var guidElement = new XElement(ResXML.ITEM, new XAttribute(ResXML.GUID, guid.ToString()));

            this.LayoutFile.Root.Add(guidElement);

            return guidElement;
        }

        protected internal XElement SelectSerializerElement(XElement parentItem, string serializerName, string controlName)
        {
            IEnumerable<XElement> serializerElements
                = parentItem.Elements(serializerName).Where(x => x.Attribute(ResXML.NAME).Value.Equals(controlName));
            XElement serializerElement = null;
            IList<XElement> tables = (serializerElements as IList<XElement>) ?? serializerElements.ToList();
            if (tables.Any())
            {
                serializerElement = tables.First();
            }

            return serializerElement;
        }

        protected internal XElement CreateSerializerElement(XElement parentItem, string serializerName, string controlName)
        {
            // Create New SerializeKey Element
            var serializerElement = new XElement(serializerName);
            serializerElement.SetAttributeValue(ResXML.NAME, controlName);

            parentItem.Add(serializerElement);

            return serializerElement;
        }

        /// <summary>
        /// Returns true only when the file exists and parses; on a parse error the exception is
        /// written to the console and LayoutFile keeps its previous value.
        /// </summary>
        protected internal bool LoadLayoutFile()
        {
            if (File.Exists(this.LayoutFileName))
            {
                try
                {
                    this.LayoutFile = XDocument.Load(this.LayoutFileName);
                }
                catch (Exception error)
                {
                    Console.WriteLine(error);
                    return false;
                }
                return true;
            }

            return false;
        }

        protected void CreateLayoutFile()
        {
            this.LayoutFile = XDocument.Parse(
                string.Format(
                    ResXML.LAYOUTFILE_TEMPLATE,
                    ProductInfo.Current.VersionString(4)));
        }

        /// <summary>
        /// Finds the first PROPERTY child whose NAME attribute equals propertyName; the result is
        /// that element or null, which the typed getters below cast back to XElement.
        /// </summary>
        private object GetPropertyValue(XElement parentElement, string propertyName)
        {
            IEnumerable<XElement> propertyElements =
                parentElement.Elements(ResXML.PROPERTY).Where(p => p.Attribute(ResXML.NAME).Value.Equals(propertyName));
            XElement layoutItem = null;
            IList<XElement> tables = (propertyElements as IList<XElement>) ?? propertyElements.ToList();
            if (tables.Any())
            {
                layoutItem = tables.First();
            }

            return layoutItem;
        }

        /// <summary>
        /// Returns null both when the property is missing and when its text is not an integer; for
        /// example "12" gives 12 and "abc" gives null.
        /// </summary>
        protected internal int? GetIntPropertyValue(XElement parentElement, string propertyName)
        {
            XElement propertyValue = this.GetPropertyValue(parentElement, propertyName) as XElement;
            int intValue;
            if (propertyValue != null && int.TryParse(propertyValue.Value, out intValue))
            {
                return intValue;
            }

            return null;
        }

        protected internal string GetStringPropertyValue(XElement parentElement, string propertyName)
        {
            XElement propertyValue = this.GetPropertyValue(parentElement, propertyName) as XElement;
            if (propertyValue != null)
            {
                return propertyValue.Value;
            }

            return null;
        }

        #endregion Protected Methods
    }

    internal abstract class JVLayoutReader : JVLayoutIOBase
    {
        #region Constructors

        protected internal JVLayoutReader(string projectFullFileName)
            : base(projectFullFileName)
        {
        }

        #endregion Constructors

        internal abstract void ReadLayout(Guid guid);
    }

    internal abstract class JVLayoutWriter : JVLayoutIOBase
    {
        #region Constructors

        protected internal JVLayoutWriter(string projectFullFileName)
            : base(projectFullFileName)
        {
            // A file that exists but fails to parse is replaced in memory by a new template
            // document, and its old content is overwritten at the next save.
            if (File.Exists(this.LayoutFileName))
            {
                if (!this.LoadLayoutFile())
                {
                    // corrupt file
                    this.CreateLayoutFile();
                }
            }
            else
            {
                this.CreateLayoutFile();
            }

            // Each writer stamps the root with the running product version, so a saved file
            // records the version that last wrote it.
            if (this.LayoutFile.Root != null)
            {
                this.LayoutFile.Root.SetAttributeValue(ResXML.PRODUCTVERSION, ProductInfo.Current.VersionString(4));
            }
        }

        #endregion Constructors

        /// <summary>
        /// Reloads the file from disk, which discards unsaved changes in LayoutFile, then removes
        /// the first matching serializer element. It saves with a new version stamp whenever the
        /// GUID item exists, even if no serializer element matched.
        /// </summary>
        internal void RemoveLayout(Guid guid, string serializerName, string controlName)
        {
            if (File.Exists(this.LayoutFileName))
            {
                this.LayoutFile = XDocument.Load(this.LayoutFileName);

                XElement guidElement = this.SelectGuidElement(guid);
                if (guidElement != null)
                {
                    XElement xElement = this.SelectSerializerElement(guidElement, serializerName, controlName);

                    if (xElement != null)
                    {
                        xElement.Remove();
                    }

                    if (this.LayoutFile.Root != null)
                    {
                        this.LayoutFile.Root.SetAttributeValue(
                            ResXML.PRODUCTVERSION,
                            ProductInfo.Current.VersionString(4));
                    }

                    XmlUtils.SaveFormatted(this.LayoutFile, this.LayoutFileName);
                }
            }
        }

        protected internal void SaveLayoutFile()
        {
            // While JVEnvironment.LayoutWasReseted is set nothing is written, so the in-memory
            // layout is dropped.
            if (!JVEnvironment.LayoutWasReseted)
            {
                XmlUtils.SaveFormatted(this.LayoutFile, this.LayoutFileName);
            }
        }

        internal abstract void WriteLayout(Guid guid);
    }
}
