/*
 * Holds the find-by-name options, and through Compare decides whether a tree node's item has a
 * matching object name. Setting the search scope raises SearchInChanged only when the value really
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Controls.UserControls.TreeListView.Tree;
using Solnolia.JVWorkspaceModel.Workspace;

namespace Solnolia.JVWorkspaceView.Dialogs.FindObject
{
	/// <summary>
	/// The settings of DlgFindObjectByName; matches a tree node by the object name of its item.
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	public class JVFindObjectByNameData : JVFindObjectBase, IJVFindObjectByNameDataCOM
	{
		private FindDialogSearchIn _findDialogSearchIn = FindDialogSearchIn.Project;

		public event EventHandler SearchInChanged;

		public string ObjectName { get; set; } = string.Empty;
		public bool MatchCase { get; set; }
		public bool MatchWholeWord { get; set; }
		public List<string> LastUsedObjectNames { get; } = new List<string>();

		public FindDialogSearchIn FindDialogSearchIn
		{
			get { return _findDialogSearchIn; }
			set
			{
				if (_findDialogSearchIn == value)
					return;
				_findDialogSearchIn = value;
				SearchInChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public override bool Compare(TreeNodeAdv node)
		{
			var item = node?.Tag as JVItemBase;
			// Nodes whose tag is not a JVItemBase never match. Neither do items without a name,
			// nor any item while the search name is empty.
			if (item == null || string.IsNullOrEmpty(item.ObjectName) || string.IsNullOrEmpty(ObjectName))
				return false;
			// Escaping makes the typed name literal, so characters such as '.' or '*' match only
			// themselves.
			string pattern = Regex.Escape(ObjectName);
			if (MatchWholeWord)
				pattern = @"\b" + pattern + @"\b";
			return Regex.IsMatch(item.ObjectName, pattern, MatchCase ? RegexOptions.None : RegexOptions.IgnoreCase);
		}
	}
}
