/*
 * Builds a tree of Stx items from XML by recursive descent over an XmlReader. CreateItemFromXml
 * picks a factory type from the Type attribute, attaches the new item to its parent and hands it
 * to ReadFromXml. ReadFromXml reads the shared attributes and then dispatches to the array,
 * memory, struct, object or plain composite reader. Those readers wrap each child element in
 * ReadSubtree and call CreateItemFromXml again, so the reader must sit on the element whose
 * attributes are read. Every failure inside CreateItemFromXml comes back as a null item instead of
 * an exception.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using Solnolia.Common.Components.TagDBDataTypes;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;

namespace Solnolia.Common.JetViewSystem.TagDbFile
{
    [ComVisible(false)]
    public class JDEXmlParser
    {
        /// <summary>
        /// Returns None when the reader is null, the element has no attributes or Type is absent. A
        /// "Pointer" type the factory does not know is refined by PointerType, compared without
        /// case: Type="Pointer" PointerType="Float" yields FloatPointer. An empty or other
        /// PointerType leaves None.
        /// </summary>
        private static StxItemType GetStxTypeFromXml(XmlReader reader)
        {
            if (reader == null || !reader.HasAttributes)
            {
                return StxItemType.None;
            }

            var typeAttribute = reader.GetAttribute(StxItemConstants.STXBaseItemTypeAttribute);
            if (typeAttribute == null)
            {
                return StxItemType.None;
            }

            var stxType = StxItemFactory.FromNameToType(typeAttribute);
            if (stxType == StxItemType.None &&
                typeAttribute.Equals("Pointer", StringComparison.OrdinalIgnoreCase))
            {
                var ptrTypeAttribute = reader.GetAttribute(StxItemConstants.STXBaseItemPointerTypeAttribute);
                if (string.IsNullOrEmpty(ptrTypeAttribute))
                {
                    return stxType;
                }

                if (ptrTypeAttribute.Equals("Int", StringComparison.OrdinalIgnoreCase))
                {
                    stxType = StxItemType.IntPointer;
                }
                else if (ptrTypeAttribute.Equals("Float", StringComparison.OrdinalIgnoreCase))
                {
                    stxType = StxItemType.FloatPointer;
                }
                else if (ptrTypeAttribute.Equals("String", StringComparison.OrdinalIgnoreCase))
                {
                    stxType = StxItemType.StringPointer;
                }
            }

            return stxType;
        }

        /// <summary>
        /// Creates one item from the element the reader is on, including its whole subtree. Returns
        /// null when the type is unknown, ReadFromXml reports false, the item is not a
        /// TStxItemType, or anything throws.
        /// </summary>
        public static TStxItemType CreateItemFromXml<TStxItemType>(XmlReader reader,
            StxCompositeBaseItem parent, TagDBFile tagDBFile) where TStxItemType : StxBaseItem
        {
            StxBaseItem newItem = null;
            try
            {
                newItem = StxItemFactory.Create(GetStxTypeFromXml(reader), tagDBFile);
                if (newItem != null)
                {
                    // Parent is assigned before reading so the post-processing below can test what
                    // kind of container holds the item.
                    newItem.Parent = parent;
                    if (ReadFromXml(reader, newItem, tagDBFile))
                    {
                        #region Handling of Vectors

                        // Hack for vectors, wich are array, but set as out scalar inside of the arraydeclaration
                        if ((newItem.Parent is StxArrayItem) || (newItem.Parent is StxStructBaseItem))
                        {
                            // Register-Array: vectors and strings become register strings
                            if (newItem.StxAccessType == StxAccessType.Register)
                            {
                                // Under an array or struct parent with Register access, a Vector
                                // is retyped to String and, like a String, flagged as a register
                                // string.
                                switch (newItem.StxType)
                                {
                                    //Handling of vectors, adds a new attribute to differentiate from trees with string arrays
                                    case StxItemType.Vector: //  register array of vectors
                                        // The type check after ChangeStxType decides whether the
                                        // flag is set; an item that is not a StxStringItem only
                                        // receives the new type.
                                        newItem.ChangeStxType(StxItemType.String);
                                        if (newItem is StxStringItem)
                                            (newItem as StxStringItem).IsRegString = true;
                                        break;

                                    case StxItemType.String:
                                        // String means a register-string
                                        if (newItem is StxStringItem)
                                            (newItem as StxStringItem).IsRegString = true;
                                        break;
                                }
                            }

                            // Resident-Array: strings become register strings
                            else if (newItem.StxAccessType == StxAccessType.Resident)
                            {
                                // With Resident access only String items are flagged; a Resident
                                // Vector keeps its type.
                                switch (newItem.StxType)
                                {
                                    case StxItemType.String:
                                        if (newItem is StxStringItem)
                                            (newItem as StxStringItem).IsRegString = true;
                                        break;
                                }
                            }
                        }

                        // Whatever the parent, any string item with Register access is a register
                        // string.
                        if (newItem is StxStringItem)
                        {
                            if (newItem.StxAccessType == StxAccessType.Register)
                                (newItem as StxStringItem).IsRegString = true;
                        }

                        #endregion Handling of Vectors

                        // The as-cast turns a successfully read item of another type into null,
                        // e.g. a non-scope item requested as StxScopeItem by ReadMemoryItem.
                        return newItem as TStxItemType;
                    }
                }

                return (TStxItemType) null;
            }
            catch (Exception)
            {
                // Any exception ends here, such as the ApplicationException thrown for an item
                // with neither a usable MemberName nor a Name. RemoveChild is called on the parent
                // and null is returned so the caller skips the item.
                if (newItem?.Parent != null)
                {
                    newItem.Parent.RemoveChild(newItem);
                }

                return (TStxItemType) null;
            }
        }

        public static StxBaseItem CreateItemFromXml(XmlReader reader, StxCompositeBaseItem parent,
            TagDBFile tagDBFile)
        {
            return CreateItemFromXml<StxBaseItem>(reader, parent, tagDBFile);
        }

        /// <summary>
        /// Returns false when nothing can be read. Leaves only get their string length. Composites
        /// go to the first specialised reader whose cast is non-null, in the order array, memory,
        /// struct, object, and otherwise to the plain composite reader; a null cast makes a reader
        /// return false, which moves the dispatch on.
        /// </summary>
        private static bool ReadFromXml(XmlReader reader, StxBaseItem item, TagDBFile tagDBFile)
        {
            if (reader == null || !reader.HasAttributes || reader.EOF || item == null)
            {
                return false;
            }

            var readSuccess = ReadBaseItemAttributes(reader, item);
            if (!readSuccess)
            {
                throw new ApplicationException("Cannot read BaseItemAttributes of item with type: " +
                                               item.StxType.ToString());
            }

            if (item.IsLeaf())
            {
                ReadStringItem(reader, item as StxStringItem);
            }
            else
            {
                // ReadArrayItem also returns false when From or To is not an integer; the array
                // then falls through to the later readers without its indexes set.
                if (ReadArrayItem(reader, item as StxArrayItem, tagDBFile))
                {
                    return true;
                }

                if (ReadMemoryItem(reader, item as StxMemoryItem, tagDBFile))
                {
                    return true;
                }

                if (ReadStructItem(reader, item as StxStructItem, tagDBFile))
                {
                    return true;
                }

                if (ReadObjectItem(reader, item as StxObjectItem, tagDBFile))
                {
                    return true;
                }

                return ReadCompositeItem(reader, item as StxCompositeBaseItem, tagDBFile);
            }

            return true;
        }

        /// <summary>
        /// Fills name, access type and relative address; returns false only when no name was found.
        /// </summary>
        private static bool ReadBaseItemAttributes(XmlReader reader, StxBaseItem item)
        {
            // MemberName wins; Name is the fallback when MemberName is missing or blank.
            item.Name = reader.GetAttribute(StxItemConstants.STXBaseItemMemberNameAttribute);
            if (string.IsNullOrWhiteSpace(item.Name))
            {
                item.Name = reader.GetAttribute(StxItemConstants.STXBaseItemNameAttribute);
            }

            var accessAttribute = reader.GetAttribute(StxItemConstants.STXItemAccessAttribute);
            if (!string.IsNullOrEmpty(accessAttribute))
            {
                // Values are compared exactly, so "register" in lower case reaches the default
                // branch. There only scalar types are forced to Register and other items keep
                // their access type.
                switch (accessAttribute)
                {
                    case StxItemConstants.STXAccessTypeRegister:
                        item.StxAccessType = StxAccessType.Register;
                        break;
                    case StxItemConstants.STXAccessTypeResident:
                        item.StxAccessType = StxAccessType.Resident;
                        break;
                    case StxItemConstants.STXAccessTypeDMDP:
                        item.StxAccessType = StxAccessType.DMDP;
                        break;
                    case StxItemConstants.STXAccessTypeLocated:
                        item.StxAccessType = StxAccessType.Located;
                        break;
                    default:
                        if (item.IsScalarType)
                        {
                            item.StxAccessType = StxAccessType.Register;
                        }

                        break;
                }
            }
            // important for strings and scalar types
            else if (item is StxFlagItem || item is StxBoolItem || item is StxIntItem || item is StxFloatItem ||
                     item is StxStringItem || item is StxInputItem || item is StxOutputItem)
            {
                // Without an Access attribute, flags, bools, ints, floats, strings, inputs and
                // outputs default to Register; other items keep their access type.
                item.StxAccessType = StxAccessType.Register;
            }

            if (item.Name == null)
            {
                return false;
            }

            if (!item.SetRelativeRegisterAddress(reader.GetAttribute(StxItemConstants.STXBaseItemAddressAttribute)))
            {
            }

            return true;
        }

        /// <summary>
        /// Non-string items, a missing Length or a non-integer value leave the length unchanged.
        /// </summary>
        private static void ReadStringItem(XmlReader reader, StxStringItem item)
        {
            if (item == null)
            {
                return;
            }

            var sLength = reader.GetAttribute(StxItemConstants.STXStringItemLengthAttribute);
            if (sLength == null)
            {
                return;
            }

            if (int.TryParse(sLength, out var length))
            {
                item.Length = length;
            }
        }

        /// <summary>
        /// From and To default to -1 when absent, so From="0" alone gives indexes 0 and -1. A
        /// non-integer value returns false before anything is set. Children are then read like any
        /// composite.
        /// </summary>
        private static bool ReadArrayItem(XmlReader reader, StxArrayItem item, TagDBFile tagDBFile)
        {
            if (item == null)
            {
                return false;
            }

            var startIdx = -1;
            var endIdx = -1;
            var sFromTo = reader.GetAttribute(StxItemConstants.STXArrayItemStartIndexAttribute);
            if (sFromTo != null)
            {
                if (!int.TryParse(sFromTo, out startIdx))
                {
                    return false;
                }
            }

            sFromTo = reader.GetAttribute(StxItemConstants.STXArrayItemEndIndexAttribute);
            if (sFromTo != null)
            {
                if (!int.TryParse(sFromTo, out endIdx))
                {
                    return false;
                }
            }

            item.SetArrayIndexes(startIdx, endIdx);

            return ReadCompositeItem(reader, item, tagDBFile);
        }

        /// <summary>
        /// Unlike the other readers, this one consumes the reader to EOF itself, handling each
        /// Segment and Items element it meets at any depth not inside an Items subtree.
        /// </summary>
        private static bool ReadMemoryItem(XmlReader reader, StxMemoryItem memoryItem, TagDBFile tagDBFile)
        {
            if (memoryItem == null)
            {
                return false;
            }

            memoryItem.MemoryName = reader.GetAttribute(StxItemConstants.STXBaseItemNameAttribute);
            memoryItem.MemoryType = reader.GetAttribute("Type");

            while (!reader.EOF)
            {
                if (reader.IsStartElement())
                {
                    switch (reader.Name)
                    {
                        case StxItemConstants.STXSegment:

                            var newSegment = new StxSegmentItem(tagDBFile)
                            {
                                Start = JVConvert.toInt(reader.GetAttribute(StxItemConstants.STXSegmentStart), 0)
                            };
                            // End takes newSegment.Start as its second argument, so Start must be
                            // assigned first. Segments that AddSegment rejects are only traced and
                            // dropped.
                            newSegment.End = JVConvert.toInt(reader.GetAttribute(StxItemConstants.STXSegmentEnd),
                                newSegment.Start);
                            newSegment.Offset =
                                JVConvert.toInt(reader.GetAttribute(StxItemConstants.STXSegmentOffset), 0);

                            if (!memoryItem.AddSegment(newSegment))
                            {
                                Trace.WriteLine("Invalid segment found !");
                            }

                            break;

                        case StxItemConstants.STXCompositeBaseItemElementName:
                            // Only a StxScopeItem is kept, and it is added to Children directly
                            // rather than through Insert. Closing the subtree reader leaves the
                            // outer reader on that element's end.
                            using (var subReader = reader.ReadSubtree())
                            {
                                subReader.Read();
                                var item = CreateItemFromXml<StxScopeItem>(subReader, memoryItem, tagDBFile);
                                if (item != null)
                                {
                                    memoryItem.Children.Add(item);
                                }

                                subReader.Close();
                            }

                            break;
                    }
                }

                reader.Read();
            }

            // Children are ordered by address only after all segments and scopes are in.
            memoryItem.SetSorter(SortingParameter.Address, true);
            memoryItem.Sort(true);

            return true;
        }

        /// <summary>
        /// Applies the optional Size attribute as byte size, then reads the members as composite
        /// children.
        /// </summary>
        private static bool ReadStructItem(XmlReader reader, StxStructItem structItem, TagDBFile tagDBFile)
        {
            if (structItem == null)
            {
                return false;
            }

            var structSize = reader.GetAttribute("Size");
            if (!string.IsNullOrEmpty(structSize))
            {
                structItem.SetByteSize(JVConvert.toInt(structSize));
            }

            return ReadCompositeItem(reader, structItem, tagDBFile);
        }

        /// <summary>
        /// Same steps as the struct reader, for object items.
        /// </summary>
        private static bool ReadObjectItem(XmlReader reader, StxObjectItem objectItem, TagDBFile tagDBFile)
        {
            if (objectItem == null)
            {
                return false;
            }

            var structSize = reader.GetAttribute("Size");
            if (!string.IsNullOrEmpty(structSize))
            {
                objectItem.SetByteSize(JVConvert.toInt(structSize));
            }

            return ReadCompositeItem(reader, objectItem, tagDBFile);
        }

        /// <summary>
        /// Each start element is wrapped in a subtree reader. Closing it leaves the outer reader on
        /// that child's end, so the next Read reaches the following sibling, never a grandchild.
        /// Null children are skipped.
        /// </summary>
        private static bool ReadCompositeItem(XmlReader reader, StxCompositeBaseItem item, TagDBFile tagDBFile)
        {
            if (item == null)
            {
                return false;
            }

            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    using (var subReader = reader.ReadSubtree())
                    {
                        subReader.Read();
                        var childItem = CreateItemFromXml(subReader, item, tagDBFile);
                        if (childItem != null)
                        {
                            item.Insert(childItem);
                        }

                        if (item.HasChildren())
                        {
                            // After each child, the composite takes the access type of
                            // Children[0], overriding any Access attribute it had; an array whose
                            // first element is Register becomes Register.
                            item.StxAccessType = item.Children[0].StxAccessType;
                        }

                        subReader.Close();
                    }
                }
            }

            return true;
        }
    }
}
