/*
 * Converts a flat list of Item elements into one scope tree; each Item names a dotted path such as
 * "Motor.Axis[2].Speed". The whole input is loaded into an XPathDocument. For each Item,
 * ParseXmlItemAttributes stores name parts, type, address and description in per-item fields.
 * CreateStackItems then builds the chain of containers for that path on a stack, outermost on top,
 * and AddStackItemsToRoot merges the chain into the tree. The three calls share those fields and
 * the stack, so they must run in this order for every item, and any exception turns the whole
 * result into null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.XPath;
using Solnolia.Common.Components.TagDBDataTypes;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;

namespace Solnolia.Common.JetViewSystem.TagDbFile
{
    [ComVisible(false)]
    public class OldJDEXmlParser : IDisposable
    {
        private static readonly char[] ItemSeparator = {'.'};

        /// <summary>
        /// Matches name[index] anywhere in a path part: "Axis[2]" gives ArrayName "Axis" and
        /// ArrayIndex "2". The pattern is not anchored, so surrounding text is ignored.
        /// </summary>
        private static readonly Regex IsArrayRegex =
            new Regex(@"(?<ArrayName>\w+)\[(?<ArrayIndex>\d+)]");

        /// <summary>
        /// Releases the loaded document and the per-item state; Parse calls it through using once
        /// parsing is done.
        /// </summary>
        public void Dispose()
        {
            this.Doc = null;
            this.RootNav = null;
            this.Root = null;
            this.XmlItemStack = null;
            this._actualItemNameArray = null;
            this._actualNameAttribute = null;
            this._actualAddress = -1;
            this._actualDescription = null;
        }

        public static StxScopeItem Parse(XmlReader reader, TagDBFile tagDBFile)
        {
            using (var parser = new OldJDEXmlParser(reader))
            {
                return parser.ParseAsScope(tagDBFile);
            }
        }

        private XPathDocument Doc { get; set; }
        private XPathNavigator RootNav { get; set; }

        /// <summary>
        /// Loads the entire input and moves the navigator to the root's first child, under which
        /// the Item elements are selected.
        /// </summary>
        private OldJDEXmlParser(XmlReader reader)
        {
            this.Doc = new XPathDocument(reader);
            this.RootNav = this.Doc.CreateNavigator();
            this.RootNav.MoveToRoot();
            this.RootNav.MoveToFirstChild();

            this.XmlItemStack = new Stack<StxBaseItem>(10);
        }

        #region Attributes

        /// <summary>
        /// These fields describe the Item element being processed and are overwritten for each one.
        /// </summary>
        private string _actualNameAttribute;
        private StxItemType _actualStxType;
        private int _actualAddress;
        private string _actualDescription;
        private string[] _actualItemNameArray;

        #endregion Attributes

        private Stack<StxBaseItem> XmlItemStack { get; set; }
        private StxCompositeBaseItem Root { get; set; }

        /// <summary>
        /// Only direct Item children in the navigator's namespace are read. An exception from any
        /// single item, such as a bad address or a path already present, is traced and makes the
        /// whole parse return null instead of skipping that item.
        /// </summary>
        private StxScopeItem ParseAsScope(TagDBFile tagDBFile)
        {
            try
            {
                // Root-Construction: A scope item is created and all items,
                // attached to this item. We do not know if the first found
                // attribute is a scopeItem
                this.Root = StxItemFactory.Create(StxItemType.Scope, tagDBFile) as StxCompositeBaseItem;
                if (this.Root == null)
                {
                    throw new ApplicationException("Cannot create object from type: " +
                                                   StxItemType.Scope.ToString());
                }

                foreach (XPathNavigator itemNav in this.RootNav.SelectChildren(StxItemConstants.STXBaseItemElementName,
                    this.RootNav.NamespaceURI))
                {
                    this.ParseXmlItemAttributes(itemNav);

                    this.CreateStackItems(tagDBFile);

                    this.AddStackItemsToRoot();
                }
            }
            catch (Exception exception)
            {
                Trace.WriteLine(exception.ToString());
                this.Root = null;
            }

            return this.Root as StxScopeItem;
        }

        /// <summary>
        /// Name "Motor.Axis[2].Speed" splits into three parts; empty parts from doubled or edge
        /// dots are dropped.
        /// </summary>
        private void ParseXmlItemAttributes(XPathNavigator itemNav)
        {
            // Name
            this._actualNameAttribute = itemNav.GetAttribute(StxItemConstants.STXBaseItemNameAttribute,
                itemNav.NamespaceURI);
            if (string.IsNullOrWhiteSpace(this._actualNameAttribute))
            {
                throw new XmlException("Cannot parse Name - Attribute");
            }

            this._actualItemNameArray = this._actualNameAttribute.Split(OldJDEXmlParser.ItemSeparator,
                StringSplitOptions.RemoveEmptyEntries);
            if (this._actualItemNameArray == null)
            {
                throw new XmlException("Cannot parse xmlItem name attribute!");
            }

            // Type
            var sType = itemNav.GetAttribute(StxItemConstants.STXBaseItemTypeAttribute, itemNav.NamespaceURI);
            // Exactly "bool" gives Flag and a type starting with "bool.", such as "bool.3", gives
            // BoolBit. All other types go through the factory and must not map to None.
            this._actualStxType = sType.Equals("bool", StringComparison.OrdinalIgnoreCase) ||
                                  sType.StartsWith("bool.", StringComparison.OrdinalIgnoreCase)
                ? (sType.Contains(".") ? StxItemType.BoolBit : StxItemType.Flag)
                : StxItemFactory.FromNameToType(sType);
            if (this._actualStxType == StxItemType.None)
            {
                throw new XmlException("Cannot parse Type - Attribute");
            }

            // Address
            this._actualAddress = -1;
            if (int.TryParse(itemNav.GetAttribute(StxItemConstants.STXBaseItemAddressAttribute, itemNav.NamespaceURI),
                out var iAddress))
            {
                this._actualAddress = iAddress;
            }

            // _actualAddress is reset for each item, so a missing or unparsable address is
            // rejected, as is a value below 1.
            if (this._actualAddress < 1)
            {
                throw new XmlException("Cannot parse Address - Attribute");
            }

            // Description defaults to empty and is taken from a Description child element when one
            // exists.
            this._actualDescription = string.Empty;
            if (itemNav.HasChildren)
            {
                // Description
                var navDescription = itemNav.SelectSingleNode("child::Description");
                if (navDescription != null)
                {
                    this._actualDescription = navDescription.Value;
                }
            }
        }

        /// <summary>
        /// Pops the chain from the outermost part and walks down the tree, descending into each
        /// part that already exists. The first missing part is inserted together with everything
        /// built below it, which ends the method; leftover stack entries are cleared by the next
        /// CreateStackItems.
        /// </summary>
        private void AddStackItemsToRoot()
        {
            var parent = this.Root;

            while (this.XmlItemStack.Count > 0)
            {
                var stackItem = this.XmlItemStack.Pop();
                if (stackItem == null)
                {
                    throw new ApplicationException("New StackItem is NULL!!");
                }

                var treeItem = parent.FindChild(stackItem);

                // This item does not exist in the tree
                if (treeItem == null)
                {
                    if (parent.Insert(stackItem) < 0)
                    {
                        throw new XmlException("Cannot insert item into the tree");
                    }

                    stackItem.SetItemComputed();

                    return;
                }

                // This item exists in the tree
                // IF array ---> correct the treeArray
                this.HandleArrayItem(treeItem as StxArrayItem, stackItem as StxArrayItem);

                // Before this step HandleArrayItem has widened a found array to the new index, so
                // tree Axis 2..2 plus Axis[5] becomes 2..5. Reaching an existing leaf throws, as
                // does emptying the stack, so a duplicate path fails the whole parse.
                parent = treeItem as StxCompositeBaseItem;
                if (parent == null)
                {
                    throw new ApplicationException("found last item in tree???");
                }

                if (parent.StxType == StxItemType.None)
                {
                    throw new ApplicationException("Item with no Type???");
                }
            }

            throw new XmlException("All Items are already inserted into the tree ???");
        }

        /// <summary>
        /// Extends the end when the new start lies past it, otherwise lowers the start if the new
        /// one is smaller: tree 2..5 with new 1 becomes 1..5, with new 3 stays 2..5.
        /// </summary>
        private void HandleArrayItem(StxArrayItem treeArrayItem, StxArrayItem stackArrayItem)
        {
            if (treeArrayItem == null || stackArrayItem == null)
            {
                return;
            }

            if (treeArrayItem.EndIndex < stackArrayItem.StartIndex)
            {
                treeArrayItem.EndIndex = stackArrayItem.StartIndex;
            }
            else
            {
                if (treeArrayItem.StartIndex > stackArrayItem.StartIndex)
                {
                    treeArrayItem.StartIndex = stackArrayItem.StartIndex;
                }
            }
        }

        /// <summary>
        /// Builds the chain for the current path from the leaf outwards. For "Motor.Axis[2].Speed",
        /// Speed is pushed first. Next a struct holding Speed is pushed, wrapped in array Axis with
        /// range 2..2 and renamed "[2]". Last comes struct Motor holding Axis, so top to bottom the
        /// stack reads Motor, Axis, [2], Speed.
        /// </summary>
        private void CreateStackItems(TagDBFile tagDBFile)
        {
            this.XmlItemStack.Clear();

            StxBaseItem baseItem = null;
            StxBaseItem newCreatedItem = null;

            for (var idx = this._actualItemNameArray.Length - 1; idx >= 0; idx--)
            {
                // leaf item
                if (idx == this._actualItemNameArray.Length - 1)
                {
                    baseItem = StxItemFactory.Create(this._actualStxType, tagDBFile);
                    if (baseItem == null)
                    {
                        throw new ApplicationException("Cannot create object from type: " +
                                                       this._actualStxType.ToEnumDescription());
                    }

                    // String items get the String type explicitly and scalar leaves get Register
                    // access.
                    if (baseItem is StxStringItem)
                    {
                        baseItem.ChangeStxType(StxItemType.String);
                    }

                    // The leaf item is of type scalar -> set Access to Register
                    if (baseItem is StxFlagItem || baseItem is StxBoolItem || baseItem is StxIntItem ||
                        baseItem is StxFloatItem || baseItem is StxStringItem ||
                        baseItem is StxInputItem || baseItem is StxOutputItem)
                    {
                        baseItem.StxAccessType = StxAccessType.Register;
                    }

                    // This name and the struct name below are provisional; CheckForArrayItem
                    // replaces them with the path part or the index name.
                    baseItem.Name = baseItem.StxType.ToEnumDescription();
                    baseItem.AbsoluteRegisterAddress = this._actualAddress;
                    baseItem.Description = this._actualDescription;
                }

                // found a parent for the leaf -> test
                else if (idx >= 0)
                {
                    if (!(StxItemFactory.Create(StxItemType.Struct, tagDBFile) is StxStructItem baseParent))
                    {
                        throw new ApplicationException("Cannot create object from type: " +
                                                       StxItemType.Struct.ToEnumDescription());
                    }

                    baseParent.Name = baseParent.StxType.ToEnumDescription();
                    baseParent.AbsoluteRegisterAddress = this._actualAddress;
                    // newCreatedItem is the last item pushed for the part below, which is the
                    // array when that part was indexed.
                    baseParent.Insert(newCreatedItem);
                    baseItem = baseParent;
                }

                newCreatedItem = null;
                foreach (var newStackItem in this.CheckForArrayItem(this._actualItemNameArray[idx], baseItem, tagDBFile))
                {
                    newCreatedItem = newStackItem;
                    this.XmlItemStack.Push(newStackItem);
                }

                if (newCreatedItem == null)
                {
                    throw new ApplicationException("Cannot create object!");
                }
            }
        }

        /// <summary>
        /// Yields the item itself, and for an indexed part also a new array named after the part,
        /// with StartIndex and EndIndex equal to the index. The item is renamed after being
        /// yielded, which still affects the instance already pushed. An index too large for int
        /// makes int.Parse throw and fails the parse.
        /// </summary>
        private IEnumerable<StxBaseItem> CheckForArrayItem(string itemName, StxBaseItem item, TagDBFile tagDBFile)
        {
            var isArrayMatch = OldJDEXmlParser.IsArrayRegex.Match(itemName);
            if (isArrayMatch.Success)
            {
                yield return item;

                if (!(StxItemFactory.Create(StxItemType.Array, tagDBFile) is StxArrayItem arrayItem))
                {
                    throw new ApplicationException("Cannot create object from type: " +
                                                   StxItemType.Array.ToEnumDescription());
                }

                arrayItem.Name = isArrayMatch.Groups["ArrayName"].Value;
                arrayItem.AbsoluteRegisterAddress = this._actualAddress;
                arrayItem.StartIndex = int.Parse(isArrayMatch.Groups["ArrayIndex"].Value);
                if (arrayItem.Insert(item) > 0)
                {
                    throw new ApplicationException("Cannot insert item as child: " + item);
                }

                arrayItem.EndIndex = arrayItem.StartIndex;

                item.Name = string.Format(OldJDEXmlParser.ArrayItemName, arrayItem.StartIndex);

                yield return arrayItem;
            }
            else
            {
                item.Name = itemName;
                yield return item;
            }
        }

        /// <summary>
        /// Name given to an array element from its index, e.g. 2 gives "[2]".
        /// </summary>
        private const string ArrayItemName = "[{0:D}]";
    }
}
