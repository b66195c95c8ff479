/*
 * Property page that shows the project's page IDs in a grid. The constructor shares one
 * PageIDsData object with the grid control, whose validation handlers change IDs through it.
 * LoadData sets the notifier before loading so each loaded row receives it, then binds the grid to
 * a snapshot list of the map's wrappers. SaveData writes through the same data object.
 */
using System.Linq;
using System.Runtime.InteropServices;
using Solnolia.Common.DataTypes.Properties;
using Solnolia.Controls.UserControls.PropertyPageTree;

namespace Solnolia.JVDotNetApplications.Dialogs.Properties.PageIDs
{
	[ComVisible(false)]
	internal class PropertiesPageIDs : PropertyPageBase
	{
		public PropertiesPageIDs(PropertiesDotNetParameter sPropertiesDotNetParameter)
			: base(sPropertiesDotNetParameter)
		{
			_PropertyPagePageID = new UCPropertyPagePageIDs();
			PropertyPageControl = _PropertyPagePageID;
			_PageIDsData = new PageIDsData();
			_PropertyPagePageID.PageIDsData = _PageIDsData;
		}

		public override void LoadData()
		{
			_PageIDsData.PropertyChangedNotifier = PropertyChangedNotifier;
			_PageIDsData.LoadData(ProjectPath);
			_PropertyPagePageID.m_DataGridViewPageID.DataSource = _PageIDsData.IPageID2ElementMap.Values.ToList();
		}

		public override void SaveData()
		{
			_PageIDsData.SaveData();
		}
		public override bool DataIsValid()
		{
			return true;
		}
		public override string PropertyPageName
		{
			get { return "Page IDs"; }
		}

		private UCPropertyPagePageIDs _PropertyPagePageID;
		private PageIDsData _PageIDsData;
	}
}
