/*
 * Orders workspace tree items. Built with the parameterless constructor, it sorts only by name.
 * Built with the ranking lists, file items are ordered by item-type rank, then file extension,
 * then mask-type rank, then raw mask-type value, and last by name or ObjectID as _maskSorting
 * selects. The second constructor fills both rank tables together, so the mask table exists
 * whenever the item-type table does. A pair where either item is not a JVFileItem falls back to
 * name order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Solnolia.Common.Contracts.Enum;
using Solnolia.JVWorkspaceModel.Workspace;

namespace Solnolia.JVWorkspaceView.TreeViewBase
{
    [ComVisible(false)]
    public class JVTreeItemComparer : IComparer<JVItemBase>
    {
        /// <summary>
        /// Maps each item type to its 1-based position in the caller's list. It stays null under
        /// the parameterless constructor, which leaves name order as the only rule.
        /// </summary>
        private Dictionary<WorkspaceItemType, int> m_dictItemTypeSortOrder;
        private Dictionary<MaskType, int> m_dictMaskTypeSortOrder;

        public JVTreeItemComparer()
        {

        }

        /// <summary>
        /// Ranks start at 1 in list order, for example [A, B] gives A=1 and B=2. A value listed
        /// twice keeps the position of its last occurrence, because the indexer overwrites the
        /// earlier one.
        /// </summary>
        public JVTreeItemComparer(List<WorkspaceItemType> listItemTypeSortOrder, List<MaskType> listMaskTypeSortOrder, MaskSorting maskSorting)
        {
            m_dictItemTypeSortOrder = new Dictionary<WorkspaceItemType, int>();
            m_dictMaskTypeSortOrder = new Dictionary<MaskType, int>();

            _maskSorting = maskSorting;

            int number = 1;
            foreach(WorkspaceItemType i in listItemTypeSortOrder)
            {
                m_dictItemTypeSortOrder[i] = number++;
            }

            number = 1;
            foreach (MaskType i in listMaskTypeSortOrder)
            {
                m_dictMaskTypeSortOrder[i] = number++;
            }
        }

        /// <summary>
        /// The later members are aliases of the first four values, so Default and
        /// ObjectName_Ascending hold the same value as ByNameAscendending and compare equal to it.
        /// </summary>
        public enum MaskSorting
        {
            ByNameAscendending = 0,
            ByNameDescending = 1,
            ByObjectIDAscendending = 2,
            ByObjectIDDescending = 3,
            Default = ByNameAscendending,
            ObjectName_Ascending = ByNameAscendending,
            ObjectName_Descending = ByNameDescending,
            ObjectID_Ascending = ByObjectIDAscendending,
            ObjectID_Descending = ByObjectIDDescending
        }

        /// <summary>
        /// Final tie-breaker for file items whose type, extension and mask all tie. Only the two
        /// name values select name order; any other value selects ObjectID order.
        /// </summary>
        public MaskSorting _maskSorting = MaskSorting.ByNameAscendending;

        public int Compare(JVItemBase x, JVItemBase y)
        {
            if (m_dictItemTypeSortOrder != null)
            {
                var xJVFileItem = x as JVFileItem;
                var yJVFileItem = y as JVFileItem;

                if (xJVFileItem != null && yJVFileItem != null)
                {
                    // Types missing from the ranking list keep int.MaxValue, so they sort after
                    // every listed type and tie with each other.
                    int xItemTypeRank = int.MaxValue;
                    int yItemTypeRank = int.MaxValue;

                    if (m_dictItemTypeSortOrder.ContainsKey(xJVFileItem.ItemType))
                        xItemTypeRank = m_dictItemTypeSortOrder[xJVFileItem.ItemType];

                    if (m_dictItemTypeSortOrder.ContainsKey(yJVFileItem.ItemType))
                        yItemTypeRank = m_dictItemTypeSortOrder[yJVFileItem.ItemType];

                    // same item type

                    if (xItemTypeRank == yItemTypeRank)
                    {
                        // Uses string CompareTo, which is culture-sensitive; equal extensions fall
                        // through to the mask rules.
                        int fileExtResult = xJVFileItem.FileExtension.CompareTo(yJVFileItem.FileExtension);

                        // same file extension
                        if (fileExtResult == 0)
                        {
                            int xMask = int.MaxValue;
                            int yMask = int.MaxValue;

                            if (m_dictMaskTypeSortOrder.ContainsKey(xJVFileItem.MaskType))
                                xMask = m_dictMaskTypeSortOrder[xJVFileItem.MaskType];

                            if (m_dictMaskTypeSortOrder.ContainsKey(yJVFileItem.MaskType))
                                yMask = m_dictMaskTypeSortOrder[yJVFileItem.MaskType];

                            // compare by target list order
                            if (xMask != yMask)
                            {
                                // The ranks differ here, so this is plain less-than. Unlisted mask
                                // types rank int.MaxValue and come last.
                                if (xMask <= yMask)
                                    return -1;
                                else
                                    return 1;
                            }
                            else
                            {
                                // compare by mask type value
                                int xInt = (int) xJVFileItem.MaskType;
                                int yInt = (int) yJVFileItem.MaskType;

                                // Equal ranks with different mask types only occur when both types
                                // are unlisted (both int.MaxValue), so their numeric enum values
                                // decide the order.
                                if (xInt != yInt)
                                    return xInt - yInt;

                                // both are same order, third order
                                if (_maskSorting == MaskSorting.ByNameAscendending)
                                    return x.Name.CompareTo(y.Name);
                                else if (_maskSorting == MaskSorting.ByNameDescending)
                                    return y.Name.CompareTo(x.Name);
                                else
                                {
                                    // comparing by ObjectIds now
                                    if (x.ObjectID == null && y.ObjectID== null)
                                        return y.Name.CompareTo(x.Name);
                                    // Items without an ObjectID sort after items that have one, in
                                    // both ID directions. When both lack one, the line above
                                    // orders them by name descending.
                                    if (x.ObjectID == null)
                                        return 1;

                                    if (y.ObjectID == null)
                                        return -1;

                                    // all had ids, we can compare
                                    if(_maskSorting == MaskSorting.ByObjectIDAscendending)
                                        return x.ObjectID.CompareTo(y.ObjectID);
                                    // Any _maskSorting that is neither a name value nor
                                    // ByObjectIDAscendending lands here and gives descending ID
                                    // order.
                                    return y.ObjectID.CompareTo(x.ObjectID);
                                }

                            }
                        }

                        // different file extensions
                        return fileExtResult;
                    }
                    else
                    {
                        // different item type
                        if (xItemTypeRank <= yItemTypeRank)
                            return -1;
                        else
                            return 1;
                    }
                }
            }

            // Reached for non-file items, for mixed pairs and under the parameterless constructor;
            // name is the only rule then.
            return x.Name.CompareTo(y.Name);
        }
    }
}
