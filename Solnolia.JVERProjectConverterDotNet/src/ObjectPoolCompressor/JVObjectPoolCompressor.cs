/*
 * Collapses duplicate style objects in a project's object pool XML file and redirects all
 * references to the surviving copies. For font, line and fill styles, any object whose Property
 * elements match an earlier one in name and value is recorded as a replacement for that earlier
 * id. The resulting old-to-new id map is written to a timestamped log beside the pool. It is then
 * applied to nested object references, CMacro "Object ID" parameters and the matching
 * default-objects file. Finally the duplicates are detached and the pool is saved. The instance
 * keeps its maps between steps, so CompressObjectPool must run the steps in this order.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVERProjectConverterDotNet.Singletons;

namespace Solnolia.JVERProjectConverterDotNet.ObjectPoolCompressor
{
    internal class JVObjectPoolCompressor
    {
        private XDocument _objectPoolXDocument;
        /// <summary>
        /// Maps each style class name to its own map from replaced id to surviving id.
        /// CompressProperties fills it and WriteReplacementLogfile flattens it into the id map used
        /// for resolving.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<uint, uint>> _props2ReplaceableObjectIDs;
        /// <summary>
        /// Holds the element for each id that served as the comparison base in CompressProperties,
        /// keyed by that id.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<uint, XElement> _id2NonRemovableStyles;
        /// <summary>
        /// Holds the duplicate style elements, keyed by their id, that RemoveCompressedObjects
        /// detaches once references are resolved.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<uint, XElement> _id2RemovableStyles;
        private string _objectPoolFullPath;
        private readonly PropertyComparer _propertyComparer;
        /// <summary>
        /// A deferred LINQ query over the root's Objects/Object children, so each enumeration sees
        /// the document as it is at that moment.
        /// </summary>
        private System.Collections.Generic.IEnumerable<XElement> _objects;

        public JVObjectPoolCompressor()
        {
            _props2ReplaceableObjectIDs = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<uint, uint>>();
            _id2NonRemovableStyles = new System.Collections.Generic.Dictionary<uint, XElement>();
            _id2RemovableStyles = new System.Collections.Generic.Dictionary<uint, XElement>();
            _propertyComparer = new PropertyComparer();
        }

        /// <summary>
        /// Does nothing if Initialize rejects the path. Exceptions thrown by XDocument.Load inside
        /// Initialize are not caught here and reach the caller.
        /// </summary>
        public void CompressObjectPool(string objectPoolFullPath)
        {
            if (Initialize(objectPoolFullPath))
            {
                try
                {
                    // Each class gets its own id map, and a class name may be compressed only once
                    // per Initialize, because CompressProperties adds its key with Dictionary.Add.
                    CompressProperties("CFontStyle");
                    CompressProperties("CLineStyle");
                    CompressProperties("CFillStyle");
                    EditCompressionSelection();
                    // Runs after all three classes are compressed, because the id map it applies
                    // is built from every class's results.
                    ResolveObjectReferences();
                    // Detaching happens last, once every reference has been remapped.
                    RemoveCompressedObjects();

                    // The pool is written only when it is not write-protected and no earlier step
                    // threw.
                    if (!JetFileUtils.IsFileWriteProtected(_objectPoolFullPath, true, false))
                        XmlUtils.SaveFormatted(_objectPoolXDocument, _objectPoolFullPath);

                }
                catch (Exception e)
                {
                    // Any failure is traced and swallowed, and then the pool is not saved. The log
                    // file and the default-objects file may already have been written if the
                    // failure came after WriteReplacementLogfile.
                    Trace.WriteLine(JVMessagetype.Exception, e.ToString());
                }
            }
        }

        /// <summary>
        /// Returns false for a null or empty path, or for a document without a root. On success it
        /// resets all per-run maps so that an instance can be reused.
        /// </summary>
        private bool Initialize(string objectPoolFullPath)
        {
            if (!string.IsNullOrEmpty(objectPoolFullPath))
            {
                _objectPoolFullPath = objectPoolFullPath;
                _objectPoolXDocument = XDocument.Load(_objectPoolFullPath);
                if (_objectPoolXDocument.Root != null)
                {
                    _objectPoolXDocument.Root.SetAttributeValue(ResXML.PRODUCTVERSION, "5.7.2.7013");

                    _objects = _objectPoolXDocument.Root.Elements("Objects").Elements("Object");
                    // Clearing is required because CompressProperties uses Add for the class key,
                    // which would throw on a second run with stale keys.
                    _props2ReplaceableObjectIDs.Clear();
                    _id2NonRemovableStyles.Clear();
                    _id2RemovableStyles.Clear();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Worked example: CFontStyle ids 10, 11 and 12, where only 10 and 12 have equal
        /// properties. At 10, element 12 matches, so 12 maps to 10 and element 12 is queued for
        /// removal. At 11, nothing matches. At 12, the id is already marked replaced and is
        /// skipped. Only the first-seen object of an identical group survives. Every Object must
        /// carry numeric Class and JVS-ID attributes; otherwise Value or Convert.ToUInt32 throws.
        /// </summary>
        private void CompressProperties(string propertyToCompress)
        {
            // Tracks ids already claimed as duplicates, so later iterations do not treat them as
            // comparison bases.
            System.Collections.Generic.Dictionary<uint, uint> id2replacableId = new System.Collections.Generic.Dictionary<uint, uint>();
            System.Collections.Generic.Dictionary<uint, uint> id2remainingId = new System.Collections.Generic.Dictionary<uint, uint>();
            _props2ReplaceableObjectIDs.Add(propertyToCompress, id2remainingId);

            var objectsWithClassAsPropertyToCompress = _objects.Where(o => o.Attribute("Class").Value == propertyToCompress);

            var items = objectsWithClassAsPropertyToCompress.Select(i => Convert.ToUInt32(i.Attribute("JVS-ID").Value)).ToList();

            foreach (var objectId in items)
            {
                if (!id2replacableId.ContainsKey(objectId))
                {
                    // Both queries are deferred and re-filter the style objects on each ToList.
                    // Elements that share the current id are the comparison bases; all other
                    // elements are the candidates.
                    var identicalObjectIds = objectsWithClassAsPropertyToCompress.Where(i => Convert.ToUInt32(i.Attribute("JVS-ID").Value) == objectId);
                    var allOtherObjectIds = objectsWithClassAsPropertyToCompress.Where(i => Convert.ToUInt32(i.Attribute("JVS-ID").Value) != objectId);

                    foreach (var iObjectId in identicalObjectIds.ToList())
                    {
                        if (!_id2NonRemovableStyles.ContainsKey(objectId))
                        {
                            _id2NonRemovableStyles.Add(objectId, iObjectId);
                        }
                        foreach (var aObjectId in allOtherObjectIds.ToList())
                        {
                            // SequenceEqual is order-sensitive. Two styles match only with the
                            // same number of Property descendants, equal pairwise and in the same
                            // order.
                            if (iObjectId.Descendants("Property").SequenceEqual(aObjectId.Descendants("Property"), _propertyComparer))
                            {
                                // properties are identical
                                uint removedItemId = Convert.ToUInt32(aObjectId.Attribute("JVS-ID").Value);
                                id2replacableId.Add(removedItemId, removedItemId);
                                if (!id2remainingId.ContainsKey(removedItemId))
                                {
                                    id2remainingId.Add(removedItemId, objectId);
                                    if (!_id2RemovableStyles.ContainsKey(objectId))
                                    {
                                        _id2RemovableStyles.Add(removedItemId, aObjectId);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private static void EditCompressionSelection()
        {
        }

        private void ResolveObjectReferences()
        {
            System.Collections.Generic.Dictionary<uint, uint> replaceableOjectId2ObjectIdMap = new System.Collections.Generic.Dictionary<uint, uint>();

            // This call is the only place that fills the map, so it has to come before the three
            // resolve passes.
            WriteReplacementLogfile(replaceableOjectId2ObjectIdMap);
            ResolveObjectReferencesObjectPoolRootElements(replaceableOjectId2ObjectIdMap);

            ResolveObjectReferencesInMacroCommands(replaceableOjectId2ObjectIdMap);

            ResolveObjectReferencesInDefaultObjects(replaceableOjectId2ObjectIdMap);
        }

        private void RemoveCompressedObjects()
        {
            foreach (XElement el in _id2RemovableStyles.Values)
            {
                el.Remove();
            }
        }

        /// <summary>
        /// Builds a log document with one child per style class, each holding Replaced elements
        /// with Old_ID and New_ID attributes in invariant culture. It also copies every pair into
        /// the shared map. A removed id recorded under two classes would make that Add throw.
        /// </summary>
        private void WriteReplacementLogfile(System.Collections.Generic.Dictionary<uint, uint> replaceableOjectId2ObjectIdMap)
        {
            // write special replacementLogger
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(@"<?xml version=""1.0"" encoding=""utf-8""?><ObjectPool-Compression-Log></ObjectPool-Compression-Log>");
            XmlElement root = xmlDocument.DocumentElement;

            if (root != null)
            {
                foreach (string prop in _props2ReplaceableObjectIDs.Keys)
                {
                    XmlNode xmlProp = xmlDocument.CreateElement(prop);

                    root.AppendChild(xmlProp);

                    var id2remainingiD = _props2ReplaceableObjectIDs[prop];

                    foreach (uint removedId in id2remainingiD.Keys)
                    {
                        XmlElement xmlToremovedItem = xmlDocument.CreateElement("Replaced");
                        XmlAttribute xmlRemovedItemId = xmlDocument.CreateAttribute("Old_ID");
                        XmlAttribute xmlToRemainingItemId = xmlDocument.CreateAttribute("New_ID");
                        xmlRemovedItemId.Value = removedId.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        xmlToRemainingItemId.Value = id2remainingiD[removedId].ToString(System.Globalization.CultureInfo.InvariantCulture);

                        // write special logger
                        xmlProp.AppendChild(xmlToremovedItem);
                        xmlToremovedItem.Attributes.Append(xmlRemovedItemId);
                        xmlToremovedItem.Attributes.Append(xmlToRemainingItemId);

                        replaceableOjectId2ObjectIdMap.Add(removedId, id2remainingiD[removedId]);
                    }
                }
            }

            // The local time down to ten-thousandths of a second keeps successive runs from
            // overwriting each other's log.
            string logFileName = string.Format("ObjectPoolCompression_{0}.xml", DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss_ffff"));
            string logFileFullPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(_objectPoolFullPath), logFileName);
            if (!JetFileUtils.IsFileWriteProtected(logFileFullPath, true, false))
                XmlUtils.SaveFormatted(xmlDocument, logFileFullPath);
        }

        /// <summary>
        /// Rewrites the JVS-ID of Object elements nested in each top-level object's Objects
        /// element, in parallel, whenever that id appears in the map.
        /// </summary>
        private void ResolveObjectReferencesObjectPoolRootElements(System.Collections.Generic.Dictionary<uint, uint> replaceableOjectId2ObjectIdMap)
        {
            // resolve all references
            _objects.Elements("Objects").Elements("Object").AsParallel().Select(o => o.Attribute("JVS-ID")).ForAll(objref =>
            {
                uint originalObjectId = Convert.ToUInt32(objref.Value);

                if (replaceableOjectId2ObjectIdMap.ContainsKey(originalObjectId))
                {
                    objref.Value = replaceableOjectId2ObjectIdMap[originalObjectId].ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
            });
        }

        private void ResolveObjectReferencesInMacroCommands(System.Collections.Generic.Dictionary<uint, uint> replaceableOjectId2ObjectIdMap)
        {
            // Rewrites the text of every Param named "Object ID" under CMacro objects. That text
            // must parse as an unsigned integer or the conversion throws.
            _objects.Where(m => m.Attribute("Class").Value.Equals("CMacro"))
                .Descendants("Param").AsParallel().Where(p => p.Attribute("Name").Value.Equals("Object ID"))
                .ForAll(objref =>
                {
                    uint originalObjectId = Convert.ToUInt32(objref.Value);

                    if (replaceableOjectId2ObjectIdMap.ContainsKey(originalObjectId))
                    {
                        objref.Value = replaceableOjectId2ObjectIdMap[originalObjectId].ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }
                });
        }

        /// <summary>
        /// Edits the file that has the pool's path with its extension changed to ResFile.EXT_JOD.
        /// Nothing happens if that file is missing or has no root.
        /// </summary>
        private void ResolveObjectReferencesInDefaultObjects(System.Collections.Generic.Dictionary<uint, uint> replaceableOjectId2ObjectIdMap)
        {
            string defaultObjectsFileName = System.IO.Path.ChangeExtension(_objectPoolFullPath, ResFile.EXT_JOD);
            if (!System.IO.File.Exists(defaultObjectsFileName))
                return;

            XDocument defaultObjectsXDocument = XDocument.Load(defaultObjectsFileName);
            if (defaultObjectsXDocument.Root == null)
                return;

            defaultObjectsXDocument.Root.SetAttributeValue(ResXML.PRODUCTVERSION, "5.7.2.7013");

            // Only Object elements that carry a JVS-ID attribute, at any depth, are considered.
            foreach (XElement e in defaultObjectsXDocument.Root.Descendants().Where(e => e.Name == ResXML.OBJECT && e.Attribute(ResXML.JVSID) != null))
            {
                uint origJvsid = JVConvert.ConvertTo<uint>(e.Attribute(ResXML.JVSID).Value);
                string origJvsidStr = origJvsid.ToString(System.Globalization.CultureInfo.InvariantCulture);
                if (replaceableOjectId2ObjectIdMap.ContainsKey(origJvsid))
                {
                    string newJVSIDstr = replaceableOjectId2ObjectIdMap[origJvsid].ToString(System.Globalization.CultureInfo.InvariantCulture);
                    e.SetAttributeValue(ResXML.JVSID, newJVSIDstr);
                    // The old id text in the object's name is also replaced. For example, with 12
                    // mapped to 10, a name containing "12" becomes the same name with "10". An
                    // Object with a mapped id but no name attribute would throw here.
                    string parentName = e.Attribute(ResXML.OBJECTNAME).Value;
                    parentName = parentName.Replace(origJvsidStr, newJVSIDstr);
                    e.SetAttributeValue(ResXML.OBJECTNAME, parentName);
                }
            }
            if (!JetFileUtils.IsFileWriteProtected(defaultObjectsFileName, true, false))
                XmlUtils.SaveFormatted(defaultObjectsXDocument, defaultObjectsFileName);
        }

    }


    /// <summary>
    /// Treats two Property elements as equal when both their Name attribute and their Value child
    /// text match, ignoring case. A Property without either one throws in Equals.
    /// </summary>
    internal class PropertyComparer : System.Collections.Generic.IEqualityComparer<XElement>
    {
        public bool Equals(XElement x, XElement y)
        {
            return string.Compare(x.Attribute("Name").Value, y.Attribute("Name").Value, StringComparison.OrdinalIgnoreCase) == 0 &&
                   string.Compare(x.Element("Value").Value, y.Element("Value").Value, StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>
        /// Hashes only the Name text. SequenceEqual in CompressProperties calls Equals alone.
        /// </summary>
        public int GetHashCode(XElement obj)
        {
            return obj.Attribute("Name").Value.GetHashCode();
        }
    }

}
