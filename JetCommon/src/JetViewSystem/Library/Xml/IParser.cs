/*
 * Internal parser contract: a Library property, reading through an XPathNavigator, writing to an
 * XmlWriter, and attribute replacement in library text.
 */
using System.Xml;
using System.Xml.XPath;

namespace Solnolia.Common.JetViewSystem.Library.Xml;

internal interface IParser
{
  Solnolia.Common.JetViewSystem.Library.DataClasses.Library Library { set; get; }

  void Read(XPathNavigator nav);

  void Write(XmlWriter writer);

  System.Text.StringBuilder ReplaceLibraryAttributes(string libraryContent);
}
