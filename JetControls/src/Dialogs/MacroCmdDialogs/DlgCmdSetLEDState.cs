/*
 * Edits one SETLEDSTATE macro command in a modal form: the constructor reads the command's
 * arguments into the controls, and the OK handler writes them back out as text in Result. The lamp
 * group and the state group each track which of three inputs supplies their value (a picked
 * variable, a local variable or a fixed choice) in _ledSource and _stateSource. Every change
 * handler resets its group's source, then calls OnChangeLEDState for the lamp preview and
 * OnSetGroupText for the group titles. _isLoading, _listLockedControls and _bLockChangeLEDUseAll
 * stop handlers from undoing changes that the code itself makes. LoadLEDConfig must run before the
 * lamp buttons are trimmed, because it sets how many lamps exist.
 */
#region Using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraEditors;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Controls.Dialogs.DlgSelectDynVariable.SelectSTXVariable;
using Solnolia.Controls.Properties;
using Solnolia.JVWorkspaceModel.Workspace.Project;

#endregion

namespace Solnolia.Controls.Dialogs.MacroCmdDialogs
{
	/// <summary>
	/// Result stays empty unless OK is clicked, so a cancelled dialog yields an empty string.
	/// </summary>
	public class DlgCmdSetLEDState : Form
	{
		/// <summary>
		/// Per group, this picks which control the OK handler reads: the variable text box, the
		/// local variable combo, or the check buttons or fixed state combo.
		/// </summary>
		protected enum ValueSource
		{
			Variable = 0,
			LocalVariable = 1,
			FixedValue = 2
		}

		/// <summary>
		/// These values equal the item indices of comboBoxFixedState, so its SelectedIndex is
		/// compared with them directly and is also the number written to the command.
		/// </summary>
		protected enum LEDState
		{
			Off = 0,
			On = 1,
			Blink250 = 2,
			Blink500 = 3,
			Blink1000 = 4
		}

		/// <summary>
		/// These values are indices into imageListCheckbox, matching the key order set in
		/// InitializeComponent: off, on, disabled.
		/// </summary>
		protected enum ImageState
		{
			Off = 0,
			On = 1,
			Disabled = 2
		}

		/// <summary>
		/// Flipped on every timer tick; true shows the on image on checked lamps.
		/// </summary>
		private bool _currentBlinkState;
		private readonly Solnolia.JVWorkspaceModel.Workspace.Project.JVProjectItem _projectItem;

		private string _returnValue = "";

		private readonly List<int> _listLEDMask;

		/// <summary>
		/// Index i holds the button for lamp i+1, filled in order LED1 to LED8 by the constructor,
		/// so it lines up with _listLEDMask.
		/// </summary>
		private readonly List<CheckButton> _listCheckBoxLED = new List<CheckButton>();

		private ValueSource _stateSource = ValueSource.FixedValue;
		private ValueSource _ledSource = ValueSource.FixedValue;
		/// <summary>
		/// True only during the bulk loop in checkBoxAllLEDs_CheckedChanged.
		/// </summary>
		private bool _bLockChangeLEDUseAll;
		/// <summary>
		/// Always between 1 and 8 after LoadLEDConfig; every loop over the buttons stops here.
		/// </summary>
		private int _ledCount = 8;
		/// <summary>
		/// Code adds a control here before setting it and removes it afterwards; handlers that
		/// check this list then return without changing a source.
		/// </summary>
		private readonly List<object> _listLockedControls;
		/// <summary>
		/// True only while the constructor fills the controls, so every change handler except the
		/// blink timer returns at once.
		/// </summary>
		private bool _isLoading;

		private IContainer components;
		private GroupBox groupBoxState;
		private CheckBox checkBoxToggle;
		private Button btnCancel;
		private Button btnOK;
		private GroupBox groupBoxLED;
		private ComboBox comboBoxFixedState;
		private ComboBox comboBoxLocalVarsState;
		private TextBox tbVariable1;
		private Button btnClearVariable1;
		private Label labelFixedState;
		private Button btnBrowseVariable1;
		private Label label1;
		private Label label8;
		private ComboBox comboBoxLocalVarsLED;
		private TextBox tbVariable2;
		private Button button1;
		private Button btnBrowseVariable2;
		private Label label2;
		private Label label3;
		private ImageList imageListCheckbox;
		private Label label9;
		private Label label10;
		private Label label11;
		private Label label12;
		private Label label6;
		private Label label7;
		private Label label5;
		private Label label4;
		private CheckBox checkBoxAllLEDs;
		private Label label13;
		private ToolTip myToolTip;
		private CheckButton checkButtonLED1;
		private CheckButton checkButtonLED8;
		private CheckButton checkButtonLED4;
		private CheckButton checkButtonLED7;
		private CheckButton checkButtonLED3;
		private CheckButton checkButtonLED6;
		private CheckButton checkButtonLED5;
		private CheckButton checkButtonLED2;
		private Timer _timerBlink;
		private GroupBox groupBox1;
		private ComboBox _comboBoxDisplayType;

		public string Result
		{
			get { return _returnValue; }
		}

