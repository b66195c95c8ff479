/*
 * Wraps the WPF reference browser in a modal WinForms form, with the control in an ElementHost
 * that fills panelContainer. Double-click, Enter and the OK button all pass the chosen node to
 * CheckAndClose. CheckAndClose validates the node through the control, then either stores the link
 * or OPC UA node id in Result, sets DialogResult and closes, or shows a message and keeps the form
 * open. One constructor serves links with a required type; the other serves an existing
 * VariableItem whose OPC UA details are written on acceptance.
 */
using Solnolia.Common.Contracts.Enum;
using Solnolia.Controls.Configuration;
using Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.DataModels;
using Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.Views;
using Solnolia.JetComponentFactory.Managed;
using System;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.WinFormsDialog
{
    public partial class DlgSelectExternalDataReferenceLink : StorableForm
    {
        /// <summary>
        /// Only the project constructor sets this; it is passed to CheckSelection on every
        /// TagDbDataNode check.
        /// </summary>
        internal JVSVarType m_vtRequired;
        /// <summary>
        /// Enter presses are ignored until this time. DateTime(0) is the earliest possible value,
        /// so Enter works from the start.
        /// </summary>
        internal DateTime m_timeToLockEnterPressed;
        internal String m_sVariableInfo;
        /// <summary>
        /// Set only by the VariableItem constructor; otherwise it stays null.
        /// </summary>
        internal VariableItem m_currentVarItem;

        public DlgSelectExternalDataReferenceLink(JVProjectItem project, String sCurrentTagDbLink, JVSVarType vtRequired, String sVariableInfo)
        {
            m_timeToLockEnterPressed = new DateTime(0);
            m_vtRequired = vtRequired;
            m_sVariableInfo = sVariableInfo;
            Result = "";
            InitializeComponent();
            // The caption is built in Load, replacing the designer text with the resource string
            // and appending the variable info after " - " when there is any.
            Load += delegate
            {
                Text = Solnolia.Controls.Properties.Resources.Select_External_Reference_Link;
                if (!string.IsNullOrEmpty(m_sVariableInfo))
                {
                    Text += " - " + m_sVariableInfo;
                }
                
            };

            WpfControl = new SelectExternDataReferencesControl(project, sCurrentTagDbLink, vtRequired);
            WpfControl.DoubleClickedTreeNode += OnDoubleClickedTreeNode;
            WpfControl.EnterPressed += OnEnterPressed;
            // Sets the WinForms cursor while the view model reports busy work.
            WpfControl.ShowWaitCursor += show => { Cursor.Current = show ? Cursors.WaitCursor : Cursors.Default; };

            // Setting Parent adds the host to panelContainer, and Dock Fill lets it resize with
            // the panel, which is anchored on all four sides.
            ElementHost = new ElementHost
            {
                Parent = panelContainer, 
                Dock = DockStyle.Fill, 
                Child = WpfControl,
                MinimumSize = new System.Drawing.Size(240, (int) WpfControl.DesiredSize.Height)
            };
        }

        public DlgSelectExternalDataReferenceLink(VariableItem varItem)
        {
            m_currentVarItem = varItem;
            m_timeToLockEnterPressed = new DateTime(0);
            Result = "";
            InitializeComponent();
            // Only OPC UA server variables get caption info, in the form "endpoint | node id";
            // other variables show the plain resource text.
            if (varItem.SourceLocation == DataSourceLocation.OpcUaServer)
            {
                m_sVariableInfo = $"{varItem.SourceOpcUaEndpoint} | {varItem.SourceOpcUaNodeId}";
            }

            Load += delegate
            {
                Text = Solnolia.Controls.Properties.Resources.Select_External_Reference_Link;
                if (!string.IsNullOrEmpty(m_sVariableInfo))
                {
                    Text += " - " + m_sVariableInfo;
                }
                
            };

            WpfControl = new SelectExternDataReferencesControl(varItem);
            WpfControl.DoubleClickedTreeNode += OnDoubleClickedTreeNode;
            WpfControl.EnterPressed += OnEnterPressed;
            WpfControl.ShowWaitCursor += show => { Cursor.Current = show ? Cursors.WaitCursor : Cursors.Default; };

            ElementHost = new ElementHost
            {
                Parent = panelContainer, 
                Dock = DockStyle.Fill, 
                Child = WpfControl,
                MinimumSize = new System.Drawing.Size(240, (int) WpfControl.DesiredSize.Height)
            };
        }

        internal SelectExternDataReferencesControl WpfControl { get; private set; }
        public String Result { get; set; }


        private void OnDoubleClickedTreeNode(BaseDataNode node)
        {
            CheckAndClose(node);
        }


        private void OnEnterPressed(BaseDataNode node)
        {
            // For one second after a rejection message, Enter does nothing; double-click and OK
            // are not locked.
            if (m_timeToLockEnterPressed > DateTime.Now)
                return;
            CheckAndClose(node);
        }


        private void BtnOkClick(object sender, EventArgs e)
        {
            // GetCurrentDataNode can return null, in which case CheckAndClose changes nothing but
            // Result and the form stays open.
            CheckAndClose(WpfControl.GetCurrentDataNode());
        }


        private void CheckAndClose(BaseDataNode node)
        {
            // Result is cleared first, so a null node, or a node that is neither TagDbDataNode nor
            // OpcUaDataNode, leaves it empty and the form open.
            Result = "";

            if (node is TagDbDataNode tagDbNode)
            {
                // The JV or STX
                Result = tagDbNode.TagDbLink;
                    
                String sValidTypes;
                // On rejection, Result still holds the link assigned above. When sValidTypes is
                // empty, as with a failed BoolOrNumber requirement, the method returns without a
                // message and without locking Enter.
                if (!WpfControl.CheckSelection(tagDbNode, out sValidTypes, m_vtRequired))
                {
                    if (!String.IsNullOrEmpty(sValidTypes))
                    {
                        MessageBox.Show(this, Solnolia.Controls.Properties.Resources.Please_select_an_item_of_type + sValidTypes,
                            Solnolia.Controls.Properties.Resources.MessageBox_Information, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        m_timeToLockEnterPressed = DateTime.Now.AddSeconds(1);
                    }
                    return;
                }

                // close
                DialogResult = DialogResult.OK;
                Close();
            }
            else if (node is OpcUaDataNode opcUaNode)
            {
                String sInvalidMessage;
                if (!WpfControl.CheckOpcSelection(opcUaNode, m_currentVarItem, out sInvalidMessage))
                {
                    // The fallback covers variable kinds that set no message, for example a null
                    // m_currentVarItem with a scalar node.
                    if (String.IsNullOrEmpty(sInvalidMessage))
                        sInvalidMessage = "Please select a compatible node type!";

                    MessageBox.Show(this, sInvalidMessage,
                        Solnolia.Controls.Properties.Resources.MessageBox_Information, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    m_timeToLockEnterPressed = DateTime.Now.AddSeconds(1);
                    return;
                }

                if (m_currentVarItem != null)
                {
                    // Accepting an OPC UA node writes the endpoint GUID, data type name and full
                    // name into the variable item itself. Result receives the node id rather than
                    // a link.
                    m_currentVarItem.SetOpcUaHardwareGuid(opcUaNode.Model.JetOpcEndpointItem.Guid);
                    m_currentVarItem.SetOpcDataType(opcUaNode.OpcDataTypeDisplayName);
                    m_currentVarItem.SetOpcFullname(opcUaNode.FullName);
                    Result = opcUaNode.OpcNodeId;
                    DialogResult = DialogResult.OK;
                }
                else
                {
                    DialogResult = DialogResult.Cancel;
                }


                // close
                Close();
            }
        }

        private void DlgSelectExternalDataReferenceLink_FormClosing(Object sender, FormClosingEventArgs e)
        {
            // Runs on every close, whether by OK, Cancel or the window's close box.
            WpfControl.OnClose();
        }
    }
}
