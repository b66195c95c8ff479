/*
 * Builds a two-tab settings panel for the library manager and writes the edited values back to
 * application settings. Construction loads the last client state and fills a common-settings table
 * and a shortcuts table from it and from Settings.Default. It also prepares one hidden shortcut
 * popup that is shared by all shortcut boxes. A shortcut box's button opens that popup below the
 * box. The popup's confirm and abort events, and a click on another box, write a shortcut into the
 * box held in m_ShortCutSelectionTextBox. SaveConfiguration reads the rows back by control name,
 * routes each to a setting or client state field and persists the result. Disposal only proceeds
 * while DisposeConfiguration briefly sets m_Disposed.
 */
using System;
using System.Windows.Forms;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.JetViewSystem.Library.LibraryManager;
using Solnolia.Controls.ViewClasses;
using Solnolia.JVDotNetApplications.Properties;
using Solnolia.JVDotNetApplications.ShortCutSelection;
using System.Runtime.InteropServices;
using System.Drawing;

namespace Solnolia.JVDotNetApplications.LibMgrClientConfiguration
{
    [ComVisible(false)]
    public class JVLibMgrConfiguration : UserControl
    {

        #region Private Variables

        //Field names for settings
        private const string m_strOpenControlConfigAutomatically = "OpenControlConfigAutomatically";
        private const string m_strUseLocalUserConfiguration = "UseLocalUserConfiguration";
        private const string m_strUseLastUsedUserSettings = "LibMgr_UseLastUsedUserSettings";


        //Field namens commonPropertyTLP
        private const string m_strAuthor = "Author";
        /// <summary>
        /// Author and Company, like OpenControlConfigAutomatically above, are written to
        /// Settings.Default using the constant itself as the property name. The remaining names
        /// below are matched in SaveCommonPopertyTLPTab and routed to client state fields or to
        /// SearchForComboBoxItemsCounter.
        /// </summary>
        private const string m_strCompany = "Company";
        private const string m_strSearchForCounter = "SearchForCounter";
        private const string m_strCreateSelection = "CreateSelection";
        private const string m_strPathDelimiter = "PathDelimiter";
        private const string m_strCaseSensitiveSorting = "CaseSensitiveSorting";
        private const string m_strControlsInFrontOfFolders = "ControlsInFrontOfFolders";
        private const string m_strDescendingOrder = "DescendingOrder";


        //Field namens shortcuts
        private const string m_strClientDragDropCopyKey = "ClientDragDropCopyKey";
        private const string m_strClientDragDropMoveKey = "ClientDragDropMoveKey";
        /// <summary>
        /// Each shortcut constant used as a row name becomes the Settings.Default key in
        /// SaveShortcutsTLPTab, so it must equal the name of a JVShortcut setting.
        /// </summary>
        private const string m_strDeleteKey = "DeleteKey";
        private const string m_strCreateNewDirectoryKey = "CreateNewDirectoryKey";
        private const string m_strControlConfigurationKey = "ControlConfigurationKey";
        private const string m_strCreateNewLibraryKey = "CreateNewLibraryKey";
        private const string m_strExportLibraryKey = "ExportLibraryKey";
        private const string m_strExportToNewLibKey = "ExportToNewLibKey";
        private const string m_strImportLibraryKey = "ImportLibraryKey";
        private const string m_strViewSelectionKey = "ViewSelectionKey";



        //configuration tlps
        private JVConfigurationTLP m_CommonPopertyTLP;
        private JVConfigurationTLP m_ShortcutsTLP;
        private JVShortcutSelection m_ShortCutSelection;
        /// <summary>
        /// Box whose button opened the shortcut popup. The popup's confirm, abort and reclick paths
        /// write into it and then set it back to null, so null means no box is waiting for a
        /// result.
        /// </summary>
        private JVExtendedTextBox m_ShortCutSelectionTextBox;
        /// <summary>
        /// Client state loaded at construction. The CreateSelection, PathDelimiter and sorting rows
        /// start from it, and saving writes those fields back into it before storing it as
        /// LastClientState.
        /// </summary>
        private JvClientState m_ActualClientState;
        private Timer m_BringWindowToFrontTimer;
        /// <summary>
        /// Delay in milliseconds before BringWindowToFront's timer raises the window.
        /// </summary>
        private const int BringWindowToFrontInterval = 500;
        /// <summary>
        /// Set on the first SaveConfiguration call, before anything is written, so later calls do
        /// nothing even if that first attempt only logged a failure.
        /// </summary>
        private bool m_ConfigAlreadySaved = false;
        /// <summary>
        /// True only while DisposeConfiguration runs; Dispose(bool) and the hiding Dispose() do
        /// nothing unless it is set.
        /// </summary>
        private bool m_Disposed = false;

