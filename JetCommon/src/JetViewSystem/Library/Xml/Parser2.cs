/*
 * Converts a library object tree to and from the version 2.0 XML layout, and reissues IDs in
 * serialized library text. Read hands the root navigator to ReadLibrary, and ReadComposite then
 * walks Directory and Control children recursively. ReadComponent fills the fields that every node
 * shares. Write stamps the library as 2.0 and builds one XElement tree through WriteComposite,
 * WriteControl and WriteDirectory, all of which add the shared data through WriteComponent.
 * ReplaceLibraryAttributes edits the text with a single regex pass, passing the new keyword to
 * MatchFounded through NewKwPattern. Library must be assigned before any of the three public
 * methods is called, since each one dereferences it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.ProductVersionInfo;
using Solnolia.Common.JetViewSystem.Library.DataClasses;
using Solnolia.Common.Properties;

namespace Solnolia.Common.JetViewSystem.Library.Xml
{
    /// <summary>
    /// Reads and writes the version 2.0 layout, where Directory and Control elements nest directly
    /// and no wrapper elements are used.
    /// </summary>
    internal class Parser2 : IParser
    {
        /// <summary>
        /// Write assigns this to Library.Version, so a library loaded from an older layout is saved
        /// as 2.0.
        /// </summary>
        internal static readonly Version MaxVersion = new Version(2, 0);
        private const string XmlLibraryElementName = "Library";
        private const string XmlDirectoryElementName = "Directory";
        private const string XmlControlElementName = "Control";
        private const string XmlUserTypeAttribute = "UserType";
        private const string XmlControlDataElement = "ControlData";
        private const string XmlImageElement = "ImageData";
        private const string XmlIdAttribute = "ID";
        private const string XmlNameAttribute = "Name";
        private const string XmlAuthorAttribute = "Author";
        private const string XmlCompanyAttribute = "Company";
        private const string XmlCreationTimeAttribute = "ControlCreated";
        private const string XmlDescriptionElement = "Description";
        private const string XmlKeywordListElement = "Keywords";
        private const string XmlKeywordElement = "Keyword";
        private const string XmlProductNameAttribute = "ProductName";
        private const string XmlProductVersionAttribute = "ProductVersion";
        /// <summary>
        /// These literal tags are used to build the regex and its replacement text, so they must
        /// match how Keyword elements without attributes appear in the serialized text.
        /// </summary>
        private const string XmlKeywordStartNode = "<Keyword>";
        private const string XmlKeywordEndNode = "</Keyword>";

        public DataClasses.Library Library { get; set; }

        public void Read(XPathNavigator nav)
        {
            ReadLibrary(nav);
        }

        public void Write(XmlWriter writer)
        {
            // Because the version is set first, the Version attribute written in WriteLibrary is
            // always 2.0.
            Library.Version = MaxVersion;
            WriteLibrary()?.WriteTo(writer);
        }
        
        #region Update Library Path

        /// <summary>
        /// This holds the replacement keyword only while one Regex.Replace call runs, and it is
        /// null the rest of the time.
        /// </summary>
        private string NewKwPattern { get; set; }

        /// <summary>
        /// MatchFounded uses this marker to tell an ID match apart from a keyword match.
        /// </summary>
        private const string RegexIdPattern = @" ID=""";

        /// <summary>
        /// Matches an ID value of 24 non-space characters, the Base64 length of a 16-byte Guid, on
        /// Control, Directory or Library elements.
        /// </summary>
        private const string RegexMatchIdPattern = @"(<Control[^>]*? ID="""
                                                   + @"|<Directory ID="""
                                                   + @"|<Library[^>]*? ID="""
                                                   + @")\S{24}""";

        /// <summary>
        /// Returns null when there is no root or neither the root nor a child is a Library element. The name
        /// rename, keyword swap and fresh IDs work the same way as in the version 1 parser.
        /// </summary>
        public StringBuilder ReplaceLibraryAttributes(string libraryContent)
        {
            // oldKw stays empty when the Library element has no Name attribute, so the keyword
            // alternative then looks for a Keyword element with no text.
            string oldKw = string.Empty;
            using (var strReader = new StringReader(libraryContent))
            {
                var doc = XDocument.Load(strReader);
                if (doc.Root == null) { return null; }
                // Library element
                var libEle = doc.Root.Name.LocalName == XmlLibraryElementName ? doc.Root : doc.Root.Element(XmlLibraryElementName);
                if (libEle is null) { return null; }
                var libName =libEle.Attribute(XmlNameAttribute);
                if (libName != null) { oldKw = libName.Value; }
                // The rename happens before serialization, so the text handed to the regex already
                // carries the new name.
                libEle.SetAttributeValue(XmlNameAttribute, Library.File.FileNameWithoutExtension); // update file name

                // For example, an old name "Lib.v1" becomes <Keyword>Lib\.v1</Keyword>, so the dot
                // matches only a literal dot.
                var restOldKw = XmlKeywordStartNode + Regex.Escape(new XText(oldKw).ToString()) + XmlKeywordEndNode;
                // Text returned from a match evaluator is inserted literally, so a "$" in the file
                // name is not read as a substitution.
                NewKwPattern = XmlKeywordStartNode + new XText(Library.File.FileNameWithoutExtension).ToString() + XmlKeywordEndNode; // new keyword
                // Both alternatives share one pattern, so the keyword swap and the ID renewal
                // happen in a single pass over the text.
                var pattern = @"(" + restOldKw + "|" + RegexMatchIdPattern + @")";

                var strBdr = new StringBuilder(Regex.Replace(doc.ToString(), pattern, MatchFounded));
                NewKwPattern = null;
                return strBdr;
            }
        }

        // match evaluator
        private string MatchFounded(Match m)
        {
            if (m.Value.Contains(RegexIdPattern))
            {
                // The last 25 characters are the 24-character ID and its quote, and what remains
                // is the element prefix that receives the new Guid.
                var idpart = m.Value.Substring(0, m.Value.Length - 25);
                // A new Guid gives 16 bytes, which become 24 Base64 characters ending in "==".
                // This keeps the length that the regex and ReadComponent expect.
                var newId = Convert.ToBase64String(Guid.NewGuid().ToByteArray(), Base64FormattingOptions.None);
                return idpart + newId + @"""";
            }
            if (m.Value.Contains(XmlKeywordStartNode))
            {
                return NewKwPattern;
            }
            // Every match from the pattern contains one of the two markers, so this fallback is
            // not reached with the current pattern.
            return string.Empty;
        }
        #endregion

        #region Read XML

        /// <summary>
        /// Only the root name is checked here. Library data is read straight from the root, with no
        /// inner library element.
        /// </summary>
        private void ReadLibrary(XPathNavigator nav)
        {
            // The comparison is ordinal and case-sensitive, so a root named "library" is rejected.
            if (nav.Name.Equals(XmlLibraryElementName, StringComparison.Ordinal))
            {
                // Library itself is filled in place as the root composite.
                ReadComposite(Library, nav);
            }
            else
            {
                throw new XmlException(@"RootNode must be a Library");
            }
        }

        private static void ReadDirectory(JVLibDirectory directory, XPathNavigator nav)
        {
            ReadComposite(directory, nav);
        }

        private static void ReadControl(JVLibControl control, XPathNavigator nav)
        {
            ReadComponent(control, nav);
            // XPathNavigator.GetAttribute returns an empty string, not null, when UserType is
            // missing.
            control.UserType = nav.GetAttribute(XmlUserTypeAttribute, nav.NamespaceURI);

            var imgNav = nav.SelectSingleNode("child::" + XmlImageElement);
            // The image was written with Base64 line breaks, and FromBase64String ignores that
            // whitespace.
            if (imgNav != null) { control.PictureData = Convert.FromBase64String(imgNav.Value); }
            var dataNav = nav.SelectSingleNode("child::" + XmlControlDataElement);
            // When ControlData is absent, the control keeps whatever value it already had.
            if (dataNav != null) { control.ControlData = dataNav.Value; }
        }

        private static void ReadComposite(JVLibComposite composite, XPathNavigator nav)
        {
            ReadComponent(composite, nav);
            // Child elements other than Directory and Control, such as Description or Keywords,
            // leave component null and are ignored, so no exception is thrown.
            foreach (XPathNavigator walker in nav.SelectChildren(XPathNodeType.Element))
            {
                JVLibComponent component = null;
                if (string.Equals(XmlDirectoryElementName, walker.Name, StringComparison.Ordinal)) { component = new JVLibDirectory(); }
                else if (string.Equals(XmlControlElementName, walker.Name, StringComparison.Ordinal)) { component = new JVLibControl(); }
                if (component != null)
                {
                    component.Parent = composite;
                    if (component is JVLibDirectory) { ReadDirectory(component as JVLibDirectory, walker); }
                    else { ReadControl(component as JVLibControl, walker); }

                    // A negative IndexOf is the complement of the insertion point, which keeps
                    // Children in order. Duplicates are not inserted again.
                    var index = composite.Children.IndexOf(component);
                    // For example, an IndexOf result of -3 gives ~(-3) = 2, so the component is
                    // inserted at position 2.
                    if (index < 0) { composite.Children.Insert(~index, component); }
                }
            }
        }

        private static void ReadComponent(JVLibComponent component, XPathNavigator nav)
        {
            // The ID must decode to exactly 16 bytes for the Guid constructor. A missing attribute
            // decodes to zero bytes and throws.
            component.Id = new Guid(Convert.FromBase64String(nav.GetAttribute(XmlIdAttribute, nav.NamespaceURI)));
            component.Name = nav.GetAttribute(XmlNameAttribute, nav.NamespaceURI);
            // ControlCreated is written through XAttribute in XML date format, which
            // DateTime.Parse accepts. The parse uses the current culture.
            component.ControlCreated = DateTime.Parse(nav.GetAttribute(XmlCreationTimeAttribute, nav.NamespaceURI));
            component.Author = nav.GetAttribute(XmlAuthorAttribute, nav.NamespaceURI);
            component.Company = nav.GetAttribute(XmlCompanyAttribute, nav.NamespaceURI);
            component.ProductInfo = new ProductInfo(nav.GetAttribute(XmlProductVersionAttribute, nav.NamespaceURI),
                nav.GetAttribute(XmlProductNameAttribute, nav.NamespaceURI));

            var descriptionNode = nav.SelectSingleNode("child::" + XmlDescriptionElement);
            if (descriptionNode != null) { component.Description = descriptionNode.Value; }

            var keywordNode = nav.SelectSingleNode("child::" + XmlKeywordListElement);
            if (keywordNode == null) { return; }
            foreach (XPathNavigator keywordWalker in keywordNode.SelectChildren(XPathNodeType.Element))
            {
                // Empty or non-Keyword entries are skipped, and the keyword text is trimmed.
                if (keywordWalker != null && !keywordWalker.IsEmptyElement && XmlKeywordElement.Equals(keywordWalker.Name))
                {
                    component.AddUserKeyword(keywordWalker.Value.Trim());
                }
            }
        }
        #endregion

        #region Write XML

        private XElement WriteLibrary()
        {
            // Version is the first attribute on the root, which is why the Library branch of the
            // ID regex allows other attributes before ID.
            var ele = new XElement(XmlLibraryElementName, new XAttribute("Version", Library.Version));
            // WriteComposite returns the same element it was given, with the whole subtree added.
            return WriteComposite(Library, ele);
        }

        private static XElement WriteDirectory(JVLibDirectory directory)
        {
            // A null result is skipped by WriteComposite, so nothing is written for a missing
            // directory.
            if (directory == null) { return null; }
            var ele = new XElement(XmlDirectoryElementName);
            return WriteComposite(directory, ele);
        }

        private static XElement WriteControl(JVLibControl control)
        {
            if (control == null) { return null; }
            // UserType is added before WriteComponent adds ID, which is why the Control branch of
            // the ID regex allows attributes before ID. ImageData and ControlData also come before
            // Description and Keywords.
            var ele = new XElement(XmlControlElementName,
                new XAttribute(XmlUserTypeAttribute, control.UserType),
                new XElement(XmlImageElement, new XCData(Convert.ToBase64String(control.PictureData, Base64FormattingOptions.InsertLineBreaks))),
                new XElement(XmlControlDataElement, new XCData(control.ControlData.ToString(CultureInfo.InvariantCulture))));
            return WriteComponent(control, ele);
        }

        /// <summary>
        /// Nested Directory and Control elements are written after the component's own attributes
        /// and child elements, in the same order as Children.
        /// </summary>
        private static XElement WriteComposite(JVLibComposite composite, XElement element)
        {
            WriteComponent(composite, element);
            foreach (var component in composite.Children)
            {
                XElement ele;
                // Any child that is not a control is passed on as a directory. For another type,
                // the "as" cast yields null and no element is added.
                if (component is JVLibControl) { ele = WriteControl(component as JVLibControl); }
                else { ele = WriteDirectory(component as JVLibDirectory); }
                if (ele != null) { element.Add(ele); }
            }
            return element;
        }

        private static XElement WriteComponent(JVLibComponent component, XElement element)
        {
            // A null Description produces an empty Description element, and no user keywords
            // produce an empty Keywords element.
            element.Add(new XAttribute(XmlIdAttribute, Convert.ToBase64String(component.Id.ToByteArray())),
                new XAttribute(XmlNameAttribute, component.Name),
                new XAttribute(XmlAuthorAttribute, component.Author),
                new XAttribute(XmlCompanyAttribute, component.Company),
                new XAttribute(XmlProductVersionAttribute, component.ProductInfo.VersionString(3)),
                new XAttribute(XmlProductNameAttribute, component.ProductInfo.Name),
                new XAttribute(XmlCreationTimeAttribute, component.ControlCreated),
                new XElement(XmlDescriptionElement, component.Description),
                new XElement(XmlKeywordListElement, from kw in component.UserKeywords select new XElement(XmlKeywordElement, kw)));
            // Returning the element lets WriteControl and WriteComposite chain calls and return
            // the finished node.
            return element;
        }
        #endregion
    }
}
