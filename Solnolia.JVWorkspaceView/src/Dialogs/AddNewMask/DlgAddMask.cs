/*
 * Dialog that collects the type, name and object ID of a new mask for the project owning the given
 * workspace item, plus whether it becomes the start page. The constructor fills the type list from
 * the platform template's mask infos, dropping unique types the project already contains. It then
 * preselects the must-exist type, otherwise the default type, otherwise the first entry. Each
 * selection change asks Model for a proposed name and ID; the proposed name replaces the name box
 * until the user types there. After OK validation the overridden properties read the results from
 * the controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Solnolia.Common.Components.Generics;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.JVWorkspaceView.Dialogs.AddNewMask
{
	public class DlgAddMask : DlgAddMaskBase
	{
		private readonly JVProjectItem _projectItem;
		/// <summary>
		/// Set around code-driven writes to textBoxName so TextBoxNameTextChanged does not count
		/// them as user edits.
		/// </summary>
		private bool _eatNextTextChangeEvent;
		/// <summary>
		/// Becomes true on the first user edit of the name; after that, type changes keep the typed
		/// name.
		/// </summary>
		private bool _usedChangedMaskName;
		private IContainer components;
		private Label label1;
		private TextBox textBoxName;
		private Button btnOK;
		private Button btnCancel;
		private Label label2;
		private ComboBox comboBoxType;
		private Label label3;
		private TextBox textBoxObjectID;
		private CheckBox checkBoxSetActive;

		public DlgAddMask(JVItemBase item)
		{
			// Any other item leaves _projectItem null, so the type list stays empty.
			if (item is JVWorkspaceItemBase)
				_projectItem = (item as JVWorkspaceItemBase).Project;

			_eatNextTextChangeEvent = false;
			_usedChangedMaskName = false;

			InitializeComponent();

			if (_projectItem != null)
			{
				//Определение доступности элементов управления в comboBoxType.
				JVPlatformTemplate platformTemplate = JVPlatformMgr.GetPlatformTemplate(_projectItem.PlatformType);

				//Извлечение всех текущих масок
				List<JVWorkspaceItemBase> items = new List<JVWorkspaceItemBase>();
				// Gathers the project's existing mask items, used below to detect unique mask
				// types that are already present.
				_projectItem.FindChildItems(WorkspaceItemType.Mask, true, items);

				//Определение всех доступных, уникальных и дефолтных или необходимых масок.
				MaskInfo defaultInfo = null;
				MaskInfo mustExistInfo = null;
				List<MaskInfo> infos = new List<MaskInfo>();

				foreach (MaskInfo info in platformTemplate.MaskInfoList)
				{
					bool isValid = true;

					//Определение маски является уникальной.
					if (info.IsUnique)
					{
						//Проверка возможности добавления уникальной маски.
						//Такая маска уже есть.
						foreach (JVWorkspaceItemBase maskItem in items)
						{
							JVFileItem fileItem = maskItem as JVFileItem;

							// A unique type is excluded as soon as one existing file item has the
							// same MaskType.
							if (fileItem != null && fileItem.MaskType == info.MaskType)
							{
								//Не обеспечиает возможность добавления уникальной маски. 
								isValid = false;
								break;
							}
						}
					}

					//Проверка по умолчанию или обязательная маска.
					if (info.IsDefault)
						defaultInfo = info;

					// If several infos carry a flag, the last one wins; it is recorded even when
					// the type was filtered out, which the Contains checks below handle.
					if (info.MustExist)
						mustExistInfo = info;

					if (isValid)
						infos.Add(info);
				}

				//Добавление доступных масок в comboBoxType.
				comboBoxType.Sorted = true;
				// Items appear sorted by their text, so the fallback index 0 is the alphabetically
				// first type. Each selection below raises SelectedIndexChanged, which fills the
				// name and ID boxes before the dialog shows.
				infos.ForEach((info) => comboBoxType.Items.Add(info));

				//Выбор обязательной маски или маски по умолчанию.
				if (mustExistInfo != null && infos.Contains(mustExistInfo))
					comboBoxType.SelectedItem = mustExistInfo;
				else if (defaultInfo != null && infos.Contains(defaultInfo))
					comboBoxType.SelectedItem = defaultInfo;
				else
					comboBoxType.SelectedIndex = infos.Count > 0 ? 0 : -1;
			}
		}

		#region EventHandler

		//Обработывает comboBoxType.SelectedIndexChanged.
		private void ComboBoxTypeSelectedIndexChanged(object sender, EventArgs e)
		{
			MaskInfo selectedMaskInfo = comboBoxType.SelectedItem as MaskInfo;

			// An Undefined type is treated like having no selection.
			if (selectedMaskInfo != null && selectedMaskInfo.MaskType != MaskType.Undefined)
			{
				string newMaskName;
				int newObjectId;
				
				// Извлечение нового имени маски и нового ID объекта из модели.
				if (!Model.Instance.GetNewMaskInfo(_projectItem.Guid, selectedMaskInfo.MaskType, out newMaskName, out newObjectId))
				{
					// Returning here leaves the name, ID and checkbox as they were.
					MessageBox.Show(Properties.Resources.DlgAddMask_ComboBoxTypeSelectedIndexChanged_Cannot_get_information_for_a_new_mask, Properties.Resources.DlgAddMask_ComboBoxTypeSelectedIndexChanged_AddMask, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				
				//Обновление имя маски.
				if (!_usedChangedMaskName)
				{
					// The flag is cleared right after the assignment so that later typing is still
					// seen as a user edit.
					_eatNextTextChangeEvent = true;
					textBoxName.Text = newMaskName;
					_eatNextTextChangeEvent = false;
				}

				//Обновление ID объекта.
				textBoxObjectID.Text = newObjectId.ToString(CultureInfo.InvariantCulture);
			}
			else
			{
				//Обновление имя маски.
				if (!_usedChangedMaskName)
				{
					_eatNextTextChangeEvent = true;
					textBoxName.Text = "";
					_eatNextTextChangeEvent = false;
				}

				// "-1" parses as an int, so the ID check in BtnOkClick passes in this state.
				textBoxObjectID.Text = "-1";
				textBoxName.Enabled = false;
				textBoxObjectID.Enabled = false;
			}

			//Обработывает checkBoxSetActive(checkBox).
			HandleCheckBox(selectedMaskInfo);
		}

		//Обработывает textBoxName.TextChanged.
		private void TextBoxNameTextChanged(object sender, EventArgs e)
		{
			// Игнарируется Событие при помощью _eatNextTextChangeEvent.
			if (_eatNextTextChangeEvent)
				return;

			// Any unflagged change counts as a user edit, including clearing the box.
			_usedChangedMaskName = true;
		}

		//Обработывает checkBoxSetActive(checkBox).
		private void HandleCheckBox(MaskInfo selectedMaskInfo)
		{
			if (selectedMaskInfo == null)
			{
				checkBoxSetActive.Enabled = false;
				checkBoxSetActive.Checked = false;
				return;
			}

			if (selectedMaskInfo.AllowedAsStartPage)
			{
				checkBoxSetActive.Enabled = true;

				// The box is ticked automatically only while the project has no start page;
				// otherwise the user's last choice stays.
				if (_projectItem.StartPage == null)
					checkBoxSetActive.Checked = true;
			}
			else
			{
				checkBoxSetActive.Checked = false;
				checkBoxSetActive.Enabled = false;
			}
		}

		#endregion

		#region Override Properties

		//Переопределит общедоступного члена(правильно свойства).
		public override MaskType MaskType => !(comboBoxType.SelectedItem is MaskInfo selInfo) ? MaskType.Undefined : selInfo.MaskType;

		//Переопределит общедоступного члена(правильно свойства).
		public override string MaskName => textBoxName == null ? "" : textBoxName.Text.Trim();

		//Переопределит общедоступного члена(правильно свойства).
		public override int ObjectID => textBoxObjectID == null ? 0 : JVConvert.toInt(textBoxObjectID.Text);

		//Переопределит общедоступного члена(правильно свойства).
		public override bool IsSetAsStartPage => checkBoxSetActive != null && checkBoxSetActive.Checked;

	    //Переопределит общедоступного члена(правильно свойства).
	    public override JVDisplayType DisplayType => JVDisplayType.Standard;

	    #endregion

		#region Button Events

		//Обработывает btnOK.Click
		private void BtnOkClick(object sender, EventArgs e)
		{
			// btnOK already carries DialogResult.OK, so setting None is what keeps the dialog open
			// after a failed check.
			if (string.IsNullOrEmpty(textBoxName.Text.Trim()))
			{
				MessageBox.Show(Properties.Resources.DlgAddMask_BtnOkClick_Please_type_in_a_name_, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				DialogResult = DialogResult.None;
				return;
			}

			// The trimmed text must parse as an int, e.g. " 12 " passes and "12a" fails.
			if (!int.TryParse(textBoxObjectID.Text.Trim(), out int _))
			{
				MessageBox.Show(Properties.Resources.DlgAddMask_BtnOkClick_Please_type_in_a_valid_ObjectID_, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				DialogResult = DialogResult.None;
				return;
			}

			DialogResult = DialogResult.OK;
			Close();
		}

		#endregion

		#region Generated Code

		//Освобождает все используемые ресурсы.
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		// Необходимый метод поддержки конструктора -
		// не изменяйте содержимое этого метода с помощью редактора кода.
		private void InitializeComponent()
		{
			label1 = new Label();
			textBoxName = new TextBox();
			btnOK = new Button();
			btnCancel = new Button();
			label2 = new Label();
			comboBoxType = new ComboBox();
			label3 = new Label();
			textBoxObjectID = new TextBox();
			checkBoxSetActive = new CheckBox();

			SuspendLayout();

			label1.AutoSize = true;
			label1.Location = new Point(18, 68);
			label1.Margin = new Padding(4, 0, 4, 0);
			label1.Name = "label1";
			label1.Size = new Size(55, 20);
			label1.TabIndex = 0;
			label1.Text = "&Name:";

			textBoxName.Location = new Point(106, 63);
			textBoxName.Margin = new Padding(4, 5, 4, 5);
			textBoxName.Name = "textBoxName";
			textBoxName.Size = new Size(254, 26);
			textBoxName.TabIndex = 1;
			textBoxName.TextChanged += TextBoxNameTextChanged;

			btnOK.DialogResult = DialogResult.OK;
			btnOK.Location = new Point(399, 15);
			btnOK.Margin = new Padding(4, 5, 4, 5);
			btnOK.Name = "btnOK";
			btnOK.Size = new Size(112, 38);
			btnOK.TabIndex = 4;
			btnOK.Text = "&OK";
			btnOK.UseVisualStyleBackColor = true;
			btnOK.Click += BtnOkClick;

			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new Point(399, 63);
			btnCancel.Margin = new Padding(4, 5, 4, 5);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new Size(112, 38);
			btnCancel.TabIndex = 5;
			btnCancel.Text = "&Cancel";
			btnCancel.UseVisualStyleBackColor = true;

			label2.AutoSize = true;
			label2.Location = new Point(18, 23);
			label2.Margin = new Padding(4, 0, 4, 0);
			label2.Name = "label2";
			label2.Size = new Size(47, 20);
			label2.TabIndex = 0;
			label2.Text = "&Type:";

			comboBoxType.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBoxType.FormattingEnabled = true;
			comboBoxType.Location = new Point(106, 18);
			comboBoxType.Margin = new Padding(4, 5, 4, 5);
			comboBoxType.Name = "comboBoxType";
			comboBoxType.Size = new Size(254, 28);
			comboBoxType.TabIndex = 0;
			comboBoxType.SelectedIndexChanged += ComboBoxTypeSelectedIndexChanged;

			label3.AutoSize = true;
			label3.Location = new Point(18, 109);
			label3.Margin = new Padding(4, 0, 4, 0);
			label3.Name = "label3";
			label3.Size = new Size(80, 20);
			label3.TabIndex = 0;
			label3.Text = "&Object ID:";

			textBoxObjectID.Location = new Point(106, 105);
			textBoxObjectID.Margin = new Padding(4, 5, 4, 5);
			textBoxObjectID.Name = "textBoxObjectID";
			textBoxObjectID.Size = new Size(254, 26);
			textBoxObjectID.TabIndex = 2;

			checkBoxSetActive.AutoSize = true;
			checkBoxSetActive.Location = new Point(106, 145);
			checkBoxSetActive.Margin = new Padding(4, 5, 4, 5);
			checkBoxSetActive.Name = "checkBoxSetActive";
			checkBoxSetActive.Size = new Size(168, 24);
			checkBoxSetActive.TabIndex = 3;
			checkBoxSetActive.Text = "&Set as active Mask";
			checkBoxSetActive.UseVisualStyleBackColor = true;

			AcceptButton = btnOK;
			AutoScaleDimensions = new SizeF(9F, 20F);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = btnCancel;
			ClientSize = new Size(532, 188);
			Controls.Add(checkBoxSetActive);
			Controls.Add(comboBoxType);
			Controls.Add(btnCancel);
			Controls.Add(btnOK);
			Controls.Add(textBoxObjectID);
			Controls.Add(textBoxName);
			Controls.Add(label3);
			Controls.Add(label2);
			Controls.Add(label1);
			Margin = new Padding(4, 5, 4, 5);
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "DlgAddMask";
			ShowIcon = false;
			ShowInTaskbar = false;
			SizeGripStyle = SizeGripStyle.Hide;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Add New Mask";
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion
	}
}
