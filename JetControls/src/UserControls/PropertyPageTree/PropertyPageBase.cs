/*
 * Manages pages of a property dialog that form a tree through their sub-page lists, plus an on/off
 * switch for change notifications. PropertyChangedNotifier raises PropertyChanged only after a
 * caller sets NoficationAllowed to true. Its default is false. Concrete pages derived from
 * PropertyPageBase supply a name and their own load, save and validation logic. The base class
 * reads project facts straight through to the parameter object passed to its constructor.
 * Add2Panel makes a page's control the sole content of a host panel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.DataTypes.Properties;

namespace Solnolia.Controls.UserControls.PropertyPageTree
{
    /// <summary>
    /// Raises PropertyChanged for a property name, but only while NoficationAllowed is true; any
    /// calls made while it is false are dropped, not queued.
    /// </summary>
    public class PropertyChangedNotifier
    {
        public PropertyChangedNotifier()
        {
            // Notifications start disabled, so OnPropertyChanged raises nothing until a caller
            // turns them on.
            NoficationAllowed = false;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string name)
        {
            if (NoficationAllowed)
            {
                // Copying the delegate to a local means a handler that unsubscribes between the
                // null check and the call cannot turn the invocation into a null call.
                var handler = PropertyChanged;

                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs(name));
                }
            }
        }

        private bool _noficationAllowed;
        public bool NoficationAllowed
        {
            get
            {
                return _noficationAllowed;
            }
            set
            {
                _noficationAllowed = value;
            }
        }
    }


    public abstract class PropertyPageBase
    {
        public abstract string PropertyPageName { get; }

        public abstract void LoadData();
        public abstract void SaveData();
        public abstract bool DataIsValid();

        /// <summary>
        /// Returns the live list rather than a copy, so callers and AddSubPage change the same
        /// collection; duplicates and null entries are not rejected.
        /// </summary>
        public List<PropertyPageBase> SubPages
        {
            get { return _listSubPages; }
        }

        private readonly List<PropertyPageBase> _listSubPages = new List<PropertyPageBase>();

        public UserControl PropertyPageControl { get; set; }

        /// <summary>
        /// Every project property below reads from or writes to this object, so the constructor
        /// argument must be non-null or each of them throws.
        /// </summary>
        private PropertiesDotNetParameter _propertiesDotNetParameter;
        public WorkspaceItemType DocType
        {
            get { return _propertiesDotNetParameter.DocType; }
        }

        public PlatformType Platform
        {
            get { return _propertiesDotNetParameter.PlatformID; }
        }
        /// <summary>
        /// ItemPath from the project owner of this properties
        /// </summary>
        public string ItemPath
        {
            get
            {
                return _propertiesDotNetParameter.ItemPath;
            }
        }
        /// <summary>
        /// ProjectPath of the project containing this properties
        /// </summary>
        public string ProjectPath
        {
            get
            {
                return _propertiesDotNetParameter.ProjectPath;
            }
        }
        public Guid ProjectGuid
        {
            get
            {
                return _propertiesDotNetParameter.ProjectGuid;
            }
        }

        public bool ProjectNeedsAWorkingSetIsVisible
        {
            get
            {
                return _propertiesDotNetParameter.ProjectNeedsAWorkingSetIsVisible;
            }
        }

        public bool ProjectNeedsAWorkingSet
        {
            get
            {
                return _propertiesDotNetParameter.ProjectNeedsAWorkingSet;
            }
            set
            {
                // Writes through to the shared parameter object, so anyone else holding the same
                // instance sees the change.
                _propertiesDotNetParameter.ProjectNeedsAWorkingSet = value;
            }
        }

        public PropertyChangedNotifier PropertyChangedNotifier { get; set; }

        protected PropertyPageBase(PropertiesDotNetParameter sPropertiesDotNetParameter)
        {
            _propertiesDotNetParameter = sPropertiesDotNetParameter;
        }

        public void AddSubPage(PropertyPageBase subPage)
        {
            _listSubPages.Add(subPage);
        }

        public virtual void Add2Panel(Panel parentPanel)
        {
            if (parentPanel == null || PropertyPageControl == null)
            {
                return;
            }

            // Clearing first leaves this page's control as the only child; the controls removed
            // here are detached, not disposed.
            parentPanel.Controls.Clear();
            // Anchoring on all four sides instead of docking keeps the control stretched with the
            // panel after the size set below.
            PropertyPageControl.Dock = DockStyle.None;
            PropertyPageControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            parentPanel.Controls.Add(PropertyPageControl);
            PropertyPageControl.Location = new System.Drawing.Point(0, 0);
            // Sized from the panel's outer Width and Height after it is added, starting at the
            // top-left corner.
            PropertyPageControl.Size = new System.Drawing.Size(parentPanel.Width, parentPanel.Height);
            PropertyPageControl.Refresh();
        }
    }
}
