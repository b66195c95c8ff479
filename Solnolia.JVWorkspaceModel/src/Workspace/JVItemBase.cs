/*
 * Base of every node in the workspace tree: it holds the child collection, the parent link, a
 * numeric identifier and a lazily built icon. On construction each item registers with the shared
 * Model and draws a new identifier from it, except the workspace root, which always gets 0.
 * Setting Parent raises a change notification and calls OnParentChanged, which subclasses use to
 * recompute state that depends on ancestors. Search, lookup by identifier and the ancestor chain
 * all walk the same Items and Parent links.
 */
using Solnolia.Common.Components.Conversion;
using Solnolia.Common.Components.ComponentModel;
using Solnolia.Common.Contracts.Workspace;
using Solnolia.Common.Components.Generics;
using System.ComponentModel;

namespace Solnolia.JVWorkspaceModel.Workspace
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics;

    /// <summary>
    /// Base class for a items within the workspace
    /// </summary>
    [DebuggerDisplay("Type={GetType()}")]
    [System.ComponentModel.Browsable(false)]
    public abstract class JVItemBase : PropertyFilter, IDisposable, IJVItemBase, INotifyPropertyChanged, IComparable
    {
        ///////////////////////////////////////////////////////////////////////////////////////
        #region Public Method

        public abstract int CompareTo(object obj);

        #endregion

        #region Public Properties

        /// <summary>
        /// The live child list; any code that holds this reference sees later additions and
        /// removals.
        /// </summary>
        public ObservableCollection<JVItemBase> Items => m_listItems;

        /// <summary>
        /// Only raises "Items" when it has been subscribed to a collection's CollectionChanged
        /// event.
        /// </summary>
        protected void OnItemCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged("Items");
        }

        private int m_UniqueIdentifier;
        public int UniqueIdentifier
        {
            get => m_UniqueIdentifier;
            set => m_UniqueIdentifier = value;
        }

        public virtual string Name { get; set; }
        public virtual string VisuName => Name;
        public virtual string ObjectName { get; set; }
        public virtual string ObjectID { get; set; }
        public virtual string ObjectSize { get; set; }
        public virtual string ObjectPosition { get; set; }

        private JVItemBase m_Parent;
        /// <summary>
        /// Assigning the same parent does nothing; a different parent raises "Parent" and then
        /// calls OnParentChanged.
        /// </summary>
        public JVItemBase Parent
        {
            get => m_Parent;
            set
            {
                if (m_Parent != value)
                {
                    m_Parent = value;
                    RaisePropertyChanged("Parent");
                    OnParentChanged();
                }
            }
        }

        protected virtual void OnParentChanged()
        {
            
        }

        public override string ToString()
        {
            return GetType().ToString();
        }

        #endregion

        #region Construction / Destruction

        /// <summary>
        /// Registration with the Model happens before the identifier is assigned in Init.
        /// </summary>
        public JVItemBase()
        {
            Model.Instance.AttachItemEventHandler(this);
            m_Parent = null;
            Init();
        }

        /// <summary>
        /// Initializes a new instance of the JVItemBase class with the specified parent
        /// </summary>
        /// <param name="parent">The Parent Item of the new item</param>
        public JVItemBase(JVItemBase parent) : this()
        {
            // The parent is stored directly in the field, so no "Parent" notification is raised
            // and OnParentChanged is not called.
            m_Parent = parent;
        }

        public void Dispose()
        {
        }

        #endregion

        ///////////////////////////////////////////////////////////////////////////////////////
        #region Non public Properties

        protected ObservableCollection<JVItemBase> m_listItems = new ObservableCollection<JVItemBase>();

        #endregion

        #region Methods

        protected void Init()
        {
            // The check matches the exact type, so only JVWorkspaceItem itself gets identifier 0;
            // every other item takes the next value from the Model.
            if (GetType() == typeof(JVWorkspaceItem))
            {
                m_UniqueIdentifier = 0;
                return;
            }
            m_UniqueIdentifier = Model.Instance.GetNextUniqueItemIndex();
        }

        /// <summary>
        /// Depth-first, pre-order search starting with this item; returns the first item with the
        /// identifier, or null if there is none.
        /// </summary>
        public JVItemBase FindItemByUniqueIdentifier(long nUniqueIdentifier)
        {
            JVItemBase retVal = null;
            if (UniqueIdentifier == nUniqueIdentifier)
            {
                return this;
            }

            foreach (JVItemBase jvItem in m_listItems)
            {
                if (jvItem.UniqueIdentifier == nUniqueIdentifier)
                {
                    return jvItem;
                }
                JVItemBase item = jvItem.FindItemByUniqueIdentifier(nUniqueIdentifier);
                if (item != null)
                {
                    return item;
                }
            }
            return retVal;
        }

        #endregion

        #region Methods


        public bool HasChildren => Items.Count > 0;

        public virtual void CalculateIcon()
        {
            Icon = Model.Instance.GetIcon(this);
        }


        protected System.Drawing.Image m_Icon = null;

        private bool m_IconSized = false;

        /// <summary>
        /// Computes the icon on first access, then scales it once to the model's tree item width
        /// and background colour; the flag prevents scaling it again.
        /// </summary>
        public System.Drawing.Image Icon
        {
            get
            {
                if (m_Icon == null)
                {
                    CalculateIcon();
                }

                if (m_Icon != null)
                {
                    if (false == m_IconSized && m_Icon != null)
                    {
                        m_Icon = StaticFunctions.ScaleToFixedSize(m_Icon, Model.Instance.DefaultTreeItemWidth, Model.Instance.TreeViewBackColor);
                        m_IconSized = true;
                    }

                    return m_Icon;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (m_Icon != value)
                {
                    // A new icon clears the scaled flag, so the next get scales it.
                    m_Icon = value;
                    m_IconSized = false;
                    RaisePropertyChanged("Icon");
                }
            }
        }

        #region INotifyPropertyChanged Members  

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            RaisePropertyChanged(this, propertyName);
        }

        /// <summary>
        /// Lets a caller raise the event with a sender other than this item.
        /// </summary>
        protected void RaisePropertyChanged(object sender, string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(sender, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Search

        /// <summary>
        /// By default the search name is Name and is always available; no ID is offered.
        /// </summary>
        public virtual bool TryGetSearchName(out string searchName)
        {
            searchName = Name;
            return true;
        }

        public virtual bool TryGetSearchID(out uint searchID)
        {
            searchID = 0;
            return false;
        }

        /// <summary>
        /// Ancestor chain ordered from the root down to and including this item, e.g. [workspace,
        /// project, mask, this].
        /// </summary>
        public List<JVItemBase> Parents
        {
            get
            {
                var ret = new List<JVItemBase>();
                for (var thisItem = this; thisItem != null; thisItem = thisItem.Parent)
                {
                    ret.Add(thisItem);
                }

                ret.Reverse();
                return ret;
            }
        }

        #endregion
        #endregion

    }
}
