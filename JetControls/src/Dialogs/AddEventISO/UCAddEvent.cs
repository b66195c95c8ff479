/*
 * Lets the user pick one of the events allowed for an object pool item, optionally tied to an
 * existing macro, and adds it to that item when OK is clicked. The public Init must run first: it
 * stores the item and asks the workspace model for the project and the allowed event IDs. The
 * private Init then fills the list from the platform's event templates and the combo box from the
 * project's macros. A timer delays a description tooltip until the mouse rests on a list item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.Common.Contracts.Conversion;

namespace Solnolia.Controls.Dialogs.AddEventISO
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public partial class UCAddEvent : UserControl
    {
        #region Construction, Initialization and Destruction
        /// <summary>
        /// The list item last hovered, whose description the timer shows; null when no tooltip is
        /// pending.
        /// </summary>
        private ListViewItem _toolTipItem;
        /// <summary>
        /// Item that receives the new event; OK does nothing while it is null.
        /// </summary>
        private ObjectPoolItem _objectPoolItem;

        public UCAddEvent()
        {
            InitializeComponent();
            NewEvent = null;
        }

        public new void Dispose()
        {
            base.Dispose();
        }
        #endregion

        #region Properties
        public override string Text
        {
            get
            {
                return "Add Event";
            }
        }

        public ObjectPoolItem NewEvent { get; private set; }
        #endregion

        #region Public methods

        /// <summary>
        /// Sets the possibe events for the selected item.
        /// </summary>
        /// <param name="objectPoolItem">The selected item for possible events</param>
        public void Init(ObjectPoolItem objectPoolItem)
        {
            // The field is set before the null check, so a null argument also clears any item
            // stored earlier.
            _objectPoolItem = objectPoolItem;
            if (objectPoolItem == null)
            {
                throw new ArgumentNullException("objectPoolItem");
            }
            if (objectPoolItem.ObjectPool_ == null)
            {
                throw new NullReferenceException("ObjectPool not found");
            }

            JVProjectItem projectItem = JVWorkspaceModel.Model.Instance.GetProjectFromGuid(objectPoolItem.ObjectPool_.GetProjectGuid());
            int defaultEventId;
            // defaultEventId comes back through the out parameter and is matched against the IDs
            // while the list is filled.
            List<int> possibleEventIDs = JVWorkspaceModel.Model.Instance.GetPossibleEventIDs(objectPoolItem, out defaultEventId);
            Init(projectItem, possibleEventIDs, defaultEventId);
        }
        #endregion

        #region Event Handlers
        
        private void BtnOkClick(object sender, EventArgs e)
        {
            if (_objectPoolItem == null)
            {
                return;
            }
            if (listViewEvents.SelectedIndices.Count == 0)
            {
                return;
            }
            int selectedIndex = listViewEvents.SelectedIndices[0];
            // The first column holds the event ID as invariant-culture text, and -1 is passed as
            // the value used when it does not convert.
            int evId = JVConvert.toInt(listViewEvents.Items[selectedIndex].Text, -1);
            uint macroId = uint.MaxValue;
            // Index 0 counts as no existing macro and leaves macroId at uint.MaxValue.
            if (comboBoxMacros.SelectedIndex > 0)
            {
                string macroText = comboBoxMacros.SelectedItem.ToString();
                // Entries read "ObjectId - Name", so "12 - Startup" is cut to "12 " at the first
                // dash and trimmed to 12.
                int index = macroText.IndexOf('-');
                if (index > -1)
                {
                    // Split at '-'
                    macroText = macroText.Substring(0, index);
                }
                macroText = macroText.Trim();
                macroId = JVConvert.ToUInt(macroText, uint.MaxValue);
            }
            NewEvent = _objectPoolItem.AddEvent(evId, null, macroId);
        }

        private void ListViewEventsDoubleClick(object sender, System.EventArgs e)
        {
            // Reuses the OK logic; the button's DialogResult of OK also sets the hosting form's
            // result.
            btnOK.PerformClick();
        }
        #endregion

        #region Private methods

        /// <summary>
        /// IDs without a template on the project's platform are skipped, so list positions can
        /// differ from positions in possibleEventIDs.
        /// </summary>
        private void Init(JVProjectItem projectItem, IEnumerable<int> possibleEventIDs, int defaultEventId)
        {
            // Get platform object for project plattform type
            var platform = JVPlatformMgr.GetPlatformTemplate(projectItem.PlatformType);
            JVEventTemplates eventTemplates = platform.EventTemplates;

            int defaultEvIndex = -1;
            bool firstEv = false;

            // Process all possible events
            foreach(int id in possibleEventIDs)
            {
                JVEventTemplate evTemplate;
                if(!eventTemplates.EventTemplates.TryGetValue(id, out evTemplate))
                {
                    continue;
                }
                // The Parameter column is added once, on the first event with a template, giving
                // ID, Event and Parameter at indices 0 to 2.
                if(!firstEv)
                {
                    // One time init
                    listViewEvents.Columns.Add("Parameter");
					listViewEvents.Columns[1].Width = 125;
					listViewEvents.Columns[2].Width = 125;
					firstEv = true;
                }
                if(id == defaultEventId)
                {
                    // Items.Count before the add is the new item's index: for IDs 3, 7, 9 where 7
                    // has no template and 9 is the default, defaultEvIndex becomes 1.
                    defaultEvIndex = listViewEvents.Items.Count;
                }
                ListViewItem item = new ListViewItem(id.ToString(CultureInfo.InvariantCulture))
                {
                    Tag = evTemplate.Description
                };
                item.SubItems.Add(evTemplate.Name);
                if(eventTemplates.UseParameters)
                {
                    string p = string.Empty;
                    foreach(string param in evTemplate.Parameters)
                    {
                        p += param + ",";
                    }
                    // Parameters a and b build "a,b," and trimming drops the trailing comma to
                    // give "a,b".
                    p = p.Trim(',');
                    item.SubItems.Add(p);
                }
                listViewEvents.Items.Add(item);
            }
            // Set default event
            listViewEvents.SelectedIndices.Clear();
            // Selects the default only when it was found among the listed events.
            if(listViewEvents.Items.Count > defaultEvIndex && defaultEvIndex >= 0)
            {
                listViewEvents.SelectedIndices.Add(defaultEvIndex);
            }

            // Fill combo box
            comboBoxMacros.Items.Add("<Create new Macro>");

            // Create a list with all macros of the current PLC instance.
            IEnumerable<ObjectPoolItem> macros = projectItem.ObjectPool.GetAllMacros();
            foreach (ObjectPoolItem macroItem in macros)
            {
                MacroItem mi = macroItem as MacroItem;
                // Non-macro items and macros marked for deletion are left out of the combo box.
                if (mi == null || mi.MarkedToDelete)
                {
                    continue;
                }
                string macro = string.Format("{0} - {1}", mi.ObjectId, mi.Name);
                comboBoxMacros.Items.Add(macro);
            }

            if (comboBoxMacros.Items.Count > 0)
            {
                // Select the first entry in the macro combo box
                comboBoxMacros.SelectedIndex = 0;
            }
        }

        
        private void MyTimerTick(object sender, EventArgs e)
        {
            if(_toolTipItem == null)
            {
                myTimer.Stop();
                myToolTip.Hide(listViewEvents);
                return;
            }

            Point control = listViewEvents.PointToClient(Control.MousePosition);
            ListViewItem item = listViewEvents.GetItemAt(control.X, control.Y);
            // Shows the tooltip only if the mouse still rests on the same item at tick time;
            // otherwise the timer keeps running and checks again.
            if(item != null && item.Equals(_toolTipItem))
            {
                Point point = new Point(control.X + Cursor.Size.Width - 5, control.Y + Cursor.Size.Height - 5);
                myToolTip.ToolTipTitle = "Description";
                myTimer.Stop();
                // Clearing the pending item and stopping the timer shows the description once per
                // hover, for 5000 ms.
                _toolTipItem = null;
                myToolTip.Show(JVConvert.toString(item.Tag), listViewEvents, point, 5000);
            }
        }

        
        private void ListViewEventsMouseMove(object sender, MouseEventArgs e)
        {
            ListViewItem item = listViewEvents.GetItemAt(e.X, e.Y);
            if (item == null)
            {
                myTimer.Stop();
                myToolTip.Hide(listViewEvents);
                return;
            }
            // Each move over an item replaces the pending item and starts the timer, whose
            // interval is 1000 ms.
            _toolTipItem = item;
            myTimer.Start();
        }

        
        private void ListViewEventsMouseLeave(object sender, System.EventArgs e)
        {
            myTimer.Stop();
            myToolTip.Hide(listViewEvents);
        }

        
        private void BtnCancelClick(object sender, System.EventArgs e)
        {
            // Only clears the property; an event an earlier OK already added to the item stays
            // there.
            NewEvent = null;
        }
        #endregion
    }
}
