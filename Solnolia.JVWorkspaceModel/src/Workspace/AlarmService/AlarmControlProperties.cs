/*
 * Extends an alarm control with a size and with a filter that the constructor binds to this
 * control. Modified combines the control's own flag with the filter's: raising it also marks the
 * owning alarm service file, and clearing it also clears the filter. Reading and writing add a
 * Size value and an EventFilter child to the base element. CopyFrom transfers size, filter,
 * control type, the inactive-event setting and columns from another control.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService.ValueItems;

namespace Solnolia.JVWorkspaceModel.Workspace.AlarmService
{
    [ComVisible(false)]
    public class AlarmControlProperties : AlarmControl
    {
        private System.Drawing.Size _size;

        #region Constructor

        internal AlarmControlProperties(AlarmServiceFile alarmServiceFile) : base(alarmServiceFile)
        {
            Filter = new AlarmControlFilter(alarmServiceFile, this);
        }

        #endregion

        #region Properties

        public override bool Modified
        {
            // Reports modified when either the control or its filter changed, so filter edits show
            // up here without touching the control's own flag.
            get { return base.Modified || Filter != null && Filter.Modified; }
            set
            {
                base.Modified = value;
                if (value)
                {
                    // Marking a control modified marks its file as well. Clearing the control's
                    // flag leaves the file's flag alone.
                    if (AlarmServiceFile != null)
                    {
                        AlarmServiceFile.Modified = true;
                    }
                }
                else
                {
                    if (Filter != null)
                    {
                        Filter.Modified = false;
                    }
                }
            }
        }

        public override String XmlElementName
        {
            get { return "EventControl"; }
        }

        public System.Drawing.Size Size
        {
            get { return _size; }
            set
            {
                if (!_size.Equals(value))
                {
                    _size = value;
                    Modified = true;
                }
            }
        }

        public AlarmControlFilter Filter { get; private set; }

        #endregion

        #region Persistency

        public override bool ReadFromXml(XmlDocument doc, XmlNode myNode, Guid guidProject)
        {
            if (!base.ReadFromXml(doc, myNode, guidProject))
            {
                return false;
            }
            // read specific data
            var sizeNode = myNode.SelectSingleNode("child::Size");
            // Size comes from a Size child element when one exists, parsed from its serialized
            // inner XML. Otherwise it comes from a Size attribute on the control node.
            if(sizeNode == null)
            {
                _size = myNode.GetSizeAttribute("Size");
            }
            else
            {
                _size = XmlConverter.GetSizeFromSerializedSize(sizeNode.InnerXml);
            }
            // The whole read returns the filter's result, so a control whose EventFilter fails to
            // read reports false even though the base data and size were loaded.
            return Filter.ReadFromXml(doc, myNode.SelectSingleNode("child::EventFilter"), guidProject);
        }

        public override XmlElement WriteToXml(XmlDocument doc, XmlElement parentElement, bool suppressWritingChildren)
        {
            var retNode = base.WriteToXml(doc, parentElement, suppressWritingChildren);
            if (retNode == null)
            {
                return null;
            }
            // write specific data
            if (!retNode.AddSizeAttribute(_size, "Size") ||// Write Control Size
                Filter.WriteToXml(doc, retNode, suppressWritingChildren) != null) // Write Filter
            {
                return retNode;
            }

            // Writing of additional data failed
            return null;
        }

        #endregion

        #region Methods

        public void CopyFrom(AlarmControlProperties sourceProperties)
        {
            Size = sourceProperties.Size;
            // The filter is copied through its XML form into this control's own filter, so the
            // controls do not share one filter.
            var doc = new XmlDocument();
            // AlarmServiceFile must have a project, because the filter is read back with that
            // project's id.
            Filter.ReadFromXml(doc, sourceProperties.Filter.WriteToXml(doc, doc.CreateElement(XmlElementName), false), AlarmServiceFile.Project.Guid);
            ControlType = sourceProperties.ControlType;
            ShowInactiveEvents = sourceProperties.ShowInactiveEvents;
            SetColumns(sourceProperties.Columns);
        }
        #endregion

    }
}