		/// <summary>
		/// commandLine holds the command text to edit, and localVariables fills both local variable
		/// combos. sEventParameterOrExternVariables is only passed on to
		/// DisplayComboboxHelper.Load.
		/// </summary>
		public DlgCmdSetLEDState( JVProjectItem project, string commandLine, List<string> localVariables, string sEventParameterOrExternVariables )
		{
			_projectItem = project;

			// Bit i of the LED mask selects lamp i+1, so a fixed selection of lamps 1, 3 and 4 is
			// written as 1 + 4 + 8 = 13.
			_listLEDMask = new List<int>()
										 {
											 1, 2, 4, 8, 16, 32, 64, 128
										 };

			_listLockedControls = new List<object>();

			InitializeComponent();
			// Must run before the loop below, because _ledCount is only known once the
			// configuration file has been read; it stays 8 when the file, node or count is
			// missing.
			LoadLEDConfig();

			_listCheckBoxLED.Add( checkButtonLED1 );
			_listCheckBoxLED.Add( checkButtonLED2 );
			_listCheckBoxLED.Add( checkButtonLED3 );
			_listCheckBoxLED.Add( checkButtonLED4 );
			_listCheckBoxLED.Add( checkButtonLED5 );
			_listCheckBoxLED.Add( checkButtonLED6 );
			_listCheckBoxLED.Add( checkButtonLED7 );
			_listCheckBoxLED.Add( checkButtonLED8 );

			// Lamps beyond the configured count stay disabled and keep the disabled image; the
			// loaders and the OK handler only walk the first _ledCount buttons.
			for ( int i = _ledCount; i < 8; i++ )
			{
				_listCheckBoxLED[i].Enabled = false;
				_listCheckBoxLED[i].ImageIndex = (int)ImageState.Disabled;
			}


			// Blank names are skipped, and both combos get the same entries in the same order.
			foreach ( string label in localVariables )
			{
				if ( !string.IsNullOrEmpty( label.Trim() ) )
				{
					comboBoxLocalVarsState.Items.Add( label );
					comboBoxLocalVarsLED.Items.Add( label );
				}
			}

			// Set before any control is changed, so the change handlers return early and do not
			// overwrite the sources parsed from the command line.
			_isLoading = true;

			// Starting with no selection lets the fallback check after parsing see whether a valid
			// fixed state was given.
			comboBoxFixedState.SelectedIndex = -1;
			_ledSource = ValueSource.FixedValue;
			_stateSource = ValueSource.FixedValue;

			// Only the command name and the outer spaces and parentheses are removed; the
			// remaining text is split on every comma, so a token containing a comma would be cut
			// in two.
			string parameters = commandLine.Replace( ResMacros.SETLEDSTATE, string.Empty );
			parameters = parameters.Trim( ' ', '(', ')' );

			// With the command name removed, "(13, 2, 1)" trims to "13, 2, 1" and splits into
			// "13", " 2" and " 1", giving lamps 1, 3 and 4, state Blink 250ms and toggle on. Split
			// always returns at least one token, so an empty argument list yields one empty token
			// that parses as nothing.
			string[] tokens = parameters.Split( new[] { ',' } );
			if ( tokens.Length > 0 )
			{
				string tok0 = tokens[0].Trim();
				// A leading '@' marks a variable; anything else is tried as a local variable name
				// first and as a number only after that.
				if ( ( tok0.Length > 0 ) && ( tok0[0] == '@' ) )
				{
					tbVariable2.Text = tok0;
					_ledSource = ValueSource.Variable;
				}
				else
				{
					int varIndex = FindLocalVarIndexFromName( comboBoxLocalVarsLED, tok0 );
					if ( varIndex > -1 )
					{
						comboBoxLocalVarsLED.SelectedIndex = varIndex;
						_ledSource = ValueSource.LocalVariable;
					}
					else
					{
						// A value that is not a number leaves the designer defaults (all lamps
						// checked) untouched, and the source still becomes FixedValue.
						if ( int.TryParse( tok0, out int iLED ) )
						{
							for ( int i = 0; i < _ledCount; i++ )
							{
								if ( ( iLED & _listLEDMask[i] ) != 0 )
								{
									_listCheckBoxLED[i].Checked = true;
								}
								else
								{
									_listCheckBoxLED[i].Checked = false;
								}
							}
						}

						_ledSource = ValueSource.FixedValue;
					}
				}
			}

			// The second token follows the same variable, local variable and number order as the
			// first, but fills the state controls.
			if ( tokens.Length > 1 )
			{
				string tok1 = tokens[1].Trim();
				if ( ( tok1.Length > 0 ) && ( tok1[0] == '@' ) )
				{
					tbVariable1.Text = tok1;
					_stateSource = ValueSource.Variable;
				}
				else
				{
					int varIndex = FindLocalVarIndexFromName( comboBoxLocalVarsState, tok1 );
					if ( varIndex > -1 )
					{
						comboBoxLocalVarsState.SelectedIndex = varIndex;
						_stateSource = ValueSource.LocalVariable;
					}
					else
					{
						if ( int.TryParse( tok1, out int intState ) )
						{
							// Only 0 to 4 are valid states; any other number leaves no selection
							// here, and the check further down then falls back to Off.
							if ( ( intState > -1 ) && ( intState < 5 ) )
							{
								comboBoxFixedState.SelectedIndex = intState;
							}
						}

						_stateSource = ValueSource.FixedValue;
					}
				}
			}

			if ( tokens.Length > 2 )
			{
				checkBoxToggle.Checked = JVConvert.toBool( tokens[2].Trim( MacroCommandDialogBase.CharsToTrim ) );
			}

			// A missing fourth token is passed as an empty string.
			DisplayComboboxHelper.Load( _comboBoxDisplayType, tokens.Length > 3 ? tokens[3] : string.Empty, sEventParameterOrExternVariables, _projectItem );


			// A fixed state must always have a selection, because the OK handler writes
			// SelectedIndex directly and would otherwise write -1.
			if ( ( _stateSource == ValueSource.FixedValue ) && ( comboBoxFixedState.SelectedIndex < 0 ) )
			{
				comboBoxFixedState.SelectedIndex = 0;
			}

			// The preview and titles are refreshed once here, because the handlers were suppressed
			// while the controls were set.
			OnChangeLEDState();
			OnSetGroupText();

			_isLoading = false;
		}

		#region Overrides

		/// <summary>
		/// Replaces the designer title with the command name.
		/// </summary>
		protected override void OnLoad( EventArgs e )
		{
			base.OnLoad( e );
			Text = ResMacros.SETLEDSTATE;
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}

			base.Dispose( disposing );
		}

		#endregion

		/// <summary>
		/// Compares names ordinal and case-insensitive, returning the first match or -1 when
		/// nothing matches or the list is empty.
		/// </summary>
		private int FindLocalVarIndexFromName( ComboBox cb, string sName )
		{
			int iIdx = 0;
			foreach ( string item in cb.Items )
			{
				if ( item.Equals( sName, StringComparison.OrdinalIgnoreCase ) )
				{
					return iIdx;
				}

				iIdx++;
			}

			return -1;
		}

