using System;
using System.Collections.Generic;
using System.Windows.Forms;
using NormeTra.UaBase;
using Solnolia.Controls.ViewClasses.ExternalDataReferences.Hardwaretree.Views;
using Solnolia.JVWorkspaceModel.Hardware;
using System.Windows.Forms.Integration;

namespace Solnolia.Controls.ViewClasses.ExternalDataReferences.Hardwaretree.WinFormsDialog
{
    /// <summary>
    /// Definition of the dialog to add an OPC-UA Connection to the Hardwaretree
    /// </summary>
    public partial class DlgAddOpcUaConnection : Form
    {
        internal ElementHost ElementHost;
        private JVOpcUaEndpointItem _selectedItem;
        private List<JVOpcUaEndpointItem> _listExistingItems;

        /// <summary>
        /// Initializes a new instance of the <see cref="DlgAddOpcUaConnection"/> class.
        /// </summary>
        /// <param name="listExistingItems">The list existing items.</param>
        public DlgAddOpcUaConnection(List<JVOpcUaEndpointItem> listExistingItems)
        {
            this.InitDialog(null, listExistingItems);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DlgAddOpcUaConnection"/> class.
        /// </summary>
        /// <param name="selectedItem">The selected item.</param>
        /// <param name="listExistingItems">The list existing items.</param>
        public DlgAddOpcUaConnection(JVOpcUaEndpointItem selectedItem, List<JVOpcUaEndpointItem> listExistingItems)
        {
            this.InitDialog(selectedItem, listExistingItems);
        }

        /// <summary>
        /// Inits the dialog.
        /// </summary>
        /// <param name="selectedItem">The selected item.</param>
        /// <param name="listExistingItems">The list existing items.</param>
        protected void InitDialog(JVOpcUaEndpointItem selectedItem, List<JVOpcUaEndpointItem> listExistingItems)
        {
            Endpoint = null;
            ScopeName = "";
            _selectedItem = selectedItem;
            _listExistingItems = listExistingItems;

            InitializeComponent();

            // In edit mode the item being edited is removed from the caller's list itself, so the
            // duplicate checks ignore its own name and endpoint; the caller's list stays changed
            // after the dialog closes.
            if (selectedItem != null)
            {
                _listExistingItems.Remove(selectedItem);
                Text = "Edit OPC-UA Enpoint";
            }

            // The WPF control is given the list after that removal, so it sees the same set the
            // dialog validates against.
            WpfControl = new SelectOpcUaServerControl(selectedItem, _listExistingItems);
            WpfControl.ShowWaitCursor += show =>
            {
                Cursor.Current = show ? Cursors.WaitCursor : Cursors.Default;
            };
            // The arguments of RequestOk are ignored; the values are read back from the control so
            // the Enter path and the OK button validate identically.
            WpfControl.RequestOk += (scopeName, endpoint) =>
            {
                if (!VerfifyInput(WpfControl.ScopeName, WpfControl.DiscoveryUrl, WpfControl.SelectedEndpoint))
                {
                    return;
                }
                this.DialogResult = DialogResult.OK;

                this.Close();
            };

            // The minimum height is taken from DesiredSize before the control has been laid out in
            // the host.
            ElementHost = new ElementHost
            {
                Parent = panelContainer,
                Dock = DockStyle.Fill,
                Child = WpfControl,
                MinimumSize = new System.Drawing.Size(240, (int)WpfControl.DesiredSize.Height)
            };
        }

        /// <summary>
        /// Gets or sets the WPF control.
        /// </summary>
        /// <value>The WPF control.</value>
        internal SelectOpcUaServerControl WpfControl { get; private set; }

        /// <summary>
        /// Gets or sets the name of the scope.
        /// </summary>
        /// <value>The name of the scope.</value>
        public string ScopeName { get; set; }

        /// <summary>
        /// Gets or sets the discovery URL.
        /// </summary>
        /// <value>The discovery URL.</value>
        public string DiscoveryUrl { get; set; }

        /// <summary>
        /// Gets or sets the endpoint.
        /// </summary>
        /// <value>The endpoint.</value>
        public EndpointDescription Endpoint { get; set; }

        #region private methods ---------------------

        /// <summary>
        /// Handles the Click event of the BtnOk control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void BtnOkClick(object sender, EventArgs e)
        {
            if (!VerfifyInput(WpfControl.ScopeName, WpfControl.DiscoveryUrl, WpfControl.SelectedEndpoint))
            {
                return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Vs the verfify input.
        /// </summary>
        /// <returns>true, if the verification was successful, otherwise false.</returns>
        private bool VerfifyInput(string sScopeName, string sDiscoveryUrl, EndpointDescription endpoint)
        {
            // Results are cleared first, so after a failed check ScopeName is empty and Endpoint
            // is null; DiscoveryUrl keeps its previous value.
            Endpoint = null;
            ScopeName = "";
            if (!CheckScopeName(sScopeName))
            {
                return false;
            }

            if (endpoint == null)
            {
                MessageBox.Show("Please select a valid Endpoint!", "Attention",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }

            // The endpoint's string form is compared with the Endpoint strings of existing items,
            // ignoring case.
            if (!CheckEndpointUrl(endpoint.ToString()))
            {
                return false;
            }

            // Any SecurityLevel above zero is rejected, so only endpoints reporting level 0 can be
            // chosen.
            if (endpoint.SecurityLevel > 0)
            {
                MessageBox.Show("Endpoints with security will be not supported yet. Please select an Endpoint without any security!", "Attention",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                return false;
            }

            if (string.IsNullOrEmpty(sDiscoveryUrl))
            {
                MessageBox.Show("Invalid DiscoveryUrl!", "Attention",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }

            // Only reached when every check has passed; callers read these properties after
            // DialogResult OK.
            ScopeName = sScopeName;
            Endpoint = endpoint;
            DiscoveryUrl = sDiscoveryUrl;

            return true;
        }

        /// <summary>
        /// Checks the name of the scope.
        /// </summary>
        /// <param name="sScopeName">Name of the s scope.</param>
        /// <returns>true, if scope name exits not alread</returns>
        private bool CheckScopeName(string sScopeName)
        {

            if (sScopeName == null)
            {
                MessageBox.Show("Please select a valid Name!", "Attention",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }

            // Trimmed only for the empty and duplicate checks; VerfifyInput stores the untrimmed
            // name, so " Plc " passes as unique against "plc" but is saved with its spaces.
            sScopeName = sScopeName.Trim();

            if (string.IsNullOrEmpty(sScopeName))
            {
                MessageBox.Show("Please select a valid Name!", "Attention",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }

            foreach (var item in _listExistingItems)
            {
                // Names are unique case-insensitively: "PLC1" clashes with "plc1".
                if (item.Name.Equals(sScopeName, StringComparison.OrdinalIgnoreCase))
                {
                    MessageBox.Show("An OPC-UA Connection with this name exits already!", "Attention",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks the endpoint URL.
        /// </summary>
        /// <param name="sEndpoint">The endpoint.</param>
        /// <returns>true, if endpoint url is valid, otherwise false.</returns>
        private bool CheckEndpointUrl(string sEndpoint)
        {
            foreach (var item in _listExistingItems)
            {
                if (item.Endpoint.Equals(sEndpoint, StringComparison.OrdinalIgnoreCase))
                {
                    MessageBox.Show("An OPC-UA Connection with this Endpoint exits already!", "Attention",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
            }

            return true;
        }

        #endregion

    }
}
