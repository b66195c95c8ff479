/*
 * Builds a flat tree model of color pairings for a TreeViewAdv, where each ISOColorTable entry is
 * paired by index with a color the caller supplies. The constructor fills the list once.
 * GetChildren then hands out every pairing as a row, and ColorMapping gathers the mapped colors
 * back in the same order. Nothing here adds or removes pairings, so the event raisers only pass on
 * the change notices a caller gives them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Solnolia.Common.Contracts.Color;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Controls.UserControls.TreeListView.Tree;

namespace Solnolia.Controls.UserControls.ColorMap
{
    public class ColorMappingModel : ITreeModel
    {
        private List<ColorMappingData> _colorMapping;
        private ColorMappingType _colorMappingType;
        private TreeViewAdv _treeView;

        /// <summary>
        /// Builds a new list on each read, so adding or removing items in the result leaves the
        /// pairings unchanged; entry 0 of the table comes first.
        /// </summary>
        public List<JetColor> ColorMapping
        {
            get
            { 
                List<JetColor> listOfColors = new List<JetColor>();
                foreach (ColorMappingData colorMappingData in _colorMapping)
                {
                    listOfColors.Add(colorMappingData.ColorMapped);
                }
                return listOfColors;
            }
        }

        /// <summary>
        /// A Recipe mapping may cover only the start of the table: a list of 3 colors pairs table
        /// colors 0, 1 and 2, and leaves the rest unpaired. Every other mapping type must supply
        /// exactly MaxColors colors. In both cases a wrong count throws ArgumentOutOfRangeException
        /// before any pairing is added.
        /// </summary>
        public ColorMappingModel(TreeViewAdv treeView, ColorMappingType colorMappingType, List<JetColor> colorsMapped)
        {
            _treeView = treeView;
            _colorMapping = new List<ColorMappingData>(ISOColorTable.MaxColors);
            _colorMappingType = colorMappingType;
            if (colorMappingType == ColorMappingType.Recipe)
            {
                if (colorsMapped.Count > ISOColorTable.MaxColors)
                {
                    throw new ArgumentOutOfRangeException("colorsMaped.count", colorsMapped.Count, string.Format("the number of colors connat be grater than {0}",ISOColorTable.MaxColors));
                }
                for (int i = 0; i < colorsMapped.Count; i++)
                {
                    _colorMapping.Add(new ColorMappingData(ISOColorTable.GetColor(i), colorsMapped[i]));
                }
                return;
            }
            if (colorsMapped.Count != ISOColorTable.MaxColors)
            {
                throw new ArgumentOutOfRangeException("colorsMaped.count", colorsMapped.Count, string.Format("the number of colors must be exactly {0}", ISOColorTable.MaxColors));                
            }
            for (int i = 0; i < ISOColorTable.MaxColors; i++)
            {
                _colorMapping.Add(new ColorMappingData(ISOColorTable.GetColor(i), colorsMapped[i]));    
            }
        }

        #region ITreeModel Members

        /// <summary>
        /// The path is not read, so every request, root or not, yields all pairings in table order.
        /// </summary>
        public IEnumerable GetChildren(TreePath treePath)
        {
            foreach (ColorMappingData colorMappingData in _colorMapping)
            {
                yield return colorMappingData;
            }
        }

        /// <summary>
        /// Any non-null path is reported as a leaf.
        /// </summary>
        public bool IsLeaf(TreePath treePath)
        {
            return treePath != null;
        }

        public TreeViewAdv TreeView
        {
            get { return _treeView; }
        }

        /// <summary>
        /// Each raiser fires its event only when a handler is attached, with this model as sender.
        /// </summary>
        public event EventHandler<TreeModelEventArgs> NodesChanged;
        public void OnNodesChanged( TreeModelEventArgs args )
        {
            if (NodesChanged != null)
                NodesChanged(this, args);
        }

        public event EventHandler<TreeModelEventArgs> NodesInserted;
        public void OnNodesInserted(TreeModelEventArgs args)
        {
            if (NodesInserted != null)
                NodesInserted(this, args);
        }

        public event EventHandler<TreeModelEventArgs> NodesRemoved;
        public void OnNodesRemoved(TreeModelEventArgs args)
        {
            if (NodesRemoved != null)
                NodesRemoved(this, args);
        }


        public event EventHandler<TreePathEventArgs> StructureChanged;
        public void OnStructureChanged(TreeModelEventArgs args)
        {
            if (StructureChanged != null)
                StructureChanged(this, args);
        }

        #endregion
    }
}
