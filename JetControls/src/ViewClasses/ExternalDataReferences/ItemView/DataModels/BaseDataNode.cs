/*
 * Abstract tree node used by the data models, holding identity (Id, ParentId, Level), links to its
 * parent and owning model, display names and expansion state. Setting IsExpanded to true first
 * lets the subclass build its children through OnInitChildren. It then raises the change and
 * reports the new state to the owning model, which keeps the list used to restore expansion.
 * IsFullPathExpanded and ExpandFullPath walk the ParentNode chain up to the root.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Solnolia.Controls.Annotations;
using NormeTra.UaBase;
using NormeTra.UaClient;

namespace Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.DataModels
{
    public abstract class BaseDataNode : INotifyPropertyChanged
    {
        protected BaseDataModel m_DataModel;

        protected string m_name;

        private bool m_isExpanded;

        public int Id { get; set; }
        public int Level { get; set; }
        public int ParentId { get; set; }
        public BaseDataNode ParentNode { get; set; }
        public string Name
        {
            get { return m_name; }
            set
            {
                if (m_name == value)
                {
                    return;
                }

                m_name = value;
                OnPropertyChanged("Name");
            }
        }

        public virtual string FullName
        {
            get { return m_sFullName; }
            set
            {
                // Only an equal non-null value is skipped; assigning null stores an empty string
                // and still raises FullName.
                if (m_sFullName != null && value != null && m_sFullName == value)
                {
                    return;
                }
                m_sFullName = value ?? "";
                OnPropertyChanged("FullName");
            }
        }

        public abstract string UniqeId { get; }

        public bool IsExpanded
        {
            get { return m_isExpanded; }
            set
            {
                if (m_isExpanded == value)
                {
                    return;
                }

                m_isExpanded = value;
                // Children are created before IsExpanded is raised, so a bound view reacting to
                // the expansion already sees them; collapsing does not call OnInitChildren.
                if (m_isExpanded)
                {
                    OnInitChildren();
                }

                OnPropertyChanged("IsExpanded");
                // Nodes built without a model are not tracked for view-state restore.
                if (DataModel != null)
                {
                    DataModel.OnChangeExpandedNodeState(this);
                }
            }
        }

        protected abstract void OnInitChildren();

        public BaseDataModel DataModel
        {
            get { return m_DataModel; }
        }

        /// <summary>
        /// True only when this node and every ancestor up to the root are expanded.
        /// </summary>
        public bool IsFullPathExpanded
        {
            get
            {
                if (!IsExpanded)
                {
                    return false;
                }

                BaseDataNode node = ParentNode;
				while (node != null) {
					if (!node.IsExpanded)
					{
						return false;
					}
					node = node.ParentNode;
				}

                return true;
            }
        }

        protected string m_sFullName = "";

        protected BaseDataNode(BaseDataModel model)
        {
            m_DataModel = model;
        }

        public void ExpandFullPath()
        {
            var stack = new Stack<BaseDataNode>();
            stack.Push(this);
            BaseDataNode node = ParentNode;
            while (node != null)
            {
                stack.Push(node);
                node = node.ParentNode;
            }

            // A Stack enumerates from the last pushed item, so expansion runs from the topmost
            // ancestor down to this node, each parent opening before its child.
            foreach (BaseDataNode dataNode in stack)
            {
                dataNode.IsExpanded = true;
            }
        }

        public void FireNotifyPropertyChange(string sPropertyName)
        {
            OnPropertyChanged(sPropertyName);
        }

        public override string ToString()
        {
            return Name;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
