/*
 * Loads an XML object pool into memory, finds its objects by id attribute or by path, and renames
 * tags inside them: in event condition strings, in tag properties and in base64-encoded macro
 * code. Every rename edits only the in-memory XDocument, and nothing reaches disk until Save is
 * called. Mask renames go through SelectObjectNodeByPath and a per-call index built by
 * LoadEventTagPropertyNodes. Dynamic and macro renames find the object by its id attribute and log
 * each change through the shared conversion logger.
 */
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVERProjectConverterDotNet.Resources;
using Solnolia.JVERProjectConverterDotNet.Singletons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Solnolia.JVERProjectConverterDotNet.JVER2STX
{
  internal class ObjectPool
  {
    private CJVConversionLogger _conversionLogger = null;
    private XDocument ObjectPoolData { get; set; }

    internal string ObjectPoolPath { get; private set; }

    internal ObjectPool(String path)
    {
      ObjectPoolPath = path;
      ObjectPoolData = XDocument.Load(ObjectPoolPath);
      _conversionLogger = CJVConversionLogger.Instance();
    }

    internal void Save()
    {
      // The file is written only when the write-protection check reports it as writable; otherwise
      // the in-memory edits are not saved and no error is raised here.
      if (!JetFileUtils.IsFileWriteProtected(ObjectPoolPath, true, false))
      {
        XmlUtils.SaveFormatted(ObjectPoolData, ObjectPoolPath);
      }
    }

    /// <summary>
    /// Groups each condition property under an object's sub-events by the first tag name found in
    /// its text. Nodes without a tag key are skipped, and several nodes with the same name share
    /// one list.
    /// </summary>
    private void LoadEventTagPropertyNodes(XElement objectNode, Dictionary<string, List<XElement>> eventTagPropertyXmlNodes)
    {
      foreach (var conditionNode in objectNode.Elements(ResXML.EVENTS)
                                              .Elements(ResXML.EVENT)
                                              .Elements(ResXML.SUBEVENTS)
                                              .Elements(ResXML.EVENT)
                                              .Elements(ResXML.PROPERTY)
                                              .Where(e => e.Attribute(ResXML.NAME).Value.Equals(ResXML.CONDITIONS, StringComparison.OrdinalIgnoreCase)))
      {
        // Value joins all text below the property, including its value child.
        var conditionsLine = conditionNode.Value;
        var tagPosition = conditionsLine.IndexOf(ResXML.TAG + "=", StringComparison.OrdinalIgnoreCase);
        if (tagPosition.Equals(-1))
          continue;

        // Skips the four characters of the tag key and the equals sign and takes text up to the
        // next comma or comparison operator, so "Tag=Pump1,Op=2" and "Tag=Pump1==0" yield "Pump1".
        // The key is matched ignoring case but the name keeps its case.
        var tagName = conditionsLine.Substring(tagPosition + 4).Split(',', '=', '<', '>', '!')[0];
        if (!eventTagPropertyXmlNodes.ContainsKey(tagName))
        {
          eventTagPropertyXmlNodes.Add(tagName, new List<XElement>());
        }

        eventTagPropertyXmlNodes[tagName].Add(conditionNode);
      }
    }

    internal void RenameTagInMaskEvents(String oldTagName, String newTagName, String maskPath)
    {
      var mask = SelectObjectNodeByPath(maskPath);
      if (mask == null)
      {
        return;
      }

      // The index is rebuilt on every call, so it reflects the current document; it uses the
      // default comparer, so the oldTagName lookup is case-sensitive.
      Dictionary<string, List<XElement>> _eventTagPropertyXmlNodes =
        new Dictionary<string, List<XElement>>();
      LoadEventTagPropertyNodes(mask, _eventTagPropertyXmlNodes);

      if (_eventTagPropertyXmlNodes.ContainsKey(oldTagName))
      {
        foreach (var conditionNode in _eventTagPropertyXmlNodes[oldTagName])
        {
          // Each comma-separated item is copied back followed by a comma, and items holding a tag
          // key are replaced. For example "Tag=A,Op=2" becomes the renamed item, then ",Op=2,",
          // and TrimEnd drops the final comma. TrimEnd also drops empty items that ended the
          // original string.
          var conditionNodeValueSplitted = conditionNode.Value.Split(','); 
          var stringBuilder = new StringBuilder();

          foreach (var arg in conditionNodeValueSplitted)
          {
            if (arg.IndexOf(ResXML.TAG + "=", StringComparison.OrdinalIgnoreCase) == -1)
            {
              stringBuilder.Append(arg);
              stringBuilder.Append(',');
            }
            else
            {
              // A comparison that follows the tag name is kept.
              stringBuilder.Append(Mask.RenameTagInConditionItem(arg, newTagName));
              stringBuilder.Append(',');
            }
          }
          // The rebuilt text replaces all children of the value element as a single CDATA section.
          conditionNode.Element(ResXML.VALUE).ReplaceAll(new XCData(stringBuilder.ToString().TrimEnd(',')));
        }
      }
    }

    /// <summary>
    /// Matches tag properties anywhere below the object, comparing the old name ignoring case, and
    /// logs one message per replaced property.
    /// </summary>
    internal void RenameTagInObjectPoolObjectDynamics(string oldTagName, string newTagName, String jvsId)
    {
      var objectDynamic = SelectObjectNodeByObjectId(jvsId);
      if (objectDynamic == null)
      {
        return;
      }
      var tagProperties = objectDynamic.Descendants(ResXML.PROPERTY).Where(obj => obj.Attribute(ResXML.NAME).Value.Equals(ResXML.TAG, StringComparison.OrdinalIgnoreCase));

      foreach (var tag in tagProperties)
      {
        if (tag.Element(ResXML.VALUE).Value.Equals(oldTagName, StringComparison.OrdinalIgnoreCase))
        {
          tag.Element(ResXML.VALUE).Value = newTagName;
          string message = string.Format(ResMsg.TAG_RENAMED_IN_OBJECTDYNAMIC, oldTagName, newTagName, jvsId);
          _conversionLogger.Log(JVConversionItem.CommService, JVMessagetype.Message, message);
        }
      }
    }

    internal void RenameTagInObjectPoolMacroes(string oldTagName, string newTagName, String jvsId)
    {
      var objectNode = SelectObjectNodeByObjectId(jvsId);
      if (objectNode == null)
      {
        return;
      }
      var macroProperties = objectNode.Descendants(ResXML.PROPERTY).Where(obj => obj.Attribute(ResXML.NAME).Value.Equals(ResXML.CODE, StringComparison.OrdinalIgnoreCase));

      foreach (var macro in macroProperties)
      {
        // Macro code is stored as base64 of UTF-16 little-endian text, so it is decoded before
        // searching and re-encoded the same way after editing.
        var code = Encoding.Unicode.GetString(Convert.FromBase64String(macro.Element(ResXML.VALUE).Value));

        // Only code that calls the read or write tag functions is searched, and this Contains
        // check is case-sensitive.
        if (code.Contains(ResXML.WRITETAG) || code.Contains(ResXML.READTAG))
        {
          // The old name is matched only inside double quotes, and it is escaped, so regex
          // characters in a tag name match literally.
          Regex regex = new Regex(Regex.Escape("\"") + Regex.Escape(oldTagName) + Regex.Escape("\""));
          // Unlike object dynamics, this quoted match is case-sensitive. Every occurrence in one
          // macro is replaced, but only one message is logged per macro.
          if (regex.Match(code).Success)
          {
            code = regex.Replace(code, Regex.Escape("\"") + newTagName + Regex.Escape("\""));
            macro.Element(ResXML.VALUE).Value = Convert.ToBase64String(Encoding.Unicode.GetBytes(code));
            string message = string.Format(ResMsg.TAG_RENAMED_IN_OBJECTDYNAMIC, oldTagName, newTagName, jvsId);
            _conversionLogger.Log(JVConversionItem.CommService, JVMessagetype.Message, message);
          }
        }
      }
    }

    /// <summary>
    /// Returns the first object whose id attribute matches ignoring case, or null when none does.
    /// </summary>
    internal XElement SelectObjectNodeByObjectId(String objectId)
    {
      return ObjectPoolData.Root.Elements(ResXML.OBJECTS)
                                .Elements(ResXML.OBJECT)
                                .Where(e => e.Attribute(ResXML.JVSID).Value.Equals(objectId, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
    }

    /// <summary>
    /// An object matches when its property sheet is the model sheet and any value below that sheet
    /// equals the path, ignoring case.
    /// </summary>
    internal XElement SelectObjectNodeByPath(String path)
    {
      var masks = ObjectPoolData.Root.Elements(ResXML.OBJECTS)
                                     .Elements(ResXML.OBJECT)
                                     .Where(obj => {
                                      if (obj.Element(ResXML.PROPERTYSHEET).Attribute(ResXML.NAME).Value.Equals(ResXML.MODEL, StringComparison.OrdinalIgnoreCase))
                                      {
                                        foreach (var valueElement in obj.Element(ResXML.PROPERTYSHEET).Descendants(ResXML.VALUE)
                                                                        .Select(vn => vn.Value.Equals(path, StringComparison.OrdinalIgnoreCase)))
                                        {
                                          if (valueElement.Equals(true))
                                              return true;
                                        }
                                      }
                                      return false;
                                    });

      // Null is returned both when no object matches and when several do, so an ambiguous path
      // leads to no edit. Count and First each run the query.
      if (masks.Count() == 1)
        return masks.First();
      return null;
    }
  }
}
