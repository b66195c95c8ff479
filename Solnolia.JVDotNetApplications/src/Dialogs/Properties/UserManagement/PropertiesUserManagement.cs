/*
 * Wraps UCPropertyPageUserManagement as a property page and shares one JetUserManagement instance
 * between the page and the control.
 */
using System.Runtime.InteropServices;
using Solnolia.Controls.UserControls.PropertyPageTree;
using Solnolia.Common.DataTypes.Properties;
using Solnolia.JetUserManagementDotNet;

namespace Solnolia.JVDotNetApplications.Dialogs.Properties.UserManagement
{
    [ComVisible(false)]
    internal class PropertiesUserManagement : PropertyPageBase
    {
        private UCPropertyPageUserManagement m_PropertyPageUserManagement;
        private JetUserManagement m_JetUserManagement;

        public PropertiesUserManagement(PropertiesDotNetParameter sPropertiesDotNetParameter, JetUserManagement jetUserManagement)
            : base(sPropertiesDotNetParameter)
        {
            m_JetUserManagement = jetUserManagement;

            // ProjectGuid is read from the base class, which the base constructor call has already
            // set up.
            m_PropertyPageUserManagement = new UCPropertyPageUserManagement(jetUserManagement, ProjectGuid);
            PropertyPageControl = m_PropertyPageUserManagement;
        }

        public override void LoadData()
        {
            // The shared object is loaded before the control's own LoadData runs, and the control
            // got that same instance in its constructor.
            m_JetUserManagement.LoadData();
            m_PropertyPageUserManagement.LoadData();
        }

        public override void SaveData()
        {
            // Only the shared JetUserManagement is saved; the control has no separate save step
            // here.
            m_JetUserManagement.SaveData();
        }

        public override bool DataIsValid()
        {
            return true;
        }

        public UCPropertyPageUserManagement PropertyPageUserManagement
        {
            get { return m_PropertyPageUserManagement; }
        }

        public override string PropertyPageName
        {
            get { return "User Management"; }
        }
    }
}