        #endregion
        #region Init and Dispose
        /// <summary>
        /// 
        /// </summary>
        public JVLibMgrConfiguration(bool showConfigWindow)
            : base()
        {
            // Call required Designer function
            this.InitializeComponent();

            // set the title
            base.Text = "LibraryManager";

            // Lade die aktuellen Bibliotheksoptionen
            m_ActualClientState = Settings.Default.LastClientState;


            //SetToolTips
            ConfigTabControl.ShowToolTips = true;
            ShortcutsTab.ToolTipText = Resources.ShortcutsTabToolTipText;
            CommonPropertyTab.ToolTipText = Resources.CommonPropertyTabToolTipText;

            // Layout is suspended while both tables are built and added, so the pending layout
            // runs once at ResumeLayout(true). The tables take their initial size from the tab
            // client sizes that InitializeComponent set.
            SuspendLayout();
            CreateAndInitCommonPopertyTLP(CommonPropertyTab.ClientSize);
            CreateAndInitShortcutsTLP(ShortcutsTab.ClientSize);

            // CreateShortCutSelection
            m_ShortCutSelection = new JVShortcutSelection();
            m_ShortCutSelection.Padding = Padding.Empty;
            // Creating the popup now lets the button handler position and show it later; it stays
            // hidden until a shortcut box's button is clicked.
            m_ShortCutSelection.CreateControl();
            m_ShortCutSelection.Visible = false;


            // set handler
            m_ShortCutSelection.ShortCutSelected += new Action(m_ShortCutSelection_ShortCutSelected);
            // The confirm and abort events copy a shortcut into the recorded target box;
            // deactivation only repaints this control.
            m_ShortCutSelection.ShortCutSelectionAborted += new Action(m_ShortCutSelection_ShortCutSelectionAborted);
            m_ShortCutSelection.Deactivate += new EventHandler(m_ShortCutSelection_Deactivate);


            // now show the form afger init
            // show only if its requested
            Visible = showConfigWindow;

            ResumeLayout(true);
        }

        private void m_ShortCutSelection_Deactivate(object sender, EventArgs e)
        {
            // Forces an immediate repaint of this control and its children whenever the popup
            // loses activation.
            Refresh();
        }


        // Caution: If the Dispose()method is beeing called by a IComWindowsLoader object
        // then clean up is already startet
        // so, "components.Dispose()" would raise an exception
        protected override void Dispose(bool disposing)
        {
            // only follow with the disposing, if clean up was started by DisposeConfiguration()
            if (m_Disposed)
            {
                // Runs only inside DisposeConfiguration, which sets m_Disposed just before calling
                // in. Calls from the framework or a host while the flag is false return without
                // freeing anything.
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }
        }

