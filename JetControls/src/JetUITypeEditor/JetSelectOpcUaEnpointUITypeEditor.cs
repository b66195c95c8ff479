/*
 * Edits an OPC UA endpoint item from a property grid through a modal dialog. EditValue walks from
 * the edited instance to its project's hardware endpoint list, and returns the value unchanged if
 * any link is missing. The dialog gets the instance and every endpoint item in that list. On OK,
 * the chosen endpoint is written onto the instance, and its string form is returned.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using Solnolia.Controls.ViewClasses.ExternalDataReferences.Hardwaretree.WinFormsDialog;
using Solnolia.JVWorkspaceModel.Hardware;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.JetUITypeEditor
{
	public class JetSelectOpcUaEnpointUITypeEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// Modal makes the grid offer a button that opens EditValue.
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (context == null)
			{
				return value;
			}
			JVOpcUaEndpointItem instance = context.Instance as JVOpcUaEndpointItem;
			if (instance == null)
			{
				return value;
			}
			JVProjectItem project = instance.Project;
			if (project == null)
			{
				return value;
			}
			if (project.HardwareItem == null || project.HardwareItem.DataSourceListItem == null || project.HardwareItem.DataSourceListItem.OpcUaEndpointListItem == null)
			{
				return value;
			}
			JVOpcUaEndpointListItem opcUaEndpointListItem = project.HardwareItem.DataSourceListItem.OpcUaEndpointListItem;
			try
			{
				DlgAddOpcUaConnection dlgAddOpcUaConnection = new DlgAddOpcUaConnection(instance, opcUaEndpointListItem.Items.OfType<JVOpcUaEndpointItem>().ToList());
				if (dlgAddOpcUaConnection.ShowDialog() != DialogResult.OK)
				{
					return value;
				}
				// The instance itself is changed here, not only the returned value. If a later
				// line throws, the fields already assigned stay changed.
				instance.ScopeName = dlgAddOpcUaConnection.ScopeName;
				instance.DiscoveryUrl = dlgAddOpcUaConnection.DiscoveryUrl;
				instance.Endpoint = dlgAddOpcUaConnection.Endpoint.ToString();
				instance.EndpointUrl = dlgAddOpcUaConnection.Endpoint.EndpointUrl;
				value = dlgAddOpcUaConnection.Endpoint.ToString();
			}
			catch (Exception ex)
			{
				// Errors are only traced, and the grid then gets the original value.
				Trace.WriteLine(ex);
			}
			return value;
		}

		public override bool IsDropDownResizable => true;
	}
}
