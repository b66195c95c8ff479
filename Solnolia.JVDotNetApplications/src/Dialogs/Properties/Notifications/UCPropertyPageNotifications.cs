/*
 * User control holding the property grid that PropertiesNotifications fills with
 * NotificationsData.
 */
using System.Windows.Forms;

namespace Solnolia.JVDotNetApplications.Dialogs.Properties.Notifications
{
    public partial class UCPropertyPageNotifications : UserControl
    {
        public UCPropertyPageNotifications()
        {
            InitializeComponent();
        }
    }
}
