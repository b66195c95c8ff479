using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls
{
	/// <summary>
	/// Lets the owner edit the list behind a NodeComboBox; returns true and the object to select
	/// when the list was changed.
	/// </summary>
	public delegate bool EditObjectListEventHandler(NodeComboBox nodeComboBox, out object selectedObject);

	/// <summary>
	/// Cell whose value is chosen from DropDownItems. Besides the items the list can hold an entry
	/// for "no object" (EmptyObjectEntryText), one that adds a new object to a binding list
	/// (CreateNewObjectText) and one that lets the owner edit the list (EditObjectListDescription).
	/// </summary>
	[ComVisible(false)]
	public class NodeComboBox : BaseTextControl
	{
		private IList _dropDownItems = new List<object>();

		/// <summary>
		/// The node whose editor is open.
		/// </summary>
		protected TreeNodeAdv _editNode;

		protected TreeNodeAdv EditNode
		{
			get { return _editNode; }
		}

		public IList DropDownItems
		{
			get { return _dropDownItems; }
			set { _dropDownItems = value; }
		}

		/// <summary>
		/// Width of the opened list.
		/// </summary>
		[DefaultValue(100)]
		public int EditorWidth { get; set; } = 100;

		/// <summary>
		/// Preselected in the list when the node has no value.
		/// </summary>
		[DefaultValue(null)]
		public object DefaultObj { get; set; }

		[DefaultValue(null)]
		public string EditObjectListDescription { get; set; }

		[DefaultValue(null)]
		public string CreateNewObjectText { get; set; }

		[DefaultValue(null)]
		public string EmptyObjectEntryText { get; set; }

		public event EditObjectListEventHandler EditObjectList;

		protected bool OnEditObjectList(out object newValue, out TreeNodeAdv editNode)
		{
			editNode = _editNode;
			newValue = null;
			return EditObjectList != null && EditObjectList(this, out newValue);
		}

		/// <summary>
		/// Fills the list and selects the node's value (or DefaultObj), matched as object or by
		/// its text.
		/// </summary>
		protected void CreateItemList(TreeNodeAdv node, ComboBox comboBox)
		{
			comboBox.Items.Clear();
			if (EmptyObjectEntryText != null)
				comboBox.Items.Add(EmptyObjectEntryText);
			if (DropDownItems != null)
				foreach (object item in DropDownItems)
					comboBox.Items.Add(item);
			if (CreateNewObjectText != null && DropDownItems is IBindingList)
				comboBox.Items.Add(CreateNewObjectText);
			if (EditObjectListDescription != null)
				comboBox.Items.Add(EditObjectListDescription);

			object value = node != null ? GetValue(node) : null;
			if (value == null)
				value = DefaultObj;
			int index = value != null ? comboBox.Items.IndexOf(value) : -1;
			if (index < 0 && value != null)
			{
				string text = value.ToString();
				for (int i = 0; i < comboBox.Items.Count && index < 0; i++)
					if (comboBox.Items[i] != null && comboBox.Items[i].ToString() == text)
						index = i;
			}
			if (index < 0 && value == null && EmptyObjectEntryText != null)
				index = 0;
			comboBox.SelectedIndex = index;
		}

		protected override Control CreateEditor(TreeNodeAdv node)
		{
			_editNode = node;
			ComboBox comboBox = new ComboBox();
			comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBox.Font = Font;
			comboBox.DropDownWidth = Math.Max(EditorWidth, 1);
			CreateItemList(node, comboBox);
			// A pick from the list ends the edit unless the text can be typed.
			comboBox.SelectionChangeCommitted += delegate
			{
				if (comboBox.DropDownStyle == ComboBoxStyle.DropDownList)
					EndEdit(true);
			};
			return comboBox;
		}

		protected override Size CalculateEditorSize(EditorContext context)
		{
			return context.Bounds.Size;
		}

		protected override void DoApplyChanges(TreeNodeAdv node, Control editor)
		{
			ComboBox comboBox = editor as ComboBox;
			if (comboBox == null || comboBox.SelectedItem == null)
				return;

			object item = comboBox.SelectedItem;
			if (EditObjectListDescription != null && EditObjectListDescription.Equals(item))
			{
				object newValue;
				TreeNodeAdv editNode;
				if (OnEditObjectList(out newValue, out editNode) && newValue != null)
					SetValue(editNode ?? node, newValue);
				return;
			}
			if (CreateNewObjectText != null && CreateNewObjectText.Equals(item))
			{
				IBindingList bindingList = DropDownItems as IBindingList;
				object newObject = bindingList != null ? bindingList.AddNew() : null;
				if (newObject == null)
					return;
				(DropDownItems as ICancelAddNew)?.EndNew(bindingList.IndexOf(newObject));
				SetValue(node, newObject);
				return;
			}
			if (EmptyObjectEntryText != null && EmptyObjectEntryText.Equals(item))
			{
				SetValue(node, null);
				return;
			}
			SetValue(node, item);
		}
	}
}
