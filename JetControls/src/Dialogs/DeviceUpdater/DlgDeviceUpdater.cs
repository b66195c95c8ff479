/*
 * Lets the user pick CAB installation files and send the selected one to a device, either over
 * Ethernet through a background worker and a COM callback sink, or by copying it into a folder on
 * a memory card or USB stick. The constructor wraps the unmanaged sink pointer and builds the
 * worker. OnLoad restores the saved settings and starts a 5-second timer that probes the selected
 * IP address while the connection state is NoConnection. RearrangeView recomputes the Update
 * button and the timer after nearly every UI change, and BtnExecuteClick checks the CAB and then
 * branches on _lastUsedState. The public Invoke_ methods move calls onto the UI thread with
 * BeginInvoke. On close, the settings are saved, the timer is disposed, the worker gets a
 * RemoveAllRequests request and the telnet connection is closed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Solnolia.Common;
using Solnolia.Common.COM;
using Solnolia.Common.Components.AsyncService;
using Solnolia.Common.Contracts.Deployment;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Controls.Configuration;
using Solnolia.Controls.Properties;
using Solnolia.JVWorkspaceModel;
using ResFile = Solnolia.Common.DataTypes.Resources.ResFile;
namespace Solnolia.Controls.Dialogs.DeviceUpdater
{
    [ComVisible(false)]
    public partial class DlgDeviceUpdater : StorableForm
    {
        #region Constructor
        /// <summary>
        /// Takes a raw IUnknown pointer to the callback sink. With IntPtr.Zero, both the sink and
        /// the worker stay null, and the dialog still opens.
        /// </summary>
        public DlgDeviceUpdater(IntPtr iUnknownSinkPtr)
        {
            // The wait cursor stays on until OnLoad sets it back to the default as its last step.
            Cursor.Current = Cursors.WaitCursor;

            _toolTip = null;
            _testDeviceConnection = null;
            _worker = null;
            InitializeComponent();

            // The tooltip is created after InitializeComponent, and OnLoad sets its delays.
            _toolTip = new ToolTip();

            // Starting in NoConnection is what lets the timer tick probe the device until some
            // caller sets another state through UpdateViewConnState.
            _updateState = ConnectionState.NoConnection;
            // With a zero pointer, CheckEthernetConnection returns early because _worker is null,
            // and UpdateEhternetDevice refuses with "No device connection available."
            SetCallbackSink(iUnknownSinkPtr);

            // Cleanup is tied to Closed, not FormClosing, so it runs only after OnBeforeClosing
            // can no longer cancel the close.
            Closed += OnClosed;
        }

        /// <summary>
        /// The order matters: the saved state fills the lists and picks the tab first, then the
        /// timer starts, and then the column widths are set from the final list width.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            try
            {
                // If this switches the tab, the page-changed handler runs RearrangeView while
                // _testDeviceConnection is still null, so the timer branch in that method does
                // nothing yet.
                InitOldUserState();

                // All values are in milliseconds: a tooltip stays up for 10 s, appears after 1 s,
                // and reappears 0.5 s after the previous one.
                _toolTip.AutoPopDelay = 10000;
                _toolTip.InitialDelay = 1000;
                _toolTip.ReshowDelay = 500;
                _toolTip.ShowAlways = true;

                // This is a System.Windows.Forms timer, so its Tick runs on the UI thread and may
                // touch controls directly.
                StartTimer();

                // Automatic sizing is turned off, and the resize handler is called by hand so the
                // Path column fills the space beside the fixed Version column.
                _listViewCabFiles.AutoResizeColumns(ColumnHeaderAutoResizeStyle.None);
                ListViewCabFilesResize(null, EventArgs.Empty);

                // Remove is only usable when the restored list has at least one CAB entry.
                _btnRemoveCabFile.Enabled = _listViewCabFiles.Items.Count > 0;

                Cursor.Current = Cursors.Default;
            }
            catch (Exception exception)
            {
                // Any failure during loading is wrapped and thrown again, so the code that opened
                // the dialog sees it.
                throw new ApplicationException("Error: Cannot create UpdateDeviceDialog!", exception);
            }
        }

        /// <summary>
        /// _closed is set first, so a tick that is already queued returns at once instead of
        /// working on a closing form.
        /// </summary>
        private void OnClosed(object sender, EventArgs e)
        {
            _closed = true;
            // The settings are saved here, before the controls are disposed, because SaveUserState
            // reads their values.
            SaveUserState();
            CabFile.CleanUpTempFolder();

            if (_testDeviceConnection != null)
            {
                _testDeviceConnection.Stop();
                _testDeviceConnection.Dispose();
                _testDeviceConnection = null;
            }

            if (_worker != null)
            {
                // Queues a RemoveAllRequests request for the worker and then drops this form's
                // reference to it.
                _worker.Add(new AsyncServiceRequest(BasicServiceType.RemoveAllRequests, 10));
                _worker = null;
            }

            if (_callbackSink != null)
            {
                // The telnet connection is closed through the COM sink, and the sink reference is
                // then cleared.
                _callbackSink.CloseTelnetConnection();
                _callbackSink = null;
            }
        }

        /// <summary>
        /// Asks for confirmation only while the progress bar of the active tab is visible.
        /// Switching tabs is blocked in that state, so the bar checked here belongs to the running
        /// operation; choosing Cancel keeps the form open.
        /// </summary>
        private void OnBeforeClosing(object sender, FormClosingEventArgs e)
        {
            if (!ActiveProgressBar.Visible) return;
            DialogResult res = MessageBox.Show(Resources.UpdateDeviceView_An_update_was_started__Do_you_really_want_to_close_the_window_now, Resources.UpdateDeviceView_Text_Update_Device, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            if (res == DialogResult.Cancel)
                e.Cancel = true;
        }

        /// <summary>
        /// Every 5000 ms the tick reads the state and acts only on NoConnection.
        /// CheckEthernetConnection then queues a probe when the IP is valid; when it is invalid, it
        /// returns false, and UpdateConnectionStatus refreshes the view.
        /// </summary>
        private void StartTimer()
        {
            _testDeviceConnection = new Timer { Interval = ConnectionTestIntervall };
            _testDeviceConnection.Tick += (s, e) =>
            {
                if (_closed) return;
                // The state is copied into a local first, because the UpdateViewConnState setter
                // may change the field while the switch is running.
                ConnectionState state = _updateState;
                switch (state)
                {
                    case ConnectionState.NoConnection:
                        if (!CheckEthernetConnection())
                            UpdateConnectionStatus();
                        break;
                }
            };
            _testDeviceConnection.Start();
        }

        /// <summary>
        /// Counts repeated probes of the same IP address. CheckEthernetConnection resets it to 0
        /// when the selected address changes and adds one otherwise; ResetConnectionTimes lets
        /// outside callers reset it too.
        /// </summary>
        public uint TryConnectionTimes { get; private set; }

        public void ResetConnectionTimes()
        {
            TryConnectionTimes = 0;
        }

        #endregion

        #region Nested type: CheckCabFileResult

        /// <summary>
        /// Result of CheckSelectedDirectory. BtnExecuteClick turns each value other than Ok into
        /// its own error message.
        /// </summary>
        private enum CheckCabFileResult
        {
            Ok,
            IsNull,
            DoesNotExist,
            ContainsNotAllNeededFiles
        }

        #endregion

        #region Nested type: LastUsedConnection

        /// <summary>
        /// The tab that RearrangeView last handled. BtnExecuteClick branches on it, and while it is
        /// still unknown no update runs.
        /// </summary>
        private enum LastUsedConnection
        {
            unknown,
            Ethernet,
            StorageCard
        }

        #endregion

        #region Nested type: ProgressBarProgressDelegate

        /// <summary>
        /// Delegate type used with BeginInvoke to send a percentage to SetProgressBarProgress on
        /// the UI thread.
        /// </summary>
        [ComVisible(false)]
        public delegate void ProgressBarProgressDelegate(int procentsDone);

        #endregion

        #region Nested type: ProgressBarVisibleDelegate

        /// <summary>
        /// Delegate type used with BeginInvoke to show or hide the active progress bar on the UI
        /// thread.
        /// </summary>
        [ComVisible(false)]
        public delegate void ProgressBarVisibleDelegate(bool visible);

        #endregion

        #region Nested type: ShowMessageBoxDelegate

        /// <summary>
        /// Delegate type for ShowMessageBox. It returns a DialogResult, so Invoke_Messagebox can
        /// get the result back through EndInvoke.
        /// </summary>
        [ComVisible(false)]
        public delegate DialogResult ShowMessageBoxDelegate(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon);

        #endregion

        #region Nested type: UpdateConnectionStatusDelegate

        /// <summary>
        /// Delegate type used with BeginInvoke to send status text and the Update button state to
        /// the UI thread.
        /// </summary>
        [ComVisible(false)]
        public delegate void UpdateConnectionStatusDelegate(string text, bool enableInstallBtn);

        #endregion

        #region Members

        /// <summary>
        /// The IP address that was probed last. CheckEthernetConnection compares it with the
        /// current selection to decide whether to reset TryConnectionTimes or add one to it.
        /// </summary>
        private JVIPAdress LastSelectedIpAdress { get; set; }

        /// <summary>
        /// Two levels above the executable's folder, plus CE. For example, an executable in
        /// C:\App\bin gives C:\CE after GetFullPath resolves the "..". It is used only while no
        /// last-browsed folder is stored.
        /// </summary>
        private readonly string _defaultCabFileSourceFolder = System.IO.Path.GetFullPath(System.IO.Path.GetDirectoryName(Application.ExecutablePath) + @"\..\..\CE");

        private LastUsedConnection _lastUsedState;
        /// <summary>
        /// Name of the FTP subfolder. It is used in the destination URL and also passed to the copy
        /// request.
        /// </summary>
        private const string TempFolder = "Flash";
        private bool _closed;
        private IJVSCallbackSink _callbackSink;
        private DeviceUpdaterWorker _worker;
        private Timer _testDeviceConnection;
        private const int ConnectionTestIntervall = 5000;
        private readonly ToolTip _toolTip;
        /// <summary>
        /// Set from outside through UpdateViewConnState. The tick acts only on NoConnection, and
        /// RearrangeView checks it for Connected when switching to the Ethernet tab.
        /// </summary>
        private ConnectionState _updateState;

        /// <summary>
        /// Page 0 is the Ethernet tab and page 1 is the memory card tab, in the order in which the
        /// designer adds them.
        /// </summary>
        private bool IsEthernetTarget { get { return _tabUpdateTarget.SelectedTabPageIndex == 0; } }

        private bool IsStorageCardTarget { get { return _tabUpdateTarget.SelectedTabPageIndex == 1; } }
        #endregion

        #region Methods

        /// <summary>
        /// Works out the Update button state from scratch each time: it starts from false, applies
        /// the rules of the current tab, and finally requires a valid selected CAB. It also notices
        /// tab switches through _lastUsedState and then clears the status text and starts or stops
        /// the probe timer.
        /// </summary>
        private void RearrangeView()
        {
            _btnExecute.Enabled = false;

            // A snapshot taken before any change, so the code below can tell whether this call
            // moved to a different tab.
            LastUsedConnection lastUsedState = _lastUsedState;
            if (IsStorageCardTarget)
            {
                if (_lastUsedState != LastUsedConnection.StorageCard)
                {
                    if ((_tabUpdateTarget != null) && (_tabUpdateTarget.SelectedTabPageIndex != 1))
                    {
                        _tabUpdateTarget.SelectedTabPageIndex = 1;
                    }
                    _lastUsedState = LastUsedConnection.StorageCard;
                }
                // For a memory card, the path must be non-blank, must exist as a directory (a
                // drive root such as E:\ counts) and a valid CAB must be selected.
                if (_tbEditStorageCardTarget.Text.Trim().Length > 0 && System.IO.Directory.Exists(_tbEditStorageCardTarget.Text.Trim()) && SelectedCabFile != null && SelectedCabFile.IsValid)
                {
                    _btnExecute.Enabled = true;
                }
            }
            else if (IsEthernetTarget)
            {
                // A first value taken from IP validity. The branches below may replace it.
                _btnExecute.Enabled = SelectedIpAddress.IsValid;
                if (_lastUsedState != LastUsedConnection.Ethernet)
                {
                    if ((_tabUpdateTarget != null) && (_tabUpdateTarget.SelectedTabPageIndex != 0))
                    {
                        _tabUpdateTarget.SelectedTabPageIndex = 0;
                    }
                    // When the Ethernet tab is entered, the button follows the connection state
                    // and is enabled only when it is Connected.
                    _btnExecute.Enabled = _updateState == ConnectionState.Connected;
                    _lastUsedState = LastUsedConnection.Ethernet;
                }

                // When either radio has a target, the button is set to enabled whatever the
                // earlier lines decided.
                if (_radioDeployTarget.Checked && _tbDeploymentTarget.Text.Trim().Length > 0)
                {
                    _btnExecute.Enabled = true;
                }
                else if (_radioOtherDevice.Checked && _lbOtherDevices.SelectedIndex > -1)
                {
                    _btnExecute.Enabled = true;
                }
            }

            //first time lastusedState is unknown
            if (lastUsedState != _lastUsedState)
            {
                // After a tab switch, including the first call when the state was unknown, the
                // status box of the newly active tab is cleared.
                if (IsEthernetTarget)
                {
                    _tbConnectionStatusEthernet.Text = string.Empty;
                }
                else
                {
                    _tbConnectionStatusMemoryCard.Text = string.Empty;
                }

                // The probe timer runs only while the Ethernet tab is in use. Setting Enabled to
                // true has the same effect as Start.
                if (_testDeviceConnection != null)
                {
                    if (_lastUsedState == LastUsedConnection.Ethernet)
                    {
                        _testDeviceConnection.Enabled = true;
                    }
                    else
                    {
                        _testDeviceConnection.Stop();
                    }
                }
            }

            // Final check: without a valid selected CAB, Update is disabled on either tab.
            if ((SelectedCabFile == null) || (!SelectedCabFile.IsValid))
            {
                _btnExecute.Enabled = false;
            }
        }

        /// <summary>
        /// Wraps the unmanaged pointer in a managed object with Marshal.GetObjectForIUnknown.
        /// Because of "as", an object without IJVSCallbackSink gives a null sink, but a worker is
        /// still created; UpdateEhternetDevice then stops at its null-sink check. Errors are shown
        /// in a message box and not thrown again.
        /// </summary>
        public void SetCallbackSink(IntPtr iUnknownSinkPtr)
        {
            try
            {
                if (iUnknownSinkPtr.Equals(IntPtr.Zero))
                {
                    return;
                }

                _callbackSink = Marshal.GetObjectForIUnknown(iUnknownSinkPtr) as IJVSCallbackSink;
                _worker = new DeviceUpdaterWorker(this, _callbackSink);
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Pos2: {0}", ex));
            }
        }

        /// <summary>
        /// Loads the saved settings into the controls in this order: CAB list, memory card folder,
        /// autorun flag, device list, tab, project deployment target. Saved CAB entries are stored
        /// as DisplayName, so building new CabFile(DisplayName) must give an equivalent item again.
        /// </summary>
        private void InitOldUserState()
        {
            // The selection is cleared before the list is refilled. The selected item is chosen
            // again only after every entry has been added.
            SelectedCabFile = null;

            if (Settings.Default.UpdateDevicePathsToCapFile != null)
            {
                CabFile currentCfItem = null;
                SerializableStringList pathToCapFiles = (Settings.Default.UpdateDevicePathsToCapFile);
                foreach (string folder in pathToCapFiles)
                {
                    CabFile cfItem = new CabFile(folder);

                    // Thanks to short-circuit evaluation, invalid entries never reach the list,
                    // and AddCabFileItem returns false for duplicates, so those are never chosen
                    // as the selection either.
                    if (cfItem.IsValid && AddCabFileItem(cfItem))
                    {
                        // The stored selection is matched by DisplayName, ignoring case.
                        if (cfItem.DisplayName.Equals(Settings.Default.UpdateDeviceSelectedDevice, StringComparison.OrdinalIgnoreCase))
                        {
                            currentCfItem = cfItem;
                        }
                    }
                }
                // Stays null when no entry matched, so no CAB is selected.
                SelectedCabFile = currentCfItem;
            }

            _tbEditStorageCardTarget.Text = Settings.Default.UpdateDeviceSelectedFolder;

            _cbCreateAutorunStorageCard.Checked = Settings.Default.UpdateDeviceCreateAutoRun;

            JVIPAdressList ipAdressList = Settings.Default.UpdateDeviceLastIPList;
            if (ipAdressList != null && ipAdressList.IPAdressArray != null && ipAdressList.IPAdressArray.Count > 0)
            {
                foreach (JVIPAdress device in ipAdressList.IPAdressArray)
                {
                    _lbOtherDevices.Items.Add(device);
                }
                // An index that is out of range falls back to the first entry; for example, a
                // stored 5 with three devices selects index 0.
                uint iLastSelectedIndex = Settings.Default.UpdateDeviceLastIPListLAstSelectedIndex;
                if (iLastSelectedIndex < _lbOtherDevices.Items.Count)
                {
                    // Setting SelectedIndex raises the designer-wired SelectedIndexChanged
                    // handler, which runs CheckEthernetConnection.
                    _lbOtherDevices.SelectedIndex = (int)iLastSelectedIndex;
                }
                else
                {
                    _lbOtherDevices.SelectedIndex = 0;
                }
            }

            // The stored flag picks the tab: true selects page 0 (Ethernet) and false selects page
            // 1 (memory card).
            _tabUpdateTarget.SelectedTabPageIndex = Settings.Default.UpdateDeviceEthernetConn ? 0 : 1;

            if (SelectedCabFile != null)
            {
                CheckCabFileResult resTmp;
                CheckSelectedDirectory(SelectedCabFile, IsEthernetTarget, out resTmp);
            }

            // Uses the same rule as DeployTargetInfo: the active project must deploy to a Device,
            // and its FTP user, password and host must form a valid address.
            Guid id = Model.Instance.GetActiveProjectGuid();

            bool bDeviceFound = false;
            if (id != Guid.Empty)
            {
                IDeploymentOptions depl = Model.Instance.GetDeploymentSettings(id);
                if ((depl != null) && (depl.GetTargetType() == Common.Contracts.Enum.DeploymentTargetType.Device))
                {
                    JVIPAdress ip = new JVIPAdress(depl.GetFTP_UserID(), depl.GetFTP_Password(), depl.GetFTP_HostName());
                    if (ip.IsValid)
                    {
                        bDeviceFound = true;
                        // Checking this radio raises RadioEthernetTargetCheckedChanged, which
                        // reads Text and Tag again from DeployTargetInfo.
                        _radioDeployTarget.Checked = true;
                        _radioDeployTarget.Enabled = true;
                        _tbDeploymentTarget.Text = ip.ToString();
                        _tbDeploymentTarget.Tag = ip;
                    }
                }
            }

            // Without a usable project target, the dialog is forced into other-device mode and the
            // project radio cannot be chosen.
            if (!bDeviceFound)
            {
                _radioOtherDevice.Checked = true;
                _tbDeploymentTarget.Text = string.Empty;
                _radioDeployTarget.Enabled = false;
            }
        }

        /// <summary>
        /// Called when the form closes and after a successful memory card copy. The selected CAB
        /// name and the folder are written only when they are present or exist, so a missing value
        /// keeps the previously stored one.
        /// </summary>
        private void SaveUserState()
        {
            if (SelectedCabFile != null)
            {
                Settings.Default.UpdateDeviceSelectedDevice = SelectedCabFile.DisplayName;
            }

            if (Settings.Default.UpdateDevicePathsToCapFile == null)
            {
                Settings.Default.UpdateDevicePathsToCapFile = new SerializableStringList();
            }
            // The stored path list is rebuilt from the current list view rows in display order, so
            // removed rows are gone the next time.
            Settings.Default.UpdateDevicePathsToCapFile.Clear();
            foreach (ListViewItem item in _listViewCabFiles.Items)
            {
                CabFile cfItem = item.Tag as CabFile;
                if (cfItem != null)
                {
                    Settings.Default.UpdateDevicePathsToCapFile.Add(cfItem.DisplayName);
                }
            }


            if (!string.IsNullOrEmpty(_tbEditStorageCardTarget.Text) && System.IO.Directory.Exists(_tbEditStorageCardTarget.Text))
            {
                Settings.Default.UpdateDeviceSelectedFolder = _tbEditStorageCardTarget.Text;
            }

            Settings.Default.UpdateDeviceCreateAutoRun = _cbCreateAutorunStorageCard.Checked;

            // With no devices in the list, both the stored list and the stored index are left as
            // they were.
            if (_lbOtherDevices.Items.Count > 0)
            {
                JVIPAdressList ipAdressList = new JVIPAdressList() { IPAdressArray = new List<JVIPAdress>() };
                foreach (object o in _lbOtherDevices.Items)
                {
                    JVIPAdress ipAdress = o as JVIPAdress;
                    if (ipAdress != null)
                    {
                        ipAdressList.IPAdressArray.Add(ipAdress);
                    }
                }
                Settings.Default.UpdateDeviceLastIPList = ipAdressList;

                if (_lbOtherDevices.SelectedIndex >= 0)
                {
                    Settings.Default.UpdateDeviceLastIPListLAstSelectedIndex = (uint)_lbOtherDevices.SelectedIndex;
                }
                else
                {
                    Settings.Default.UpdateDeviceLastIPListLAstSelectedIndex = 0;
                }
            }

            Settings.Default.UpdateDeviceEthernetConn = IsEthernetTarget;
            // Nothing is written to disk until this call. The last-browsed folder set by
            // ShowBrowseForCabFileDialog is saved here as well.
            Settings.Default.Save();
        }

        /// <summary>
        /// Follows the selected tab. Tab changes are cancelled while a bar is visible, so the bar
        /// stays the same during an operation.
        /// </summary>
        private ProgressBar ActiveProgressBar { get { return _tabUpdateTarget.SelectedTabPageIndex == 0 ? _ProgressBar1 : _ProgressBar2; } }

        /// <summary>
        /// BeginInvoke returns at once, so the change may not have happened yet when this method
        /// returns to a background caller.
        /// </summary>
        public void Invoke_SetProgressBarVisible(bool visible)
        {
            if (ActiveProgressBar.InvokeRequired)
            {
                ProgressBarVisibleDelegate delEvent = SetProgressBarVisible;
                BeginInvoke(delEvent, new object[] { visible });
            }
            else
            {
                SetProgressBarVisible(visible);
            }
        }

        /// <summary>
        /// While the bar is shown, the Ethernet target controls are disabled so the user cannot
        /// change the target during an update.
        /// </summary>
        private void SetProgressBarVisible(bool visible)
        {
            ActiveProgressBar.Visible = visible;
            _radioDeployTarget.Enabled = !visible;
            _radioOtherDevice.Enabled = !visible;
            _btnDelOtherDevice.Enabled = !visible;
            _btnAddOtherDevice.Enabled = !visible;
        }

        /// <summary>
        /// Values outside 1 to 100 are ignored, including 0. With Minimum 10, Maximum 60 and 33%,
        /// the range is 50, 50 × 33 × 0.01 = 16.5, the ceiling is 17, and the bar gets 27.
        /// </summary>
        private void SetProgressBarProgress(int procentsDone)
        {
            if ((procentsDone < 1) || (procentsDone > 100))
            {
                return;
            }
            int difference = ActiveProgressBar.Maximum - ActiveProgressBar.Minimum;
            double factor = difference * procentsDone * 0.01;
            int newValue = (int)Math.Ceiling(factor) + ActiveProgressBar.Minimum;
            ActiveProgressBar.Value = newValue;
        }

        /// <summary>
        /// Both progress bars belong to this form's thread, so checking _ProgressBar1 also answers
        /// the question for the storage card bar.
        /// </summary>
        public void Invoke_SetProgressBarProgress(int procentsDone)
        {
            if (_ProgressBar1.InvokeRequired)
            {
                ProgressBarProgressDelegate delEvent = SetProgressBarProgress;
                BeginInvoke(delEvent, new object[] { procentsDone });
            }
            else
            {
                SetProgressBarProgress(procentsDone);
            }
        }

        #region Events
        #region Methods

        /// <summary>
        /// checkOnlyCabFile is IsEthernetTarget at the callers: the Ethernet path needs only the
        /// CAB file, while the memory card path also needs the autorun files.
        /// </summary>
        private void CheckSelectedDirectory(CabFile cfItem, bool checkOnlyCabFile, out CheckCabFileResult result)
        {
            if (cfItem == null)
            {
                result = CheckCabFileResult.IsNull;
                return;
            }

            if (!cfItem.IsValid)
            {
                result = CheckCabFileResult.DoesNotExist;
            }
            else if (!DirectoryContainsAllValidFiles(cfItem, checkOnlyCabFile, false))
            {
                result = CheckCabFileResult.ContainsNotAllNeededFiles;
            }
            else
            {
                result = CheckCabFileResult.Ok;
            }
        }

        /// <summary>
        /// Returns false for a null item. The warning box appears only when files are missing and
        /// showWarning is true.
        /// </summary>
        private bool DirectoryContainsAllValidFiles(CabFile cfItem, bool checkOnlyCabFile, bool showWarning)
        {
            if (cfItem == null)
            {
                return false;
            }

            bool ok = CabFile.ContainsAllRequiredFiles(cfItem.Folder, checkOnlyCabFile);

            if (!ok && showWarning)
            {
                MessageBox.Show(Resources.UpdateDeviceView_DirectoryContainsAllValidFiles_The_selected_directory_does_not_contain_all_necessary_files_to_update_a_device, Resources.UpdateDeviceView_Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            return ok;
        }

        /// <summary>
        /// Returns true only when a new row was added. Duplicates are found with CabFile.Equals; in
        /// that case itemFound is the argument itself, and the SelectedCabFile setter then finds
        /// the equal existing row. Both paths refresh the Remove button and the view.
        /// </summary>
        private bool AddCabFileItem(CabFile cabfileItem, bool selectNewItem = false)
        {
            if (cabfileItem == null)
            {
                return false;
            }
            CabFile itemFound = (from ListViewItem item in _listViewCabFiles.Items 
                                 select item.Tag as CabFile 
                                 into cfItem 
                                 where cfItem != null && cfItem.Equals(cabfileItem) 
                                 select cabfileItem).FirstOrDefault();
            if (itemFound == null)
            {
                // The first cell goes to the Path column and the second to the Version column. The
                // CabFile is kept in Tag, which SelectedCabFile and SaveUserState read back.
                ListViewItem newItem = new ListViewItem(new[] { cabfileItem.DisplayName, cabfileItem.Version })
                {
                    Tag = cabfileItem
                };
                _listViewCabFiles.Items.Add(newItem);
                if (selectNewItem)
                {
                    SelectedCabFile = cabfileItem;
                }
                this._btnRemoveCabFile.Enabled = _listViewCabFiles.Items.Count > 0;
                RearrangeView();
                return true;
            }
            if (selectNewItem)
            {
                SelectedCabFile = itemFound;
            }
            this._btnRemoveCabFile.Enabled = _listViewCabFiles.Items.Count > 0;
            RearrangeView();
            return false;
        }

        #endregion

        #region Methods

        /// <summary>
        /// A file that does not give a valid CabFile is dropped without any message.
        /// </summary>
        private void BtnAddCabFileClick(object sender, EventArgs e)
        {
            string fileName;
            if (ShowBrowseForCabFileDialog(out fileName) != DialogResult.OK)
            {
                return;
            }
            Cursor.Current = Cursors.WaitCursor;
            CabFile cfItem = new CabFile(fileName);
            if (cfItem.IsValid)
            {
                AddCabFileItem(cfItem, true);
                _listViewCabFiles.Focus();
            }
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Removes the row equal to the selection and then selects a neighbour. Example: with A, B,
        /// C and B selected, i goes from 1 to 0 and A is selected; removing A keeps i at 0, so B
        /// (now first) is selected. An empty list leaves nothing selected.
        /// </summary>
        private void BtnRemoveCabFileClick(object sender, EventArgs e)
        {
            if (SelectedCabFile == null)
            {
                return;
            }
            CabFile newItem = null;
            for (int i = 0; i < _listViewCabFiles.Items.Count; i++)
            {
                CabFile cfItem = _listViewCabFiles.Items[i].Tag as CabFile;
                if ((cfItem == null) || (!SelectedCabFile.Equals(cfItem)))
                {
                    continue;
                }
                _listViewCabFiles.Items.RemoveAt(i);
                if (_listViewCabFiles.Items.Count <= 0)
                {
                    break;
                }
                if (i > 0)
                {
                    i--;
                }
                newItem = _listViewCabFiles.Items[i].Tag as CabFile;
                break;
            }
            SelectedCabFile = newItem;
            this._btnRemoveCabFile.Enabled = _listViewCabFiles.Items.Count > 0;
            RearrangeView();
        }

        /// <summary>
        /// Version keeps 100 px and Path gets the rest minus a 10 px margin, with at least 100. A
        /// width of 415 gives 305; a width of 180 gives 70, which is raised to 100.
        /// </summary>
        private void ListViewCabFilesResize(object sender, EventArgs e)
        {
            int width = _listViewCabFiles.Width - 100 - 10;
            if (width < 100)
            {
                width = 100;
            }
            _listViewCabFiles.Columns[0].Width = width;
            _listViewCabFiles.Columns[1].Width = 100;
        }

        /// <summary>
        /// The designer sets MultiSelect to false, so the first selected row is the only selection.
        /// The setter clears the selection and selects the first row whose CabFile Equals the
        /// value; null just clears it.
        /// </summary>
        private CabFile SelectedCabFile
        {
            get
            {
                if (_listViewCabFiles.SelectedItems.Count > 0)
                {
                    return _listViewCabFiles.SelectedItems[0].Tag as CabFile;
                }
                return null;
            }
            set
            {
                _listViewCabFiles.SelectedItems.Clear();
                if (value != null)
                {
                    foreach (ListViewItem item in from ListViewItem item in _listViewCabFiles.Items where item.Tag != null && ((CabFile)item.Tag).Equals(value) select item)
                    {
                        item.Selected = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Starts in the last-browsed folder or in the default CE folder. On OK, the file's folder
        /// is stored for next time; on cancel, fileName is empty.
        /// </summary>
        private DialogResult ShowBrowseForCabFileDialog(out string fileName)
        {
            OpenFileDialog dlg = new OpenFileDialog
            {
                Title = Resources.UpdateDeviceView_ShowBrowseForCabFileDialog_Select_a_CAB_File_,
                Filter = Resources.UpdateDeviceView_ShowBrowseForCabFileDialog_JetView_Installation_Files_CAB_CAB_All_Files,
                InitialDirectory = string.IsNullOrEmpty(Settings.Default.UpdateDeviceLastInitialDirectory) ? _defaultCabFileSourceFolder : Settings.Default.UpdateDeviceLastInitialDirectory,
                CheckPathExists = true,
                CheckFileExists = true,
                AddExtension = true,
                DefaultExt = "cab"
            };
            DialogResult res = dlg.ShowDialog(this);
            if (res == DialogResult.OK)
            {
                fileName = dlg.FileName;
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(fileName);
                if (fileInfo.Directory != null)
                {
                    Settings.Default.UpdateDeviceLastInitialDirectory = fileInfo.Directory.FullName;
                }
            }
            else
            {
                fileName = string.Empty;
            }
            return res;
        }

        /// <summary>
        /// After a tab switch, the view is rebuilt and the selected address is probed again.
        /// </summary>
        private void TabUpdateTargetSelectedPageChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e)
        {
            RearrangeView();
            CheckEthernetConnection();
        }

        /// <summary>
        /// Blocks switching tabs while the active tab's progress bar is showing.
        /// </summary>
        private void TabUpdateTargetSelectedPageChanging(object sender, DevExpress.XtraTab.TabPageChangingEventArgs e)
        {
            e.Cancel = ActiveProgressBar.Visible;
        }

        /// <summary>
        /// After a removal, the entry now at the same index is selected, unless that index is at or
        /// past the new last position, in which case the first entry is selected. Example: with 4
        /// devices, removing index 1 selects the new index 1; removing index 2 selects index 0. An
        /// empty list shows a status message and turns Update off.
        /// </summary>
        private void RemoveSelectedDevice()
        {
            if (!(_lbOtherDevices.SelectedItem is JVIPAdress))
            {
                return;
            }
            int i = _lbOtherDevices.SelectedIndex;
            if (i < 0)
            {
                return;
            }
            _lbOtherDevices.Items.RemoveAt(i);
            if (_lbOtherDevices.Items.Count > 0)
            {
                _lbOtherDevices.SelectedItem = i >= _lbOtherDevices.Items.Count - 1 ? _lbOtherDevices.Items[0] : _lbOtherDevices.Items[i];
                return;
            }
            UpdateConnectionStatus(string.Format("{0} ", "No device in list"), false);
        }

        /// <summary>
        /// A cancelled dialog leaves newAdress null, so it takes the same branch as an address that
        /// is not valid.
        /// </summary>
        private void BtnAddOtherDeviceClick(object sender, EventArgs e)
        {
            JVIPAdress newAdress;
            using (IPAdressView dlg = new IPAdressView())
            {
                DialogResult res = dlg.ShowDialog(this);
                newAdress = null;
                if (res == DialogResult.OK)
                {
                    newAdress = dlg.GetNewIPAdress();
                }
            }
            if ((newAdress != null) && newAdress.IsValid)
            {
                int index = _lbOtherDevices.Items.Add(newAdress);
                _lbOtherDevices.SelectedIndex = index;
                CheckEthernetConnection();
            }
            else
            {
                RearrangeView();
                MessageBox.Show(Resources.UpdateDeviceView_newIP_Click_IP_Address_not_valid_, Resources.UpdateDeviceView_newIP_Click_Adding_new_IP_Address, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void BtnDelOtherDeviceClick(object sender, EventArgs e)
        {
            RemoveSelectedDevice();
        }

        /// <summary>
        /// Delete is enabled whenever some device is selected, and the newly selected address is
        /// probed.
        /// </summary>
        private void LbOtherDevicesSelectedIndexChanged(object sender, EventArgs e)
        {
            _btnDelOtherDevice.Enabled = _lbOtherDevices.SelectedIndex >= 0;
            CheckEthernetConnection();
        }

        /// <summary>
        /// Enables/disables the device list box and toggles the label in listbox or current project
        /// </summary>
        private void RadioEthernetTargetCheckedChanged(object sender, EventArgs e)
        {
            // The project target is read again each time this radio is checked, so the current
            // deployment settings are used. Without a target, "-" is shown and Tag becomes null,
            // so SelectedIpAddress has nothing to fall back on.
            if (_radioDeployTarget.Checked)
            {
                JVIPAdress deployTargetInfo = DeployTargetInfo;

                _tbDeploymentTarget.Text = deployTargetInfo != null ? deployTargetInfo.ToString() : "-";
                _tbDeploymentTarget.Tag = deployTargetInfo;
            }

            // The device list and New button work only in other-device mode; Delete also needs at
            // least one entry.
            _tbDeploymentTarget.BackColor = _radioDeployTarget.Checked ? SystemColors.Window : SystemColors.Control;
            _lbOtherDevices.Enabled = !_radioDeployTarget.Checked;
            _btnAddOtherDevice.Enabled = !_radioDeployTarget.Checked;
            _btnDelOtherDevice.Enabled = !_radioDeployTarget.Checked && _lbOtherDevices.Items.Count > 0;

            CheckEthernetConnection();
        }

        /// <summary>
        /// Rebuilds the view and then probes again only on the Ethernet tab while there is no
        /// connection. CheckEthernetConnection does not call back into this method, so it cannot
        /// loop.
        /// </summary>
        private void UpdateConnectionStatus()
        {
            RearrangeView();

            if (IsEthernetTarget && _updateState == ConnectionState.NoConnection)
            {
                CheckEthernetConnection();
            }
        }

        /// <summary>
        /// A null text goes to the parameterless form. Otherwise the Ethernet status box is always
        /// updated, but the Update button is set directly only while the Ethernet tab is active; a
        /// later RearrangeView may change it again.
        /// </summary>
        private void UpdateConnectionStatus(string text, bool enableInstallBtn)
        {
            if (text == null)
            {
                UpdateConnectionStatus();
                return;
            }

            _tbConnectionStatusEthernet.Text = text;


            if (IsEthernetTarget)
            {
                _btnExecute.Enabled = enableInstallBtn;
            }
        }

        /// <summary>
        /// Returns true without doing anything when there is no worker. For a valid address, it
        /// updates the change tracking and queues a telnet probe. It always rebuilds the view, and
        /// it returns whether the address is valid.
        /// </summary>
        private bool CheckEthernetConnection()
        {
            if (_worker == null) return true;
            if (SelectedIpAddress.IsValid)
            {
                // every 5 Sec the checkConnection is called
                // if the selected IP address is still the same as last, try to establish
                // the connectionTimes still count
                if (LastSelectedIpAdress == null || LastSelectedIpAdress != SelectedIpAddress)
                {
                    // A new address resets the counter and restarts the timer. Stop followed by
                    // Enabled = true starts the 5-second countdown again from zero.
                    LastSelectedIpAdress = SelectedIpAddress;
                    TryConnectionTimes = 0;
                    if (_testDeviceConnection != null)
                    {
                        _testDeviceConnection.Stop();
                        _testDeviceConnection.Enabled = true;
                    }
                }
                else
                {
                    TryConnectionTimes++;
                }

                // The probe runs on the worker; this method queues it and does not wait for its
                // result.
                _worker.Add(new DeviceUpdaterServiceRequest(DeviceUpdaterServiceType.TestIPAdressOverTelNet, SelectedIpAddress.GetIPAdress()));
            }
            else if (_tbConnectionStatusEthernet != null)
            {
                _tbConnectionStatusEthernet.Text = (SelectedIpAddress != null)
                    ? string.Format(Resources.UpdateDeviceView_CheckEthernetConnection_Invalid_IP_Adress_0, SelectedIpAddress.GetIPAdress())
                    : Resources.UpdateDeviceView_CheckEthernetConnection_Invalid_IP_Adress_No_IP;
            }

            RearrangeView();

            return SelectedIpAddress.IsValid;
        }

        /// <summary>
        /// Determinal the IP Address (ftp) where to transfer the files
        /// </summary>
        private JVIPAdress SelectedIpAddress
        {
            // In other-device mode the list selection is used. When that gives nothing, the
            // project target in the Tag is used instead. The result is never null: an empty
            // JVIPAdress stands for "none", and callers test IsValid.
            get
            {
                JVIPAdress ipAdress = null;

                //by selected other device
                if (_radioOtherDevice.Checked)
                {
                    ipAdress = _lbOtherDevices.SelectedItem as JVIPAdress;
                }

                if (ipAdress == null)
                {
                    ipAdress = _tbDeploymentTarget.Tag as JVIPAdress;
                }

                return ipAdress ?? new JVIPAdress();
            }
        }

        /// <summary>
        /// The setter takes a lock on the timer object when one exists, so callers from other
        /// threads write the state under that lock.
        /// </summary>
        public ConnectionState UpdateViewConnState
        {
            get { return _updateState; }
            set
            {
                if (_testDeviceConnection != null)
                {
                    lock (_testDeviceConnection)
                    {
                        _updateState = value;
                    }
                }
                else
                {
                    _updateState = value;
                }
            }
        }

        /// <summary>
        /// Within this class, only NoConnection and Connected are tested: the first drives the
        /// timer probe and the second drives RearrangeView on tab entry.
        /// </summary>
        [ComVisible(false)]
        public enum ConnectionState
        {
            None,
            NoConnection,
            Connected,
            TryConnecting,
            OnUpdating,
            UpdatingSuccessful,
            UpdatingFailed,
            ExecuteApp,
            DeleteFile,
            FileNotFound
        }

        /// <summary>
        /// Called from other threads. A null text reaches the overload, which then only refreshes
        /// the view.
        /// </summary>
        public void Invoke_UpdateConnectionStatus(string text, bool enableInstallBtn)
        {
            if (InvokeRequired)
            {
                UpdateConnectionStatusDelegate delEvent = UpdateConnectionStatus;
                BeginInvoke(delEvent, new object[] { text, enableInstallBtn });
            }
            else
            {
                UpdateConnectionStatus(text, enableInstallBtn);
            }
        }

        /// <summary>
        /// Reads the active project each time it is used. Returns null when there is no active
        /// project, when the target type is not Device, or when the FTP data does not make a valid
        /// address.
        /// </summary>
        private JVIPAdress DeployTargetInfo
        {
            get
            {
                Guid id = Model.Instance.GetActiveProjectGuid();

                if (id != Guid.Empty)
                {
                    IDeploymentOptions depl = Model.Instance.GetDeploymentSettings(id);
                    if ((depl != null) && (depl.GetTargetType() == Common.Contracts.Enum.DeploymentTargetType.Device))
                    {
                        JVIPAdress ip = new JVIPAdress(depl.GetFTP_UserID(), depl.GetFTP_Password(), depl.GetFTP_HostName());
                        if (ip.IsValid)
                        {
                            return ip;
                        }
                    }
                }

                return null;
            }
        }

        private bool UpdateEhternetDevice(out string lastError)
        {
            if (!SelectedIpAddress.IsValid)
            {
                lastError = "No IPAdress selected";
                return false;
            }

            CabFile sourceFolder = SelectedCabFile;
            if ((sourceFolder == null) || (!sourceFolder.IsValid))
            {
                lastError = "No CAP file selected";
                UpdateConnectionStatus();
                return false;
            }

            if (_callbackSink == null || _worker == null)
            {
                lastError = "No device connection available.";
                UpdateConnectionStatus();
                return false;
            }

            // Asks the COM sink whether this address can be updated now; a refusal is reported as
            // busy.
            if (!_callbackSink.CanUpdateDeviceByEthernet(SelectedIpAddress.GetIPAdress()))
            {
                lastError = "Device is busy.";
                UpdateConnectionStatus();
                return false;
            }

            string destFile = ("ftp://" + SelectedIpAddress.GetIPAdress() + "/" + TempFolder + "/" + CabFile.CabfileName);
            _tbConnectionStatusEthernet.Text += Resources.UpdateDeviceView_Start_Downloading;
            _worker.Add(new DeviceUpdaterServiceRequest(DeviceUpdaterServiceType.CopyFilesOverIP, destFile, SelectedIpAddress, sourceFolder, TempFolder));
            lastError = string.Empty;

            return true;
        }
        #endregion
        #endregion

        /// <summary>
        /// Opens on the current path. Cancelling empties the textbox, which disables Update in
        /// RearrangeView.
        /// </summary>
        private void BtnBrowseStorageCardTargetClick(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                dlg.Description = Resources.UpdateDeviceView_btnCreateStorageCard_Click_Select_a_folder_to_save_the_selected_Device_and_Version_;
                dlg.SelectedPath = this._tbEditStorageCardTarget.Text;
                dlg.ShowNewFolderButton = true;

                DialogResult res = dlg.ShowDialog();
                _tbEditStorageCardTarget.Text = res == DialogResult.OK ? dlg.SelectedPath : string.Empty;
                RearrangeView();
            }
        }

        /// <summary>
        /// A typed path is checked again only when focus leaves the box.
        /// </summary>
        private void TbEditStorageCardTargetLeave(object sender, EventArgs e)
        {
            RearrangeView();
        }

        /// <summary>
        /// Copies the selected CAB into a version subfolder of the target, adds the version text
        /// file if it exists and, when autorun is chosen, four more files. Any exception shows an
        /// error and returns false, so BtnExecuteClick then also shows its own failure message.
        /// </summary>
        private bool CopyFolder()
        {
            if (string.IsNullOrEmpty(_tbEditStorageCardTarget.Text))
            {
                return false;
            }
            System.IO.DirectoryInfo dirTarget = new System.IO.DirectoryInfo(_tbEditStorageCardTarget.Text);

            try
            {
                if ((SelectedCabFile == null) || (!SelectedCabFile.IsValid))
                {
                    MessageBox.Show(this, Resources.UpdateDeviceView_CopyFolder_Could_not_find_JVSetup_CAB_, Resources.UpdateDeviceView_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }

                if (!dirTarget.Root.FullName.Equals(dirTarget.FullName))
                {
                    if (MessageBox.Show(this, string.Format(Resources.UpdateDeviceView_CopyFolder_0_is_not_a_Drive_AutoRun_in_this_directory_will_not_work_Continue_anyway_, dirTarget.FullName), Resources.UpdateDeviceView_Create_a_Storage_Card, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
                    {
                        return false;
                    }
                }

                // The CAB size plus 50,000 bytes for the text file. A 20,000,000-byte CAB
                // therefore needs 20,050,000 free bytes on the target drive.
                UInt64 requiredSpace = (UInt64)SelectedCabFile.CabFileInfo.Length + 50000;//50k for txt file
                System.IO.DriveInfo dInfo = new System.IO.DriveInfo(dirTarget.Root.Name);
                if (dInfo.AvailableFreeSpace < (long)requiredSpace)
                {
                    MessageBox.Show(this, string.Format(Resources.UpdateDeviceView_CopyFolder_Not_enough_memory_on_0_, dInfo.Name), Resources.UpdateDeviceView_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                    return false;
                }

                string strVersionFolderName = SelectedCabFile.VersionUpdateFolder;
                // An existing version folder is reused, and the copies below overwrite files that
                // are already there.
                System.IO.DirectoryInfo dirVersionTempFolder = System.IO.Directory.Exists(dirTarget.FullName + @"\" + strVersionFolderName) ? new System.IO.DirectoryInfo(dirTarget.FullName + @"\" + strVersionFolderName) : dirTarget.CreateSubdirectory(strVersionFolderName);
                _tbConnectionStatusMemoryCard.Text = Resources.UpdateDeviceView_CopyFolder_Connection_Status_Text_Copying_JVSetupCAB;
                Cursor.Current = Cursors.WaitCursor;

                // Lets the new status text and cursor show before the copy blocks the UI thread.
                Application.DoEvents();

                SelectedCabFile.CabFileInfo.CopyTo(dirVersionTempFolder.FullName + @"\" + CabFile.CabfileName, true);
                string strTxtFileNameOrig = SelectedCabFile.Folder + "\\" + SelectedCabFile.Version + ResFile.EXT_TXT;
                if (System.IO.File.Exists(strTxtFileNameOrig))
                {
                    string strFileName = dirVersionTempFolder.FullName + "\\" + SelectedCabFile.Version + ResFile.EXT_TXT;
                    System.IO.File.Copy(strTxtFileNameOrig, strFileName, true);
                }
                if (_cbCreateAutorunStorageCard.Checked)
                {
                    System.IO.File.Copy(SelectedCabFile.Folder + @"\" + CabFile.AutoRunExe, dirVersionTempFolder.FullName + @"\" + CabFile.AutoRunExe, true);
                    System.IO.File.Copy(SelectedCabFile.Folder + @"\" + CabFile.AutoRunDat, dirVersionTempFolder.FullName + @"\" + CabFile.AutoRunDat, true);
                    System.IO.File.Copy(SelectedCabFile.Folder + @"\" + CabFile.OpenNetcfDll, dirVersionTempFolder.FullName + @"\" + CabFile.OpenNetcfDll, true);
                    System.IO.File.Copy(SelectedCabFile.Folder + @"\" + CabFile.OpenNetcfConfigurationDll, dirVersionTempFolder.FullName + @"\" + CabFile.OpenNetcfConfigurationDll, true);
                }

                Cursor.Current = Cursors.Default;
                MessageBox.Show(Resources.UpdateDeviceView_CopyFolder_Successfully_created_Storage_Card_ + ": " + dirTarget.FullName);
                _tbConnectionStatusMemoryCard.Text = Resources.UpdateDeviceView_CopyFolder_Successfully_created_Storage_Card_ + ": " + dirTarget.FullName;
                return true;
            }
            catch (Exception)
            {
                MessageBox.Show(Resources.UpdateDeviceView_CopyFolder_Error_while_creating_Storage_Card_ + dirTarget.Name);
                _tbConnectionStatusMemoryCard.Text = Resources.UpdateDeviceView_CopyFolder_Error_while_creating_Storage_Card_ + ": " + dirTarget.FullName;
                return false;
            }
        }
        #endregion

        #region Invoke stuff
        /// <summary>
        /// Always goes through BeginInvoke. With waitForResult, EndInvoke blocks until the box is
        /// closed and returns the user's choice; without it, None is returned at once.
        /// </summary>
        public DialogResult Invoke_Messagebox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, bool waitForResult)
        {
            ShowMessageBoxDelegate del = ShowMessageBox;
            IAsyncResult invokeHandle = BeginInvoke(del, new object[] { text, caption, buttons, icon });
            return waitForResult ? (DialogResult)EndInvoke(invokeHandle) : DialogResult.None;
        }

        private DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(this, text, caption, buttons, icon);
        }
        #endregion

        #region Buttons

        /// <summary>
        /// First checks the selected CAB with the requirements of the current tab and shows the
        /// matching message; then it runs the copy or queues the Ethernet update according to
        /// _lastUsedState. While that state is unknown, nothing happens.
        /// </summary>
        private void BtnExecuteClick(object sender, EventArgs e)
        {
            CheckCabFileResult result;
            // The second argument is true on the Ethernet tab, so only the CAB file is required
            // there.
            CheckSelectedDirectory(SelectedCabFile, IsEthernetTarget, out result);
            string error = string.Empty;
            switch (result)
            {
                case CheckCabFileResult.IsNull:
                    error = Resources.UpdateDeviceView_btnInstall_Click_Please_select_a_Cab_file__JVSetup_cab_;
                    break;
                case CheckCabFileResult.DoesNotExist:
                    error = string.Format(Resources.UpdateDeviceView_btnInstall_Click_The_directory_0_does_not_exist, SelectedCabFile.DisplayName);
                    break;
                case CheckCabFileResult.ContainsNotAllNeededFiles:
                    if (IsEthernetTarget)
                    {
                        error = string.Format(Resources.UpdateDeviceView_btnInstall_Click_The_directory_0_does_not_contain_the_file_1_, SelectedCabFile.Folder, CabFile.CabfileName);
                    }
                    else
                    {
                        error = string.Format(Resources.UpdateDeviceView_btnInstall_Click_The_directory_0_does_not_contain_all_needed_file_1_2_and_3_, SelectedCabFile.Folder, CabFile.AutoRunExe, CabFile.AutoRunDat, CabFile.CabfileName);
                    }
                    break;
                case CheckCabFileResult.Ok:
                    break;
                default:
                    error = Resources.UpdateDeviceView_btnInstall_Click_Unknown_result_while_checking_directory_ + SelectedCabFile.Folder;
                    break;
            }
            if (result != CheckCabFileResult.Ok)
            {
                MessageBox.Show(this, error, Resources.UpdateDeviceView_Text_Update_Device, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            string lastError;
            switch (_lastUsedState)
            {
                case LastUsedConnection.StorageCard:
                    // Settings are saved right after a successful copy as well, not only when the
                    // form closes.
                    if (CopyFolder())
                    {
                        SaveUserState();
                    }
                    else
                    {
                        MessageBox.Show(this, Resources.UpdateDeviceView_btnInstall_Click_Cannot_copy_the_files_to_the_destination, Resources.UpdateDeviceView_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    break;
                case LastUsedConnection.Ethernet:
                    // Only starting the update is checked here. On refusal, the reason from
                    // UpdateEhternetDevice is added below the general error text.
                    if (!UpdateEhternetDevice(out lastError))
                    {
                        MessageBox.Show(this, Resources.UpdateDeviceView_btnInstall_Click_Cannot_update_the_device_over_Ethernet + Environment.NewLine + lastError, Resources.UpdateDeviceView_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    break;
            }
        }
        #endregion
    }
}
