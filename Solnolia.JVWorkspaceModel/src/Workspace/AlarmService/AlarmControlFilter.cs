using System;
using System.Xml;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService.TreeNodeItems;


namespace Solnolia.JVWorkspaceModel.Workspace.AlarmService
{
    /// <summary>
    /// Filter for event messages
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public sealed class AlarmControlFilter : IXmlNodeSerializable
    {
        public const string XmlElementName = "EventFilter"; 

        /// <summary>
        /// Selected event sources and problem description
        /// </summary>
        private RootItem _selectedItems;

        /// <summary>
        /// Only show event contives on global condition
        /// </summary>
        private bool _useOnlyPriorityFilter;

        /// <summary>
        /// Event condition priorities
        /// </summary>
        private string _selectedPriorities;
        private readonly PriorityChecker _prioChecker;
        private string _sortedPriorities = string.Empty;
        private string _sortedSource;

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmControlFilter" /> class.
        /// </summary>
        /// <param name="alarmServiceFile">The alarm service file.</param>
        /// <param name="alarmControl">The alarm control.</param>
        internal AlarmControlFilter(AlarmServiceFile alarmServiceFile, AlarmControlProperties alarmControl)
        {
            AlarmControl = alarmControl;
            AlarmServiceFile = alarmServiceFile;

            _selectedPriorities = string.Empty;
            // The empty root starts unmodified, so a new filter does not count as a change.
            _selectedItems = new RootItem(AlarmServiceFile) { Modified = false };
            _prioChecker = new PriorityChecker { AlarmServiceFile = AlarmServiceFile };
        }

        /// <summary>
        /// Determines whether the specified EventFilter instance is empty
        /// </summary>
        /// <returns>
        ///     <c>true</c> if the specified EventFilter instance is empty; otherwise, <c>false</c>.
        /// </returns>
        public bool IsEmpty()
        {
            // Counts as empty only when the priority string is blank and the root has no children.
            // UseOnlyPriorityFilter is not considered.
            return string.IsNullOrWhiteSpace(_selectedPriorities) && (SelectedItems == null || SelectedItems.Children == null || SelectedItems.Children.Count < 1);
        }

        /// <summary>
        /// Gets or sets the selected items
        /// </summary>
        /// <value>The selected items.</value>
        public RootItem SelectedItems
        {
            get
            {
                return _selectedItems;
            }
            set
            {
                // _selectedItems is never null after construction, so value may be null here.
                // Equals decides whether a change is recorded.
                if (!_selectedItems.Equals(value))
                {
                    _selectedItems = value;
                    Modified = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether only the priority filter should be used.
        /// </summary>
        /// <value><c>true</c> if [use only priority filter]; otherwise, <c>false</c>.</value>
        public bool UseOnlyPriorityFilter
        {
            get
            {
                return _useOnlyPriorityFilter;
            }
            set
            {
                if (_useOnlyPriorityFilter != value)
                {
                    _useOnlyPriorityFilter = value;
                    Modified = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected priorities
        /// </summary>
        /// <value>The selected priorities.</value>
        public string SelectedPriorities
        {
            get
            {
                return _selectedPriorities;
            }
            set
            {
                // Assigning null throws only when the current string is null. An unchanged string
                // does not mark the filter modified.
                if (!_selectedPriorities.Equals(value))
                {
                    _selectedPriorities = value;
                    Modified = true;
                }
            }
        }

        /// <summary>
        /// Gets the sorted priorities.
        /// </summary>
        /// <value>The sorted priorities.</value>
        public string SortedPriorities
        {
            get
            {
                // Recomputes while the filter is modified, while the cache is blank, while the raw
                // input differs from the one the cache was built from, or while the cache still
                // equals the raw input, for example after a failed sort. Otherwise the cached
                // result is returned.
                if (Modified || string.IsNullOrWhiteSpace(_sortedPriorities) || !string.Equals(_sortedSource, _selectedPriorities) || string.Equals(_sortedPriorities, _selectedPriorities))
                {
                    string sortedPriorities;
                    // If Compute fails, the raw string is used unchanged.
                    _sortedPriorities = _prioChecker.Compute(_selectedPriorities, out sortedPriorities) ? sortedPriorities : _selectedPriorities;
                    _sortedSource = _selectedPriorities;
                }

                return _sortedPriorities;
            }
        }

        /// <summary>
        /// Gets or sets the modified state
        /// </summary>
        /// <value>The modified.</value>
        public bool Modified { get; set; }

        public AlarmControlProperties AlarmControl { get; set; }

        public AlarmServiceFile AlarmServiceFile { get; set; }

        public bool ReadFromXml(XmlDocument doc, XmlNode myNode, Guid guidProject)
        {
            // myNode must not be null. Unlike AlarmControl, this method has no null guard.
            if (myNode.Name.Equals(XmlElementName, StringComparison.OrdinalIgnoreCase) == false)
                return false;

            _useOnlyPriorityFilter = AlarmXmlDocument.GetAttributeValueAsBool(myNode, "UseOnlyPriorityFilter", false);
            _selectedPriorities = AlarmXmlDocument.GetAttributeValueAsString(myNode, "SelectedPriorities", string.Empty);

            if (_selectedItems == null)
                _selectedItems = new RootItem(AlarmServiceFile);

            // The project guid is taken from AlarmServiceFile and not from the guidProject
            // parameter.
            var result = _selectedItems.ReadFromXml(doc, myNode.SelectSingleNode("child::Root"), AlarmServiceFile.Project.Guid);
            _selectedItems.Modified = false;
            // After loading, this filter, its items and the owning control are all reset to
            // unmodified, whatever the result.
            Modified = false;

            if (AlarmControl != null)
                AlarmControl.Modified = false;

            return result;
        }

        public XmlElement WriteToXml(XmlDocument doc, XmlElement parentElement, bool suppressWritingChildren)
        {
            // Only the parent's owner document is checked. doc itself is used for element
            // creation.
            if (parentElement.OwnerDocument == null)
                return null;

            var myElem = doc.CreateElement(XmlElementName);
            parentElement.AppendChild(myElem);

            myElem.SetAttribute("UseOnlyPriorityFilter", UseOnlyPriorityFilter.ToString());
            myElem.SetAttribute("SelectedPriorities", SelectedPriorities);
            // The SelectedItems element is passed as a parent, and whatever WriteToXml returns is
            // appended to myElem.
            if (!suppressWritingChildren && SelectedItems != null)
            {
                var selectedExpressionElem = doc.CreateElement("SelectedItems");
                myElem.AppendChild(SelectedItems.WriteToXml(doc, selectedExpressionElem, false));
            }
            return myElem;
        }
    }
}
