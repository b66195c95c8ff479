/*
 * This non-COM interface is a data source for a page ID entry. It has object name, current and
 * original JVSID, page ID, and a read-only STXReady flag.
 */
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Solnolia.Controls.Dialogs;
using Solnolia.Controls.JetUITypeEditor;
using Solnolia.Controls.UserControls.PropertyGrid;
using Solnolia.JVDotNetApplications.Dialogs.Base;

namespace Solnolia.JVDotNetApplications.Dialogs.Properties.PageIDs
{
    #region IPageIDsSource

    [ComVisible(false)]
    public interface IPageIDsSource
    {
        string ObjectName { get; set; }
        uint JVSID { get; set; }
        uint JVSIDOrg { get; set; }
        uint PageID { get; set; }
        bool STXReady { get; }
    }

    #endregion
}
