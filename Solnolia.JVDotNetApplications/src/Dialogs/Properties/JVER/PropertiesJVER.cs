/*
 * Hosts the "ER" property page. The constructor builds the page control and a JVERData object from
 * the base page's platform, project path and project GUID, plus the user management instance.
 * LoadData hands the change notifier to the data, loads it and shows it in the control's property
 * grid. SaveData passes along whatever PropertiesDeployment holds, so that property must be
 * assigned before saving. DataIsValid always returns true.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Solnolia.Common.DataTypes.Properties;
using Solnolia.Controls.UserControls.PropertyPageTree;
using Solnolia.JetUserManagementDotNet;

using Solnolia.JVDotNetApplications.Dialogs.Properties.Deployment;

namespace Solnolia.JVDotNetApplications.Dialogs.Properties.JVER
{
	[ComVisible(false)]
	internal class PropertiesJVER : PropertyPageBase
	{
		public PropertiesJVER(PropertiesDotNetParameter sPropertiesDotNetParameter, JetUserManagement jetUserManagement)
			: base(sPropertiesDotNetParameter)
		{
			_PropertyPageJVER = new UCPropertyPageJVER();
			PropertyPageControl = _PropertyPageJVER;
			JVERData = new JVERData(Platform, ProjectPath, ProjectGuid, jetUserManagement);
		}
		public override void LoadData()
		{
			JVERData.PropertyChangedNotifier = PropertyChangedNotifier;
			JVERData.LoadData();
			_PropertyPageJVER.m_PropertyGridJVER.PropGridSetObject(JVERData);
		}
		public override void SaveData()
		{
			JVERData.SaveData(PropertiesDeployment);
		}
		public override bool DataIsValid()
		{
			return true;
		}
		public override String PropertyPageName
		{
			get { return "ER"; }
		}
		public JVERData JVERData { get; private set; }

		internal PropertiesDeployment PropertiesDeployment { get; set; }

		private UCPropertyPageJVER _PropertyPageJVER;
	}
}
