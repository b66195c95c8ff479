/*
 * Shows a dialog that collects a name and a display template for a new display on a given
 * platform, plus a display type when the platform supports several displays. OnLoad fills the list
 * view from JVDisplayTemplates, storing each template in its item's Tag, selects the first item
 * and proposes an unused name. The OK handler checks the name and the selection and keeps the
 * dialog open when a check fails. After the dialog closes, the caller reads the choice through
 * TryGetNewDisplay.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

using Solnolia.Common.Components.Generics;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.JetViewSystem.Display;
using Solnolia.Common.JetViewSystem.Platforms;

namespace Solnolia.Controls.Dialogs
{
	public class DlgAddNewHardwareDisplay : Solnolia.Controls.Configuration.StorableForm
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TextBox textBox_DisplayName;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ListView listView_DisplayType;
		private System.Windows.Forms.TextBox textBox_displayDescription;
		private System.Windows.Forms.Button button_Cancel;
		private System.Windows.Forms.Button button_Ok;
		private System.Windows.Forms.ImageList imageList_DisplayType;
		private System.Windows.Forms.ComboBox comboBox_DisplayType;
		private System.Windows.Forms.Label label_DisplayType;
		/// <summary>
		/// Names already in use. OnLoad uses them to propose a default name, and ButtonOkClick uses
		/// them to reject duplicates.
		/// </summary>
		List<string> _existingDisplayNames;
		PlatformType _platformType;


		public DlgAddNewHardwareDisplay(List<string> existingDisplayNames, PlatformType platformType)
		{
			this._existingDisplayNames = existingDisplayNames;
			this._platformType = platformType;

			ShowInTaskbar = false;
			InitializeComponent();
		}

		/// <summary>
		/// Returns true only when exactly one list item is selected and its Tag holds a template.
		/// displayName is always set from the text box, even when the method returns false.
		/// </summary>
		public bool TryGetNewDisplay(out string displayName, out JVDisplayTemplate displayTemplate, out JVDisplayType displayType)
		{
			displayName = textBox_DisplayName.Text;
			displayTemplate = null;
			displayType = JVDisplayType.Undefined;

			if (listView_DisplayType.SelectedItems.Count == 1)
			{
				displayTemplate = listView_DisplayType.SelectedItems[0].Tag as JVDisplayTemplate;
				if (PlatformIdentification.IsMultiDisplayPlatform(_platformType))
				{
					// The combo holds the JVDisplayType values added in OnLoad; typed text selects none
					// and gives Undefined, which is one of the choices and can be returned as it is.
					displayType = comboBox_DisplayType.SelectedItem as JVDisplayType? ?? JVDisplayType.Undefined;
				}
				else
				{
					// Platforms that are not multi-display always report StandardDisplay, because
					// the combo box is hidden on them.
					displayType = JVDisplayType.StandardDisplay;
				}

			}

			return (displayTemplate != null);
		}

		#region Overriden EventListeners

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Small icons come from the image list built in InitializeComponent. Large icons go
			// into a new 64x64 list that is filled per template below.
			listView_DisplayType.SmallImageList = imageList_DisplayType;
			listView_DisplayType.LargeImageList = new ImageList();
			listView_DisplayType.LargeImageList.ImageSize = new System.Drawing.Size(64, 64);

			// This is the fallback large image, scaled to the 64-pixel width, for templates whose
			// own icon file is missing.
			Bitmap defaultBitmap = StaticFunctions.ScaleToFixedSize(Solnolia.Controls.Properties.Resources.NoDisplayImage, listView_DisplayType.LargeImageList.ImageSize.Width, listView_DisplayType.BackColor);

			if (PlatformIdentification.IsMultiDisplayPlatform(_platformType))
			{
				// The index returned by Add is used to make StandardDisplay the initial choice.
				int addedIndex = comboBox_DisplayType.Items.Add(JVDisplayType.StandardDisplay);
				comboBox_DisplayType.Items.Add(JVDisplayType.ExtendedDisplay);
				comboBox_DisplayType.Items.Add(JVDisplayType.Undefined);
				comboBox_DisplayType.SelectedIndex = addedIndex;
			}
			else
			{
				// With the type combo box and its label hidden, the name box is widened to the
				// list view's width to fill the space.
				textBox_DisplayName.Size = new Size(listView_DisplayType.Size.Width, textBox_DisplayName.Height);
				comboBox_DisplayType.Hide();
				label_DisplayType.Hide();
			}

			listView_DisplayType.MultiSelect = false;

			List<JVDisplayTemplate> displayTemplates = JVDisplayTemplates.GetAvailableDisplays(_platformType, true);

			int counter = 0;

			System.Drawing.Image defaultDisplayImage = imageList_DisplayType.Images[imageList_DisplayType.Images.IndexOfKey("Display.bmp")];

			foreach (JVDisplayTemplate displayTemplate in displayTemplates)
			{
				FileInfo fileInfo = new FileInfo(displayTemplate.FullFileName);
				// Each template's large icon is looked up in the same directory as the template
				// file.
				string fullfileName = fileInfo.DirectoryName + "\\" + displayTemplate.LargeIconName;

				System.Drawing.Image newImage = null;
				fileInfo = new FileInfo(fullfileName);

				if (fileInfo.Exists)
				{
					newImage = StaticFunctions.ScaleToFixedSize(Image.FromFile(fullfileName) as Bitmap, listView_DisplayType.LargeImageList.ImageSize.Width, listView_DisplayType.BackColor);
				}
				// When the icon file is missing, the scaled fallback is used first, then the
				// designer's "Display.bmp" image.
				if (newImage == null) newImage = defaultBitmap ?? defaultDisplayImage;
				if (newImage != null)
				{
					listView_DisplayType.LargeImageList.Images.Add(newImage);
					listView_DisplayType.SmallImageList.Images.Add(defaultDisplayImage);
				}

				// counter is used as the image index. Each template adds at most one image to each
				// image list.
				ListViewItem item = new ListViewItem(displayTemplate.DisplayName, counter);
				item.Tag = displayTemplate;
				listView_DisplayType.Items.Add(item);

				counter++;
			}

			if (listView_DisplayType.Items.Count > 0)
			{
				// Selecting the first item also fills the description box, so it is not empty when
				// the dialog opens.
				listView_DisplayType.Items[0].Selected = true;
				UpdateDescription(listView_DisplayType.Items[0]);
			}
			// This picks the first free name of the form DisplayN. For example, if Display1 and
			// Display2 exist, it proposes Display3. Contains compares case-sensitively, while the
			// OK check ignores case.
			string name = "Display";
			int nbr = 1;
			string newName = name + nbr.ToString(CultureInfo.InvariantCulture);
			while (_existingDisplayNames.Contains(newName))
			{
				nbr++;
				newName = name + nbr.ToString(CultureInfo.InvariantCulture);
			}
			textBox_DisplayName.Text = newName;
			textBox_DisplayName.SelectAll();
			textBox_DisplayName.Focus();
		}

		private void UpdateDescription(ListViewItem selItem)
		{
			JVDisplayTemplate displayTemplate = selItem.Tag as JVDisplayTemplate;
			if (displayTemplate != null)
			{
				textBox_displayDescription.Text = displayTemplate.Description;
			}
		}
		#endregion

		#region Editor EventListeners


		/// <summary>
		/// The description is cleared first, so it stays empty when the selection is removed.
		/// </summary>
		private void ListViewDisplayTypeSelectedIndexChanged(object sender, EventArgs e)
		{
			textBox_displayDescription.Text = "";

			if (listView_DisplayType.SelectedItems.Count == 1)
			{
				ListViewItem selItem = listView_DisplayType.SelectedItems[0];
				UpdateDescription(selItem);
			}
		}

		private void ButtonOkClick(object sender, EventArgs e)
		{
			// button_Ok has DialogResult.OK set in the designer, so this reset keeps the dialog
			// open while any check fails. It is set back to OK at the end.
			DialogResult = DialogResult.None;

			if (string.IsNullOrEmpty(textBox_DisplayName.Text))
			{
				MessageBox.Show(this, "A Controller needs a name", "Invalid Controller Name", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				textBox_DisplayName.Focus();
				return;
			}

			bool nameAlreadyExists = false;
			foreach (string displayname in _existingDisplayNames)
			{
				// The comparison ignores case, so "display1" clashes with an existing "Display1".
				if (String.Compare(displayname, textBox_DisplayName.Text, StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					nameAlreadyExists = true;
				}
			}
			if (nameAlreadyExists)
			{
				MessageBox.Show(this, "The Display Name is already in use", "Invalid Display Name", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				textBox_DisplayName.Focus();
				textBox_DisplayName.SelectAll();
				return;
			}

			if (listView_DisplayType.SelectedItems.Count == 0)
			{
				MessageBox.Show(this, "Please select a Display Type", "Invalid Display Type", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				if (listView_DisplayType.Items.Count > 0)
				{
					listView_DisplayType.RedrawItems(0, listView_DisplayType.Items.Count - 1, false);
					listView_DisplayType.Focus();
				}
				return;
			}

			// This keeps the first selected item and deselects the rest. The items are collected
			// first because clearing Selected changes SelectedItems while it is being walked.
			if (listView_DisplayType.SelectedItems.Count > 1)
			{
				MessageBox.Show(this, "Please select only one Controller Type", "Invalid Controller Type", MessageBoxButtons.OK, MessageBoxIcon.Warning);

				List<ListViewItem> itemsToDeselect = new List<ListViewItem>();

				for (int i = 0; i < listView_DisplayType.SelectedItems.Count; i++)
				{
					if (i != 0) itemsToDeselect.Add(listView_DisplayType.SelectedItems[i]);
				}

				foreach (ListViewItem item in itemsToDeselect)
				{
					item.Selected = false;
				}

				listView_DisplayType.RedrawItems(0, listView_DisplayType.Items.Count - 1, false);
				listView_DisplayType.Focus();
				return;
			}

			DialogResult = DialogResult.OK;
		}

		private void ListViewDisplayType_DoubleClick(object sender, EventArgs e)
		{
			// A double-click runs the same checks as the OK button and closes the dialog with OK
			// only when they all pass.
			ButtonOkClick(this, new EventArgs());
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The components container owns the image list created in InitializeComponent, so
			// disposing the container releases it.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgAddNewHardwareDisplay));
			this.imageList_DisplayType = new System.Windows.Forms.ImageList(this.components);
			this.button_Cancel = new System.Windows.Forms.Button();
			this.button_Ok = new System.Windows.Forms.Button();
			this.textBox_displayDescription = new System.Windows.Forms.TextBox();
			this.listView_DisplayType = new System.Windows.Forms.ListView();
			this.label2 = new System.Windows.Forms.Label();
			this.textBox_DisplayName = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.comboBox_DisplayType = new System.Windows.Forms.ComboBox();
			this.label_DisplayType = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// imageList_DisplayType
			// 
			this.imageList_DisplayType.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList_DisplayType.ImageStream")));
			this.imageList_DisplayType.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList_DisplayType.Images.SetKeyName(0, "Display.bmp");
			// 
			// button_Cancel
			// 
			this.button_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button_Cancel.Location = new System.Drawing.Point(159, 200);
			this.button_Cancel.Name = "button_Cancel";
			this.button_Cancel.Size = new System.Drawing.Size(75, 23);
			this.button_Cancel.TabIndex = 8;
			this.button_Cancel.Text = "Cancel";
			this.button_Cancel.UseVisualStyleBackColor = true;
			// 
			// button_Ok
			// 
			this.button_Ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.button_Ok.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button_Ok.Location = new System.Drawing.Point(78, 200);
			this.button_Ok.Name = "button_Ok";
			this.button_Ok.Size = new System.Drawing.Size(75, 23);
			this.button_Ok.TabIndex = 7;
			this.button_Ok.Text = "Ok";
			this.button_Ok.UseVisualStyleBackColor = true;
			this.button_Ok.Click += new System.EventHandler(this.ButtonOkClick);
			// 
			// textBox_displayDescription
			// 
			this.textBox_displayDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.textBox_displayDescription.Location = new System.Drawing.Point(12, 162);
			this.textBox_displayDescription.Multiline = true;
			this.textBox_displayDescription.Name = "textBox_displayDescription";
			this.textBox_displayDescription.ReadOnly = true;
			this.textBox_displayDescription.Size = new System.Drawing.Size(222, 32);
			this.textBox_displayDescription.TabIndex = 9;
			// 
			// listView_DisplayType
			// 
			this.listView_DisplayType.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.listView_DisplayType.HideSelection = false;
			this.listView_DisplayType.Location = new System.Drawing.Point(12, 66);
			this.listView_DisplayType.MultiSelect = false;
			this.listView_DisplayType.Name = "listView_DisplayType";
			this.listView_DisplayType.Size = new System.Drawing.Size(222, 90);
			this.listView_DisplayType.SmallImageList = this.imageList_DisplayType;
			this.listView_DisplayType.TabIndex = 6;
			this.listView_DisplayType.TileSize = new System.Drawing.Size(1, 1);
			this.listView_DisplayType.UseCompatibleStateImageBehavior = false;
			this.listView_DisplayType.SelectedIndexChanged += new System.EventHandler(this.ListViewDisplayTypeSelectedIndexChanged);
			this.listView_DisplayType.DoubleClick += new System.EventHandler(this.ListViewDisplayType_DoubleClick);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(9, 50);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(161, 13);
			this.label2.TabIndex = 5;
			this.label2.Text = "Please select the type of display:";
			// 
			// textBox_DisplayName
			// 
			this.textBox_DisplayName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.textBox_DisplayName.Location = new System.Drawing.Point(12, 25);
			this.textBox_DisplayName.Name = "textBox_DisplayName";
			this.textBox_DisplayName.Size = new System.Drawing.Size(114, 20);
			this.textBox_DisplayName.TabIndex = 2;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(9, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(38, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "Name:";
			// 
			// comboBox_DisplayType
			// 
			this.comboBox_DisplayType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.comboBox_DisplayType.FormattingEnabled = true;
			this.comboBox_DisplayType.Location = new System.Drawing.Point(132, 24);
			this.comboBox_DisplayType.Name = "comboBox_DisplayType";
			this.comboBox_DisplayType.Size = new System.Drawing.Size(105, 21);
			this.comboBox_DisplayType.TabIndex = 4;
			this.comboBox_DisplayType.Text = "ExtendedDisplay";
			// 
			// label_DisplayType
			// 
			this.label_DisplayType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label_DisplayType.AutoSize = true;
			this.label_DisplayType.Location = new System.Drawing.Point(129, 9);
			this.label_DisplayType.Name = "label_DisplayType";
			this.label_DisplayType.Size = new System.Drawing.Size(71, 13);
			this.label_DisplayType.TabIndex = 3;
			this.label_DisplayType.Text = "Display Type:";
			// 
			// DlgAddNewHardwareDisplay
			// 
			this.AcceptButton = this.button_Ok;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.button_Cancel;
			this.ClientSize = new System.Drawing.Size(249, 234);
			this.Controls.Add(this.comboBox_DisplayType);
			this.Controls.Add(this.button_Cancel);
			this.Controls.Add(this.button_Ok);
			this.Controls.Add(this.textBox_displayDescription);
			this.Controls.Add(this.listView_DisplayType);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.textBox_DisplayName);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label_DisplayType);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "DlgAddNewHardwareDisplay";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Add New Display";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
