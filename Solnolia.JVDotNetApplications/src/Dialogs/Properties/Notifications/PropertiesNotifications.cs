/*
 * Property page that shows the notification settings in a property grid. The constructor builds
 * the user control, finds the project and its object pool by the parameter's GUID, and creates the
 * NotificationsData. SaveData forwards to NotificationsData, and DataIsValid accepts any state.
 */
using Solnolia.Common.DataTypes.Properties;
using Solnolia.Controls.UserControls.PropertyPageTree;
using Solnolia.JVWorkspaceModel;


namespace Solnolia.JVDotNetApplications.Dialogs.Properties.Notifications
{
    class PropertiesNotifications : PropertyPageBase
    {
        #region c'tor/d'tor/functions

        private readonly UCPropertyPageNotifications m_PropertyPageNotifications;
        public PropertiesNotifications(PropertiesDotNetParameter sPropertiesDotNetParameter)
            : base(sPropertiesDotNetParameter)
        {
            m_PropertyPageNotifications = new UCPropertyPageNotifications();
            PropertyPageControl = m_PropertyPageNotifications;

            var project = Model.Instance.GetProjectFromGuid(sPropertiesDotNetParameter.ProjectGuid);
            var objectPool = Model.Instance.GetObjectPool(project);

            NotificationsData = new NotificationsData(project, objectPool); 
        }

        public override string PropertyPageName
        {
            get
            {
                return "Notifications";
            }
        }

        public override void LoadData()
        {
            // The notifier is set first and the data loaded before the object becomes
            // SelectedObject, because the grid reads the properties as soon as it gets the object.
            NotificationsData.PropertyChangedNotifier = PropertyChangedNotifier;
            NotificationsData.LoadData();
            m_PropertyPageNotifications.m_PropertyGridNotifications.PropGrid.SelectedObject = NotificationsData;
        }

        public override void SaveData()
        {
            NotificationsData.SaveData();
        }

        public override bool DataIsValid()
        {
            return true;
        }




        public NotificationsData NotificationsData { get; private set; }

        #endregion
    }
}