		/// <summary>
		/// Example: with lamps 1 and 3 checked, fixed state Blink 500ms, toggle off and no display
		/// part, the result is the command name followed by "(5, 3, 0)".
		/// </summary>
		private void btnOK_Click( object sender, EventArgs e )
		{
			// Output has the form SETLEDSTATE(lamps, state, toggle[, display]), the same order the
			// constructor parses.
			_returnValue = ResMacros.SETLEDSTATE + "(";

			switch ( _ledSource )
			{
				case ValueSource.Variable:
					_returnValue += tbVariable2.Text.Trim() + ", ";
					break;

				case ValueSource.LocalVariable:
					_returnValue += comboBoxLocalVarsLED.SelectedItem + ", ";
					break;

				default:
					// i and j advance together, so lamp j always uses mask bit j.
					int i = 0;
					int iLED = 0;
					for ( int j = 0; j < _ledCount; j++ )
					{
						// Only enabled, checked buttons add their bit; with three lamps and all
						// checked the value is 1 + 2 + 4 = 7.
						if ( _listCheckBoxLED[j].Enabled && _listCheckBoxLED[j].Checked )
						{
							iLED += ( _listLEDMask[i] );
						}

						i++;
					}

					_returnValue += iLED.ToString( CultureInfo.InvariantCulture ) + ", ";
					break;
			}


			switch ( _stateSource )
			{
				case ValueSource.Variable:
					_returnValue += tbVariable1.Text.Trim() + ", ";
					break;

				case ValueSource.LocalVariable:
					_returnValue += comboBoxLocalVarsState.SelectedItem + ", ";
					break;

				default:
					int iState = comboBoxFixedState.SelectedIndex;
					_returnValue += iState.ToString( CultureInfo.InvariantCulture ) + ", ";
					break;
			}

			// The toggle argument is always written as 1 or 0.
			if ( checkBoxToggle.Checked )
			{
				_returnValue += "1";
			}
			else
			{
				_returnValue += "0";
			}

			// The display part is appended only when non-empty, so a command without it keeps
			// exactly three arguments.
			var sDisplayParameters = DisplayComboboxHelper.Save( _comboBoxDisplayType, _projectItem );
			if ( !string.IsNullOrEmpty( sDisplayParameters ) )
			{
				_returnValue += ", " + sDisplayParameters;
			}

			_returnValue += ")";

			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Passes the current text and the Number type to the picker. A cancelled dialog or empty
		/// return value leaves the text and both sources unchanged; otherwise the group that owns
		/// tbVariable switches to Variable and clears its other inputs.
		/// </summary>
		private void OnBrowseVariable( TextBox tbVariable )
		{
			var dlg = new DlgSelectSTXVariable( _projectItem, tbVariable.Text, (int)JVSVarType.Number );
			if ( dlg.ShowDialog() == DialogResult.OK )
			{
				if ( !string.IsNullOrEmpty( dlg.ReturnValue ) )
				{
					tbVariable.Text = dlg.ReturnValue;
					myToolTip.SetToolTip( tbVariable, dlg.ReturnValue );

					if ( tbVariable == tbVariable1 )
					{
						_stateSource = ValueSource.Variable;
						// The combo boxes are added to the locked list while they are cleared, so
						// their change handlers return instead of switching the source back from
						// Variable.
						_listLockedControls.Add( comboBoxFixedState );
						_listLockedControls.Add( comboBoxLocalVarsState );
						comboBoxFixedState.SelectedIndex = -1;
						comboBoxLocalVarsState.SelectedIndex = -1;
						_listLockedControls.Remove( comboBoxFixedState );
						_listLockedControls.Remove( comboBoxLocalVarsState );
					}
					else
					{
						_ledSource = ValueSource.Variable;
						// Clearing to -1 also makes the LED combo handler return early, through
						// its own index check.
						_listLockedControls.Add( comboBoxLocalVarsLED );
						comboBoxLocalVarsLED.SelectedIndex = -1;
						_listLockedControls.Remove( comboBoxLocalVarsLED );
					}

					OnChangeLEDState();
					OnSetGroupText();
				}
			}
		}

		private void btnBrowseVariable1_Click( object sender, EventArgs e )
		{
			OnBrowseVariable( tbVariable1 );
		}

		private void btnBrowseVariable2_Click( object sender, EventArgs e )
		{
			OnBrowseVariable( tbVariable2 );
		}

		/// <summary>
		/// Returns the owning group to a fixed value. The lamp check buttons keep their checked
		/// states, so the fixed lamp mask reappears unchanged; clearing the LED combo to -1 is
		/// ignored by its handler's index check.
		/// </summary>
		private void OnClearVariable( TextBox tbVariable )
		{
			tbVariable.Text = "";
			myToolTip.SetToolTip( tbVariable, "" );
			if ( tbVariable == tbVariable1 )
			{
				_stateSource = ValueSource.FixedValue;
				// Clearing the state variable falls back to Off so that a fixed state always has a
				// selection.
				_listLockedControls.Add( comboBoxLocalVarsState );
				comboBoxFixedState.SelectedIndex = 0;
				comboBoxLocalVarsState.SelectedIndex = -1;
				_listLockedControls.Remove( comboBoxLocalVarsState );
			}
			else
			{
				_ledSource = ValueSource.FixedValue;
				comboBoxLocalVarsLED.SelectedIndex = -1;
			}

			OnChangeLEDState();
			OnSetGroupText();
		}

		private void btnClearVariable1_Click( object sender, EventArgs e )
		{
			OnClearVariable( tbVariable1 );
		}

		private void btnClearVariable2_Click( object sender, EventArgs e )
		{
			OnClearVariable( tbVariable2 );
		}

		/// <summary>
		/// A user selection here switches the state group to LocalVariable and empties the variable
		/// text box.
		/// </summary>
		private void comboBoxLocalVarsState_SelectedIndexChanged( object sender, EventArgs e )
		{
			if ( _isLoading )
			{
				return;
			}

			if ( _listLockedControls.Contains( comboBoxLocalVarsState ) )
			{
				return;
			}

			tbVariable1.Text = "";
			_stateSource = ValueSource.LocalVariable;

			OnChangeLEDState();
			OnSetGroupText();
		}

		private void comboBoxLocalVarsLED_SelectedIndexChanged( object sender, EventArgs e )
		{
			if ( _isLoading )
			{
				return;
			}

			// A cleared selection must not switch the source to LocalVariable; a check button or
			// the all-lamps box clears this combo on purpose.
			if ( comboBoxLocalVarsLED.SelectedIndex < 0 )
			{
				return;
			}

			tbVariable2.Text = "";
			_ledSource = ValueSource.LocalVariable;
			OnChangeLEDState();
			OnSetGroupText();
		}

		/// <summary>
		/// Shared by all eight lamp buttons: any click makes the lamp group fixed and drops a
		/// picked or local variable.
		/// </summary>
		private void checkButtonLED_CheckedChanged( object sender, EventArgs e )
		{
			if ( _isLoading )
			{
				return;
			}

			_ledSource = ValueSource.FixedValue;
			tbVariable2.Text = "";
			comboBoxLocalVarsLED.SelectedIndex = -1;

			// During a bulk change from the all-lamps box the box must keep its own state; a
			// single click unchecks it without running its handler again.
			if ( !_bLockChangeLEDUseAll )
			{
				_listLockedControls.Add( checkBoxAllLEDs );
				checkBoxAllLEDs.Checked = false;
				_listLockedControls.Remove( checkBoxAllLEDs );
			}

			OnChangeLEDState();
			OnSetGroupText();
		}

		/// <summary>
		/// A user choice here clears the local variable and variable text and makes the state group
		/// fixed.
		/// </summary>
		private void comboBoxFixedState_SelectedIndexChanged( object sender, EventArgs e )
		{
			if ( _isLoading )
			{
				return;
			}

			if ( _listLockedControls.Contains( comboBoxFixedState ) )
			{
				return;
			}

			comboBoxLocalVarsState.SelectedIndex = -1;
			tbVariable1.Text = "";
			_stateSource = ValueSource.FixedValue;

			OnChangeLEDState();
			OnSetGroupText();
		}


		/// <summary>
		/// The preview animates only when both state and lamps are fixed; with any variable the
		/// real values are unknown, so the timer stops and the lamps show a static image.
		/// </summary>
		private void OnChangeLEDState()
		{
			// The else branch shows static images: with fixed lamps but a variable state, checked
			// lamps show off and unchecked ones disabled; with a variable lamp source every
			// enabled lamp shows off, whatever its check.
			if ( ( ( _stateSource == ValueSource.FixedValue ) && ( _ledSource == ValueSource.FixedValue ) ) )
			{
				// An index of -1 matches no case, so the timer and images are then left as they
				// were.
				int iState = comboBoxFixedState.SelectedIndex;

				switch ( iState )
				{
					case (int)LEDState.Off:
					{
						_timerBlink.Enabled = false;
						for ( int i = 0; i < _ledCount; i++ )
						{
							// Unchecked lamps show the disabled image, checked lamps the off or on
							// image.
							_listCheckBoxLED[i].ImageIndex = _listCheckBoxLED[i].Checked ? (int)ImageState.Off : (int)ImageState.Disabled;
						}
					}
						break;

					case (int)LEDState.On:
					{
						_timerBlink.Enabled = false;
						for ( int i = 0; i < _ledCount; i++ )
						{
							_listCheckBoxLED[i].ImageIndex = _listCheckBoxLED[i].Checked ? (int)ImageState.On : (int)ImageState.Disabled;
						}
					}
						break;
					case (int)LEDState.Blink250:
					{
						// The interval is one half of a blink, so 250 ms on then 250 ms off gives
						// a full cycle of 500 ms.
						_timerBlink.Interval = 250;
						_timerBlink.Enabled = true;
					}
						break;
					case (int)LEDState.Blink500:
					{
						_timerBlink.Interval = 500;
						_timerBlink.Enabled = true;
					}
						break;
					case (int)LEDState.Blink1000:
					{
						_timerBlink.Interval = 1000;
						_timerBlink.Enabled = true;
					}
						break;
				}
			}
			else
			{
				_timerBlink.Enabled = false;
				if ( _ledSource == ValueSource.FixedValue )
				{
					for ( int i = 0; i < _ledCount; i++ )
					{
						_listCheckBoxLED[i].ImageIndex = _listCheckBoxLED[i].Checked ? (int)ImageState.Off : (int)ImageState.Disabled;
					}
				}
				else
				{
					for ( int i = 0; i < _ledCount; i++ )
					{
						_listCheckBoxLED[i].ImageIndex = (int)ImageState.Off;
					}
				}
			}
		}

		/// <summary>
		/// Flips every checked lamp between on and off at the interval set by the chosen blink
		/// state.
		/// </summary>
		private void _timerBlink_Tick( object sender, EventArgs e )
		{
			// Shares _ledCount with the other loops, so disabled lamps past the count are never
			// redrawn here.
			_currentBlinkState = !_currentBlinkState;
			for ( int i = 0; i < _ledCount; i++ )
			{
				if ( _listCheckBoxLED[i].Checked )
				{
					_listCheckBoxLED[i].ImageIndex = _currentBlinkState ? (int)ImageState.On : (int)ImageState.Off;
				}
				else
				{
					_listCheckBoxLED[i].ImageIndex = (int)ImageState.Disabled;
				}
			}
		}

		/// <summary>
		/// Titles follow the current sources only; call it after every source change, since nothing
		/// else updates them.
		/// </summary>
		private void OnSetGroupText()
		{
			switch ( _stateSource )
			{
				case ValueSource.Variable:
					groupBoxState.Text = Resources.DlgCmdSetLEDState_OnSetGroupText_State_Variable_selected;
					break;

				case ValueSource.LocalVariable:
					groupBoxState.Text = Resources.DlgCmdSetLEDState_OnSetGroupText_State_Local_Variable_selected;
					break;

				case ValueSource.FixedValue:
					groupBoxState.Text = Resources.DlgCmdSetLEDState_OnSetGroupText_State_Fixed_Sate_selected;
					break;
			}

			switch ( _ledSource )
			{
				case ValueSource.Variable:
					groupBoxLED.Text = Resources.DlgCmdSetLEDState_OnSetGroupText_LED_Variable_selected;
					break;

				case ValueSource.LocalVariable:
					groupBoxLED.Text = Resources.DlgCmdSetLEDState_OnSetGroupText_LED_Local_Variable_selected;
					break;

				case ValueSource.FixedValue:
					groupBoxLED.Text = Resources.DlgCmdSetLEDState_OnSetGroupText_LED_Fixed_LED_selected;
					break;
			}
		}

		/// <summary>
		/// Sets the first _ledCount buttons to this box's state, so unchecking it unchecks every
		/// available lamp, not just the ones it checked.
		/// </summary>
		private void checkBoxAllLEDs_CheckedChanged( object sender, EventArgs e )
		{
			if ( _isLoading )
			{
				return;
			}

			if ( _listLockedControls.Contains( checkBoxAllLEDs ) )
			{
				return;
			}

			// Suppresses the single-button handler's unchecking of this box while every lamp is
			// set in turn.
			_bLockChangeLEDUseAll = true;
			// Each assignment that actually changes Checked runs checkButtonLED_CheckedChanged
			// once; a button already in the target state raises no event.
			for ( int i = 0; i < _ledCount; i++ )
			{
				_listCheckBoxLED[i].Checked = checkBoxAllLEDs.Checked;
			}

			_bLockChangeLEDUseAll = false;

			// The source is set after the loop, because each button change has already reset it
			// and cleared the variable fields.
			_ledSource = ValueSource.FixedValue;
			tbVariable2.Text = "";
			comboBoxLocalVarsLED.SelectedIndex = -1;

			OnChangeLEDState();
			OnSetGroupText();
		}

		/// <summary>
		/// Any missing or unreadable file, missing root or missing LED node returns quietly with
		/// the default count of 8; only a present node with invalid attributes shows a warning.
		/// </summary>
		private void LoadLEDConfig()
		{
			// Without a project item the count stays 8 and no warning is shown.
			if ( _projectItem == null )
			{
				return;
			}

			// The file is looked for in the folder of the project item's path, under the name from
			// ResFile.JVER_FILE.
			string sPath = Path.GetDirectoryName( _projectItem.ItemPath ) + "\\" + ResFile.JVER_FILE;
			if ( !File.Exists( sPath ) )
			{
				return;
			}

			var document = new XmlDocument();
			try
			{
				document.Load( sPath );
				if ( document.DocumentElement == null )
				{
					return;
				}
			}
			catch ( Exception )
			{
				return;
			}

			// The node is searched relative to the root element.
			XmlNode ledNode = document.DocumentElement.SelectSingleNode( ResXML.LED_DRIVER );
			if ( ledNode == null )
			{
				return;
			}

			bool bOK = true;


			// Only the attribute's presence is checked; its value is not used.
			string sIsController = XmlUtils.GetXmlNodeAttribute( ledNode, ResXML.LEDDRIVERUSECONTROLLER );
			if ( string.IsNullOrEmpty( sIsController ) )
			{
				bOK = false;
			}

			// A missing disabled attribute counts as disabled, so the warning appears unless it is
			// explicitly false.
			bool bDisabled = JVConvert.toBool( XmlUtils.GetXmlNodeAttribute( ledNode, ResXML.LEDDRIVERDISABLED ), true );
			if ( bDisabled )
			{
				bOK = false;
			}


			string sLedCount = XmlUtils.GetXmlNodeAttribute( ledNode, ResXML.LEDDRIVERLEDCOUNT );
			// For example, a count of "3" keeps lamps 1 to 3 and disables buttons 4 to 8 in the
			// constructor.
			_ledCount = JVConvert.toInt( sLedCount );
			// The count must be between 1 and 8, since only eight buttons and mask bits exist;
			// anything else falls back to 8.
			if ( ( _ledCount < 1 ) || ( _ledCount > 8 ) )
			{
				_ledCount = 8;
				bOK = false;
			}

			// One warning covers every failed check, and a valid count is still used when only the
			// other attributes fail.
			if ( !bOK )
			{
				MessageBox.Show( Resources.DlgCmdSetLEDState_LoadLEDConfig_InValidMessage, Resources.MessageBox_Error, MessageBoxButtons.OK,
						MessageBoxIcon.Warning );
			}
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// All eight lamp buttons start checked with the on image, so a command whose lamp token is
		/// not a number keeps every lamp selected; the blink timer starts disabled with a 250 ms
		/// interval.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager( typeof( DlgCmdSetLEDState ) );
			this.groupBoxState = new GroupBox();
			this.comboBoxFixedState = new ComboBox();
			this.comboBoxLocalVarsState = new ComboBox();
			this.tbVariable1 = new TextBox();
			this.btnClearVariable1 = new Button();
			this.labelFixedState = new Label();
			this.btnBrowseVariable1 = new Button();
			this.label1 = new Label();
			this.label8 = new Label();
			this.checkBoxToggle = new CheckBox();
			this.btnCancel = new Button();
			this.btnOK = new Button();
			this.groupBoxLED = new GroupBox();
			this.checkButtonLED8 = new CheckButton();
			this.imageListCheckbox = new ImageList( this.components );
			this.checkButtonLED4 = new CheckButton();
			this.checkButtonLED7 = new CheckButton();
			this.checkButtonLED3 = new CheckButton();
			this.checkButtonLED6 = new CheckButton();
			this.checkButtonLED5 = new CheckButton();
			this.checkButtonLED2 = new CheckButton();
			this.checkButtonLED1 = new CheckButton();
			this.label13 = new Label();
			this.label9 = new Label();
			this.label10 = new Label();
			this.label11 = new Label();
			this.label12 = new Label();
			this.label6 = new Label();
			this.label7 = new Label();
			this.label5 = new Label();
			this.label4 = new Label();
			this.checkBoxAllLEDs = new CheckBox();
			this.comboBoxLocalVarsLED = new ComboBox();
			this.tbVariable2 = new TextBox();
			this.button1 = new Button();
			this.btnBrowseVariable2 = new Button();
			this.label2 = new Label();
			this.label3 = new Label();
			this.myToolTip = new ToolTip( this.components );
			this._timerBlink = new Timer( this.components );
			this.groupBox1 = new GroupBox();
			this._comboBoxDisplayType = new ComboBox();
			this.groupBoxState.SuspendLayout();
			this.groupBoxLED.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxState
			// 
			this.groupBoxState.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.groupBoxState.Controls.Add( this.comboBoxFixedState );
			this.groupBoxState.Controls.Add( this.comboBoxLocalVarsState );
			this.groupBoxState.Controls.Add( this.tbVariable1 );
			this.groupBoxState.Controls.Add( this.btnClearVariable1 );
			this.groupBoxState.Controls.Add( this.labelFixedState );
			this.groupBoxState.Controls.Add( this.btnBrowseVariable1 );
			this.groupBoxState.Controls.Add( this.label1 );
			this.groupBoxState.Controls.Add( this.label8 );
			this.groupBoxState.Location = new Point( 12, 12 );
			this.groupBoxState.Name = "groupBoxState";
			this.groupBoxState.Size = new Size( 352, 191 );
			this.groupBoxState.TabIndex = 0;
			this.groupBoxState.TabStop = false;
			this.groupBoxState.Text = "State";
			// 
			// comboBoxFixedState
			// 
			this.comboBoxFixedState.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.comboBoxFixedState.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxFixedState.FormattingEnabled = true;
			this.comboBoxFixedState.Items.AddRange( new object[]
																							{
																								"0 - Off",
																								"1 - On",
																								"2 - Blink 250ms",
																								"3 - Blink 500ms",
																								"4 - Blink 1000ms"
																							} );
			this.comboBoxFixedState.Location = new Point( 10, 150 );
			this.comboBoxFixedState.Name = "comboBoxFixedState";
			this.comboBoxFixedState.Size = new Size( 334, 21 );
			this.comboBoxFixedState.TabIndex = 33;
			this.comboBoxFixedState.SelectedIndexChanged += new EventHandler( this.comboBoxFixedState_SelectedIndexChanged );
			// 
			// comboBoxLocalVarsState
			// 
			this.comboBoxLocalVarsState.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.comboBoxLocalVarsState.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxLocalVarsState.FormattingEnabled = true;
			this.comboBoxLocalVarsState.Location = new Point( 9, 90 );
			this.comboBoxLocalVarsState.Name = "comboBoxLocalVarsState";
			this.comboBoxLocalVarsState.Size = new Size( 335, 21 );
			this.comboBoxLocalVarsState.TabIndex = 33;
			this.comboBoxLocalVarsState.SelectedIndexChanged += new EventHandler( this.comboBoxLocalVarsState_SelectedIndexChanged );
			// 
			// tbVariable1
			// 
			this.tbVariable1.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.tbVariable1.BackColor = SystemColors.Window;
			this.tbVariable1.Location = new Point( 8, 41 );
			this.tbVariable1.Name = "tbVariable1";
			this.tbVariable1.ReadOnly = true;
			this.tbVariable1.Size = new Size( 296, 20 );
			this.tbVariable1.TabIndex = 30;
			// 
			// btnClearVariable1
			// 
			this.btnClearVariable1.Anchor = AnchorStyles.Right;
			this.btnClearVariable1.ForeColor = Color.DarkRed;
			this.btnClearVariable1.Location = new Point( 326, 39 );
			this.btnClearVariable1.Name = "btnClearVariable1";
			this.btnClearVariable1.Size = new Size( 18, 23 );
			this.btnClearVariable1.TabIndex = 29;
			this.btnClearVariable1.Text = "X";
			this.btnClearVariable1.UseVisualStyleBackColor = true;
			this.btnClearVariable1.Click += new EventHandler( this.btnClearVariable1_Click );
			// 
			// labelFixedState
			// 
			this.labelFixedState.Location = new Point( 7, 133 );
			this.labelFixedState.Name = "labelFixedState";
			this.labelFixedState.Size = new Size( 337, 14 );
			this.labelFixedState.TabIndex = 27;
			this.labelFixedState.Text = "Fixed State:";
			// 
			// btnBrowseVariable1
			// 
			this.btnBrowseVariable1.Anchor = AnchorStyles.Right;
			this.btnBrowseVariable1.Location = new Point( 303, 39 );
			this.btnBrowseVariable1.Name = "btnBrowseVariable1";
			this.btnBrowseVariable1.Size = new Size( 24, 23 );
			this.btnBrowseVariable1.TabIndex = 28;
			this.btnBrowseVariable1.Text = "...";
			this.btnBrowseVariable1.UseVisualStyleBackColor = true;
			this.btnBrowseVariable1.Click += new EventHandler( this.btnBrowseVariable1_Click );
			// 
			// label1
			// 
			this.label1.Location = new Point( 6, 73 );
			this.label1.Name = "label1";
			this.label1.Size = new Size( 110, 14 );
			this.label1.TabIndex = 27;
			this.label1.Text = "Local Variable:";
			// 
			// label8
			// 
			this.label8.Location = new Point( 6, 23 );
			this.label8.Name = "label8";
			this.label8.Size = new Size( 110, 14 );
			this.label8.TabIndex = 27;
			this.label8.Text = "Variable:";
			// 
			// checkBoxToggle
			// 
			this.checkBoxToggle.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.checkBoxToggle.Location = new Point( 370, 88 );
			this.checkBoxToggle.Name = "checkBoxToggle";
			this.checkBoxToggle.Size = new Size( 84, 48 );
			this.checkBoxToggle.TabIndex = 25;
			this.checkBoxToggle.Text = "&Toggle LED Settings";
			this.checkBoxToggle.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point( 370, 42 );
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size( 75, 23 );
			this.btnCancel.TabIndex = 24;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnOK
			// 
			this.btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point( 370, 12 );
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size( 75, 23 );
			this.btnOK.TabIndex = 23;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new EventHandler( this.btnOK_Click );
			// 
			// groupBoxLED
			// 
			this.groupBoxLED.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.groupBoxLED.Controls.Add( this.checkButtonLED8 );
			this.groupBoxLED.Controls.Add( this.checkButtonLED4 );
			this.groupBoxLED.Controls.Add( this.checkButtonLED7 );
			this.groupBoxLED.Controls.Add( this.checkButtonLED3 );
			this.groupBoxLED.Controls.Add( this.checkButtonLED6 );
			this.groupBoxLED.Controls.Add( this.checkButtonLED5 );
			this.groupBoxLED.Controls.Add( this.checkButtonLED2 );
			this.groupBoxLED.Controls.Add( this.checkButtonLED1 );
			this.groupBoxLED.Controls.Add( this.label13 );
			this.groupBoxLED.Controls.Add( this.label9 );
			this.groupBoxLED.Controls.Add( this.label10 );
			this.groupBoxLED.Controls.Add( this.label11 );
			this.groupBoxLED.Controls.Add( this.label12 );
			this.groupBoxLED.Controls.Add( this.label6 );
			this.groupBoxLED.Controls.Add( this.label7 );
			this.groupBoxLED.Controls.Add( this.label5 );
			this.groupBoxLED.Controls.Add( this.label4 );
			this.groupBoxLED.Controls.Add( this.checkBoxAllLEDs );
			this.groupBoxLED.Controls.Add( this.comboBoxLocalVarsLED );
			this.groupBoxLED.Controls.Add( this.tbVariable2 );
			this.groupBoxLED.Controls.Add( this.button1 );
			this.groupBoxLED.Controls.Add( this.btnBrowseVariable2 );
			this.groupBoxLED.Controls.Add( this.label2 );
			this.groupBoxLED.Controls.Add( this.label3 );
			this.groupBoxLED.Location = new Point( 12, 209 );
			this.groupBoxLED.Name = "groupBoxLED";
			this.groupBoxLED.Size = new Size( 352, 211 );
			this.groupBoxLED.TabIndex = 0;
			this.groupBoxLED.TabStop = false;
			this.groupBoxLED.Text = "LED";
			// 
			// checkButtonLED8
			// 
			this.checkButtonLED8.Checked = true;
			this.checkButtonLED8.ImageIndex = 1;
			this.checkButtonLED8.ImageList = this.imageListCheckbox;
			this.checkButtonLED8.Location = new Point( 219, 164 );
			this.checkButtonLED8.Name = "checkButtonLED8";
			this.checkButtonLED8.Size = new Size( 24, 24 );
			this.checkButtonLED8.TabIndex = 26;
			this.checkButtonLED8.CheckedChanged += new EventHandler( this.checkButtonLED_CheckedChanged );
			// 
			// imageListCheckbox
			// 
			this.imageListCheckbox.ImageStream = (ImageListStreamer)resources.GetObject( "imageListCheckbox.ImageStream" );
			this.imageListCheckbox.TransparentColor = Color.Transparent;
			this.imageListCheckbox.Images.SetKeyName( 0, "led_off.png" );
			this.imageListCheckbox.Images.SetKeyName( 1, "led_on.png" );
			this.imageListCheckbox.Images.SetKeyName( 2, "led_disabled.png" );
			// 
			// checkButtonLED4
			// 
			this.checkButtonLED4.Checked = true;
			this.checkButtonLED4.ImageIndex = 1;
			this.checkButtonLED4.ImageList = this.imageListCheckbox;
			this.checkButtonLED4.Location = new Point( 101, 164 );
			this.checkButtonLED4.Name = "checkButtonLED4";
			this.checkButtonLED4.Size = new Size( 24, 24 );
			this.checkButtonLED4.TabIndex = 26;
			this.checkButtonLED4.CheckedChanged += new EventHandler( this.checkButtonLED_CheckedChanged );
			// 
			// checkButtonLED7
			// 
			this.checkButtonLED7.Checked = true;
			this.checkButtonLED7.ImageIndex = 1;
			this.checkButtonLED7.ImageList = this.imageListCheckbox;
			this.checkButtonLED7.Location = new Point( 189, 164 );
			this.checkButtonLED7.Name = "checkButtonLED7";
			this.checkButtonLED7.Size = new Size( 24, 24 );
			this.checkButtonLED7.TabIndex = 26;
			this.checkButtonLED7.CheckedChanged += new EventHandler( this.checkButtonLED_CheckedChanged );
			// 
			// checkButtonLED3
			// 
			this.checkButtonLED3.Checked = true;
			this.checkButtonLED3.ImageIndex = 1;
			this.checkButtonLED3.ImageList = this.imageListCheckbox;
			this.checkButtonLED3.Location = new Point( 71, 164 );
			this.checkButtonLED3.Name = "checkButtonLED3";
			this.checkButtonLED3.Size = new Size( 24, 24 );
			this.checkButtonLED3.TabIndex = 26;
			this.checkButtonLED3.CheckedChanged += new EventHandler( this.checkButtonLED_CheckedChanged );
			// 
			// checkButtonLED6
			// 
			this.checkButtonLED6.Checked = true;
			this.checkButtonLED6.ImageIndex = 1;
			this.checkButtonLED6.ImageList = this.imageListCheckbox;
			this.checkButtonLED6.Location = new Point( 161, 164 );
			this.checkButtonLED6.Name = "checkButtonLED6";
			this.checkButtonLED6.Size = new Size( 24, 24 );
			this.checkButtonLED6.TabIndex = 26;
			this.checkButtonLED6.CheckedChanged += new EventHandler( this.checkButtonLED_CheckedChanged );
			// 
			// checkButtonLED5
			// 
			this.checkButtonLED5.Checked = true;
			this.checkButtonLED5.ImageIndex = 1;
			this.checkButtonLED5.ImageList = this.imageListCheckbox;
			this.checkButtonLED5.Location = new Point( 131, 164 );
			this.checkButtonLED5.Name = "checkButtonLED5";
			this.checkButtonLED5.Size = new Size( 24, 24 );
			this.checkButtonLED5.TabIndex = 26;
			this.checkButtonLED5.CheckedChanged += new EventHandler( this.checkButtonLED_CheckedChanged );
			// 
			// checkButtonLED2
			// 
			this.checkButtonLED2.Checked = true;
			this.checkButtonLED2.ImageIndex = 1;
			this.checkButtonLED2.ImageList = this.imageListCheckbox;
			this.checkButtonLED2.Location = new Point( 43, 164 );
			this.checkButtonLED2.Name = "checkButtonLED2";
			this.checkButtonLED2.Size = new Size( 24, 24 );
			this.checkButtonLED2.TabIndex = 26;
			this.checkButtonLED2.CheckedChanged += new EventHandler( this.checkButtonLED_CheckedChanged );
			// 
			// checkButtonLED1
			// 
			this.checkButtonLED1.Checked = true;
			this.checkButtonLED1.ImageIndex = 1;
			this.checkButtonLED1.ImageList = this.imageListCheckbox;
			this.checkButtonLED1.Location = new Point( 13, 164 );
			this.checkButtonLED1.Name = "checkButtonLED1";
			this.checkButtonLED1.Size = new Size( 24, 24 );
			this.checkButtonLED1.TabIndex = 26;
			this.checkButtonLED1.CheckedChanged += new EventHandler( this.checkButtonLED_CheckedChanged );
			// 
			// label13
			// 
			this.label13.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.label13.Location = new Point( 10, 129 );
			this.label13.Name = "label13";
			this.label13.Size = new Size( 334, 18 );
			this.label13.TabIndex = 56;
			this.label13.Text = "Fixed LED:";
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new Point( 225, 147 );
			this.label9.Name = "label9";
			this.label9.Size = new Size( 13, 13 );
			this.label9.TabIndex = 55;
			this.label9.Text = "8";
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new Point( 194, 147 );
			this.label10.Name = "label10";
			this.label10.Size = new Size( 13, 13 );
			this.label10.TabIndex = 54;
			this.label10.Text = "7";
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new Point( 166, 147 );
			this.label11.Name = "label11";
			this.label11.Size = new Size( 13, 13 );
			this.label11.TabIndex = 53;
			this.label11.Text = "6";
			// 
			// label12
			// 
			this.label12.AutoSize = true;
			this.label12.Location = new Point( 136, 147 );
			this.label12.Name = "label12";
			this.label12.Size = new Size( 13, 13 );
			this.label12.TabIndex = 52;
			this.label12.Text = "5";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new Point( 106, 147 );
			this.label6.Name = "label6";
			this.label6.Size = new Size( 13, 13 );
			this.label6.TabIndex = 51;
			this.label6.Text = "4";
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new Point( 77, 147 );
			this.label7.Name = "label7";
			this.label7.Size = new Size( 13, 13 );
			this.label7.TabIndex = 50;
			this.label7.Text = "3";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new Point( 48, 147 );
			this.label5.Name = "label5";
			this.label5.Size = new Size( 13, 13 );
			this.label5.TabIndex = 49;
			this.label5.Text = "2";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new Point( 18, 147 );
			this.label4.Name = "label4";
			this.label4.Size = new Size( 13, 13 );
			this.label4.TabIndex = 48;
			this.label4.Text = "1";
			// 
			// checkBoxAllLEDs
			// 
			this.checkBoxAllLEDs.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.checkBoxAllLEDs.AutoSize = true;
			this.checkBoxAllLEDs.Location = new Point( 259, 167 );
			this.checkBoxAllLEDs.Name = "checkBoxAllLEDs";
			this.checkBoxAllLEDs.Size = new Size( 87, 17 );
			this.checkBoxAllLEDs.TabIndex = 47;
			this.checkBoxAllLEDs.Text = "Use all LEDs";
			this.checkBoxAllLEDs.UseVisualStyleBackColor = true;
			this.checkBoxAllLEDs.CheckedChanged += new EventHandler( this.checkBoxAllLEDs_CheckedChanged );
			// 
			// comboBoxLocalVarsLED
			// 
			this.comboBoxLocalVarsLED.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.comboBoxLocalVarsLED.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBoxLocalVarsLED.FormattingEnabled = true;
			this.comboBoxLocalVarsLED.Location = new Point( 9, 93 );
			this.comboBoxLocalVarsLED.Name = "comboBoxLocalVarsLED";
			this.comboBoxLocalVarsLED.Size = new Size( 335, 21 );
			this.comboBoxLocalVarsLED.TabIndex = 39;
			this.comboBoxLocalVarsLED.SelectedIndexChanged += new EventHandler( this.comboBoxLocalVarsLED_SelectedIndexChanged );
			// 
			// tbVariable2
			// 
			this.tbVariable2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.tbVariable2.BackColor = SystemColors.Window;
			this.tbVariable2.Location = new Point( 8, 44 );
			this.tbVariable2.Name = "tbVariable2";
			this.tbVariable2.ReadOnly = true;
			this.tbVariable2.Size = new Size( 296, 20 );
			this.tbVariable2.TabIndex = 38;
			// 
			// button1
			// 
			this.button1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.button1.ForeColor = Color.DarkRed;
			this.button1.Location = new Point( 326, 42 );
			this.button1.Name = "button1";
			this.button1.Size = new Size( 18, 23 );
			this.button1.TabIndex = 37;
			this.button1.Text = "X";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new EventHandler( this.btnClearVariable2_Click );
			// 
			// btnBrowseVariable2
			// 
			this.btnBrowseVariable2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnBrowseVariable2.Location = new Point( 303, 42 );
			this.btnBrowseVariable2.Name = "btnBrowseVariable2";
			this.btnBrowseVariable2.Size = new Size( 24, 23 );
			this.btnBrowseVariable2.TabIndex = 36;
			this.btnBrowseVariable2.Text = "...";
			this.btnBrowseVariable2.UseVisualStyleBackColor = true;
			this.btnBrowseVariable2.Click += new EventHandler( this.btnBrowseVariable2_Click );
			// 
			// label2
			// 
			this.label2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.label2.Location = new Point( 6, 76 );
			this.label2.Name = "label2";
			this.label2.Size = new Size( 340, 14 );
			this.label2.TabIndex = 34;
			this.label2.Text = "Local Variable:";
			// 
			// label3
			// 
			this.label3.Location = new Point( 6, 26 );
			this.label3.Name = "label3";
			this.label3.Size = new Size( 110, 14 );
			this.label3.TabIndex = 35;
			this.label3.Text = "Variable:";
			// 
			// _timerBlink
			// 
			this._timerBlink.Interval = 250;
			this._timerBlink.Tick += new EventHandler( this._timerBlink_Tick );
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add( this._comboBoxDisplayType );
			this.groupBox1.Location = new Point( 13, 427 );
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new Size( 351, 56 );
			this.groupBox1.TabIndex = 26;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Display";
			// 
			// _comboBoxDisplayType
			// 
			this._comboBoxDisplayType.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this._comboBoxDisplayType.DropDownStyle = ComboBoxStyle.DropDownList;
			this._comboBoxDisplayType.FormattingEnabled = true;
			this._comboBoxDisplayType.Location = new Point( 9, 23 );
			this._comboBoxDisplayType.Name = "_comboBoxDisplayType";
			this._comboBoxDisplayType.Size = new Size( 331, 21 );
			this._comboBoxDisplayType.TabIndex = 9;
			// 
			// DlgCmdSetLEDState
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new SizeF( 6F, 13F );
			this.AutoScaleMode = AutoScaleMode.Font;
			this.AutoSize = true;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size( 457, 494 );
			this.Controls.Add( this.groupBox1 );
			this.Controls.Add( this.checkBoxToggle );
			this.Controls.Add( this.btnCancel );
			this.Controls.Add( this.btnOK );
			this.Controls.Add( this.groupBoxLED );
			this.Controls.Add( this.groupBoxState );
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgCmdSetLEDState";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = SizeGripStyle.Hide;
			this.Text = "SetLEDState";
			this.groupBoxState.ResumeLayout( false );
			this.groupBoxState.PerformLayout();
			this.groupBoxLED.ResumeLayout( false );
			this.groupBoxLED.PerformLayout();
			this.groupBox1.ResumeLayout( false );
			this.ResumeLayout( false );
		}

		#endregion
	}
}
