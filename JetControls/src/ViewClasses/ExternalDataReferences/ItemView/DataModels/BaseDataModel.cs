/*
 * Base class for the data models behind the external data reference tree tabs. It records which
 * nodes are expanded so that view state can be restored later. It hands out ids from a per-model
 * counter and keeps a static registry of every model that has not been disposed. Host callbacks
 * are exposed as public delegate fields. Subclasses supply reloading, drag-and-drop data and
 * shutdown behaviour through virtual members, and equality between models is decided by Name.
 */
using Solnolia.JVWorkspaceModel.Workspace.Project;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Solnolia.Controls.Annotations;

namespace Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.DataModels
{
    public abstract class BaseDataModel : INotifyPropertyChanged, IDisposable, IEquatable<BaseDataModel>
    {
        public bool WasShutDown { get; private set; }
        /// <summary>
        /// Random identifier fixed at construction; GetHashCode is derived from it.
        /// </summary>
        public readonly Guid m_UniqeId = Guid.NewGuid();
        /// <summary>
        /// Callbacks assigned by the host, which models invoke to request a reload, move the
        /// selection to a node, or toggle a wait cursor; as public delegate fields they let several
        /// view models chain handlers with +=.
        /// </summary>
        public Action RequestReload;
        public Action<BaseDataNode> ChangeSelectedNode;
        public Action<bool> ShowWaitCursor;

        /// <summary>
        /// Registry of every constructed model not yet disposed: the constructor adds each
        /// instance, Dispose removes it, and ResetAllSyncExpandStates walks it.
        /// </summary>
        private static readonly List<BaseDataModel> m_allModels = new List<BaseDataModel>();

        protected BaseDataModel(JVProjectItem project, int nTabIconIndex)
        {
            WasShutDown = false;
            JVProjectItem = project;
            TabIconIndex = nTabIconIndex;
            // Starting at 1 makes the first GetNextId call return 2; after ResetNextId sets 0, the
            // next call returns 1.
            m_nNextId = 1;
            LockSyncExpandedStates = false;

            m_allModels.Add(this);
        }

        public JVProjectItem JVProjectItem { get; set; }

        public virtual string Name { get; set; }

        public virtual int TabIconIndex { get; private set; }

        public BaseDataNode FirstChildOfRootNode { get; set; }

        public bool LockSyncExpandedStates { get; set; }

        public bool IsDataLoaded
        {
            get { return m_IsDataLoaded; }
            set
            {
                if (m_IsDataLoaded == value)
                {
                    return;
                }

                m_IsDataLoaded = value;
                OnPropertyChanged("IsDataLoaded");
            }
        }

        public int GetNextId()
        {
            return ++m_nNextId;
        }

        public void ResetNextId()
        {
            m_nNextId = 0;
        }

        private readonly object m_lockExpandedNodes = new object();
        /// <summary>
        /// Nodes currently reported as expanded, guarded by m_lockExpandedNodes;
        /// BaseDataNode.IsExpanded feeds it through OnChangeExpandedNodeState.
        /// </summary>
        private readonly List<BaseDataNode> m_listExpandedNodes = new List<BaseDataNode>();

        public virtual void DoReload(BaseDataNode currentSelectedDataNode)
        {
        }

        /// <summary>
        /// Keeps the list in step with the node's current IsExpanded value; the Contains checks
        /// prevent duplicates and ignore collapsing a node that was never listed.
        /// </summary>
        public void OnChangeExpandedNodeState(BaseDataNode node)
        {
            lock (m_lockExpandedNodes)
            {
                if (node.IsExpanded && !m_listExpandedNodes.Contains(node))
                {
                    m_listExpandedNodes.Add(node);
                }
                else if (!node.IsExpanded && m_listExpandedNodes.Contains(node))
                {
                    m_listExpandedNodes.Remove(node);
                }
            }
        }

        /// <summary>
        /// Returns UniqeId values only for listed nodes whose ancestors are all expanded too, so a
        /// node inside a collapsed branch is left out.
        /// </summary>
        public List<string> GetExpandedNodeIdList()
        {
            lock (m_lockExpandedNodes)
            {
                var retList = new List<string>();

                foreach (BaseDataNode node in m_listExpandedNodes)
                {
                    if (node.IsFullPathExpanded)
                    {
                        retList.Add(node.UniqeId);
                    }
                }

                return retList;
            }
        }

        protected void ResetExpandedNodes()
        {
            lock (m_lockExpandedNodes)
            {
                m_listExpandedNodes.Clear();
            }
        }

        /// <summary>
        /// Re-applies remembered expansion: nodes with a collapsed ancestor or themselves collapsed
        /// get ExpandFullPath, fully expanded ones only re-raise IsExpanded so bound views refresh.
        /// </summary>
        public void LoadViewState()
        {
            lock (m_lockExpandedNodes)
            {
                // Iterates a copy because ExpandFullPath sets IsExpanded, which calls back into
                // OnChangeExpandedNodeState and can add ancestors to the list during the loop;
                // lock is re-entrant on the same thread, so that callback does not block.
                foreach (BaseDataNode node in new List<BaseDataNode>(m_listExpandedNodes))
                {
                    if (!node.IsFullPathExpanded)
                    {
                        node.ExpandFullPath();
                    }
                    else
                    {
                        node.FireNotifyPropertyChange("IsExpanded");
                    }
                }
            }
        }

        /// <summary>
        /// Clears LockSyncExpandedStates on every registered model.
        /// </summary>
        public static void ResetAllSyncExpandStates()
        {
            foreach (BaseDataModel dataModel in m_allModels)
            {
                dataModel.LockSyncExpandedStates = false;
            }
        }

        public virtual void ShutDown()
        {
            WasShutDown = true;
        }

        public virtual string CreateDragDropData(List<BaseDataNode> nodes)
        {
            return "";
        }

        private int m_nNextId;

        private bool m_IsDataLoaded = false;
        #region IDisposable

        private bool _disposed;

        /// <summary>
        /// Only the first call removes the model from the static registry; later calls return at
        /// once.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;

            try
            {
                m_allModels.Remove(this);
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Property changed

        public event PropertyChangedEventHandler PropertyChanged;
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Overrides

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((BaseDataModel) obj);
        }

        /// <summary>
        /// Two distinct models with the same Name compare equal; operator == does the same with
        /// ordinal comparison and treats two nulls as equal.
        /// </summary>
        public bool Equals(BaseDataModel other)
        {
            if (other == null)
            {
                return false;
            }

            return Name.Equals(other.Name);
        }

        public static bool operator ==(BaseDataModel m1, BaseDataModel m2)
        {
            if (ReferenceEquals(m1, m2))
            {
                return true;
            }

            if (ReferenceEquals(m1, null) || ReferenceEquals(m2, null))
            {
                return false;
            }

            return string.Compare(m1.Name, m2.Name, StringComparison.Ordinal) == 0;
        }

        public static bool operator !=(BaseDataModel m1, BaseDataModel m2)
        {
            return !(m1 == m2);
        }

        public override int GetHashCode()
        {
            return m_UniqeId.GetHashCode();
        }

        #endregion
    }
}
