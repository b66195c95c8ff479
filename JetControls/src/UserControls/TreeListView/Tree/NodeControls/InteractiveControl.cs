using System.Runtime.InteropServices;
using System.ComponentModel;
using System;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls
{
	[ComVisible(false)]
	public abstract class InteractiveControl : BindableControl
	{
		private bool _editEnabled = true;

		[System.ComponentModel.DefaultValue(true)]
		public bool EditEnabled
		{
			get { return _editEnabled; }
			set { _editEnabled = value; }
		}

		/// <summary>
		/// Checks if IsEditEnabledValueNeeded event exists and returns its result is that case. Otherwise, returns what 'EditEnabled' property is set to.
		/// </summary>
		/// <param name="node">Node the control is displayed on</param>
		/// <returns>Result of IsEditEnabledValueNeeded or EditEnabled (if IsEditEnabledValueNeeded is null)</returns>
		protected bool IsEditEnabled(TreeNodeAdv node)
		{
			// With EditEnabled false, every node refuses editing and IsEditEnabledValueNeeded is
			// never asked. When it is true, a handler can still refuse editing per node.
			if (EditEnabled)
			{
				NodeControlValueEventArgs args = new NodeControlValueEventArgs(node);
				args.Value = true; //Default behavior: all nodes are editable
				OnIsEditEnabledValueNeeded(args);
				// A handler that sets Value to null gives false. A value Convert cannot turn into
				// a bool throws.
				return Convert.ToBoolean(args.Value);
			}
			else
				return false;
		}

		public event EventHandler<NodeControlValueEventArgs> IsEditEnabledValueNeeded;
		private void OnIsEditEnabledValueNeeded(NodeControlValueEventArgs args)
		{
			if (IsEditEnabledValueNeeded != null)
				IsEditEnabledValueNeeded(this, args);
		}
	}
}
