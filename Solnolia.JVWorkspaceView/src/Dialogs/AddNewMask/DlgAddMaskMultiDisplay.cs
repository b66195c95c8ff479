/*
 * Extends the add-mask dialog with a display selector below its existing fields, and maps the
 * chosen entry to a JVDisplayType through the DisplayType override. The form is made 40 pixels
 * taller to hold the new row.
 */
using System.Drawing;
using System.Windows.Forms;
using Solnolia.Common.Contracts.Enum;
using Solnolia.JVWorkspaceModel.Workspace;

namespace Solnolia.JVWorkspaceView.Dialogs.AddNewMask
{
	/// <summary>
	/// The add-mask dialog for multi-display platforms: as DlgAddMask, plus the display the mask belongs to.
	/// </summary>
	public class DlgAddMaskMultiDisplay : DlgAddMask
	{
		private readonly ComboBox _comboBoxDisplay = new ComboBox();

		public DlgAddMaskMultiDisplay(JVItemBase item) : base(item)
		{
			var label = new Label { AutoSize = true, Location = new Point(18, 187), Text = "&Display:" };
			_comboBoxDisplay.DropDownStyle = ComboBoxStyle.DropDownList;
			_comboBoxDisplay.Location = new Point(106, 182);
			_comboBoxDisplay.Size = new Size(254, 28);
			_comboBoxDisplay.Items.AddRange(new object[] { "Default Display", "Extended Display" });
			// Index 0 is selected up front, so DisplayType is DefaultDisplay unless the user picks
			// the second entry.
			_comboBoxDisplay.SelectedIndex = 0;
			Controls.Add(label);
			Controls.Add(_comboBoxDisplay);
			ClientSize = new Size(ClientSize.Width, ClientSize.Height + 40);
		}

		/// <summary>
		/// Maps by index, not by text: index 1 gives ExtendedDisplay, and any other index gives
		/// DefaultDisplay.
		/// </summary>
		public override JVDisplayType DisplayType => _comboBoxDisplay.SelectedIndex == 1 ? JVDisplayType.ExtendedDisplay : JVDisplayType.DefaultDisplay;
	}
}
