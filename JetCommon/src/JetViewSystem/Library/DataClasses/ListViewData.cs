/*
 * Holds the components to show for the Root folder under a KeywordSet filter. Initialize stores
 * the set, moves the event subscriptions to it, and fills JVLibComponentList with the matched
 * descendants of Root, sorted by JVLibComponent.Compare. FolderupItem offers Root's parent as a
 * "folder up" entry only when the set is empty. Changes to the set and the list are made under
 * Gate.
 */
using Solnolia.Common.Components.Keywords;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Solnolia.Common.JetViewSystem.Library.DataClasses
{
    [ComVisible(false)]
    public class ListViewData
    {
        #region Constructors

        public ListViewData()
        {
            Gate = new object();
        }

        #endregion

        #region Properties

        public JVLibComposite Root { get; set; }
        public string PathSeparator { get; set; }
        private object Gate { get; set; }
        
        public List<JVLibComponent> JVLibComponentList { get; private set; }

        private KeywordSet _keywordSet;

        public KeywordSet KeywordSet
        {
            get { return _keywordSet; }
            // An equal set is ignored. Otherwise the old set's handlers are detached before the
            // new set is stored, so the same handlers are never attached twice.
            private set
            {
                if (_keywordSet!=null)
                {
                    if (_keywordSet.Equals(value))
                        return;
                }
                lock (Gate)
                {
                    DetachFromKeywordSetEvents();
                    _keywordSet = value;
                    AttachToKeywordSetEvents();
                }
            }
        }


        #endregion

        #region Methods

        public bool HasFolderUpItem
        {
            get { return FolderupItem != null; }
        }
        /// <summary>
        /// Always 0 or 1, matching HasFolderUpItem.
        /// </summary>
        public int FolderUpItemsCount
        {
            get
            {
                if (FolderupItem != null)
                    return 1;
                return 0;
            }
        }
        /// <summary>
        /// Returns null when Root or KeywordSet is missing or when the set is not empty.
        /// Root.Parent itself may be null at the top of the tree.
        /// </summary>
        public JVLibComposite FolderupItem
        {
            get
            {
                if (Root == null)
                {
                    return null;
                }
                if (KeywordSet == null)
                {
                    return null;
                }
                if (KeywordSet.Empty == false)
                {
                    return null;
                }
                return Root.Parent;
            }
        }
        private void DetachFromKeywordSetEvents()
        {
            if (KeywordSet != null)
            {
                KeywordSet.ComponentsAdded -= KeywordSetComponentsAdded;
                KeywordSet.ComponentsChanged -= KeywordSetComponentsChanged;
                KeywordSet.ComponentsRemoved -= KeywordSetComponentsRemoved;
                KeywordSet.ComponentsRenamed -= KeywordSetComponentsRenamed;
            }
        }

        private void AttachToKeywordSetEvents()
        {
            if (KeywordSet != null)
            {
                KeywordSet.ComponentsAdded += KeywordSetComponentsAdded;
                KeywordSet.ComponentsChanged += KeywordSetComponentsChanged;
                KeywordSet.ComponentsRemoved += KeywordSetComponentsRemoved;
                KeywordSet.ComponentsRenamed += KeywordSetComponentsRenamed;
            }
        }

        private void KeywordSetComponentsRenamed(KeywordSet keywordSet, IEnumerable<IComponent> components)
        {
        }
        private void KeywordSetComponentsRemoved(KeywordSet keywordSet, IEnumerable<IComponent> components)
        {
        }
        private void KeywordSetComponentsChanged(KeywordSet keywordSet, IEnumerable<IComponent> components)
        {
        }
        private void KeywordSetComponentsAdded(KeywordSet keywordSet, IEnumerable<IComponent> components)
        {
        }

        /// <summary>
        /// A null set leaves the previous list and subscriptions unchanged. Otherwise the list is
        /// replaced as a whole and sorted under Gate.
        /// </summary>
        public void Initialize(KeywordSet keywordSet)
        {
            if (keywordSet == null)
                return;
            lock (Gate)
            {
                if (JVLibComponentList == null)
                    JVLibComponentList = new List<JVLibComponent>();

                KeywordSet = keywordSet;
                JVLibComponentList = KeywordSet.GetMatchedDescendants<JVLibComponent>(Root).ToList();
                JVLibComponentList.Sort(JVLibComponent.Compare);
            }
        }

        #endregion
    }
}
