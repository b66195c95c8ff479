/*
 * Find dialog that keeps its search settings in a JVFindObjectByNameData object shared with the
 * caller. OnLoad copies the data into the controls and links the search-scope combo box, the
 * data's SearchIn value and the window title in both directions. Find Next and Enter both write
 * the name, case, whole-word and direction settings back into the data object, then raise FindNext
 * for the subscriber to run the search. Find Next also moves the name to the front of a history
 * list of at most MaxFindEntries names. Closing by the user, the Close button and Escape all hide
 * the form instead of disposing it, so the same instance and its history can be shown again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Extensions;
using Solnolia.Controls.Configuration;
using Solnolia.JVWorkspaceView.Properties;

namespace Solnolia.JVWorkspaceView.Dialogs.FindObject
{
	/// <summary>
	/// Eine Bedienoberfläche um die Objekte nach gewissen Eigenschaften zu durchsuchen.
	/// Es wird nach dem Objektnamen gesucht.
	/// </summary>
	public class DlgFindObjectByName : StorableForm
	{	
		/// <summary>
		/// Die Maximale Anzahl an vorhandenen Sucheinträgen.
		/// http://softwareengineering.stackexchange.com/questions/229130/is-there-a-maximum-number-of-describable-rows-before-ui-becomes-confusting
		/// </summary>
		const int MaxFindEntries = 20;
	
#region Public Events
		/// <summary>
		/// Diss Event wird ausgelöst wenn eine Suche gestartet wird.
		/// </summary>
		public event EventHandler FindNext;
#endregion Public Events

#region Constructor / Destructor
		/// <summary>
		/// A default data object is created here; a caller may replace it through the property, but
		/// it must do so before the form loads, because OnLoad reads and subscribes to whatever
		/// instance is set at that moment.
		/// </summary>
		public DlgFindObjectByName()
		{
			InitializeComponent();

			FindObjectByNameData = new JVFindObjectByNameData();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && null != components)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
#endregion Constructor / Destructor

		/// <summary>
		/// OnLoad subscribes to SearchInChanged on the instance held at load time, so an instance
		/// assigned after loading does not update the title or the scope combo box when its
		/// SearchIn value changes.
		/// </summary>
		public JVFindObjectByNameData FindObjectByNameData { get; set; }

#region Public functions
		/// <summary>
		/// Setzt den Fokus auf das Objekt in der ComboBox.
		/// </summary>
		public void MarkComboboxSearchIn()
		{
			comboBoxObjectName.Focus();
		}
#endregion Public functions
		
#region Private functions

		/// <summary>
		/// Erstellt den Dialog.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			
			// The history list is already ordered most recent first, so it is added in list order.
			foreach (string name in FindObjectByNameData.LastUsedObjectNames)
			{
				comboBoxObjectName.Items.Add(name);
			}

			comboBoxObjectName.SelectedText = FindObjectByNameData.ObjectName;
			checkBoxMatchCase.Checked = FindObjectByNameData.MatchCase;
			checkBoxMatchHoleWord.Checked = FindObjectByNameData.MatchWholeWord;

			// Any direction other than Down selects Up.
			if (FindObjectByNameData.FindDialogSearchDirection == FindDialogSearchDirection.Down)
			{
				radioButtonDown.Checked = true;
			}
			else
			{
				radioButtonUp.Checked = true;
			}

			// Befülle ComboBox mit Suchbereichen.
			_comboBoxSearchIn.Items.Clear();
			// Unsorted, the items stay in the order Enum.GetValues returns them, which is
			// ascending underlying value.
			_comboBoxSearchIn.Sorted = false;
			// DropDownList stops free typing, so the text ParseFrom receives is always one of the
			// descriptions added below.
			_comboBoxSearchIn.DropDownStyle = ComboBoxStyle.DropDownList;
			foreach (var type in Enum.GetValues(typeof(FindDialogSearchIn)))
			{
				var descripton = ((Enum)type).ToDescription();
				_comboBoxSearchIn.Items.Add(descripton);
			}
			// The initial selection is set before the handler is attached on the next line, so
			// loading does not write the value back into the data object.
			_comboBoxSearchIn.SelectedItem = FindObjectByNameData.FindDialogSearchIn.ToDescription();
			_comboBoxSearchIn.SelectedIndexChanged += ComboBoxSearchInSelectedIndexChanged;
			// This completes the two-way link: a combo box change sets FindDialogSearchIn, and a
			// change raised by the data object updates the title and the combo box selection.
			FindObjectByNameData.SearchInChanged += FindObjectByNameData_SearchInChanged;
			
			// The hidden dialog is shown again later, so the title is rebuilt on every visibility
			// change to match the current scope.
			this.VisibleChanged += DlgFindObjectByName_VisibleChanged;

			UpdateDialogTitle();
		}

		private void DlgFindObjectByName_VisibleChanged(object sender, EventArgs e)
		{
			UpdateDialogTitle();
		}

		private void FindObjectByNameData_SearchInChanged(object sender, EventArgs e)
		{
			UpdateDialogTitle();
			UpdateCombobox();
		}

		private void UpdateDialogTitle()
		{
			// SearchInChanged may be raised off the UI thread; the call is then posted to the UI
			// thread with BeginInvoke and this call returns at once.
			if (InvokeRequired)
			{
				BeginInvoke(new Action(UpdateDialogTitle));
				return;
			}
			string title = Resources.DlgFindObjectByName_UpdateDialogTitle_Search_Object_by_name_in_;
			title += FindObjectByNameData.FindDialogSearchIn.ToDescription();
			this.Text = title;
		}

		private void UpdateCombobox()
		{
			if (InvokeRequired)
			{
				BeginInvoke(new Action(UpdateCombobox));
				return;
			}
			_comboBoxSearchIn.SelectedItem = FindObjectByNameData.FindDialogSearchIn.ToDescription();
		}

		private void ComboBoxSearchInSelectedIndexChanged(object sender, EventArgs e)
		{
			if (sender != _comboBoxSearchIn)
			{
				return;
			}
			int idx = _comboBoxSearchIn.SelectedIndex;
			// SelectedIndex is -1 when nothing is selected, and then the data is left unchanged.
			if (idx < 0)
			{
				return;
			}
			// ParseFrom maps the chosen description text back to its enum value.
			FindObjectByNameData.FindDialogSearchIn = FindObjectByNameData.FindDialogSearchIn.ParseFrom(_comboBoxSearchIn.Items[idx]);
		}

		/// <summary>
		/// Liste mit der vorherig gesuchten Objekten.
		/// </summary>
		private void UpdateFindEntries()
		{
			// Eintrag schon in der Liste?
            int idx = FindObjectByNameData.LastUsedObjectNames.IndexOf(comboBoxObjectName.Text);
			// Moving an existing name to the front: with history [a, b, c] and text "b", index 1
			// is removed, giving [a, c], and the insert then gives [b, a, c].
			if (idx >= 0)
			{
				// Ja - also löschen damit dieser Eintrag als Letzter verwendet wurde.
				FindObjectByNameData.LastUsedObjectNames.RemoveAt(idx);
			}

			// Eintrag oben an anhängen
            FindObjectByNameData.LastUsedObjectNames.Insert(0, comboBoxObjectName.Text);

			// Letztes Elemente entfernen falls die Liste zu lang geworden ist.
            while (FindObjectByNameData.LastUsedObjectNames.Count > MaxFindEntries)
			{
                // Removing at index MaxFindEntries drops the oldest name; with 21 names, index 20
                // is removed, which leaves 20.
                FindObjectByNameData.LastUsedObjectNames.RemoveAt(MaxFindEntries);
			}

			// Elemente in der ComboBox updaten.
			comboBoxObjectName.Items.Clear();
			// The items are rebuilt from the data list so the combo box order matches the history.
			foreach (string name in FindObjectByNameData.LastUsedObjectNames)
			{
				comboBoxObjectName.Items.Add(name);
			}
		}

		/// <summary>
		/// Wird aufgerufen wenn nach einem Ausdruck neu geskuct wird.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ButtonFindNextClick(object sender, EventArgs e)
		{
			// Sucheinträge sichern.
			UpdateFindEntries();

			// Den Dialog nicht schließen, die Suche wird gestartet.
			DialogResult = DialogResult.None;
			bool notified;
			// WasStartedOnce is reset only when a FindNext subscriber was actually called.
			NotifyFindIsReady(out notified);
			if (notified == true)
			{
                FindObjectByNameData.WasStartedOnce = false;
			}
		}

        /// <summary>
        /// The control values are copied into the data object before the event is raised, so the
        /// handler reads the current settings. The data object is updated even when no subscriber
        /// exists; notified then reports false.
        /// </summary>
        private void NotifyFindIsReady(out bool notified)
        {
            FindObjectByNameData.ObjectName = comboBoxObjectName.Text;
            FindObjectByNameData.MatchCase = checkBoxMatchCase.Checked;
            FindObjectByNameData.MatchWholeWord = checkBoxMatchHoleWord.Checked;
            FindObjectByNameData.FindDialogSearchDirection = radioButtonDown.Checked ? FindDialogSearchDirection.Down : FindDialogSearchDirection.Up;

            // The local copy keeps the null check and the call on the same delegate, even if a
            // handler unsubscribes between them.
            var findNext = FindNext;
            if (findNext != null)
            {
                findNext(this, null);
                notified = true;
                return;
            }
            notified = false;
        }

		/// <summary>
		/// Wird aufgrufen wenn der Find Dialog geschlossen wird.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ButtonCloseClick(object sender, EventArgs e)
		{
            // Hiding the form instead of closing it keeps this instance and its history for the
            // next search.
            DialogResult = DialogResult.Cancel;
			Hide();
		}

		/// <summary>
		/// Start a Search when <Enter> is pressed after entering an expression in ComboBox
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ComboBoxObjectNameKeyDown(object sender, KeyEventArgs e)
		{
			// Unlike Find Next, this path leaves LastUsedObjectNames unchanged, and it ignores
			// empty text.
			if (e.KeyCode == Keys.Return)
			{
				ComboBox comboBox = sender as ComboBox;
				if (null == comboBox)
				{
					return;
				}

				if (!string.IsNullOrEmpty(comboBox.Text))
				{
					// Falls der gesuchte Text nicht in der Combobox vorhanden ist wird er dort eingefügt.
					if (!comboBox.Items.Contains(comboBox.Text))
					{
						// The name is added only to the combo box items, so the next
						// UpdateFindEntries rebuilds these items from the data list.
						comboBox.Items.Insert(0, comboBox.Text);
					}

					// Suche starten.
					bool notified;
					NotifyFindIsReady(out notified);
					if(notified == true)
					{
                        FindObjectByNameData.WasStartedOnce = false;
					}
				}
			}
		}

		private void DlgFindObjectByName_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Closes with any other reason, such as an owner form or the application closing, go
			// ahead normally.
			if (e.CloseReason != CloseReason.UserClosing)
			{
				return;
			}

			// A user close (title bar button or Alt+F4) is cancelled and turned into a hide.
			e.Cancel = true;
			this.Hide();
			return;
		}

		private void DlgFindObjectByName_KeyPress(object sender, KeyPressEventArgs e)
		{
			// KeyPreview is set in InitializeComponent, so the form gets this key before the
			// focused control does.
			if (e.KeyChar == (char)Keys.Escape)
			{
				this.Hide();
			}
		}

		private void DlgFindObjectByName_Activated(object sender, System.EventArgs e)
		{
			// Each activation puts the focus in the name box so typing can start at once.
			comboBoxObjectName.Focus();
		}
#endregion Private functions

#region Windows Form Designer generated code
		private IContainer components;
		private ComboBox comboBoxObjectName;
		private Label label1;
		private CheckBox checkBoxMatchCase;
		private CheckBox checkBoxMatchHoleWord;
		private GroupBox groupBox1;
		private RadioButton radioButtonDown;
		private RadioButton radioButtonUp;
		private Button buttonFindNext;
		private Button buttonClose;
		private GroupBox groupBox2;
		private Label label2;
		private ComboBox _comboBoxSearchIn;

		private void InitializeComponent()
		{
			this.comboBoxObjectName = new ComboBox();
			this.label1 = new Label();
			this.checkBoxMatchCase = new CheckBox();
			this.checkBoxMatchHoleWord = new CheckBox();
			this.groupBox1 = new GroupBox();
			this.radioButtonDown = new RadioButton();
			this.radioButtonUp = new RadioButton();
			this.buttonFindNext = new Button();
			this.buttonClose = new Button();
			this.groupBox2 = new GroupBox();
			this.label2 = new Label();
			this._comboBoxSearchIn = new ComboBox();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// comboBoxObjectName
			// 
			this.comboBoxObjectName.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			this.comboBoxObjectName.AutoCompleteMode = AutoCompleteMode.Suggest;
			this.comboBoxObjectName.AutoCompleteSource = AutoCompleteSource.CustomSource;
			this.comboBoxObjectName.FormattingEnabled = true;
			this.comboBoxObjectName.Location = new Point(93, 12);
			this.comboBoxObjectName.Name = "comboBoxObjectName";
			this.comboBoxObjectName.Size = new Size(173, 21);
			this.comboBoxObjectName.TabIndex = 1;
			this.comboBoxObjectName.KeyDown += new KeyEventHandler(this.ComboBoxObjectNameKeyDown);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new Point(8, 15);
			this.label1.Name = "label1";
			this.label1.Size = new Size(72, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "&Object Name:";
			// 
			// checkBoxMatchCase
			// 
			this.checkBoxMatchCase.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.checkBoxMatchCase.AutoSize = true;
			this.checkBoxMatchCase.Location = new Point(10, 19);
			this.checkBoxMatchCase.Name = "checkBoxMatchCase";
			this.checkBoxMatchCase.Size = new Size(50, 17);
			this.checkBoxMatchCase.TabIndex = 3;
			this.checkBoxMatchCase.Text = "&Case";
			this.checkBoxMatchCase.UseVisualStyleBackColor = true;
			// 
			// checkBoxMatchHoleWord
			// 
			this.checkBoxMatchHoleWord.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.checkBoxMatchHoleWord.AutoSize = true;
			this.checkBoxMatchHoleWord.Location = new Point(10, 43);
			this.checkBoxMatchHoleWord.Name = "checkBoxMatchHoleWord";
			this.checkBoxMatchHoleWord.Size = new Size(86, 17);
			this.checkBoxMatchHoleWord.TabIndex = 4;
			this.checkBoxMatchHoleWord.Text = "&Whole Word";
			this.checkBoxMatchHoleWord.UseVisualStyleBackColor = true;
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			this.groupBox1.Controls.Add(this.radioButtonDown);
			this.groupBox1.Controls.Add(this.radioButtonUp);
			this.groupBox1.Location = new Point(144, 76);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new Size(122, 74);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Direction";
			// 
			// radioButtonDown
			// 
			this.radioButtonDown.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.radioButtonDown.AutoSize = true;
			this.radioButtonDown.Location = new Point(5, 43);
			this.radioButtonDown.Name = "radioButtonDown";
			this.radioButtonDown.Size = new Size(53, 17);
			this.radioButtonDown.TabIndex = 6;
			this.radioButtonDown.TabStop = true;
			this.radioButtonDown.Text = "&Down";
			this.radioButtonDown.UseVisualStyleBackColor = true;
			// 
			// radioButtonUp
			// 
			this.radioButtonUp.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.radioButtonUp.AutoSize = true;
			this.radioButtonUp.Location = new Point(6, 19);
			this.radioButtonUp.Name = "radioButtonUp";
			this.radioButtonUp.Size = new Size(39, 17);
			this.radioButtonUp.TabIndex = 5;
			this.radioButtonUp.TabStop = true;
			this.radioButtonUp.Text = "&Up";
			this.radioButtonUp.UseVisualStyleBackColor = true;
			// 
			// buttonFindNext
			// 
			this.buttonFindNext.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			this.buttonFindNext.Location = new Point(110, 156);
			this.buttonFindNext.Name = "buttonFindNext";
			this.buttonFindNext.Size = new Size(75, 23);
			this.buttonFindNext.TabIndex = 7;
			this.buttonFindNext.Text = "Find &Next";
			this.buttonFindNext.UseVisualStyleBackColor = true;
			this.buttonFindNext.Click += new EventHandler(this.ButtonFindNextClick);
			// 
			// buttonClose
			// 
			this.buttonClose.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			this.buttonClose.DialogResult = DialogResult.Cancel;
			this.buttonClose.Location = new Point(191, 156);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new Size(75, 23);
			this.buttonClose.TabIndex = 8;
			this.buttonClose.Text = "&Close";
			this.buttonClose.UseVisualStyleBackColor = true;
			this.buttonClose.Click += new EventHandler(this.ButtonCloseClick);
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			this.groupBox2.Controls.Add(this.checkBoxMatchCase);
			this.groupBox2.Controls.Add(this.checkBoxMatchHoleWord);
			this.groupBox2.Location = new Point(10, 76);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new Size(116, 74);
			this.groupBox2.TabIndex = 0;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Match";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new Point(8, 44);
			this.label2.Name = "label2";
			this.label2.Size = new Size(56, 13);
			this.label2.TabIndex = 0;
			this.label2.Text = "&Search In:";
			// 
			// _comboBoxSearchIn
			// 
			this._comboBoxSearchIn.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			this._comboBoxSearchIn.FormattingEnabled = true;
			this._comboBoxSearchIn.Location = new Point(92, 41);
			this._comboBoxSearchIn.Name = "_comboBoxSearchIn";
			this._comboBoxSearchIn.Size = new Size(174, 21);
			this._comboBoxSearchIn.TabIndex = 2;
			// 
			// DlgFindObjectByName
			// 
			this.AcceptButton = this.buttonFindNext;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.CancelButton = this.buttonClose;
			this.ClientSize = new Size(278, 188);
			this.Controls.Add(this._comboBoxSearchIn);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this.buttonFindNext);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.comboBoxObjectName);
			this.FormBorderStyle = FormBorderStyle.Sizable;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new Size(287, 143);
			this.Name = "DlgFindObjectByName";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Find Object By Name";
			this.Activated += new EventHandler(this.DlgFindObjectByName_Activated);
			this.FormClosing += new FormClosingEventHandler(this.DlgFindObjectByName_FormClosing);
			this.KeyPress += new KeyPressEventHandler(this.DlgFindObjectByName_KeyPress);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
#endregion Windows Form Designer generated code
	}
}
