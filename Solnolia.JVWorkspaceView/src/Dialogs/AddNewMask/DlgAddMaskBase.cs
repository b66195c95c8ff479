using System.Windows.Forms;
using Solnolia.Common.Contracts.Enum;

namespace Solnolia.JVWorkspaceView.Dialogs.AddNewMask
{
	/// <summary>
	/// What JVWorkspaceController.AddMaskWithDialog reads from an add-mask dialog once it is closed with OK.
	/// </summary>
	public abstract class DlgAddMaskBase : Form
	{
		public abstract MaskType MaskType { get; }
		public abstract string MaskName { get; }
		public abstract int ObjectID { get; }
		public abstract bool IsSetAsStartPage { get; }
		public abstract JVDisplayType DisplayType { get; }
	}
}
