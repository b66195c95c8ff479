/*
 * Data nodes for a DevExpress virtual tree list of project variables and their tag database
 * structure. A node holds a project variable, a tag database item, both, or neither for the
 * "Variables" root. Tag-item children are built lazily from GetChildren, while variable children
 * are attached with AddChild. ResultValue turns a selected node into an arrow-joined path of "@id
 * - name" and display-name tokens, and FindSelection walks the tree to map such a path back to a
 * node. Node IDs come from a static counter shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using Solnolia.Common.Components.TagDBDataTypes;
using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.TagDB;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel.Utilities;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using DevExpress.XtraTreeList;

namespace Solnolia.Controls.Dialogs.DlgSelectDynVariable.SelectSTXVariable
{
    [DebuggerDisplay("Name={Name}")]
    public class JVVarTreeNode : TreeList.IVirtualTreeListData
    {
        #region Constructors

        public JVVarTreeNode(JVProjectItem project)
        {
            // Node IDs start at 1, so the 0 that ParentNodeID returns for a parentless node never
            // matches a real node.
            _NodeID     = _NextNodeID++;
            _parent  = null;            
            _project    = project;
            _varItem    = null;
            _TagDBItem  = null;            
        }
        public JVVarTreeNode(VariableItem varItem, JVVarTreeNode parent)
        {
            _NodeID     = _NextNodeID++;
            _parent  = parent;            
            _project    = parent._project;
            _varItem    = varItem;
            _TagDBItem  = null;
            _AbsoluteTagDBItemAddress = -1;
            // Variables linked to a tag database entry take that entry's address and children.
            if (_varItem.SourceLocation == DataSourceLocation.Source && _varItem.SourceUseTagDBLink && !string.IsNullOrEmpty(_varItem.SourceTagDBLink.Trim()))
            {
                InitAddress(varItem.StxBaseItemFromTagDB);
            }
            else if (_varItem is ArrayVariableItem && _varItem.SourceLocation == DataSourceLocation.Source)
            {
                ArrayVariableItem arrayItem = _varItem as ArrayVariableItem;
                // An array sourced from the controller without a tag link gets a temporary tag
                // item, so that Childs can list its elements; its address is filled in lazily by
                // the Address getter.
                _TagDBItem = Solnolia.Common.JetViewSystem.TagDbFile.TempStxItemCreator.CreateTempTagDBArraySource(Name, arrayItem.SourceSize, arrayItem.SourceDimensions, arrayItem.SourceNumber, arrayItem.SourceVarType, arrayItem.SourceMax.toInt());
            }
        }
        /// <summary>
        /// Same setup as the parent-based constructor, but for a variable node with no parent and
        /// an explicit project.
        /// </summary>
        public JVVarTreeNode(VariableItem varItem, JVProjectItem project)
        {
            _NodeID     = _NextNodeID++;
            _parent  = null;
            _project    = project;
            _varItem    = varItem;
            _TagDBItem  = null;
            _AbsoluteTagDBItemAddress = -1;
            if (_varItem.SourceLocation == DataSourceLocation.Source && _varItem.SourceUseTagDBLink && !string.IsNullOrEmpty(_varItem.SourceTagDBLink.Trim()))
            {
                InitAddress(varItem.StxBaseItemFromTagDB);
            }
            else if (_varItem is ArrayVariableItem && _varItem.SourceLocation == DataSourceLocation.Source)
            {
                ArrayVariableItem arrayItem = _varItem as ArrayVariableItem;
                _TagDBItem = Solnolia.Common.JetViewSystem.TagDbFile.TempStxItemCreator.CreateTempTagDBArraySource(Name, arrayItem.SourceSize, arrayItem.SourceDimensions, arrayItem.SourceNumber, arrayItem.SourceVarType, arrayItem.SourceMax.toInt());
            }
        }
        /// <summary>
        /// Node for a tag database child item; it has no variable of its own, and GetVariable finds
        /// one through its ancestors.
        /// </summary>
        public JVVarTreeNode(StxBaseItem tagDBItem, JVVarTreeNode parent)
        {
            _NodeID     = _NextNodeID++;
            _parent  = parent;
            _project    = parent._project;
            _varItem    = null;
            _TagDBItem  = tagDBItem;
            _AbsoluteTagDBItemAddress = -1;
            InitAddress(tagDBItem);
        }

        /// <summary>
        /// Resets the address first, so a null item leaves "" and an address of 0. For memory-type
        /// items the register address is recomputed from the memory layout. Bool items get a bit
        /// suffix, so register 100 with bit 3 gives "100.3".
        /// </summary>
        protected void InitAddress(StxBaseItem tagDBItem)
        {
            _AbsoluteTagDBItemAddress = 0;
            _Address = "";
            _TagDBItem = tagDBItem;
            if (_TagDBItem == null)
                return;

            _AbsoluteTagDBItemAddress = tagDBItem.AbsoluteRegisterAddress;
            if (tagDBItem.StxAccessType == StxAccessType.Memory && TagDBItem.TagDBFile != null)
            {
                var memItem = tagDBItem.TagDBFile.StxMemoryItem;
                if(memItem != null)
                    memItem.CalcAbsoluteMemoryToRegisterAddress(tagDBItem, out _AbsoluteTagDBItemAddress);
            }
            StxBoolItem boolItem = tagDBItem as StxBoolItem;
            if (boolItem != null)
            {
                _Address = _AbsoluteTagDBItemAddress.ToString(CultureInfo.InvariantCulture) + "." + boolItem.RegisterBit.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                _Address = _AbsoluteTagDBItemAddress.ToString(CultureInfo.InvariantCulture);
            }
        }

        #endregion

        #region Properties

        public int NodeID
        {
            get { return _NodeID; }
        }
        public int ParentNodeID
        {
            // 0 means no parent; real IDs start at 1.
            get { return _parent != null ? _parent.NodeID : 0; }
        }
        public VariableItem VarItem
        {
            get { return _varItem; }
        }
        /// <summary>
        /// With bFromParentAllowed false only the node's own variable is returned; otherwise the
        /// nearest ancestor's variable is used, and null comes back if none has one.
        /// </summary>
        public VariableItem GetVariable(bool bFromParentAllowed = true)
        {
            if(bFromParentAllowed == false)
                return _varItem;
            if(_varItem != null)
                return _varItem;
            for(JVVarTreeNode ancestor = _parent; ancestor != null; ancestor = ancestor._parent)
            {
                if(ancestor.VarItem != null)
                    return ancestor.VarItem;
            }
            return null;
        }
        public StxBaseItem TagDBItem
        {
            get { return _TagDBItem; }
        }
        /// <summary>
        /// Built once and cached; a node without a tag item or without tag children gets an empty
        /// list, which AddChild can fill later. Reading this can expand whole tag structures.
        /// </summary>
        public List<JVVarTreeNode> Childs
        {
            get
            {
                if(_childs != null)
                    return _childs;
                if (_TagDBItem != null)
                {
                    List<IStxBaseItem> children = _TagDBItem.GetChildren();
                    if (children.Count > 0)
                    {
                        _childs = new List<JVVarTreeNode>();
                        foreach (IStxBaseItem stxchild in children)
                        {
                            // Each tag child becomes a node whose parent is this node, so paths
                            // and IDs are chained.
                            JVVarTreeNode child = new JVVarTreeNode(stxchild as StxBaseItem, this);
                            _childs.Add(child);
                        }
                    }
                }
                if (_childs == null)
                    _childs = new List<JVVarTreeNode>();
                return _childs;
            }
        }

        #endregion

        #region Methods

        public JVVarTreeNode AddChild(VariableItem varItem)
        {
            JVVarTreeNode resultItem = new JVVarTreeNode(varItem, this);
            // Shares the list with Childs, so children added here are what the tree shows for this
            // node.
            if( _childs == null)
                _childs = new List<JVVarTreeNode>();
            _childs.Add(resultItem);
            return resultItem;
        }

        #region Column Properties

        public string Name
        {
            get
            {
                if (TagDBItem != null)
                {
                    // A variable's own name wins over the tag item's display name when the node
                    // has both.
                    return VarItem == null ? TagDBItem.DisplayName : VarItem.Name;
                }
                return (VarItem != null) ? VarItem.Name : "Variables";
            }
        }
        public string ObjectID
        {
            get { return VarItem != null ? VarItem.ObjectId.ToString(CultureInfo.InvariantCulture) : ""; }
        }
        public string Address
        {
            get
            {
                // The cached address is reused; an empty cache for a tag item is rebuilt through
                // InitAddress.
                if (!string.IsNullOrEmpty(_Address))
                    return _Address;
                if (_TagDBItem != null)
                {
                    InitAddress(_TagDBItem);
                    return _Address;
                }
                if (_varItem != null)
                {
                    OpVarAccessor accessor = new OpVarAccessor(_varItem);
                    if (accessor.IsSourceActive)
                        return accessor.Address.ToString(CultureInfo.InvariantCulture);
                }
                // Also returned for the root and for variables whose source is not active.
                return "local";
            }
        }
        public string TypeName
        {
            get
            {
                if(_TagDBItem != null)
                {
                    if (_TagDBItem is StxStringItem)
                        return _TagDBItem.TypeName + " [" + (_TagDBItem as StxStringItem).Length.ToString() + "]";
                    else
                        return _TagDBItem.TypeName;
                }
                if (_varItem != null)
	            {
                    OpVarAccessor accessor = new OpVarAccessor(_varItem);
                    if (accessor.HasTagSource)
                        return accessor.SourceTypeString;
                    return accessor.VarTypeString;
	            }
                return "";
            }
        }

        #endregion

        #region Other Properties

        public string FullName
        {
            get
            {
                string result = Name;
                // Includes every ancestor, so nodes under the root begin with "Variables->".
                for (JVVarTreeNode ancestor = _parent; ancestor != null; ancestor = ancestor._parent)
                {
                    result = ancestor.Name + "->" + result;
                }
                return result;
            }
        }
        public string EndPoint
        {
            get
            {
                // A parentless node has no end point.
                if( _parent == null)
                    return "";

                string result = Name;
                for (JVVarTreeNode ancestor = _parent; ancestor != null; ancestor = ancestor._parent)
                {
                    // Skips the topmost ancestor, so root → Motor → Speed gives "Motor->Speed",
                    // while FullName gives "Variables->Motor->Speed".
                    if(ancestor._parent != null)
                        result = ancestor.Name + "->" + result;
                }
                return result;
            }
        }
        public bool CanHavBitFilter
        {
            get { return MaxBitCount >= 0; }
        }
        public int MaxBitCount
        {
            get
            {
                // -1 means no bit filter; CanHavBitFilter depends on this.
                int iMaxBits = -1;
                if (_TagDBItem != null)
                {
                    switch (_TagDBItem.StxType)
                    {
                        case StxItemType.StxUDInt:
                        case StxItemType.StxDInt:
                        case StxItemType.StxDWord:
                        case StxItemType.StxTime:
                            iMaxBits = 32;
                            break;

                        case StxItemType.StxUSInt:
                        case StxItemType.StxSInt:
                        case StxItemType.StxByte:
                            iMaxBits = 8;
                            break;

                        case StxItemType.StxUInt:
                        case StxItemType.StxWord:
                            iMaxBits = 16;
                            break;

                        case StxItemType.StxREAL:
                        case StxItemType.StxDate:
                        case StxItemType.StxBool:
                        case StxItemType.StxString:
                        case StxItemType.StxLongReal:
                            break;
                    }
                    // A tag item decides the result alone, even if the node also has a variable.
                    return iMaxBits;
                }
                if (_varItem != null)
                {
                    // Locally calculated variables and non-number variables keep -1.
                    if (_varItem.SourceLocation != DataSourceLocation.LocalCalc)
                    {
                        NumberVariableItem num = _varItem as NumberVariableItem;
                        if (num != null)
                        {
                            switch (num.TypeOfNumVar)
                            {
                                // Byte, word and double-word variables all report 32 bits.
                                case NumberType.ByteVar:
                                case NumberType.WordVar:
                                case NumberType.DWordVar:
                                    iMaxBits = 32;
                                    break;

                                case NumberType.ULintVar:
                                    iMaxBits = 64;
                                    break;
                            }
                        }
                    }
                }

                return iMaxBits;
            }
        }
        public string ResultValue
        {
            get 
            {
                string result = "";
                // A variable node yields only "@id - name", without its ancestors.
                if (_varItem != null)
                {
                    result = "@" + _varItem.ObjectId + " - " + _varItem.Name;
                }
                else
                {
                    if(_TagDBItem != null)
                       result = _TagDBItem.DisplayName;
                    // Every ancestor is prefixed, not only up to the first variable. Ancestors
                    // with neither a variable nor a tag item, such as the root, add nothing. Root
                    // → variable 5 "Drive" → "Status" → "Ready" gives "@5 - Drive->Status->Ready".
                    for (JVVarTreeNode ancestor = _parent; ancestor != null; ancestor = ancestor._parent)
                    {
                        if (ancestor.VarItem != null)
                        {
                            result = "@" + ancestor.VarItem.ObjectId + " - " + ancestor.VarItem.Name + "->" + result;
                        }
                        else if (ancestor.TagDBItem != null)
                        {
                            result = ancestor.TagDBItem.DisplayName + "->" + result;
                        }
                        
                    }
                }
                return result;
            }
        }

        #endregion

        /// <summary>
        /// Splits the saved path on "-&gt;"; each token loses its leading '@'. A trailing "-&gt;"
        /// drops the empty last token. Throws on null input.
        /// </summary>
        public JVVarTreeNode FindSelection(string sValue)
        {
            // Example: "@5 - Drive->Status->Ready" gives the tokens "5 - Drive", "Status" and
            // "Ready".
            List<string> stringList = new List<string>();
            int iPos = sValue.IndexOf("->", StringComparison.Ordinal);
            while (iPos > -1)
            {
                string sToken = sValue.Substring(0, iPos);
                sValue = sValue.Substring(iPos+2);
                stringList.Add(sToken.TrimStart('@'));
                iPos = sValue.IndexOf("->", StringComparison.Ordinal);
            }
            if (!string.IsNullOrEmpty(sValue))
            {
                sValue = sValue.TrimStart('@');
                stringList.Add(sValue);
            }
            
            return FindSelection(stringList);
        }
        protected JVVarTreeNode FindSelection(List<string> listToken, int nLevel = 0)
        {
            // An empty token list, or a path longer than the branch, finds nothing.
            if (nLevel >= listToken.Count)
                return null;
            // Any parentless node is not matched itself; it tries each child at the same level,
            // and the first match found depth-first wins.
            if (_parent == null) // only for start node
            {
                foreach (JVVarTreeNode item in Childs)
                {
                    JVVarTreeNode result = item.FindSelection(listToken, nLevel);
                    if (result != null)
                        return result;
                }
                return null;
            }
            if (_varItem != null)
            {
                string sValue = listToken[nLevel];
                // "ObjectID - Name" or "ObjectID"
                int iPos = sValue.IndexOf('-');
                // Only the part before the first '-' is compared, so "5 - Drive" matches object ID
                // 5 whatever the name is.
                if (iPos > 0)
                    sValue = sValue.Substring(0, iPos);

                if (_varItem.ObjectId == sValue.toInt())
                {
                    // The last token identifies the node; otherwise the search goes on into the
                    // children with the next token.
                    if (nLevel == listToken.Count - 1)
                        return this;
                    foreach (JVVarTreeNode item in Childs)
                    {
                        JVVarTreeNode result = item.FindSelection(listToken, nLevel+1);
                        if (result != null)
                            return result;
                    }
                } 
            }
            else if(_TagDBItem != null)
            {
                string sValue = listToken[nLevel];
                // Tag items match on display name ignoring case.
                if (_TagDBItem.DisplayName.Equals(sValue, StringComparison.OrdinalIgnoreCase))
                {
                    if (nLevel == listToken.Count - 1)
                        return this;
                    foreach (JVVarTreeNode item in Childs)
                    {
                        JVVarTreeNode result = item.FindSelection(listToken, nLevel+1);
                        if (result != null)
                            return result;
                    }
                }
            }
            return null;
        }

        public JVSVarType GetVarType()
        {
            JVSVarType result = JVSVarType.None;
            // A tag item, when present, decides the type even if a variable is also set; a node
            // with neither gives None.
            if (_varItem != null && _TagDBItem == null)
            {
                OpVarAccessor accessor = new OpVarAccessor(_varItem);
                result = accessor.RequiredVarType;
            }
            else if(_TagDBItem != null)
            {
                result = _TagDBItem.GetJVSVarType();
            }
            return result;
        }
        public void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
        {
            string fieldName = info.Column.FieldName;
            // Column field names map to the properties; an unknown name leaves CellData unchanged.
            if (fieldName == "Id")
            {
                info.CellData = NodeID;
                return;
            }
            if (fieldName == "Name")
            {
                info.CellData = Name;
                return;
            }
            if (fieldName == "ObjectID")
            {
                info.CellData = ObjectID;
                return;
            }
            if (fieldName == "Address")
            {
                info.CellData = Address;
                return;
            }
            if (fieldName == "TypeName")
            {
                info.CellData = TypeName;
            }
        }
        public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
        {
            if (Childs == null)
            {
                info.Children = new List<JVVarTreeNode>();
            }
            else
            {
                // Reading Childs here triggers the lazy build of tag children when the tree
                // expands this node.
                info.Children = Childs;
            }
        }
        /// <summary>
        /// Edits made in the tree are not stored back.
        /// </summary>
        public void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
        {
        }

        public int GetItemCount(int nLevel)
        {
            if (Childs == null)
                return 0;
            // Level 0 counts direct children; each extra level adds one more generation.
            if(nLevel < 1)
                return Childs.Count;
            nLevel--;
            int nCount = Childs.Count;
            // Example: two children with three children each give GetItemCount(1) = 2 + 3 + 3 = 8.
            foreach (var child in Childs)
            {
                nCount += child.GetItemCount(nLevel);
            }
            return nCount;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Shared by all nodes and increased in every constructor, never reset.
        /// </summary>
        protected static int    _NextNodeID = 1;
        protected int           _NodeID;
        protected JVProjectItem _project;
        protected JVVarTreeNode _parent;
        protected VariableItem  _varItem;
        protected StxBaseItem   _TagDBItem;
        protected List<JVVarTreeNode> _childs;
        /// <summary>
        /// -1 until InitAddress runs; after that it holds the register address, or 0 when there is
        /// no tag item.
        /// </summary>
        protected int _AbsoluteTagDBItemAddress = -1;
        /// <summary>
        /// Empty means not computed, which makes the Address getter recompute it.
        /// </summary>
        protected string _Address = "";

        #endregion
    }
}
