using Solnolia.Common.Contracts.Enum;
using Solnolia.Controls.Properties;
using Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.DataModels;
using Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.Views;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media;

namespace Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.WinFormsUserControl
{
	/// <summary>
	/// the winforms based implementation of the control for a .net windows form application
	/// </summary>
	[Guid("8C21AE2D-C335-4238-8485-17DA9F8C6710")]
	[ProgId("JetControls.SelectExternalDataReferenceLink")]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	public class UCSelectExternalDataReferenceLink : System.Windows.Forms.UserControl, IUCSelectExternalDataReferenceLink
	{
		internal System.Windows.Forms.Integration.ElementHost ElementHost;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// the main window
		/// </summary>
		internal SelectExternDataReferencesControl WpfControl { get; private set; }
		/// <summary>
		/// gets the result
		/// </summary>
		public string Result { get; set; }

		/// <summary>
		/// an event which will be triggered when the selection is with Ok or with double click
		/// </summary>
		public event Action<BaseDataNode> SelectionFinished;

		/// <summary>
		/// the constructor
		/// </summary>
		/// <param name="project">the current project</param>
		/// <param name="sCurrentTagDbLink">the current tag db link</param>
		/// <param name="vtRequired">the value type</param>
		public UCSelectExternalDataReferenceLink(JVProjectItem project, string sCurrentTagDbLink, JVSVarType vtRequired)
		{
			// DateTime(0) is earlier than any current time, so the Enter key starts unlocked.
			m_timeToLockEnterPressed = new DateTime(0);
			m_vtRequired = vtRequired;
			Result = "";
			InitializeComponent();

			WpfControl = new SelectExternDataReferencesControl(project, sCurrentTagDbLink, vtRequired);
			WpfControl.DoubleClickedTreeNode += OnDoubleClickedTreeNode;
			WpfControl.EnterPressed += OnEnterPressed;

			ElementHost = new System.Windows.Forms.Integration.ElementHost
			{
				Parent = this,
				Dock = DockStyle.Fill,
				Child = WpfControl,
				MinimumSize = new System.Drawing.Size(240, (int)WpfControl.DesiredSize.Height)
		};
		}

		internal JVSVarType m_vtRequired;

		/// <summary>
		/// an additional time lock for the enter key in the wpf control. It find the enter in the wpf control 
		/// but closes this window too...
		/// </summary>
		internal DateTime m_timeToLockEnterPressed;

		/// <summary>
		/// event triggered on a click in the wpf control. Needs to react, because the u-control will be closed on enter - but
		/// needs to process the wpf internal control reactions first
		/// </summary>
		void OnEnterPressed(BaseDataNode node)
		{
			// After a type-mismatch message, the Enter key that closed the message box also
			// reaches the WPF control; this one-second lock keeps it from selecting again.
			if (m_timeToLockEnterPressed > DateTime.Now)
				return;

			CheckAndClose(node);
		}
		/// <summary>
		/// EVent triggered on a double click in the wpf control
		/// </summary>
		/// <param name="node">the current selected tree node</param>
		void OnDoubleClickedTreeNode(BaseDataNode node)
		{
			CheckAndClose(node);
		}

		/// <summary>
		/// here we can only select types like JVBOOL where the m_vtRequired is also JVBOOL. In other cases we start a messagebox 
		/// cancel the last result and stay in the wpf control
		/// </summary>
		void CheckAndClose(BaseDataNode node)
		{
			// Result is cleared first, so a non-tag node or a rejected selection never leaves an
			// old link in it.
			Result = "";
			TagDbDataNode sel = node as TagDbDataNode;
			if (sel != null)
			{
				// Result is set before the type check, so it keeps the rejected link until the
				// next attempt.
				Result = sel.TagDbLink;
				string sMsg;
				if (!WpfControl.CheckSelection(sel, out sMsg, m_vtRequired))
				{
					// With an empty message the selection is rejected without telling the user,
					// and the Enter key is not locked.
					if (!string.IsNullOrEmpty(sMsg))
					{
						System.Windows.Forms.MessageBox.Show(this, Properties.Resources.Please_select_an_item_of_type + sMsg, Properties.Resources.MessageBox_Information, MessageBoxButtons.OK, MessageBoxIcon.Information);
						// lock the enter key for one second
						m_timeToLockEnterPressed = DateTime.Now.AddSeconds(1);
					}
					return;
				}
				if (SelectionFinished != null)
					SelectionFinished(node);
			}
		}

		/// <summary>
		/// clear all
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// init the control
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
	}
}
