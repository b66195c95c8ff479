/*
 * Tests a Jet32 controller connection from a modal dialog and shows the outcome as text. The
 * designer timer fires 500 ms after start, so the form can appear with its "Testing connection..."
 * label before OnTick runs the blocking DoConnect. DoConnect fills a Jet32 interface structure
 * from one of two sources: the controller's tag database link settings or its direct settings. It
 * then connects, reads the controller name and disconnects at once. It returns a success, error or
 * exception message, and OnTick puts that message in the label.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Solnolia.Common.Components.Jet32Connection;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.JetViewSystem.Hardware;
using Solnolia.Jet32DotNet;


namespace Solnolia.Controls.Dialogs
{
	public class DlgTestJet32Connection : Form
	{
        /// <summary>
        /// Source of every connection setting; when it is null, OnTick leaves the label at its
        /// designer text.
        /// </summary>
        protected JVControllerData _controllerData;

		private System.ComponentModel.IContainer components;
		private Timer timer1;
		private Label labelInfo;
		private Button buttonClose;

        protected string m_sXMLSettings = "";

		public DlgTestJet32Connection(JVControllerData controllerData)
		{
            _controllerData = controllerData;
			ShowInTaskbar = false;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		private void OnTick(object sender, EventArgs e)
		{
			// Disabling the timer first makes the connection attempt run only once; without it the
			// tick would repeat every 500 ms while the dialog is open.
			timer1.Enabled = false;
			if (_controllerData != null)
				labelInfo.Text = DoConnect(_controllerData);
		}

        private string DoConnect(JVControllerData controllerData)
		{
            try
            {
                // ShowDefaultValueInProperties is forced to true while the settings are read. The
                // saved value is restored before the connect call and before each IP conversion
                // failure return.
                bool bShowDefValue = controllerData.ShowDefaultValueInProperties;
                controllerData.ShowDefaultValueInProperties = true;
                Jet32.INTERFACEPARAMWDotNet interfaceParam = new Jet32.INTERFACEPARAMWDotNet();
                // The size fields carry the marshalled size of each structure, as laid out for the
                // native call.
                interfaceParam.dwStructSize = (uint)Marshal.SizeOf(typeof(Jet32.INTERFACEPARAMWDotNet));
                interfaceParam.connectParam.dwSize = (uint)Marshal.SizeOf(interfaceParam.connectParam);
                // There are two sources of settings: the tag database link fields when
                // UseTagDBLink is set, otherwise the controller's own fields. Both branches fill
                // the same members.
                if (controllerData.UseTagDBLink)
                {
                    interfaceParam.jet32Interface = (Jet32.JET32INTERFACEDotNet)Jet32Ex2DotNet.GetJet32InterfaceID(controllerData.TagDB_Interface);
                    interfaceParam.bUseTcpIp = controllerData.TagDB_UseTCP ? 1 : 0;
                    // A zero return from the address conversion is treated as failure, and the
                    // Jet32 last error is turned into a description for the label.
                    if (Jet32.Jet32ConvertIPAddressW(controllerData.TagDB_IP_Address, ref interfaceParam.ulIPAddress) == 0)
                    {
                        controllerData.ShowDefaultValueInProperties = bShowDefValue;
                        StringBuilder sbConvertIP = new StringBuilder(1024);
                        uint err = Jet32.Jet32GetLastError();
			            Jet32.Jet32GetErrorDescriptionW(err, sbConvertIP);
                        return "Cannot convert IP-Address " + sbConvertIP.ToString();
                    }
                    // The send port also feeds wPortAddress and wTCPSendPortNo; only wRecvPortNo
                    // uses the receive port.
                    interfaceParam.wPortAddress = (UInt16)JVConvert.ToUInt(controllerData.TagDB_PortSend);
                    interfaceParam.wSendPortNo = (UInt16)JVConvert.ToUInt(controllerData.TagDB_PortSend);
                    interfaceParam.wRecvPortNo = (UInt16)JVConvert.ToUInt(controllerData.TagDB_PortReceive);
                    interfaceParam.wTCPSendPortNo = (UInt16)JVConvert.ToUInt(controllerData.TagDB_PortSend);
                    interfaceParam.nControllerType = (int)Jet32Ex2DotNet.GetJet32ControllerID(controllerData.TagDB_ControllerTypeName);
                    interfaceParam.connectParam.dwBaudrate = JVConvert.toDWord(controllerData.TagDB_Baudrate, 9600);
                    // The timeout is fixed at 2000, whatever the controller settings say.
                    interfaceParam.connectParam.dwTimeout = 2000;
                    interfaceParam.connectParam.bForceOldProtocol = controllerData.TagDB_ForceOldProtocol ? 1 : 0;
                }
                else
                {
                    interfaceParam.jet32Interface = controllerData.InterfaceTypeID;
                    interfaceParam.bUseTcpIp = controllerData.UseTCP ? 1 : 0;
                    if (Jet32.Jet32ConvertIPAddressW(controllerData.IPAddress.ToString(), ref interfaceParam.ulIPAddress) == 0)
                    {
                        controllerData.ShowDefaultValueInProperties = bShowDefValue;
                        StringBuilder sbConvertIP = new StringBuilder(1024);
                        uint err = Jet32.Jet32GetLastError();
                        Jet32.Jet32GetErrorDescriptionW(err, sbConvertIP);
                        return "Cannot convert IP-Address " + sbConvertIP.ToString();
                    }
                    interfaceParam.wPortAddress = (UInt16)JVConvert.ToUInt(controllerData.PortSend);
                    interfaceParam.wSendPortNo = (UInt16)JVConvert.ToUInt(controllerData.PortSend);
                    interfaceParam.wRecvPortNo = (UInt16)JVConvert.ToUInt(controllerData.PortReceive);
                    interfaceParam.wTCPSendPortNo = (UInt16)JVConvert.ToUInt(controllerData.PortSend);
                    interfaceParam.nControllerType = Convert.ToInt32(controllerData.ControllerType);
                    interfaceParam.connectParam.dwBaudrate = JVConvert.toDWord(controllerData.Baudrate, 9600);
                    interfaceParam.connectParam.dwTimeout = 2000;
                    interfaceParam.connectParam.bForceOldProtocol = controllerData.ForceOldProtocol ? 1 : 0;
                }

                Jet32.CONNECTINFODotNet connectInfo = new Jet32.CONNECTINFODotNet();
                connectInfo.dwSize = (uint)Marshal.SizeOf(connectInfo);
                controllerData.ShowDefaultValueInProperties = bShowDefValue;
                int nConnection = 0;
                // A nonzero result means the connection opened; nConnection and connectInfo are
                // filled by this call and used below.
                int result = Jet32.Jet32ConnectExW(ref interfaceParam, ref nConnection, ref connectInfo);

                if (result != 0)
                {
                    StringBuilder sbControllerName = new StringBuilder(200);
                    Jet32.Jet32GetControllerNameExW(connectInfo.idController, sbControllerName, 1);
                    // The connection exists only for the test, so it is closed right after the
                    // controller name is read through connectInfo.idController.
                    Jet32.Jet32Disconnect(nConnection);
                    return "Successfully connected to " + sbControllerName.ToString() + " !";
                }
                else
                {
                    // A failure message with a description is returned only when the last error is
                    // nonzero and its description is not empty; otherwise control falls through to
                    // the plain message at the end.
                    uint err = Jet32.Jet32GetLastError();
                    if (err != 0)
                    {
                        StringBuilder strErr = new StringBuilder(200);
                        Jet32.Jet32GetErrorDescriptionW(err, strErr);
                        if (strErr.Length > 0)
                        {
                            return "No connection possible!\n" + strErr.ToString();
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Any exception from converting settings or from the Jet32 calls is traced in
                // full, and only its message is shown in the label.
                Trace.WriteLine(ex.ToString());
                return ex.Message;
            }

            return "No connection possible!";
		}

		private void buttonClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components owns the timer, so disposing the container also disposes the timer.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.labelInfo = new System.Windows.Forms.Label();
			this.buttonClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// timer1
			// 
			this.timer1.Enabled = true;
			this.timer1.Interval = 500;
			this.timer1.Tick += new System.EventHandler(this.OnTick);
			// 
			// labelInfo
			// 
			this.labelInfo.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.labelInfo.Location = new System.Drawing.Point(12, 9);
			this.labelInfo.Name = "labelInfo";
			this.labelInfo.Size = new System.Drawing.Size(205, 42);
			this.labelInfo.TabIndex = 0;
			this.labelInfo.Text = "Testing connection...";
			this.labelInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// buttonClose
			// 
			this.buttonClose.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonClose.Location = new System.Drawing.Point(138, 54);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(79, 26);
			this.buttonClose.TabIndex = 1;
			this.buttonClose.Text = "Close";
			this.buttonClose.UseVisualStyleBackColor = true;
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// DlgTestConnection
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(229, 92);
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this.labelInfo);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgTestConnection";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Test Connection";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
