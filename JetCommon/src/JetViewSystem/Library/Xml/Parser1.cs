/*
 * Maps a library tree to and from the version 1.0 XML layout: a Library root holds one JVLibrary
 * element, and its directories and controls nest inside SubElements/SubElement wrappers whose Type
 * attribute names each child's kind. Read walks an XPathNavigator recursively through
 * ReadComposite and ReadComponent and fills the Library property, which must be set beforehand;
 * Write builds the same shape as XElements and stamps the version. ReplaceLibraryAttributes works
 * on serialized text instead: it renames the library to its file name, swaps the matching keyword
 * and gives every ID a fresh Guid. It hands the new keyword to the MatchFounded evaluator through
 * NewKwPattern, so calls must not overlap.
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
    internal class Parser1 : IParser
    {
        /// <summary>
        /// Write stamps this version onto the library before serializing, so every file it writes
        /// carries 1.0.
        /// </summary>
        internal static readonly Version MaxVersion = new Version(1, 0);
        private const string XmlLibraryElementName = "Library";
        private const string XmlLibraryTypeName = "JVLibrary";
        private const string XmlDirectoryTypeName = "JVLibDirectory";
        private const string XmlControlTypeName = "JVLibControl";
        private const string XmlUserTypeAttribute = "UserType";
        private const string XmlControlDataElement = "ControlData";
        private const string XmlImageElement = "ImageData";
        private const string XmlSubListElement = "SubElements";
        private const string XmlSubElement = "SubElement";
        private const string XmlSubElementTypeAttribute = "Type";
        private const string XmlIdAttribute = "ID";
        private const string XmlIsReadOnlyAttribute = "IsReadOnly";
        private const string XmlCanChangeReadOnlyAttribute = "CanChangeReadOnly";
        private const string XmlNameAttribute = "Name";
        private const string XmlAuthorAttribute = "Author";
        private const string XmlCompanyAttribute = "Company";
        private const string XmlCreationTimeAttribute = "ControlCreated";
        private const string XmlDescriptionElement = "Description";
        private const string XmlKeywordListElement = "Keywords";
        private const string XmlKeywordElement = "Keyword";
        private const string XmlProductNameAttribute = "ProductName";
        private const string XmlProductVersionAttribute = "ProductVersion";
        private const string XmlKeywordStartNode = "<Keyword>";
        private const string XmlKeywordEndNode = "</Keyword>";

        /// <summary>
        /// Read fills this and Write serializes it; neither method creates it, so it must be
        /// assigned before either is called.
        /// </summary>
        public DataClasses.Library Library { get; set; }

        public void Read(XPathNavigator nav)
        {
            ReadLibrary(nav);
        }

        public void Write(XmlWriter writer)
        {
            // Stamping here also changes the in-memory Library, not only the written attribute.
            Library.Version = MaxVersion;
            WriteLibrary()?.WriteTo(writer);
        }
        
        #region Update Library Path

        /// <summary>
        /// Carries the new keyword text from ReplaceLibraryAttributes to MatchFounded, because a
        /// MatchEvaluator receives only the Match; it is null outside a replacement.
        /// </summary>
        private string NewKwPattern { get; set; }

        private const string RegexIdPattern = @" ID=""";

        /// <summary>
        /// Matches an opening tag up to ID=" followed by exactly 24 non-space characters and a
        /// closing quote; 24 is the Base64 length of a Guid's 16 bytes (6 groups of 4). Only
        /// controls may have UserType before ID, which holds because WriteControl adds UserType
        /// ahead of WriteComponent's ID.
        /// </summary>
        private const string RegexMatchIdPattern = @"(<JVLibControl(?: UserType=""[^""]*"")? ID="""
                                                   + @"|<JVLibDirectory ID="""
                                                   + @"|<JVLibrary ID="""
                                                   + @")\S{24}""";

        public StringBuilder ReplaceLibraryAttributes(string libraryContent)
        {
            string oldKw = string.Empty;
            using (var strReader = new StringReader(libraryContent))
            {
                var doc = XDocument.Load(strReader);
                if (doc.Root == null) { return null; }
                // Library element
                var libEle = doc.Root.Element(XmlLibraryTypeName);
                if (libEle is null) { return null; }
                var libName =libEle.Attribute(XmlNameAttribute);
                // The old name stays empty when the JVLibrary element has no Name attribute.
                if (libName != null) { oldKw = libName.Value; }
                // The rename happens in the tree, so the regex pass below runs over text that
                // already carries the new name.
                libEle.SetAttributeValue(XmlNameAttribute, Library.File.FileNameWithoutExtension); // update file name

                // Both names are XML-escaped to match the serialized text. The old name is also
                // regex-escaped because it is taken as literal text, whereas the new keyword is
                // used only as replacement text and needs no regex escaping.
                var restOldKw = XmlKeywordStartNode + Regex.Escape(new XText(oldKw).ToString()) + XmlKeywordEndNode;
                NewKwPattern = XmlKeywordStartNode + new XText(Library.File.FileNameWithoutExtension).ToString() + XmlKeywordEndNode; // new keyword
                // One alternation does both jobs in a single pass, and Regex.Replace rewrites
                // every occurrence: each component's keyword equal to the old name and every ID in
                // the document, not only the library's own.
                var pattern = @"(" + restOldKw + "|" + RegexMatchIdPattern + @")";

                // doc.ToString() serializes the XML with indentation, and the patterns are matched
                // against that text.
                var strBdr = new StringBuilder(Regex.Replace(doc.ToString(), pattern, MatchFounded));
                // Cleared so the keyword does not stay on the parser after the call.
                NewKwPattern = null;
                return strBdr;
            }
        }

        // match evaluator
        private string MatchFounded(Match m)
        {
            // ID matches end in 24 characters plus a quote, so Length - 25 keeps the prefix: a
            // 45-character match starting with <JVLibDirectory ID=" keeps its first 20 characters.
            // A new Base64 Guid of the same length then replaces the old ID.
            if (m.Value.Contains(RegexIdPattern))
            {
                var idpart = m.Value.Substring(0, m.Value.Length - 25);
                var newId = Convert.ToBase64String(Guid.NewGuid().ToByteArray(), Base64FormattingOptions.None);
                return idpart + newId + @"""";
            }
            // Only the old-keyword alternative contains <Keyword>, so the whole old element is
            // replaced by the new, XML-escaped one.
            if (m.Value.Contains(XmlKeywordStartNode))
            {
                return NewKwPattern;
            }
            return string.Empty;
        }
        #endregion

        #region Read XML

        private void ReadLibrary(XPathNavigator nav)
        {
            // The navigator must sit on the Library element and its first child must be JVLibrary;
            // otherwise the XmlException below is thrown. Only the two flags are taken from the
            // root, with false and true passed as defaults, and its Type and Version attributes
            // are not read here.
            if (nav.Name.Equals(XmlLibraryElementName, StringComparison.Ordinal))
            {
                Library.IsReadOnly = JVConvert.toBool(nav.GetAttribute(XmlIsReadOnlyAttribute, nav.NamespaceURI), false);
                Library.CanChangeReadOnly = JVConvert.toBool(nav.GetAttribute(XmlCanChangeReadOnlyAttribute, nav.NamespaceURI), true);

                if (nav.MoveToFirstChild() && nav.Name.Equals(XmlLibraryTypeName, StringComparison.Ordinal))
                {
                    ReadComposite(Library, nav);
                    return;
                }
            }
            throw new XmlException(@"RootNode must be a Library");
        }

        private static void ReadDirectory(JVLibDirectory directory, XPathNavigator nav)
        {
            ReadComposite(directory, nav);
        }

        private static void ReadControl(JVLibControl control, XPathNavigator nav)
        {
            ReadComponent(control, nav);
            // XPathNavigator.GetAttribute returns an empty string, not null, when UserType is
            // absent.
            control.UserType = nav.GetAttribute(XmlUserTypeAttribute, nav.NamespaceURI);

            var imageNode = nav.SelectSingleNode("child::" + XmlImageElement);
            // Convert.FromBase64String skips whitespace, so the line-broken Base64 that
            // WriteControl emits decodes in one call.
            if (imageNode != null) { control.PictureData = Convert.FromBase64String(imageNode.Value); }

            var dataNode = nav.SelectSingleNode("child::" + XmlControlDataElement);
            if (dataNode != null) { control.ControlData = dataNode.Value; }
        }

        private static void ReadComposite(JVLibComposite composite, XPathNavigator nav)
        {
            ReadComponent(composite, nav);
            var pathNodes = nav.SelectSingleNode("child::" + XmlSubListElement);
            if (pathNodes == null) { return; }
            // The class is chosen from the wrapper's Type attribute, not from the inner element's
            // name, and an unknown type stops the whole read.
            foreach (XPathNavigator pathWalker in pathNodes.SelectChildren(XmlSubElement, pathNodes.NamespaceURI))
            {
                var typeAttribute = pathWalker.GetAttribute(XmlSubElementTypeAttribute, pathWalker.NamespaceURI);

                JVLibComponent component;
                if (string.Equals(XmlDirectoryTypeName, typeAttribute, StringComparison.Ordinal)) { component = new JVLibDirectory(); }
                else if (string.Equals(XmlControlTypeName, typeAttribute, StringComparison.Ordinal)) { component = new JVLibControl(); }
                else { throw new NotSupportedException(pathWalker.Name + " is not a valid child element name"); }

                component.Parent = composite;

                // Steps into the JVLibDirectory or JVLibControl element inside the wrapper; a
                // wrapper with no child is rejected.
                if (!pathWalker.MoveToFirstChild()) { throw new NotSupportedException(pathWalker.Name + " is not a valid child element name"); }

                if (component is JVLibDirectory) { ReadDirectory(component as JVLibDirectory, pathWalker); }
                else { ReadControl(component as JVLibControl, pathWalker); }

                // A negative IndexOf result is treated as the complement of an insertion point: -3
                // gives ~(-3) = 2, so the component is inserted at position 2. A non-negative
                // result means an equal entry is already present, and the new component is
                // dropped.
                var index = composite.Children.IndexOf(component);
                if (index < 0) { composite.Children.Insert(~index, component); }
            }
        }

        private static void ReadComponent(JVLibComponent component, XPathNavigator nav)
        {
            // The ID attribute is Base64 of the Guid's 16 bytes, the reverse of WriteComponent.
            component.Id = new Guid(Convert.FromBase64String(nav.GetAttribute(XmlIdAttribute, nav.NamespaceURI)));
            component.Name = nav.GetAttribute(XmlNameAttribute, nav.NamespaceURI);
            // XAttribute writes a DateTime in XML Schema form, which DateTime.Parse reads back; an
            // unparsable value throws and aborts the read.
            component.ControlCreated = DateTime.Parse(nav.GetAttribute(XmlCreationTimeAttribute, nav.NamespaceURI));
            component.Author = nav.GetAttribute(XmlAuthorAttribute, nav.NamespaceURI);
            component.Company = nav.GetAttribute(XmlCompanyAttribute, nav.NamespaceURI);
            // ProductInfo takes the version first and the name second.
            component.ProductInfo = new ProductInfo(nav.GetAttribute(XmlProductVersionAttribute, nav.NamespaceURI),
                nav.GetAttribute(XmlProductNameAttribute, nav.NamespaceURI));

            var descriptionNode = nav.SelectSingleNode("child::" + XmlDescriptionElement);
            if (descriptionNode != null) { component.Description = descriptionNode.Value; }

            var keywordNode = nav.SelectSingleNode("child::" + XmlKeywordListElement);
            if (keywordNode == null) { return; }
            // Empty children and children not named Keyword are skipped, and each kept keyword is
            // trimmed.
            foreach (XPathNavigator keywordWalker in keywordNode.SelectChildren(XPathNodeType.Element))
            {
                if (keywordWalker != null && !keywordWalker.IsEmptyElement && XmlKeywordElement.Equals(keywordWalker.Name))
                {
                    component.AddUserKeyword(keywordWalker.Value.Trim());
                }
            }
        }
        #endregion

        #region Write XML

        /// <summary>
        /// Children are written into the JVLibrary element before it is wrapped, so the Library
        /// root has exactly one child element, the shape ReadLibrary expects.
        /// </summary>
        private XElement WriteLibrary()
        {
            var ele = new XElement(XmlLibraryTypeName);
            WriteComposite(Library, ele);

            return new XElement(XmlLibraryElementName,
                new XAttribute(XmlSubElementTypeAttribute, XmlLibraryTypeName),
                new XAttribute("Version", Library.Version),
                new XAttribute(XmlIsReadOnlyAttribute, Library.IsReadOnly),
                new XAttribute(XmlCanChangeReadOnlyAttribute, Library.CanChangeReadOnly),
                ele);
        }

        private static void WriteDirectory(JVLibDirectory directory, XElement element)
        {
            WriteComposite(directory, element);
        }

        private static void WriteControl(JVLibControl control, XElement element)
        {
            if (control == null) { return; }
            // UserType is added before WriteComponent adds ID, so the serialized tag fits the
            // optional UserType group in RegexMatchIdPattern.
            element.Add(new XAttribute(XmlUserTypeAttribute, control.UserType));
            WriteComponent(control, element);
            // The picture bytes and the control data go into CDATA sections; InsertLineBreaks
            // splits the Base64 into 76-character lines, which ReadControl still decodes.
            element.Add(new XElement(XmlImageElement, new XCData(Convert.ToBase64String(control.PictureData, Base64FormattingOptions.InsertLineBreaks))));
            element.Add(new XElement(XmlControlDataElement, new XCData(control.ControlData.ToString(CultureInfo.InvariantCulture))));
        }

        private static void WriteComposite(JVLibComposite composite, XElement element)
        {
            WriteComponent(composite, element);
            // SubElements is omitted for an empty composite, and ReadComposite handles that by
            // returning early.
            if (composite.Children.Count > 0)
            {
                var pathsElement = new XElement(XmlSubListElement);
                foreach (var component in composite.Children)
                {
                    // Each child is wrapped in a SubElement whose Type attribute names its kind,
                    // mirroring ReadComposite's dispatch; children of neither type are skipped.
                    if (component is JVLibDirectory)
                    {
                        // The empty element is attached before it is filled; XElement children are
                        // live objects, so what WriteDirectory adds still appears in the output.
                        var subDir = new XElement(XmlDirectoryTypeName);
                        var pathElement = new XElement(XmlSubElement,
                            new XAttribute(XmlSubElementTypeAttribute, XmlDirectoryTypeName),
                             subDir);
                        pathsElement.Add(pathElement);

                        WriteDirectory(component as JVLibDirectory, subDir);
                    }
                    else if (component is JVLibControl)
                    {
                        var subCon = new XElement(XmlControlTypeName);
                        var pathElement = new XElement(XmlSubElement,
                            new XAttribute(XmlSubElementTypeAttribute, XmlControlTypeName),
                        subCon);
                        pathsElement.Add(pathElement);

                        WriteControl(component as JVLibControl, subCon);
                    }
                }
                element.Add(pathsElement);
            }
        }

        private static void WriteComponent(JVLibComponent component, XElement element)
        {
            // ID is the first attribute on directory and library tags, which RegexMatchIdPattern
            // needs because it expects ID right after the tag name.
            element.Add(new XAttribute(XmlIdAttribute, Convert.ToBase64String(component.Id.ToByteArray())));
            element.Add(new XAttribute(XmlNameAttribute, component.Name));
            element.Add(new XAttribute(XmlAuthorAttribute, component.Author));
            element.Add(new XAttribute(XmlCompanyAttribute, component.Company));
            element.Add(new XAttribute(XmlProductVersionAttribute, component.ProductInfo.VersionString(3)));
            element.Add(new XAttribute(XmlProductNameAttribute, component.ProductInfo.Name));
            element.Add(new XAttribute(XmlCreationTimeAttribute, component.ControlCreated));
            // The Description and Keywords elements are always written, and Keywords holds one
            // Keyword element per user keyword.
            element.Add(new XElement(XmlDescriptionElement, component.Description));
            element.Add(new XElement(XmlKeywordListElement,
                                     from kw in component.UserKeywords select new XElement(XmlKeywordElement, kw)));
        }
        #endregion
    }
}
