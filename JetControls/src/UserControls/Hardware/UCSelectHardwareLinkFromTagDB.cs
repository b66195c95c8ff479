/*
 * Lists a project's TagDB hardware links, one readable line each, and lets the user pick one. The
 * constructor fills the list box and, alongside it, a map from list position to hardware item. It
 * also preselects the entry whose link matches the current one. Result reads the chosen link back
 * through that map, and a double-click on a selected entry raises SelectionFinished for the host.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Solnolia.Common.Components.Jet32Connection;
using Solnolia.Common.Contracts.TagDB;
using Solnolia.Common.JetViewSystem;
using Solnolia.Common.JetViewSystem.TagDbFile;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.UserControls.Hardware
{
    public partial class UCSelectHardwareLinkFromTagDB : UserControl
    {
        /// <summary>
        /// Maps a list box position to the item shown at that position. This holds only while
        /// entries are appended in order, as the constructor does, and are not sorted or removed.
        /// </summary>
        private readonly Dictionary<int, JVTagDBHardwareItem> _dictItems;

        public UCSelectHardwareLinkFromTagDB( JVProjectItem project, string sCurrentLink )
        {
            _dictItems = new Dictionary<int, JVTagDBHardwareItem>();

            InitializeComponent();

            int index = -1; //Default CurrentLink is not from project workspace. So no list element selected.

            IList<IJVTagDBHardwareItem> lstJVTagDBHardwareElemnts = TagDBHelper.GetTagDbHardwareList( project.Guid );
            foreach (IJVTagDBHardwareItem hardwareItem in lstJVTagDBHardwareElemnts)
            {
                // The cast requires every returned item to be the concrete JVTagDBHardwareItem,
                // because the port, baud rate and address are read from it.
                JVTagDBHardwareItem jvTagDBHardwareItem = (JVTagDBHardwareItem)hardwareItem;

                // Builds one display line, e.g. "<controller> (<interface>), COM1, 9600 Baud,
                // Timeout 500 ms" for a serial link, or with "IP ..., Port ..." in place of the
                // COM part for other interfaces.
                StringBuilder item = new StringBuilder("");
                item.Append( Jet32Ex2DotNet.GetJet32ControllerName( (uint)jvTagDBHardwareItem.ControllerType ) );
                item.Append( " (" + Jet32Ex2DotNet.GetJet32InterfaceName( (uint )jvTagDBHardwareItem.InterfaceType) + "), ");
                if (Jet32Ex2DotNet.IsSerialInterface( jvTagDBHardwareItem.InterfaceType ))
                {
                    item.Append( "COM" + jvTagDBHardwareItem.COMPort.ToString() + ", ");
                    item.Append( jvTagDBHardwareItem.Baudrate.ToString( CultureInfo.InvariantCulture ) + " Baud, ");
                }
                else
                {
                    item.Append( "IP " + jvTagDBHardwareItem.IPAddress + ", " );
                    item.Append( "Port " + jvTagDBHardwareItem.PortAddress + ", ");
                }
                item.Append( "Timeout " + jvTagDBHardwareItem.Timeout.ToString() + " ms");

                this.listBoxItems.Items.Add(item.ToString());
                // Right after Add, the new entry sits at Count - 1, so this key is its list
                // position.
                _dictItems[this.listBoxItems.Items.Count - 1] = jvTagDBHardwareItem;

                // The comparison ignores case, and if several items match, the last one is
                // selected.
                if (!string.IsNullOrEmpty( sCurrentLink ) && sCurrentLink.Equals( jvTagDBHardwareItem.TagDBHardwareLink, StringComparison.OrdinalIgnoreCase ))
                {
                    //sCurrentLink is from project workspace. Selected element in list is equal to sCurrentLink
                    index = this.listBoxItems.Items.Count - 1;
                }
            }

            if (this.listBoxItems.Items.Count > 0 && index > -1)
            {
                this.listBoxItems.SelectedIndex = index;    //select current hardware link
            }
        }

        public string Result
        {
            get
            {
                string result = "";
                // With nothing selected, for example when no item matched the current link, Result
                // is an empty string.
                if (this.listBoxItems != null && this.listBoxItems.SelectedIndex > -1)
                {
                    result = this._dictItems[this.listBoxItems.SelectedIndex].TagDBHardwareLink;
                }

                return result;
            }
        }

        /// <summary>
        /// This event is raised when an item has been chosen by double-clicking it.
        /// </summary>
        public event Action SelectionFinished;

        private void listBoxItems_MouseDoubleClick( object sender, MouseEventArgs e )
        {
            // A double-click on empty space can leave no selection, so the user gets a message
            // instead of the event firing.
            if (this.listBoxItems.SelectedIndex < 0)
            {
                MessageBox.Show( "Please select an item from the Hardwarelist.", "Attention", MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk );
                return;
            }
            else
            {
                if (SelectionFinished != null)
                {
                    SelectionFinished();
                }
            }
        }
    }
}