        // workaround to call normal Dispose(), if windows still needs to be destroyed
        new public void Dispose()
        {
            // The new modifier hides Component.Dispose only for callers holding a
            // JVLibMgrConfiguration reference. Calls through IDisposable or a base type still
            // reach the override above, which is gated by the same flag.
            if (m_Disposed)
                // if important hwnds are already destroyed, the windowsclass cannot be destroyed
                // so we simply call the original dispose method that frees all managed objects
                // this must be done, since dispose() will not be called anymore by windows...
                base.Dispose();
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Load the default configuration
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bDefaultConfig_Click(object sender, EventArgs e)
        {
            // hide all tabs
            CommonPropertyTab.Hide();
            ShortcutsTab.Hide();

            // reload the tlps
            SuspendLayout();
            // Both tables are disposed and rebuilt from the current Settings.Default values and
            // m_ActualClientState, which discards any unsaved edits in the boxes; the tabs stay
            // hidden meanwhile.
            m_CommonPopertyTLP.Dispose();
            m_ShortcutsTLP.Dispose();
            CreateAndInitCommonPopertyTLP(CommonPropertyTab.ClientSize);
            CreateAndInitShortcutsTLP(ShortcutsTab.ClientSize);

            // Bring the selected tab to front
            ConfigTabControl.SelectedTab.Show();

            // ResumeLayout(false) clears the suspension without forcing an immediate layout pass.
            ResumeLayout(false);
        }

        /// <summary>
        /// Helper method that creates shortcut rows in the tlb
        /// </summary>
        /// <param name="tlb"></param>
        /// <param name="name"></param>
        /// <param name="defaultKey"></param>
        /// <param name="label"></param>
        /// <param name="tooltip"></param>
        private void CreateShortCutRow(JVConfigurationTLP tlb, string name, JVShortcut defaultKey, string label, string tooltip)
        {
            // dont let shortcut be null
            if (defaultKey == null)
                defaultKey = new JVShortcut();

            // add the shortcut textbox and label
            JVExtendedTextBox tb = new JVExtendedTextBox(defaultKey);
            // A null default becomes an empty JVShortcut, so ToString and the popup preset always
            // have an object. The row's Name is the settings key that SaveShortcutsTLPTab writes
            // back.
            tb.Name = name;
            tb.Text = defaultKey.ToString();
            // All shortcut boxes share one handler, which accepts only senders whose runtime type
            // is exactly JVExtendedTextBox and opens the single popup for the one clicked.
            tb.ButtonClicked += new EventHandler(extendedTb_ButtonClicked);
            tlb.AddRow<JVExtendedTextBox>(SupportedRowControls.JVExtendedTextBox, tb, label, tooltip);
        }

        /// <summary>
        /// Create and init shortcut tlp
        /// </summary>
        private void CreateAndInitShortcutsTLP(Size tlpSize)
        {
            // Init tlp with two colmns
            m_ShortcutsTLP = new JVConfigurationTLP(tlpSize,
                new ColumnStyle[]
                {
                    new ColumnStyle(SizeType.Percent, 65F),
                    new ColumnStyle(SizeType.Percent, 35F),

                });

            ShortcutsTab.Controls.Add(m_ShortcutsTLP);

            // Shortcut Einstellungen
            m_ShortcutsTLP.StartGroupRow(Resources.ShortcutsGroupDescription, Resources.ShortcutsTabToolTipText, Resources.ShortcutsGroupLabel);

            // Row order here sets the on-screen order. Each row starts from the Settings.Default
            // property named like the row, and SaveShortcutsTLPTab writes it back to the same
            // property.
            CreateShortCutRow(m_ShortcutsTLP, m_strDeleteKey, Settings.Default.DeleteKey, Resources.DeleteKeyLabel, Resources.DeleteKeyToolTip);
            CreateShortCutRow(m_ShortcutsTLP, m_strControlConfigurationKey, Settings.Default.ControlConfigurationKey, Resources.ControlConfigurationKeyLabel, Resources.ControlConfigurationKeyToolTip);
            CreateShortCutRow(m_ShortcutsTLP, m_strExportToNewLibKey, Settings.Default.ExportToNewLibKey, Resources.ExportToNewLibKeyLabel, Resources.ExportToNewLibKeyToolTip);
            CreateShortCutRow(m_ShortcutsTLP, m_strCreateNewLibraryKey, Settings.Default.CreateNewLibraryKey, Resources.CreateNewLibraryKeyLabel, Resources.CreateNewLibraryKeyToolTip);
            CreateShortCutRow(m_ShortcutsTLP, m_strCreateNewDirectoryKey, Settings.Default.CreateNewDirectoryKey, Resources.CreateNewDirectoryKeyLabel, Resources.CreateNewDirectoryKeyToolTip);
            CreateShortCutRow(m_ShortcutsTLP, m_strImportLibraryKey, Settings.Default.ImportLibraryKey, Resources.ImportLibraryKeyLabel, Resources.ImportLibraryKeyToolTip);
            CreateShortCutRow(m_ShortcutsTLP, m_strExportLibraryKey, Settings.Default.ExportLibraryKey, Resources.ExportLibraryKeyLabel, Resources.ExportLibraryKeyToolTip);
            CreateShortCutRow(m_ShortcutsTLP, m_strViewSelectionKey, Settings.Default.ViewSelectionKey, Resources.ViewSelectionKeyLabel, Resources.ViewSelectionKeyToolTip);

            // Every row between StartGroupRow and EndGroupRow belongs to the single shortcut
            // group.
            m_ShortcutsTLP.EndGroupRow();

            // Dock it to fill
            m_ShortcutsTLP.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Handler for when the select dialog has aborted
        /// </summary>
        private void m_ShortCutSelection_ShortCutSelectionAborted()
        {
            // On abort the box receives the popup's default shortcut, which the button handler
            // preset from the box's own data. The target is then cleared so a later popup event
            // cannot touch it.
            if (m_ShortCutSelectionTextBox != null)
            {
                // get default shortcuts
                JVShortcut shortCut = m_ShortCutSelection.GetDefaultShortcut();

                // set text and data
                m_ShortCutSelectionTextBox.Text = shortCut.ToString();
                m_ShortCutSelectionTextBox.OnButtonClickedData = shortCut;

                // reset textbox reference
                m_ShortCutSelectionTextBox = null;
            }
        }

        /// <summary>
        /// Handler for when the select dialog was submitted
        /// </summary>
        private void m_ShortCutSelection_ShortCutSelected()
        {
            // On confirmation the shortcut built in the popup replaces both the displayed text and
            // the box's stored data. Clearing the target afterwards means a second event without a
            // new button click changes nothing.
            if (m_ShortCutSelectionTextBox != null)
            {
                // create new shortcut
                JVShortcut shortCut = m_ShortCutSelection.GetCreatedShortcut();

                // set text and data
                m_ShortCutSelectionTextBox.Text = shortCut.ToString();
                m_ShortCutSelectionTextBox.OnButtonClickedData = shortCut;

                // reset textbox reference
                m_ShortCutSelectionTextBox = null;
            }
        }

        /// <summary>
        /// Handler for the button click on the extended text box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void extendedTb_ButtonClicked(object sender, EventArgs e)
        {
            // Only react if sender is JVExtendedTextBox
            if (sender == null || sender.GetType().Equals(typeof(JVExtendedTextBox)) == false)
                return;

            // convert sender to JVExtendedTextBox
            JVExtendedTextBox tb = (JVExtendedTextBox)sender;

            // handle visibility and assignments of and to m_shortCutSelectionTextbox
            if (m_ShortCutSelection.Visible == true)
            {
                // hide it first
                m_ShortCutSelection.Hide();

                // sett data and stuff to previous shortcuttextbox
                if (m_ShortCutSelectionTextBox != null)
                {
                    // within the null check a new click on the previous tb will reset the text to the default (old) one
                    // The reason for the reset is, that n later activation of a new shotcutbox can add keyboard values
                    if (tb.Equals(m_ShortCutSelectionTextBox) == true)
                    {
                        // Clicking the same box's button while its popup is open acts as a toggle:
                        // the popup is already hidden, the box keeps its current text and data,
                        // and no new target is recorded.
                        m_ShortCutSelectionTextBox = null;
                        return;
                    }

                    // if another textbox is shown, set the new text
                    JVShortcut shortCut = m_ShortCutSelection.GetCreatedShortcut();
                    // Switching from one box to another while the popup is open commits whatever
                    // was built in the popup to the previous box, as if it had been confirmed,
                    // before the new box becomes the target.
                    m_ShortCutSelectionTextBox.OnButtonClickedData = shortCut;
                    m_ShortCutSelectionTextBox.Text = shortCut.ToString();
                }
            }

            // This textbox will be submittet when ShortCutSelectionForm is closed
            m_ShortCutSelectionTextBox = tb;

            // set preset
            m_ShortCutSelection.SetDefaultShortcut((JVShortcut)tb.OnButtonClickedData);

            // get location
            Point buttonLocationOnScreen = tb.Parent.PointToScreen(tb.Location);
            // tb.Location is relative to the box's parent, so it passes through screen coordinates
            // to reach this control's client space.
            Point buttonLocationOnControl = PointToClient(buttonLocationOnScreen);
            // Compares the box position, converted to this control's client coordinates, against
            // ClientRectangle. The popup is not opened when the point lies outside.
            if (ClientRectangle.Contains(buttonLocationOnControl) == false)
                // dont draw the window, if it would'nt be fully visible
                return;

            // The popup's right edge ends 2 px left of the box's right edge and its top sits 1 px
            // below the box. For example, a box at screen (300, 200) sized 120 by 20 and a popup
            // 150 wide give (300 + 120 - 150 - 2, 200 + 20 + 1) = (268, 221).
            Point selectTabletenPosLocation = new Point(buttonLocationOnScreen.X + tb.Width - m_ShortCutSelection.Width - 2,
                buttonLocationOnScreen.Y + tb.Height + 1);
            m_ShortCutSelection.Location = selectTabletenPosLocation;

            // Show, BringToFront and Activate put the popup above this control and give it focus,
            // so keyboard input goes to it and leaving it raises Deactivate.
            m_ShortCutSelection.Show();
            m_ShortCutSelection.BringToFront();
            m_ShortCutSelection.Activate();
        }

        /// <summary>
        /// Create and init the common property TLP
        /// </summary>
        private void CreateAndInitCommonPopertyTLP(Size tlpSize)
        {
            // Init tlp with two colmns
            m_CommonPopertyTLP = new JVConfigurationTLP(tlpSize,
                new ColumnStyle[]
                {
                    new ColumnStyle(SizeType.Percent, 65F),
                    new ColumnStyle(SizeType.Percent, 35F),
                });

            // Unlike the shortcut table, this one is docked before its rows are added; its width
            // is set again from tlpSize at the end and on every resize.
            CommonPropertyTab.Controls.Add(m_CommonPopertyTLP);

            m_CommonPopertyTLP.Dock = DockStyle.Fill;


            // Common Einstellungen
            m_CommonPopertyTLP.StartGroupRow(Resources.CommonSettingsGroupLabel, Resources.CommonPropertyTabToolTipText, null);

            // Check box rows carry no text of their own, since the label comes from the AddRow
            // label argument. Each control's Name is what SaveCommonPopertyTLPTab switches on.
            CheckBox cb = new CheckBox();
            cb.Checked = Settings.Default.OpenControlConfigAutomatically;
            cb.Name = m_strOpenControlConfigAutomatically;
            cb.Text = "";
            m_CommonPopertyTLP.AddRow<CheckBox>(SupportedRowControls.Checkbox, cb, Resources.OpenControlConfigAutomaticallyLabel, Resources.OpenControlConfigAutomaticallyToolTip);



            // create selection
            cb = new CheckBox();
            // CreateSelection and PathDelimiter come from the client state rather than
            // Settings.Default, so saving writes them into m_ActualClientState.
            cb.Checked = m_ActualClientState.CreateSelection;
            cb.Name = m_strCreateSelection;
            cb.Text = "";
            m_CommonPopertyTLP.AddRow<CheckBox>(SupportedRowControls.Checkbox, cb, Resources.state_CreateSelectionLabel, Resources.state_CreateSelectionToolTip);

            //---------------------------------------------------------------
            //LibraryManager Stuff
            //---------------------------------------------------------------
            // Path delimiter
            TextBox tb = new TextBox();
            tb.Name = m_strPathDelimiter;
            tb.Text = m_ActualClientState.PathDelimiter;
            m_CommonPopertyTLP.AddRow<TextBox>(SupportedRowControls.Textbox, tb, Resources.state_PathDelimiterLabel, Resources.state_PathDelimiterToolTip);

            // Search For counter
            tb = new TextBox();
            tb.Name = m_strSearchForCounter;
            // The counter is shown as text and parsed again on save, where anything outside 1 to
            // 100 falls back to 10.
            tb.Text = Settings.Default.SearchForComboBoxItemsCounter.ToString();
            m_CommonPopertyTLP.AddRow<TextBox>(SupportedRowControls.Textbox, tb, Resources.SearchForComboBoxItemCounterLabel, Resources.SearchForComboBoxItemCounterToolTip);

            m_CommonPopertyTLP.EndGroupRow();

            //---------------------------------------------------------------
            //User Settings Stuff
            //---------------------------------------------------------------
            m_CommonPopertyTLP.StartGroupRow(Resources.UserSettingsGroupLabel, Resources.UserSettingsGroupToolTip, null);

            tb = new TextBox();
            tb.Text = Settings.Default.Author;
            // An empty or missing stored author is replaced by a fixed placeholder name, and
            // saving then stores whatever the box holds, the placeholder included.
            if (String.IsNullOrEmpty(tb.Text))
                tb.Text = "Example Vendor Inc.";
            tb.Name = m_strAuthor;
            m_CommonPopertyTLP.AddRow<TextBox>(SupportedRowControls.Textbox, tb, Resources.AuthorLabel, Resources.AuthorToolTip);

            tb = new TextBox();
            // Company has no fallback, so a null setting leaves the box empty.
            tb.Text = Settings.Default.Company;
            tb.Name = m_strCompany;
            m_CommonPopertyTLP.AddRow<TextBox>(SupportedRowControls.Textbox, tb, Resources.CompanyLabel, Resources.CompanyToolTip);

            m_CommonPopertyTLP.EndGroupRow();


            //---------------------------------------------------------------
            // Sorting Order Stuff
            //---------------------------------------------------------------
            m_CommonPopertyTLP.StartGroupRow(Resources.SortingOrderGroupLabel, Resources.SortingOrderGroupToolTip, null);

            cb = new CheckBox();
            // The three sorting flags are read from SortingOrder here, but saving builds a new
            // JVSortingOrder from all three at once.
            cb.Checked = m_ActualClientState.SortingOrder.CaseSensitiveSorting;
            cb.Name = m_strCaseSensitiveSorting;
            cb.Text = "";
            m_CommonPopertyTLP.AddRow<CheckBox>(SupportedRowControls.Checkbox, cb, Resources.state_SortingOrder_CaseSensitiveSortingLabel, Resources.state_SortingOrder_CaseSensitiveSortingToolTip);

            cb = new CheckBox();
            cb.Checked = m_ActualClientState.SortingOrder.ControlsInFrontOfFolders;
            cb.Name = m_strControlsInFrontOfFolders;
            cb.Text = "";
            m_CommonPopertyTLP.AddRow<CheckBox>(SupportedRowControls.Checkbox, cb, Resources.state_SortingOrder_ControlsInFrontOfFoldersLabel, Resources.state_SortingOrder_ControlsInFrontOfFoldersToolTip);

            cb = new CheckBox();
            cb.Checked = m_ActualClientState.SortingOrder.DescendingOrder;
            cb.Name = m_strDescendingOrder;
            cb.Text = "";
            m_CommonPopertyTLP.AddRow<CheckBox>(SupportedRowControls.Checkbox, cb, Resources.state_SortingOrder_DescendingOrderLabel, Resources.state_SortingOrder_DescendingOrderToolTip);

            m_CommonPopertyTLP.EndGroupRow();


            // The width matches the tab's client width at build time and OnSizeChanged keeps it in
            // step; AutoScroll lets the tab scroll when the rows are taller than the tab.
            m_CommonPopertyTLP.Width = tlpSize.Width;
            CommonPropertyTab.AutoScroll = true;
        }

        #endregion Private Methods
        #region Public Methods

        /// <summary>
        /// Returns the native window handle for a host, creating it first if needed. With show
        /// true, CreateControl is used, which also covers visible child controls; otherwise
        /// CreateHandle creates only this control's handle. Visible is set either way, and
        /// IntPtr.Zero is returned if no handle exists afterwards.
        /// </summary>
        public IntPtr createHWND(bool show)
        {
            // Force creation of windows handle (at least)
            if (IsHandleCreated == false)
            {
                if (show)
                {
                    CreateControl();
                }
                else
                {
                    CreateHandle();
                }
            }

            Visible = show;

            if (IsHandleCreated)
            {
                return Handle;
            }
            else
            {
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Disposes the configuration by calling the Dispose() method. 
        /// This method and the Exit() method are "external" class members that can be called from another assembly to initiate cleanup.
        /// Use alternatively, since externally calling methods such as Application.Exit() wont work.
        /// </summary>
        public void DisposeConfiguration()
        {
            // The flag is raised only for the duration of Dispose(true), so the gated overrides do
            // their work, and it is lowered again afterwards. A nested call during that window
            // returns at once.
            if (!m_Disposed)
            {
                m_Disposed = true;
                Dispose(true);
                m_Disposed = false;
            }
        }


        #endregion Public Methods
        #region Event Handler

        protected override void OnSizeChanged(EventArgs e)
        {
            //TLP resizing
            base.OnSizeChanged(e);
            // The null checks matter because InitializeComponent sets Size before either table
            // exists, which already raises this event.
            if (m_ShortcutsTLP != null)
                m_ShortcutsTLP.Width = ShortcutsTab.ClientSize.Width;
            if (m_CommonPopertyTLP != null)
                m_CommonPopertyTLP.Width = CommonPropertyTab.ClientSize.Width;

        }


        #endregion Event Handler


        #region Interface JVLibMgrConfiguration
        public void BringWindowToFront()
        {
            // The timer is created once and reused across calls; its tick raises and shows the
            // window after the interval.
            if (m_BringWindowToFrontTimer == null)
            {
                m_BringWindowToFrontTimer = new Timer();
                m_BringWindowToFrontTimer.Interval = BringWindowToFrontInterval;
                m_BringWindowToFrontTimer.Tick += new EventHandler(BringWindowToFront_Async);
            }
            m_BringWindowToFrontTimer.Start();
        }

        private void BringWindowToFront_Async(Object sender, EventArgs e)
        {
            BringToFront();

            Show();

            // The timer stops itself after its first tick, so each Start acts as a one-shot delay.
            if (m_BringWindowToFrontTimer != null)
            {
                m_BringWindowToFrontTimer.Stop();
            }
        }

        public void ShowWindow(bool show)
        {
            if (show)
            {
                // BringToFront changes the z-order among sibling controls before Show makes this
                // control visible; hiding needs no reordering.
                BringToFront();
                Show();
            }
            else
            {
                Hide();
            }
        }

        public void SaveConfiguration()
        {
            if (!m_ConfigAlreadySaved)
            {
                m_ConfigAlreadySaved = true;

                try
                {
                    // Both tables are saved before Settings.Default.Save. A table that returns
                    // false is only logged and the other is still saved. An exception such as a
                    // failed cast skips Save entirely and is logged.
                    if (!SaveCommonPopertyTLPTab())
                        System.Diagnostics.Trace.WriteLine("SaveCommonPopertyTLPTab failed!");

                    if (!SaveShortcutsTLPTab())
                        System.Diagnostics.Trace.WriteLine("SaveShortcutsTLPTab failed!");

                    // Save changes
                    Settings.Default.Save();
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("SaveConfiguration Error: " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Saves the controll value of the tlp to the application settings
        /// </summary>
        /// <returns>succeeded?</returns>
        private bool SaveCommonPopertyTLPTab()
        {
            if (m_CommonPopertyTLP == null)
                return false;

            string[] arrFieldNames = null;
            Object[] arrFieldValues = null;
            int count = -1;
            // ReturnRows fills a name array and a value array with matching indexes and returns
            // how many entries are valid; a negative count returns false without touching
            // settings.
            count = m_CommonPopertyTLP.ReturnRows(out arrFieldNames, out arrFieldValues);
            if (count < 0)
                return false;

            // read the data from the tlp to different containers
            bool caseSensitiveSorting = false;
            // The sorting flags are gathered across the loop because JVSortingOrder is built once
            // afterwards, and a missing row leaves its flag false. The constructor takes case
            // sensitivity, then descending order, then controls first, which is not the row order.
            bool controlsInFrontOfFolders = false;
            bool descendingOrder = false;

            // read uiConfigFields
            for (int i = 0; i < count; i++)
            {
                switch (arrFieldNames[i])
                {
                    case m_strAuthor:
                    case m_strCompany:
                        // The name is used directly as the Settings.Default key. The casts expect
                        // a string from text box rows and a bool from check box rows, and a
                        // mismatch throws out to SaveConfiguration's catch.
                        Settings.Default[arrFieldNames[i]] = (String)arrFieldValues[i];
                        break;

                    case m_strOpenControlConfigAutomatically:
                    case m_strUseLastUsedUserSettings:
                        Settings.Default[arrFieldNames[i]] = (bool)arrFieldValues[i];
                        break;

                    // ClientState
                    case (m_strCreateSelection):
                        m_ActualClientState.CreateSelection = (bool)arrFieldValues[i];
                        break;

                    // LibMgr Settings
                    case m_strPathDelimiter:
                        m_ActualClientState.PathDelimiter = (String)arrFieldValues[i];
                        break;

                    // LibMgr Sorting Order
                    case (m_strCaseSensitiveSorting):   caseSensitiveSorting = (bool)arrFieldValues[i];
                        break;
                    case (m_strControlsInFrontOfFolders): controlsInFrontOfFolders = (bool)arrFieldValues[i];
                        break;
                    case (m_strDescendingOrder): descendingOrder = (bool)arrFieldValues[i];
                        break;
                    //other
                    // Search for counter
                    case m_strSearchForCounter:
                        UInt16 searchForCounter;
                        // The text is parsed as UInt16 and kept only if it lies between 1 and 100:
                        // "25" stores 25, while "0", "150", "-3" and "abc" all store 10.
                        if (UInt16.TryParse((String)arrFieldValues[i], out searchForCounter) && 0 < searchForCounter && 100 >= searchForCounter)
                            Settings.Default.SearchForComboBoxItemsCounter = searchForCounter;
                        else
                            Settings.Default.SearchForComboBoxItemsCounter = 10;
                        break;
                    default:
                        // Unnamed rows are skipped silently; any other unmatched name is logged
                        // and ignored.
                        if (!String.IsNullOrEmpty(arrFieldNames[i]))
                            System.Diagnostics.Trace.WriteLine("SaveCommonPopertyTLPTab: Unknown control (Name: " + arrFieldNames[i] + ") founded!!!");
                        break;
                }
            }

            // create lib mng selection options
            m_ActualClientState.SortingOrder = new JVSortingOrder(caseSensitiveSorting, descendingOrder, controlsInFrontOfFolders);

            // Save global Changes
            Settings.Default.LastClientState = m_ActualClientState;

            // LastClientState now holds the updated state, but nothing reaches disk until
            // SaveConfiguration calls Settings.Default.Save.
            return true;
        }

        /// <summary>
        /// Saves the controll value of the tlp to the application settings
        /// </summary>
        /// <returns>succeeded?</returns>
        private bool SaveShortcutsTLPTab()
        {
            if (m_ShortcutsTLP == null)
                return false;

            String[] arrFieldNames = null;
            Object[] arrFieldValues = null;
            int count = -1;

            // Every row name is used as a Settings.Default key and every value is cast to
            // JVShortcut, so this table must hold only shortcut rows whose names match existing
            // settings.
            count = m_ShortcutsTLP.ReturnRows(out arrFieldNames, out arrFieldValues);
            if (count < 0)
                return false;

            for (int i = 0; i < count; ++i)
                Settings.Default[arrFieldNames[i]] = (JVShortcut)arrFieldValues[i];
            return true;
        }
        #endregion
        #region Form Elements

        /// <summary>
        /// InitializeComponent adds no components, so this stays null here; Dispose(bool) checks
        /// for that.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button bDefaultConfig;
        private System.Windows.Forms.GroupBox ConfigBox;
        private System.Windows.Forms.TabControl ConfigTabControl;
        private System.Windows.Forms.TabPage CommonPropertyTab;
        private System.Windows.Forms.TabPage ShortcutsTab;
        #endregion
        #region Component Designer generated code

        /// <summary>
        /// Designer layout: a Default button anchored top-right inside a group box that fills this
        /// control, above a tab control anchored on all sides that holds the Common and Shortcuts
        /// pages. The minimum size is 350 by 250.
        /// </summary>
        private void InitializeComponent()
        {
            this.bDefaultConfig = new System.Windows.Forms.Button();
            this.ConfigBox = new System.Windows.Forms.GroupBox();
            this.ConfigTabControl = new System.Windows.Forms.TabControl();
            this.CommonPropertyTab = new System.Windows.Forms.TabPage();
            this.ShortcutsTab = new System.Windows.Forms.TabPage();
            this.ConfigBox.SuspendLayout();
            this.ConfigTabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // bDefaultConfig
            // 
            this.bDefaultConfig.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bDefaultConfig.Location = new System.Drawing.Point(357, 19);
            this.bDefaultConfig.Name = "bDefaultConfig";
            this.bDefaultConfig.Size = new System.Drawing.Size(76, 25);
            this.bDefaultConfig.TabIndex = 1;
            this.bDefaultConfig.Text = "&Default";
            this.bDefaultConfig.UseVisualStyleBackColor = true;
            this.bDefaultConfig.Click += new System.EventHandler(this.bDefaultConfig_Click);
            // 
            // ConfigBox
            // 
            this.ConfigBox.Controls.Add(this.bDefaultConfig);
            this.ConfigBox.Controls.Add(this.ConfigTabControl);
            this.ConfigBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ConfigBox.Location = new System.Drawing.Point(5, 5);
            this.ConfigBox.Margin = new System.Windows.Forms.Padding(0);
            this.ConfigBox.Name = "ConfigBox";
            this.ConfigBox.Size = new System.Drawing.Size(440, 293);
            this.ConfigBox.TabIndex = 0;
            this.ConfigBox.TabStop = false;
            this.ConfigBox.Text = "Configuration";
            // 
            // ConfigTabControl
            // 
            this.ConfigTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ConfigTabControl.Controls.Add(this.CommonPropertyTab);
            this.ConfigTabControl.Controls.Add(this.ShortcutsTab);
            this.ConfigTabControl.Location = new System.Drawing.Point(5, 33);
            this.ConfigTabControl.Name = "ConfigTabControl";
            this.ConfigTabControl.SelectedIndex = 0;
            this.ConfigTabControl.Size = new System.Drawing.Size(429, 254);
            this.ConfigTabControl.TabIndex = 0;
            // 
            // CommonPropertyTab
            // 
            this.CommonPropertyTab.BackColor = System.Drawing.SystemColors.Window;
            this.CommonPropertyTab.Location = new System.Drawing.Point(4, 22);
            this.CommonPropertyTab.Name = "CommonPropertyTab";
            this.CommonPropertyTab.Padding = new System.Windows.Forms.Padding(3);
            this.CommonPropertyTab.Size = new System.Drawing.Size(421, 228);
            this.CommonPropertyTab.TabIndex = 1;
            this.CommonPropertyTab.Text = "Common";
            // 
            // ShortcutsTab
            // 
            this.ShortcutsTab.BackColor = System.Drawing.SystemColors.Window;
            this.ShortcutsTab.Location = new System.Drawing.Point(4, 22);
            this.ShortcutsTab.Name = "ShortcutsTab";
            this.ShortcutsTab.Padding = new System.Windows.Forms.Padding(3);
            this.ShortcutsTab.Size = new System.Drawing.Size(421, 228);
            this.ShortcutsTab.TabIndex = 2;
            this.ShortcutsTab.Text = "Shortcuts";
            // 
            // JVLibMgrConfiguration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ConfigBox);
            this.DoubleBuffered = true;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.MinimumSize = new System.Drawing.Size(350, 250);
            this.Name = "JVLibMgrConfiguration";
            this.Padding = new System.Windows.Forms.Padding(5);
            this.Size = new System.Drawing.Size(450, 303);
            this.ConfigBox.ResumeLayout(false);
            this.ConfigTabControl.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion Component Designer generated code
    }
}
