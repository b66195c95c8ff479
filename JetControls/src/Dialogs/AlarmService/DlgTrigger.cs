/*
 * Modal dialog that edits one alarm trigger of an AlarmServiceFile, or creates a new one. OnLoad
 * builds the comparer list and fills the value combos from the file's project according to its
 * platform. When an existing TriggerItem was passed in, OnLoad also copies its fields into the
 * controls. Pressing OK runs ButtonOkClick, which checks the input in a fixed order and stops at
 * the first failure with a message, keeping the dialog open; only when all checks pass does it
 * write the controls back into Trigger and set DialogResult.OK. The comparer combo index and the
 * TriggerComparerType values are tied by an offset of one, which OnLoad, SelectedComparer and both
 * layout handlers rely on.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Solnolia.Common.Contracts.Extensions;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.Controls.Configuration;
using Solnolia.JetUserManagementDotNet;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService.TreeNodeItems;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService.ValueItems;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using ValueType = Solnolia.JVWorkspaceModel.Workspace.AlarmService.ValueItems.ValueType;

namespace Solnolia.Controls.Dialogs.AlarmService
{
	/// <summary>
	/// Dialog for the Trigger API of the AlarmService
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	internal class DlgTrigger : StorableForm
	{
	    /// <summary>
	    /// These texts only build the labels of the comparer list. The chosen comparer is read from
	    /// the index, not from the text.
	    /// </summary>
	    private const string ComparerStart = "[Sourcevalue] ";

		private const string ComparerEnd = " [Triggervalue]";

		private const string ComparerEndMin = " [Triggervalue1]";

		private const string ComparerEndMax = " [Triggervalue2]";

		/// <summary>
		/// Owns the tooltip created in InitializeComponent and is disposed with the form.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private TextBox textBox_Triggername;

		private Label label_RegName;

		private Button button_OK;

		private Button button_Cancel;

		private Label label_TriggerValue1;

		private ComboBox comboBox_Comparer;

		private Label label_Comparer;

		private CheckBox checkBox_CaseSensitiveComparing;

		private Label label_Source;

		private ComboBox comboBox_Trigger1;

		private ComboBox comboBox_Source;

		private CheckBox checkBox_AutoReset;

		private ComboBox comboBox_Reset;

		private Label labelResetValue;

		private ComboBox comboBoxResetUserLevel;

		private Label labelResetUserLevel;

		private CheckBox checkBox_SkipAutoReset;
		private ToolTip toolTip1;
		private Label label_TriggerValue2;
		private ComboBox comboBox_Trigger2;
		private Label labelTriggerDelay;
		private ComboBox comboBox_TriggerDelay;

		/// <summary>
		/// Configuration name handed to the StorableForm base for this dialog.
		/// </summary>
		protected override string GetXmlConfigName()
		{
			return "AlarmServiceTrigger";
		}

		/// <summary>
		/// Supplies the project that feeds the value lists, the platform test and the user levels,
		/// and is passed to a newly created TriggerItem. OnLoad uses it without a null check.
		/// </summary>
		private AlarmServiceFile AlarmServiceFile { get; set; }

		/// <summary>
		/// Null when creating a new trigger. Set by ButtonOkClick once the input has passed all
		/// checks.
		/// </summary>
		public TriggerItem Trigger { get; private set; }

        /// <summary>
        /// Only stores its arguments. The controls are filled in OnLoad, so both values must be set
        /// before the form is shown.
        /// </summary>
        public DlgTrigger(AlarmServiceFile alarmServiceFile, TriggerItem trigger)
        {
            InitializeComponent();

            AlarmServiceFile = alarmServiceFile;
            Trigger = trigger;
        }

        /// <see cref="Form.Dispose(bool)" />
		protected override void Dispose(bool disposing)
		{
			// components holds toolTip1, so disposing it releases the tooltip too.
			if (disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <see cref="Form.OnLoad(EventArgs)" />
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Validation runs in this handler. It attaches in OnLoad, after the designer has wired
			// the other events.
			button_OK.Click += ButtonOkClick;
			// Eight entries, one per TriggerComparerType from Equal to RangeOutside. The two range
			// labels end with both trigger value placeholders instead of one.
			comboBox_Comparer.DataSource = new[]
				{
					ComparerStart + TriggerComparerType.Equal.ToDescription() + ComparerEnd,
					ComparerStart + TriggerComparerType.NotEqual.ToDescription() + ComparerEnd,
					ComparerStart + TriggerComparerType.Less.ToDescription() + ComparerEnd,
					ComparerStart + TriggerComparerType.LessEqual.ToDescription() + ComparerEnd,
					ComparerStart + TriggerComparerType.Greater.ToDescription() + ComparerEnd,
					ComparerStart + TriggerComparerType.GreaterEqual.ToDescription() + ComparerEnd,
					ComparerStart + TriggerComparerType.RangeBetweenExclusive.ToDescription() + " between " + ComparerEndMin +
					" and" + ComparerEndMax,
					ComparerStart + TriggerComparerType.RangeOutside.ToDescription() + " between " + ComparerEndMin + " and" +
					ComparerEndMax
				};
            // A new trigger starts on the first entry, Equal.
            comboBox_Comparer.SelectedIndex = 0;

            JVProjectItem project = AlarmServiceFile.Project;

            // On this platform the source must be a variable rather than a tag, and the value
            // lists use the STX option set.
            if (PlatformIdentification.IsSTXJVERPlatform(AlarmServiceFile.Project.Platform, false))
            {
                SelectValue.InitCombobox(comboBox_Source, project, SelectValueOptions.Variable);
                SelectValue.InitCombobox(comboBox_Trigger1, project, SelectValueOptions.AllWithoutResourceSTX);
                SelectValue.InitCombobox(comboBox_Trigger2, project, SelectValueOptions.AllWithoutResourceSTX);
                SelectValue.InitCombobox(comboBox_TriggerDelay, project, SelectValueOptions.AllWithoutResourceSTX);
                SelectValue.InitCombobox(comboBox_Reset, project, SelectValueOptions.AllWithoutResourceSTX);
            }
            else
            {
                SelectValue.InitCombobox(comboBox_Source, project, SelectValueOptions.Tag);
                SelectValue.InitCombobox(comboBox_Trigger1, project, SelectValueOptions.AllWithoutResource);
                SelectValue.InitCombobox(comboBox_Trigger2, project, SelectValueOptions.AllWithoutResource);
                SelectValue.InitCombobox(comboBox_TriggerDelay, project, SelectValueOptions.AllWithoutResource);
                SelectValue.InitCombobox(comboBox_Reset, project, SelectValueOptions.AllWithoutResource);
            }

            // A new trigger has nothing to prefill. The reset level combo also stays empty, so
            // saving stores the guest level.
            if (Trigger == null)
			{
				return;
			}
			
            // Prefill for an existing trigger: each stored ValueItem goes to its combo, including
            // Trigger2 even when the comparer is not a range.
            textBox_Triggername.Text = Trigger.Name;
			SelectValue.SetComboboxValue(comboBox_Source, Trigger.Source);
			SelectValue.SetComboboxValue(comboBox_Trigger1, Trigger.Trigger);
			SelectValue.SetComboboxValue(comboBox_Trigger2, Trigger.Trigger2);
			SelectValue.SetComboboxValue(comboBox_TriggerDelay, Trigger.TriggerDelay);
			SelectValue.SetComboboxValue(comboBox_Reset, Trigger.Reset);
            checkBox_AutoReset.Checked = Trigger.AutoReset;
            checkBox_SkipAutoReset.Checked = Trigger.SkipLogAutoReset;
			checkBox_CaseSensitiveComparing.Checked = Trigger.Comparer.CaseSensitiveComparing;
			if (Trigger.Comparer.Type == TriggerComparerType.None)
			{
				comboBox_Comparer.SelectedIndex = 0;
			}
			else
			{
				// The list order in OnLoad must match the enum: index = (int)Type - 1, so Equal
				// sits at 0 and RangeOutside at 7. Reordering the list or the enum breaks loading,
				// and SelectedComparer too. None has no entry and shows as Equal.
				comboBox_Comparer.SelectedIndex = (int)Trigger.Comparer.Type - 1;
			}
			// Every link in the chain may be null. If so, the level list stays empty.
			if (AlarmServiceFile.Project.JetUserManagement != null && AlarmServiceFile.Project.JetUserManagement.JetLevelList != null && AlarmServiceFile.Project.JetUserManagement.JetLevelList.LevelList != null)
			{
				comboBoxResetUserLevel.Items.AddRange(AlarmServiceFile.Project.JetUserManagement.JetLevelList.LevelList.ToArray());
				// GetLevel looks up the stored level number. If it finds none, no item is selected
				// and saving falls back to the guest level.
				if (AlarmServiceFile.Project.JetUserManagement.JetLevelList.GetLevel(Trigger.ResetUserLevel, out var jetLevel))
				{
					comboBoxResetUserLevel.SelectedItem = jetLevel;
				}
			}
			// Setting SelectedIndex to the value it already has raises no event, e.g. 0 for Equal.
			// This call makes the Trigger2 visibility and layout match the loaded comparer anyway.
			ComboBoxComparerSelectedIndexChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Runs when OK is clicked or Enter is pressed, since button_OK is the AcceptButton. Checks
		/// run in order: required fields, range values, delay, source kind, reset value. The first
		/// one that fails shows its message and returns.
		/// </summary>
		private void ButtonOkClick(object sender, EventArgs e)
        {
			// Text alone is not enough: the selected item must also be a ValueItem, so typed text
			// without a chosen item is refused.
			if (string.IsNullOrWhiteSpace(textBox_Triggername.Text) || string.IsNullOrEmpty(comboBox_Trigger1.Text) ||
                string.IsNullOrEmpty(comboBox_Source.Text) || !(comboBox_Source.SelectedItem is ValueItem) ||
				!(comboBox_Trigger1.SelectedItem is ValueItem))
			{
				MessageBox.Show("A tag name, a source and a trigger value must be selected", "Information",
					MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				// Clears any result so the dialog stays open for correction. Each failed check
				// repeats this.
				DialogResult = DialogResult.None;
				return;
			}
			// Extra checks for the two range comparers only; other comparers go straight on to the
			// delay check.
			if (IsRangeComparer)
			{
				if (string.IsNullOrEmpty(comboBox_Trigger2.Text) || !(comboBox_Trigger2.SelectedItem is ValueItem))
				{
					MessageBox.Show("A Triggervalue 2 for a range comparer must be selected", "Information",
						MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					DialogResult = DialogResult.None;
					return;
				}
                // These casts cannot fail, because both items were tested as ValueItem above.
                ValueItem value1 = (ValueItem)comboBox_Trigger1.SelectedItem;
                ValueItem value2 = (ValueItem)comboBox_Trigger2.SelectedItem;
                // A range bound may be a numeric constant or a variable; any other ValueItem kind
                // is refused.
                if (!(value1 is NumericValue) && !(value1 is VariableValue))
				{
					MessageBox.Show("Triggervalue 1 must be a number", "Information", MessageBoxButtons.OK,
						MessageBoxIcon.Asterisk);
					DialogResult = DialogResult.None;
					return;
				}
				if (!(value2 is NumericValue) && !(value2 is VariableValue))
				{
					MessageBox.Show("Triggervalue 2 must be a number", "Information", MessageBoxButtons.OK,
						MessageBoxIcon.Asterisk);
					DialogResult = DialogResult.None;
					return;
				}
                // Null here means that bound is a VariableValue.
                NumericValue num1 = value1 as NumericValue;
                NumericValue num2 = value2 as NumericValue;
                if (num1 != null)
				{
					// A NumericValue can also hold a Boolean or String type, so the class alone
					// does not prove it is numeric.
					if (num1.ValueType == ValueType.Boolean || num1.ValueType == ValueType.String)
					{
						MessageBox.Show("Triggervalue 1 must be a number", "Information", MessageBoxButtons.OK,
							MessageBoxIcon.Asterisk);
						DialogResult = DialogResult.None;
						return;
					}
				}
				if (num2 != null)
				{
					if (num2.ValueType == ValueType.Boolean || num2.ValueType == ValueType.String)
					{
						MessageBox.Show("Triggervalue 2 must be a number", "Information", MessageBoxButtons.OK,
							MessageBoxIcon.Asterisk);
						DialogResult = DialogResult.None;
						return;
					}
				}
                // The order is checked only when both values are numeric constants. A variable's
                // value is unknown while editing, so it cannot be compared here.
                if (num1 != null && num2 != null && num1.CompareValueTo(num2) >= 0)
				{
					// A zero result fails as well as a positive one.
					MessageBox.Show("Triggervalue 1 must be less than Triggervalue 2", "Information",
						MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					DialogResult = DialogResult.None;
					return;
				}
                ValueItem resetValueItem = comboBox_Reset.SelectedItem as ValueItem;
                // Without a reset item this range check is skipped. The auto reset check further
                // down still rejects that case for every comparer.
                if (checkBox_AutoReset.Checked && resetValueItem != null)
                {
					// This comparer exists only to ask IsInRange; it gets false as its second
					// argument and is not stored.
					TriggerComparer triggerComparer = new TriggerComparer(SelectedComparer, false);
					// IsInRange may give no answer (null). The checks below then let the value
					// pass rather than block it.
					bool? resetInRange = triggerComparer.IsInRange(resetValueItem, value1, value2);
					// With a between range, the reset value must lie outside the trigger range.
					// Otherwise the alarm would trigger again as soon as it resets.
					if (SelectedComparer == TriggerComparerType.RangeBetweenExclusive && resetInRange.HasValue && resetInRange.GetValueOrDefault())
					{
						MessageBox.Show("Resetvalue  must be outside of trigger range", "Information",
							MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						DialogResult = DialogResult.None;
						return;
					}
					// Mirror of the check above: with RangeOutside, a reset value that IsInRange
					// reports as outside the range is refused.
					if (SelectedComparer == TriggerComparerType.RangeOutside && resetInRange.HasValue &&
					    !resetInRange.GetValueOrDefault())
					{
						MessageBox.Show("Resetvalue  must be inside of trigger range", "Information",
							MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						DialogResult = DialogResult.None;
						return;
					}
				}
			}
			// The delay is optional: empty text passes and stores null, but text that matches no
			// ValueItem is refused.
			if (!string.IsNullOrEmpty(comboBox_TriggerDelay.Text) && !(comboBox_TriggerDelay.SelectedItem is ValueItem))
			{
				MessageBox.Show("The value for Triggerdelay is invalid", "Information",
					MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				DialogResult = DialogResult.None;
				return;
			}
			// The required-field check already ensures a ValueItem here, so the null test only
			// guards the cast.
			ValueItem valueItem = comboBox_Source.SelectedItem as ValueItem;
			// The source is what the alarm watches, so a constant would never change.
			if (valueItem != null && (valueItem.IsStaticValue))
			{
				MessageBox.Show("A source value cannot be a static value (like a numeric value)!", "Information",
					MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				DialogResult = DialogResult.None;
				return;
			}
            // Applies to every comparer, not just the ranges, and shows a message box without a
            // caption.
            if (checkBox_AutoReset.Checked && !(comboBox_Reset.SelectedItem is ValueItem))
            {
                MessageBox.Show("A resetvalue is required. --> Autoreset is active!");
                DialogResult = DialogResult.None;
                return;
            }

			if (Trigger == null)
			{
				// A new item is created only once every check has passed. If the dialog is
				// cancelled for a new trigger, Trigger stays null.
				Trigger = new TriggerItem(AlarmServiceFile);
			}
			// From here on every check has passed. All fields are overwritten from the controls,
			// so editing and creating share one path.
			Trigger.Name = textBox_Triggername.Text;
            Trigger.Source = comboBox_Source.SelectedItem as ValueItem;
            Trigger.Trigger = comboBox_Trigger1.SelectedItem as ValueItem;
			// Stored whatever the comparer, because the hidden combo keeps its selection.
			Trigger.Trigger2 = comboBox_Trigger2.SelectedItem as ValueItem;
			// Null when the delay was left empty.
			Trigger.TriggerDelay = comboBox_TriggerDelay.SelectedItem as ValueItem;
            Trigger.Reset = comboBox_Reset.SelectedItem as ValueItem;
            Trigger.AutoReset = checkBox_AutoReset.Checked;
            Trigger.SkipLogAutoReset = checkBox_SkipAutoReset.Checked;
			JetLevel jetLevel = comboBoxResetUserLevel.SelectedItem as JetLevel;
			// If no level is selected, or no level list exists, the guest level is stored.
			Trigger.ResetUserLevel = (jetLevel != null) ? jetLevel.Level : JetLevel.m_nGuestLevel;
			Trigger.Comparer = new TriggerComparer(SelectedComparer, !checkBox_CaseSensitiveComparing.Checked);
            // Flags the item as changed so its owner knows it needs saving.
            Trigger.Modified = true;
			// A result other than None closes the modal dialog; the caller then reads Trigger.
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Wired in InitializeComponent; it runs only when Checked actually changes.
		/// </summary>
		private void CheckBoxAutoResetCheckedChanged(object sender, EventArgs e)
		{
			// Skipping the auto reset log only applies while auto reset is on.
			checkBox_SkipAutoReset.Enabled = checkBox_AutoReset.Checked;
		}

		/// <summary>
		/// Runs when the user picks a comparer and directly at the end of OnLoad. It ends by
		/// redoing the layout, because the trigger box widths depend on the comparer.
		/// </summary>
		private void ComboBoxComparerSelectedIndexChanged(object sender, EventArgs e)
		{
			// Values 7 and 8 are the two range comparers, RangeBetweenExclusive and RangeOutside.
			// Only they use a second trigger value.
			if (comboBox_Comparer.SelectedIndex + 1 == (int)TriggerComparerType.RangeBetweenExclusive || comboBox_Comparer.SelectedIndex + 1 == (int)TriggerComparerType.RangeOutside)
			{
				label_TriggerValue2.Visible = true;
				comboBox_Trigger2.Visible = true;
				label_TriggerValue1.Text = "Triggervalue 1";
			}
			else
			{
				label_TriggerValue2.Visible = false;
				comboBox_Trigger2.Visible = false;
				label_TriggerValue1.Text = "Triggervalue";
			}
			DlgTrigger_Resize(this, EventArgs.Empty);
		}

		/// <summary>
		/// Also wired to the form's Resize event, so the split follows the window width.
		/// comboBox_Source is anchored left and right and gives the reference width.
		/// </summary>
		private void DlgTrigger_Resize(object sender, EventArgs e)
		{
			// Must use the same range test as ComboBoxComparerSelectedIndexChanged, or the widths
			// will not match which controls are visible.
			if (comboBox_Comparer.SelectedIndex + 1 == (int)TriggerComparerType.RangeBetweenExclusive || comboBox_Comparer.SelectedIndex + 1 == (int)TriggerComparerType.RangeOutside)
			{
				// Splits the source width between the two trigger boxes. At the designer width of
				// 440, halfWidth is 220: Trigger1 and Trigger2 are each 210 wide, and Trigger2 and its
				// label start at x 240.
				int halfWidth = comboBox_Source.Width / 2;
				comboBox_Trigger1.Width = halfWidth - 10;
				comboBox_Trigger2.Width = comboBox_Trigger1.Width;
				comboBox_Trigger2.Location = new System.Drawing.Point(halfWidth + 20, comboBox_Trigger2.Location.Y);
				label_TriggerValue2.Location = new System.Drawing.Point(halfWidth + 20, label_TriggerValue2.Location.Y);
			}
			else
			{
				// Trigger2 and its label are hidden in this case, so only Trigger1 needs resizing,
				// to the full source width.
				comboBox_Trigger1.Width = comboBox_Source.Width;
			}
		}

        /// <summary>
        /// An index above 7 would map past RangeOutside and returns None; the list built in OnLoad
        /// has exactly eight entries.
        /// </summary>
        protected TriggerComparerType SelectedComparer
		{
			get
			{
				if (comboBox_Comparer.SelectedIndex > -1 && (comboBox_Comparer.SelectedIndex + 1 <= 8))
				{
					// This is the inverse of the mapping in OnLoad: index + 1 gives the enum
					// value, e.g. index 6 gives 7, RangeBetweenExclusive. No selection (-1) yields
					// None.
					return (TriggerComparerType)((byte)((byte)comboBox_Comparer.SelectedIndex + 1));
				}
                return TriggerComparerType.None;
			}
		}

		/// <summary>
		/// Decides whether ButtonOkClick runs the extra range checks.
		/// </summary>
		protected bool IsRangeComparer
		{
			get
			{
				return SelectedComparer == TriggerComparerType.RangeBetweenExclusive || SelectedComparer == TriggerComparerType.RangeOutside;
			}
		}

		/// <summary>
		/// Designer layout. It wires the comparer, auto reset and form Resize events, but not the
		/// OK click, which OnLoad attaches. Cancel carries DialogResult.Cancel and is the
		/// CancelButton, so Esc also cancels. Minimum and maximum height are both 440, so the
		/// window only resizes horizontally.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.textBox_Triggername = new System.Windows.Forms.TextBox();
            this.label_RegName = new System.Windows.Forms.Label();
            this.button_OK = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.label_TriggerValue1 = new System.Windows.Forms.Label();
            this.comboBox_Comparer = new System.Windows.Forms.ComboBox();
            this.label_Comparer = new System.Windows.Forms.Label();
            this.checkBox_CaseSensitiveComparing = new System.Windows.Forms.CheckBox();
            this.label_Source = new System.Windows.Forms.Label();
            this.comboBox_Trigger1 = new System.Windows.Forms.ComboBox();
            this.comboBox_Source = new System.Windows.Forms.ComboBox();
            this.checkBox_AutoReset = new System.Windows.Forms.CheckBox();
            this.comboBox_Reset = new System.Windows.Forms.ComboBox();
            this.labelResetValue = new System.Windows.Forms.Label();
            this.comboBoxResetUserLevel = new System.Windows.Forms.ComboBox();
            this.labelResetUserLevel = new System.Windows.Forms.Label();
            this.checkBox_SkipAutoReset = new System.Windows.Forms.CheckBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.comboBox_TriggerDelay = new System.Windows.Forms.ComboBox();
            this.label_TriggerValue2 = new System.Windows.Forms.Label();
            this.comboBox_Trigger2 = new System.Windows.Forms.ComboBox();
            this.labelTriggerDelay = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // textBox_Triggername
            // 
            this.textBox_Triggername.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_Triggername.Location = new System.Drawing.Point(12, 30);
            this.textBox_Triggername.Name = "textBox_Triggername";
            this.textBox_Triggername.Size = new System.Drawing.Size(440, 20);
            this.textBox_Triggername.TabIndex = 1;
            // 
            // label_RegName
            // 
            this.label_RegName.AutoSize = true;
            this.label_RegName.Location = new System.Drawing.Point(9, 9);
            this.label_RegName.Name = "label_RegName";
            this.label_RegName.Size = new System.Drawing.Size(38, 13);
            this.label_RegName.TabIndex = 0;
            this.label_RegName.Text = "&Name:";
            // 
            // button_OK
            // 
            this.button_OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_OK.Location = new System.Drawing.Point(272, 371);
            this.button_OK.Name = "button_OK";
            this.button_OK.Size = new System.Drawing.Size(84, 23);
            this.button_OK.TabIndex = 14;
            this.button_OK.Text = "&Ok";
            this.button_OK.UseVisualStyleBackColor = true;
            // 
            // button_Cancel
            // 
            this.button_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Cancel.Location = new System.Drawing.Point(362, 371);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(90, 23);
            this.button_Cancel.TabIndex = 15;
            this.button_Cancel.Text = "Cancel";
            this.button_Cancel.UseVisualStyleBackColor = true;
            // 
            // label_TriggerValue1
            // 
            this.label_TriggerValue1.AutoSize = true;
            this.label_TriggerValue1.Location = new System.Drawing.Point(9, 117);
            this.label_TriggerValue1.Name = "label_TriggerValue1";
            this.label_TriggerValue1.Size = new System.Drawing.Size(82, 13);
            this.label_TriggerValue1.TabIndex = 4;
            this.label_TriggerValue1.Text = "&Trigger Value 1:";
            // 
            // comboBox_Comparer
            // 
            this.comboBox_Comparer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_Comparer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_Comparer.FormattingEnabled = true;
            this.comboBox_Comparer.Location = new System.Drawing.Point(12, 249);
            this.comboBox_Comparer.Name = "comboBox_Comparer";
            this.comboBox_Comparer.Size = new System.Drawing.Size(440, 21);
            this.comboBox_Comparer.TabIndex = 7;
            this.comboBox_Comparer.SelectedIndexChanged += new System.EventHandler(this.ComboBoxComparerSelectedIndexChanged);
            // 
            // label_Comparer
            // 
            this.label_Comparer.AutoSize = true;
            this.label_Comparer.Location = new System.Drawing.Point(12, 227);
            this.label_Comparer.Name = "label_Comparer";
            this.label_Comparer.Size = new System.Drawing.Size(85, 13);
            this.label_Comparer.TabIndex = 6;
            this.label_Comparer.Text = "&Value Comparer:";
            // 
            // checkBox_CaseSensitiveComparing
            // 
            this.checkBox_CaseSensitiveComparing.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBox_CaseSensitiveComparing.AutoSize = true;
            this.checkBox_CaseSensitiveComparing.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBox_CaseSensitiveComparing.Location = new System.Drawing.Point(298, 226);
            this.checkBox_CaseSensitiveComparing.Name = "checkBox_CaseSensitiveComparing";
            this.checkBox_CaseSensitiveComparing.Size = new System.Drawing.Size(154, 17);
            this.checkBox_CaseSensitiveComparing.TabIndex = 8;
            this.checkBox_CaseSensitiveComparing.Text = "&Case Sensitive Comparison";
            this.checkBox_CaseSensitiveComparing.UseVisualStyleBackColor = true;
            // 
            // label_Source
            // 
            this.label_Source.AutoSize = true;
            this.label_Source.Location = new System.Drawing.Point(9, 62);
            this.label_Source.Name = "label_Source";
            this.label_Source.Size = new System.Drawing.Size(44, 13);
            this.label_Source.TabIndex = 2;
            this.label_Source.Text = "&Source:";
            // 
            // comboBox_Trigger1
            // 
            this.comboBox_Trigger1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_Trigger1.FormattingEnabled = true;
            this.comboBox_Trigger1.Location = new System.Drawing.Point(12, 138);
            this.comboBox_Trigger1.Name = "comboBox_Trigger1";
            this.comboBox_Trigger1.Size = new System.Drawing.Size(216, 21);
            this.comboBox_Trigger1.TabIndex = 5;
            // 
            // comboBox_Source
            // 
            this.comboBox_Source.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_Source.FormattingEnabled = true;
            this.comboBox_Source.Location = new System.Drawing.Point(12, 83);
            this.comboBox_Source.Name = "comboBox_Source";
            this.comboBox_Source.Size = new System.Drawing.Size(440, 21);
            this.comboBox_Source.TabIndex = 3;
            // 
            // checkBox_AutoReset
            // 
            this.checkBox_AutoReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBox_AutoReset.AutoSize = true;
            this.checkBox_AutoReset.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBox_AutoReset.Location = new System.Drawing.Point(231, 285);
            this.checkBox_AutoReset.Name = "checkBox_AutoReset";
            this.checkBox_AutoReset.Size = new System.Drawing.Size(79, 17);
            this.checkBox_AutoReset.TabIndex = 11;
            this.checkBox_AutoReset.Text = "&Auto Reset";
            this.checkBox_AutoReset.UseVisualStyleBackColor = true;
            this.checkBox_AutoReset.CheckedChanged += new System.EventHandler(this.CheckBoxAutoResetCheckedChanged);
            // 
            // comboBox_Reset
            // 
            this.comboBox_Reset.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_Reset.FormattingEnabled = true;
            this.comboBox_Reset.Location = new System.Drawing.Point(12, 308);
            this.comboBox_Reset.Name = "comboBox_Reset";
            this.comboBox_Reset.Size = new System.Drawing.Size(440, 21);
            this.comboBox_Reset.TabIndex = 10;
            // 
            // labelResetValue
            // 
            this.labelResetValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelResetValue.AutoSize = true;
            this.labelResetValue.Location = new System.Drawing.Point(9, 285);
            this.labelResetValue.Name = "labelResetValue";
            this.labelResetValue.Size = new System.Drawing.Size(68, 13);
            this.labelResetValue.TabIndex = 9;
            this.labelResetValue.Text = "&Reset Value:";
            // 
            // comboBoxResetUserLevel
            // 
            this.comboBoxResetUserLevel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxResetUserLevel.FormattingEnabled = true;
            this.comboBoxResetUserLevel.Location = new System.Drawing.Point(111, 338);
            this.comboBoxResetUserLevel.Name = "comboBoxResetUserLevel";
            this.comboBoxResetUserLevel.Size = new System.Drawing.Size(332, 21);
            this.comboBoxResetUserLevel.TabIndex = 13;
            // 
            // labelResetUserLevel
            // 
            this.labelResetUserLevel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelResetUserLevel.AutoSize = true;
            this.labelResetUserLevel.Location = new System.Drawing.Point(13, 341);
            this.labelResetUserLevel.Name = "labelResetUserLevel";
            this.labelResetUserLevel.Size = new System.Drawing.Size(92, 13);
            this.labelResetUserLevel.TabIndex = 12;
            this.labelResetUserLevel.Text = "Reset &User Level:";
            // 
            // checkBox_SkipAutoReset
            // 
            this.checkBox_SkipAutoReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBox_SkipAutoReset.AutoSize = true;
            this.checkBox_SkipAutoReset.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBox_SkipAutoReset.Location = new System.Drawing.Point(328, 285);
            this.checkBox_SkipAutoReset.Name = "checkBox_SkipAutoReset";
            this.checkBox_SkipAutoReset.Size = new System.Drawing.Size(124, 17);
            this.checkBox_SkipAutoReset.TabIndex = 11;
            this.checkBox_SkipAutoReset.Text = "&Skip Log Auto Reset";
            this.toolTip1.SetToolTip(this.checkBox_SkipAutoReset, "If checked, an auto reset will not be logged into the logfile");
            this.checkBox_SkipAutoReset.UseVisualStyleBackColor = true;
            // 
            // comboBox_TriggerDelay
            // 
            this.comboBox_TriggerDelay.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_TriggerDelay.FormattingEnabled = true;
            this.comboBox_TriggerDelay.Location = new System.Drawing.Point(15, 190);
            this.comboBox_TriggerDelay.Name = "comboBox_TriggerDelay";
            this.comboBox_TriggerDelay.Size = new System.Drawing.Size(437, 21);
            this.comboBox_TriggerDelay.TabIndex = 5;
            this.toolTip1.SetToolTip(this.comboBox_TriggerDelay, "Number of milliseconds after which the trigger will change its state");
            // 
            // label_TriggerValue2
            // 
            this.label_TriggerValue2.AutoSize = true;
            this.label_TriggerValue2.Location = new System.Drawing.Point(241, 117);
            this.label_TriggerValue2.Name = "label_TriggerValue2";
            this.label_TriggerValue2.Size = new System.Drawing.Size(82, 13);
            this.label_TriggerValue2.TabIndex = 4;
            this.label_TriggerValue2.Text = "&Trigger Value 2:";
            // 
            // comboBox_Trigger2
            // 
            this.comboBox_Trigger2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox_Trigger2.FormattingEnabled = true;
            this.comboBox_Trigger2.Location = new System.Drawing.Point(244, 138);
            this.comboBox_Trigger2.Name = "comboBox_Trigger2";
            this.comboBox_Trigger2.Size = new System.Drawing.Size(208, 21);
            this.comboBox_Trigger2.TabIndex = 5;
            // 
            // labelTriggerDelay
            // 
            this.labelTriggerDelay.AutoSize = true;
            this.labelTriggerDelay.Location = new System.Drawing.Point(12, 169);
            this.labelTriggerDelay.Name = "labelTriggerDelay";
            this.labelTriggerDelay.Size = new System.Drawing.Size(95, 13);
            this.labelTriggerDelay.TabIndex = 4;
            this.labelTriggerDelay.Text = "&Trigger Delay (ms):";
            // 
            // DlgTrigger
            // 
            this.AcceptButton = this.button_OK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_Cancel;
            this.ClientSize = new System.Drawing.Size(464, 406);
            this.Controls.Add(this.labelResetUserLevel);
            this.Controls.Add(this.comboBoxResetUserLevel);
            this.Controls.Add(this.labelResetValue);
            this.Controls.Add(this.comboBox_Reset);
            this.Controls.Add(this.checkBox_SkipAutoReset);
            this.Controls.Add(this.checkBox_AutoReset);
            this.Controls.Add(this.label_Source);
            this.Controls.Add(this.comboBox_Trigger2);
            this.Controls.Add(this.comboBox_TriggerDelay);
            this.Controls.Add(this.comboBox_Trigger1);
            this.Controls.Add(this.comboBox_Source);
            this.Controls.Add(this.checkBox_CaseSensitiveComparing);
            this.Controls.Add(this.label_Comparer);
            this.Controls.Add(this.comboBox_Comparer);
            this.Controls.Add(this.label_TriggerValue2);
            this.Controls.Add(this.labelTriggerDelay);
            this.Controls.Add(this.label_TriggerValue1);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_OK);
            this.Controls.Add(this.label_RegName);
            this.Controls.Add(this.textBox_Triggername);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(3480, 440);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(480, 440);
            this.Name = "DlgTrigger";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Trigger";
            this.Resize += new System.EventHandler(this.DlgTrigger_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();
		}
	}
}
