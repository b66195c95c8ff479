namespace Solnolia.JVERCompilerDotNet.Items.Dynamics
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using Solnolia.Common.Contracts.Conversion;
    using Solnolia.Common.Contracts.Enum;
    using Solnolia.Common.Contracts.Xml;
    using Solnolia.JVERCompilerDotNet.Contracts;
    using Solnolia.JVERCompilerDotNet.Items.Objects;
    using Solnolia.JVERCompilerDotNet.Singletons;
    using Solnolia.JVERCompilerDotNet.Utils;

    /// <summary>
    /// Compiler repräsentation des Dynamischen Textobjekts.
    /// </summary>
    public class DynTextIO : Dynamic
    {
        /// <summary>
        /// Holds DynTextIOItem instances only. AddToActiveVarSourceItems casts every entry to that
        /// type.
        /// </summary>
        private readonly List<ISerialize> _listItems = new List<ISerialize>();

        /// <summary>
        /// Initializes a new instance of the <see cref="DynTextIO"/> class.
        /// </summary>
        /// <param name="node">Zu verarbeitender Node.</param>
        /// <param name="parent">Eltern Object.</param>
        public DynTextIO(XmlNode node, ObjectsBase parent)
        {
            DynamicType = DynamicType.DynTextIO;
            Parent = parent;
            // XmlNode stays unset for a null node, and the object is then invalid because the list
            // is empty.
            if (node == null)
            {
                return;
            }

            XmlNode = node;
            var xmlNodeList = XmlNode.SelectNodes("DynIOItem");
            if (xmlNodeList != null)
            {
                foreach (XmlNode xmlNodeIOItem in xmlNodeList)
                {
                    int nItemID = JVConvert.toInt(XmlUtils.GetXmlNodeAttribute(xmlNodeIOItem, "ID"));
                    var item = new DynTextIOItem(xmlNodeIOItem, Parent, nItemID);
                    // Every item after the first gets the first item's range, shrunk to its start
                    // cell. For example, a range of rows 2–4 and columns 1–3 becomes the single
                    // cell at row 2, column 1.
                    if (_listItems.Count > 0)
                    {   // A TextIO Dynamic can only be connected to a single cell. If more than one is connected with it, the cell range of the first one will be applied.
                        var firstNode = (DynTextIOItem)_listItems[0];
                        item.Range = firstNode.Range;
                        // Reduce the range to its first cell.
                        item.Range.EndRow = item.Range.StartRow;
                        item.Range.EndCol = item.Range.StartCol;
                    }
                    _listItems.Add(item);
                    // Each item checks its own variable and reports 3418 if it is not scalar.
                    item.ValidateVariableIsScalar(3418);
                }
            }
        }

        /// <summary>
        /// Builds a text dynamic around one existing item. DynamicType and XmlNode are left unset
        /// here.
        /// </summary>
        public DynTextIO(DynTextIOItem item, ObjectsBase parent)
        {
            Parent = parent;
            _listItems.Add(item);

        }

        /// <summary>
        /// Prüft ob das Objekt syntaktisch korrekt ist.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                // Valid as soon as at least one item exists. The items' own tags are not checked.
                return _listItems.Count > 0;
            }
        }

        public List<ISerialize> Items
        {
            get { return _listItems; }
        }

        public override void AddToActiveVarSourceItems(System.Collections.Generic.List<int> listVarSourceItemId)
        {
            foreach (ISerialize dynTextIOItem in _listItems)
            {
                ((DynTextIOItem)dynTextIOItem).AddToActiveVarSourceItems(listVarSourceItemId);
            }
        }

        /// <summary>
        /// Gibt das Dynamischen Textobjekt aus.
        /// </summary>
        /// <param name="writer">Ausgabestrom</param>
        public override void Save(CompilerStreamWriter writer)
        {
            // A negative RID is written as 0. The format version is 2, with the items written as
            // one Dynamics collection.
            var objectSaver = new ObjectWriter(writer, ItemType.DynamicItem, RID < 0 ? 0 : RID, 2);
            writer.Write((int)DynamicType.DynTextIO);
            var collectionWriter = new CollectionWriter(writer);
            collectionWriter.WriteItems(_listItems, CollectionType.Dynamics);

            objectSaver.Close();
        }
    }
}
