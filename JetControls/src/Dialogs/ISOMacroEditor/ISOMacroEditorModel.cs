/*
 * Presents an ISOMacro's command list to a TreeViewAdv as a flat, one-level tree in which each
 * command is a top-level node with no children. The list is read afresh on every enumeration.
 */
namespace Solnolia.Controls.Dialogs.ISOMacroEditor
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;

    using Solnolia.Common.JetViewSystem.ObjectPool.ISOMacro;
    using Solnolia.Controls.UserControls.TreeListView.Tree;

    [ComVisible(false)]
    internal class ISOMacroEditorModel : ITreeModel
    {
        #region Fields

        private TreeViewAdv _tree;
        private ISOMacro _macro;

        #endregion Fields

        public ISOMacroEditorModel(ISOMacro macro, TreeViewAdv tree)
        {
            _macro = macro;
            _tree = tree;
        }

        #region ITreeModel Members

        public System.Collections.IEnumerable GetChildren(TreePath treePath)
        {
            // The path is ignored, so any path yields the whole list; IsLeaf keeps commands from
            // expanding into copies of it.
            foreach (var cmd in _macro.ListCommands)
            {
                yield return cmd;
            }
        }

        public bool IsLeaf(TreePath treePath)
        {
            // A null path means the root, which must report non-leaf to show commands.
            if (treePath == null)
            {
                return false;
            }

            return true;
        }

        public TreeViewAdv TreeView
        {
            get { return _tree; }
        }

#pragma warning disable 0067
        /// <summary>
        /// These events are never raised, so the dialog calls ReloadTree after each list change.
        /// </summary>
        public event EventHandler<TreeModelEventArgs> NodesChanged;

        public event EventHandler<TreeModelEventArgs> NodesInserted;

        public event EventHandler<TreeModelEventArgs> NodesRemoved;

        public event EventHandler<TreePathEventArgs> StructureChanged;
#pragma warning restore 0067

        #endregion ITreeModel Members
    }
}
