/*
 * Edits a single data-tag source reference as a small form and converts between that form and a
 * JW:DTAG tag string. Initialize splits an existing tag string into space-separated attribute
 * tokens. It decodes the name's prefix letters into the type combo, indirect check box, address
 * and bit number, and fills the block size and dimension boxes. OkRequestConfirmed reads the boxes
 * back, validates the address and bit number, and rebuilds the tag string into Result.
 * CheckAddress and CheckUi run from Initialize and from the change handlers, locking or clearing
 * boxes so that conflicting inputs, such as block size together with dimension, are not kept.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Controls.Dialogs.DlgInputTagSource;

namespace Solnolia.Controls.UserControls.InputTagSource
{
    [ComVisible(true)]
    [ProgId("JetControls.UcInputTagSource")]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("90B7BAFE-231F-4C85-9CA8-79F5CFA2773E")]
    public partial class UcInputTagSource : UserControl, IInputTagSource
    {
        #region Construction

        /// <summary>
        /// Constructor
        /// </summary>
        public UcInputTagSource()
        {
            // Only builds the controls; the type list stays empty until Initialize fills it, so
            // Initialize must run before OkRequestConfirmed, which casts the selected combo item.
            InitializeComponent();
        }

        #endregion

        #region IInputTagSource

        /// <summary>
        /// Result of creating the input tag source string.
        /// </summary>
        public string Result { get; private set; }
        /// <summary>
        /// Quote and angle-bracket characters are stripped from both ends of attribute values and
        /// box text, so 'PR2' becomes PR2 and a trailing '&gt;' on the last token is dropped.
        /// </summary>
        private static readonly char[] _trimChars = { '\'', '"', '<', '>' };

        /// <summary>
        /// Initializes with given parameters
        /// </summary>
        /// <param name="inputParameters">Parameters</param>
        public void Initialize(string inputParameters)
        {
            /*
                Initialize with:
                <JW:INPUT TYPE="Digital_I" %[b1].0>
                <JW:INPUT TYPE="Analog_I" %b1>
                <JW:INPUT TYPE="Byte_Flag" name="%[b3].5 SPS_DISCH send_PV1[1..4]">
                <JW:INPUT TYPE="Analog_Flag" %b2>
                
                <JW:DTAG name="%b1.0" dim="[1..4]" l_dim="[1..4]" />
                <JW:DTAG name="[P2]" dim="[10]" l_dim="[10]" type='STRING' />
                <JW:DTAG name="PR2" dim="[1,4]" l_dim="[1,4]" type="STRING" />

                Exported:

                <JW:DTAG name='%B1' dim='[1,4]'  l_dim='[1,4]'  type='STRING'  />
                <JW:DTAG name='%B1.0' dim='[1,4]'  l_dim='[1,4]'  type='STRING'  />

                //Indirect
                <JW:DTAG name='P[P2]' dim='[10]'  l_dim='[10]'  type='STRING'  />

                //String
                <JW:DTAG name='PR2' dim='[1,4]'  l_dim='[1,4]'  type='STRING'  />

            */
            inputParameters = inputParameters.Replace('"', '\'');

            // Create Input Tag Source Type List:.
            _comboBoxEditType.Properties.Items.AddRange(
                Enum.GetValues(typeof(InputTagSourceTypes)));
            // Register is the fallback when the tag string names no recognised type; this
            // assignment already raises the selection handler, which runs CheckAddress and CheckUi
            // on still-empty boxes.
            _comboBoxEditType.SelectedItem = InputTagSourceTypes.Register;

            // Initialize Input Tag Source Values:
            var tagName = string.Empty;
            // tagTypeArray keeps the upper-cased name used to decode prefix letters, while tagName
            // keeps the original case for the address text; tagTypeReal holds the type attribute.
            var tagTypeArray = string.Empty;
            var tagTypeReal = string.Empty;
            var tagBlockSize = string.Empty;
            // Stays null when no dim attribute is found or it fails to parse, which
            // CreateDimensionString turns into an empty box.
            IEnumerable<object> dimensionsArray = null;

            // Initialize Types:
            var inputParameterArray = inputParameters.Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries);
            // Double quotes were turned into single quotes first, so an attribute such as
            // name='%b1.0' arrives as one token.
            foreach (var parameter in inputParameterArray)
            {
                //Name:
                var parameterIndex = parameter.IndexOf("name", StringComparison.OrdinalIgnoreCase);
                if (parameterIndex > -1)
                {
                    // Substring(5) drops the five characters of name=, so name='PR2' yields PR2; a
                    // name match skips the other attribute tests for that token.
                    tagName = parameter.Substring(5).Trim(_trimChars);
                    tagTypeArray = tagName.ToUpper();
                    continue;
                }

                // Type:
                parameterIndex = parameter.IndexOf("type=", StringComparison.OrdinalIgnoreCase);
                if (parameterIndex > -1)
                {
                    // Upper-casing lets the BOOL, INT, STRING and REAL comparisons below ignore
                    // the case of the attribute.
                    tagTypeReal = parameter.Substring(5).Trim(_trimChars).ToUpper();
                    continue;
                }

                // Size:
                parameterIndex = parameter.IndexOf("size=", StringComparison.OrdinalIgnoreCase);
                if (parameterIndex > -1)
                {
                    tagBlockSize = parameter.Substring(5).Trim(_trimChars).ToUpper();
                    continue;
                }

                // Dimension:
                parameterIndex = parameter.IndexOf("dim=", StringComparison.OrdinalIgnoreCase);
                // Only a token starting with dim= counts; l_dim= also contains dim= at index 2 and
                // would otherwise overwrite the dimension.
                if (parameterIndex == 0)
                {
                    // A malformed dimension is ignored, leaving dimensionsArray unchanged and the
                    // Dimension box empty if nothing parsed earlier.
                    try
                    {
                        var dimensionString = parameter.Substring(4).Trim(_trimChars).ToUpper();
                        dimensionsArray = CreateDimensionArray(dimensionString);
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }
            }

            // Get Indirect Flag:
            var defIndex = 0;
            // A leading P marks an indirect name: defIndex shifts decoding one character right, so
            // PR2 is read as type letter R with address 2.
            if ((tagTypeArray.Length > 0) && (tagTypeArray[0] == 'P'))
            {
                defIndex = 1;
                _checkEditIndirect.Checked = true;
            }
            else
            {
                _checkEditIndirect.Checked = false;
            }

            // Address and Bit Number:
            var address = string.Empty;
            if (tagName.Length > 0)
            {
                // Everything after the type letter is the address: R12 gives 12, and PR2 with
                // defIndex 1 gives 2.
                address = tagName.Substring(defIndex + 1);
            }
            var bitNumber = string.Empty;

            // Set GUI Inputs by given Tag Type:
            if (tagTypeArray.Length > 0)
            {
                // The letter at defIndex picks the type; any other character, such as the '[' in
                // P[P2], keeps the Register default.
                switch (tagTypeArray[defIndex])
                {
                    case 'I':
                        _comboBoxEditType.SelectedItem = InputTagSourceTypes.DigitalIn;
                        break;
                    case 'O':
                        _comboBoxEditType.SelectedItem = InputTagSourceTypes.DigitalOut;
                        break;
                    case 'F':
                        _comboBoxEditType.SelectedItem = InputTagSourceTypes.Flag;
                        break;
                    case 'B':
                        _comboBoxEditType.SelectedItem = InputTagSourceTypes.Flag;
                        // Byte names carry a bit suffix: B3.5 splits into address 3 and bit number
                        // 5.
                        var split = address.Split('.');
                        if (split.Length > 1)
                        {
                            address = split[0];
                            bitNumber = split[1];
                        }
                        break;
                    case 'R':
                        _comboBoxEditType.SelectedItem = InputTagSourceTypes.Register;
                        break;
                    case '%':
                        // Percent names carry no type letter, so the type attribute decides; an
                        // absent or unknown type falls back to Register.
                        if (tagTypeReal == "BOOL") // Input Tag or Flag:
                        {
                            _comboBoxEditType.SelectedItem = InputTagSourceTypes.Flag;
                        }
                        else if (tagTypeReal == "INT")
                        {
                            _comboBoxEditType.SelectedItem = InputTagSourceTypes.Register;
                        }
                        else if (tagTypeReal == "STRING")
                        {
                            _comboBoxEditType.SelectedItem = InputTagSourceTypes.String;
                        }
                        else if (tagTypeReal == "REAL")
                        {
                            _comboBoxEditType.SelectedItem = InputTagSourceTypes.RealVariable;
                        }
                        else
                        {
                            _comboBoxEditType.SelectedItem = InputTagSourceTypes.Register;
                        }

                        // The address taken above lost its leading percent sign, e.g. %B1.0 became
                        // B1.0; restoring it matters because OkRequestConfirmed keeps percent
                        // addresses verbatim.
                        address = "%" + address;
                        break;
                }
            }

            // Set Ui Values:
            _textEditAddress.Text = address;
            _textEditBitNumber.Text = bitNumber;
            _textEditBlockSize.Text = tagBlockSize;

            // Letter-coded names such as R5 always decode as Register, so a REAL or STRING type
            // attribute upgrades them here; PR2 with type STRING ends as an indirect String.
            if ((tagTypeReal == "REAL") && ((InputTagSourceTypes) _comboBoxEditType.SelectedItem == InputTagSourceTypes.Register))
            {
                _comboBoxEditType.SelectedItem = InputTagSourceTypes.RealVariable;
            }
            else if ((tagTypeReal == "STRING") && ((InputTagSourceTypes) _comboBoxEditType.SelectedItem == InputTagSourceTypes.Register))
            {
                _comboBoxEditType.SelectedItem = InputTagSourceTypes.String;
            }

            // Reformatting the parsed dimension normalises it, e.g. dim='[1,4]' shows as [1,4],
            // and segments whose first size is below 1 vanish.
            _textEditDimension.Text = CreateDimensionString(dimensionsArray);

            // Set enabled State of Ui-Controls:
            CheckAddress();
            CheckUi();

            // A one-shot timer moves focus to the address box about 100 ms later, once the control
            // is shown; disabling it in the first tick keeps it from firing again.
            var startUp = new Timer { Enabled = true, Interval = 100 };
            startUp.Tick += (s, e) =>
            {
                startUp.Enabled = false;
                _textEditAddress.Focus();
            };
        }

        /// <summary>
        /// OK-Button event.
        /// Create input tag string to be configured.
        /// </summary>
        /// <returns>True, if valid, else false.</returns>
        public bool OkRequestConfirmed()
        {
            // typeArray collects the value of the name attribute, and type the value of the type
            // attribute.
            var type = string.Empty;
            var typeArray = string.Empty;

            // -1 means no bit number; only a non-empty box is parsed.
            var bitNumber = -1;
            var bitNumberString = _textEditBitNumber.Text.Trim(_trimChars);
            if (bitNumberString.Length > 0)
            {
                int.TryParse(bitNumberString, out bitNumber);
            }

            var address = _textEditAddress.Text.Trim(_trimChars);

            // Parse Tag-Name:
            if (_checkEditIndirect.Checked)
            {
                // The indirect P prefix goes first, ahead of the type letter or the percent
                // address.
                typeArray = "P";
            }

            // Parse Tag-Type:
            if (address.Length > 0 && address[0] == '%') // Input Tag or Flag:
            {
                // A percent address is copied verbatim, so the bit-number range check below does
                // not apply to it, and the type attribute comes from the combo alone.
                typeArray += address;
                var sourceType = (InputTagSourceTypes) _comboBoxEditType.SelectedItem;
                switch (sourceType)
                {
                    case InputTagSourceTypes.DigitalIn:
                        type = "BOOL";
                        break;
                    case InputTagSourceTypes.DigitalOut:
                        type = "BOOL";
                        break;
                    case InputTagSourceTypes.Flag:
                        type = "BOOL";
                        break;
                    case InputTagSourceTypes.Register:
                        type = "INT";
                        break;
                    case InputTagSourceTypes.String:
                        type = "STRING";
                        break;
                    case InputTagSourceTypes.RealVariable:
                        type = "REAL";
                        break;
                }
            }
            else
            {
                int addressNumber;
                // Any other address must be a plain integer; its letter prefix is added from the
                // selected type.
                if (!int.TryParse(_textEditAddress.Text.Trim(_trimChars), out addressNumber))
                {
                    MessageBox.Show("Invalid Address");
                    return false;
                }

                switch ((InputTagSourceTypes) _comboBoxEditType.SelectedItem)
                {
                    case InputTagSourceTypes.DigitalIn:
                        typeArray += "I";
                        type = "BOOL";
                        break;
                    case InputTagSourceTypes.DigitalOut:
                        typeArray += "O";
                        type = "BOOL";
                        break;
                    case InputTagSourceTypes.Flag:
                    {
                        // A Flag with a bit number becomes a byte reference such as B3.5,
                        // otherwise a flag such as F3.
                        if (bitNumber < 0)
                        {
                            typeArray += "F";
                        }
                        else
                        {
                            typeArray += "B";
                        }
                        type = "BOOL";
                        break;
                    }
                    case InputTagSourceTypes.Register:
                        typeArray += "R";
                        type = "INT";
                        break;
                    case InputTagSourceTypes.String:
                        // String and RealVariable share the register letter R and differ only by
                        // the type attribute.
                        typeArray += "R";
                        type = "STRING";
                        break;
                    case InputTagSourceTypes.RealVariable:
                        typeArray += "R";
                        type = "REAL";
                        break;
                }
                // Register with address 12 gives R12, or PR12 when indirect.
                typeArray += addressNumber.ToString();
                if (bitNumber > -1)
                {
                    // Bits 0 to 31 are accepted; 32 or more rejects the whole request and Result
                    // keeps its previous value.
                    if (bitNumber < 32)
                    {
                        typeArray += "." + bitNumber.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        MessageBox.Show("Invalid Bit-Number!\n(Valid Numbers: 0 ...31)");
                        return false;
                    }
                }
            }

            // Create Jw:Dtag Source:
            Result = "<JW:DTAG name='" + typeArray + "'";
            // Block Size:
            int blockSize;
            // Block size is written only when the box parses as an integer; a disabled box has
            // been cleared by EnableTextEdit, so it adds nothing.
            if (int.TryParse(_textEditBlockSize.Text, out blockSize))
            {
                Result += " size='" + blockSize.ToString(System.Globalization.CultureInfo.InvariantCulture) + "'";
            }
            // Dimension:
            if (_textEditDimension.Enabled)
            {
                // The text is parsed and reformatted before output, so [1, 4][0] is written as
                // dim='[1,4]'.
                var pairsString = CreateDimensionString(CreateDimensionArray(_textEditDimension.Text));
                if (pairsString.Length > 0)
                {
                    Result += " dim='" + pairsString + "' ";
                }
            }

            // Literal and Indirect:
            if (!string.IsNullOrEmpty(type) && type != "INT") // 'INT' is Default
            {
                // INT is left out as the default, and an empty type, left when no combo case
                // matched, writes no attribute either.
                Result += " type='" + type + "'";
            }

            // True tells the caller that Result holds the rebuilt tag.
            return true;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Checks and enables needed controls.
        /// </summary>
        /// <remarks>
        /// Rules: 
        /// - BlockSize and Dimension can not be used together.
        /// </remarks>
        private void CheckUi()
        {
            // Falls back to Register when nothing valid is selected yet, such as before Initialize
            // fills the list.
            var type = (_comboBoxEditType.SelectedItem is InputTagSourceTypes)
                ? (InputTagSourceTypes) _comboBoxEditType.SelectedItem
                : InputTagSourceTypes.Register;
            switch (type)
            {
                case InputTagSourceTypes.Flag:
                    // For a Flag, block size is allowed only while no bit number is entered.
                    EnableTextEdit(_textEditBlockSize, string.IsNullOrEmpty(_textEditBitNumber.Text));
                    EnableTextEdit(_textEditBitNumber, true);
                    EnableTextEdit(_textEditDimension, true);
                    break;
                case InputTagSourceTypes.String:
                    // String disables bit number and dimension but leaves the block size box in
                    // whatever state it had.
                    EnableTextEdit(_textEditBitNumber, false);
                    EnableTextEdit(_textEditDimension, false);
                    break;
                default:
                    // All other types accept block size and dimension but no bit number.
                    EnableTextEdit(_textEditBlockSize, true);
                    EnableTextEdit(_textEditBitNumber, false);
                    EnableTextEdit(_textEditDimension, true);
                    break;
            }

            // These overrides run after the switch, so an entered bit number always clears and
            // locks block size whatever the type.
            if (_textEditBitNumber.Text.Length > 0)
            {
                EnableTextEdit(_textEditBlockSize, false);
                EnableTextEdit(_textEditDimension, true);
            }

            // An entered dimension locks out both bit number and block size, which keeps block
            // size and dimension from being used together.
            if (_textEditDimension.Text.Length > 0)
            {
                EnableTextEdit(_textEditBitNumber, false);
                EnableTextEdit(_textEditBlockSize, false);
            }
        }

        /// <summary>
        /// Matches an address containing %[ anywhere in it.
        /// </summary>
        private readonly Regex _addressRegex = new Regex("%\\[");

        private void CheckAddress()
        {
            // A %[ address that is not indirect forces Register and locks the combo; otherwise the
            // combo is unlocked without changing its selection.
            if (!_addressRegex.IsMatch(_textEditAddress.Text) || _checkEditIndirect.Checked)
            {
                _comboBoxEditType.Enabled = true;
                return;
            }
            _comboBoxEditType.SelectedItem = InputTagSourceTypes.Register;
            _comboBoxEditType.Enabled = false;
        }

        private void EnableTextEdit(TextEdit textEdit, bool enable)
        {
            // Disabling also clears the text, so later checks and OkRequestConfirmed treat a
            // disabled box as empty.
            textEdit.Enabled = enable;
            if (!enable)
            {
                textEdit.Text = string.Empty;
            }
        }

        /// <summary>
        /// Formats the nested form back to text: {{1,false},{4,false}} gives [1,4] and
        /// {{2,true},{0,false}} gives [P2]; a second size of 0 or less is left out.
        /// </summary>
        private string CreateDimensionString(IEnumerable<object> dimensionsArray)
        {
            if (dimensionsArray == null)
            {
                return string.Empty;
            }

            var dimStr = new StringBuilder();
            foreach (var o in dimensionsArray)
            {
                // Each entry holds the first and second size pairs in the shape built by
                // CreateDimensionArray, which these casts rely on.
                var dimensionsSegment = (object[]) o;
                var dimension = (object[]) dimensionsSegment[0];
                if ((int) dimension[0] < 1)
                {
                    continue;
                }
                dimStr.Append('[');
                if ((bool) dimension[1]) dimStr.Append('P');
                dimStr.Append(dimension[0]);
                dimension = (object[]) dimensionsSegment[1];
                if ((int) dimension[0] > 0)
                {
                    dimStr.Append(',');
                    if ((bool) dimension[1]) dimStr.Append('P');
                    dimStr.Append(dimension[0]);
                }
                dimStr.Append(']');
            }
            return dimStr.ToString();
        }

        /// <summary>
        /// Splits on ']' into bracket segments, each stored as {first size, isVariable} and {second
        /// size, isVariable}; [1,4][P2] gives {{1,false},{4,false}} and {{2,true},{0,false}}.
        /// </summary>
        private IEnumerable<object> CreateDimensionArray(string dimensionString)
        {
            var dimensions = dimensionString.Split(new char[] {']'}, StringSplitOptions.RemoveEmptyEntries);
            var dimensionArray = new object[dimensions.Length];
            for (var i = 0; i < dimensions.Length; i++)
            {
                var dimensionsSegment = dimensions[i];
                if (dimensionsSegment.Length == 0) continue;
                if (dimensionsSegment[0] == '[')
                {
                    // Removes the opening bracket and surrounding spaces, so "[ 1,4" becomes
                    // "1,4".
                    dimensionsSegment = dimensionsSegment.Substring(1).Trim(' ');
                }
                var strDimension1Array = dimensionsSegment.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);
                if (strDimension1Array.Length == 0)
                {
                    // Empty brackets store zero sizes, which CreateDimensionString later skips.
                    dimensionArray[i] = new object[] {new object[] {0, false}, new object[] {0, false}};
                    continue;
                }
                var dimension1IsVariable = false;
                int dimension1;
                // A P prefix marks a size given by variable number; an unparsable number leaves 0
                // because TryParse writes 0 on failure, and a zero first size drops the segment.
                if (strDimension1Array[0][0] == 'P')
                {
                    if (int.TryParse(strDimension1Array[0].Substring(1), out dimension1))
                    {
                        dimension1IsVariable = true;
                    }
                }
                else
                {
                    int.TryParse(strDimension1Array[0], out dimension1);
                }

                var dimension2IsVariable = false;
                var dimension2 = 0;
                if (strDimension1Array.Length > 1)
                {
                    if (strDimension1Array[1][0] == 'P')
                    {
                        if (int.TryParse(strDimension1Array[1].Substring(1), out dimension2))
                        {
                            dimension2IsVariable = true;
                        }
                    }
                    else
                    {
                        int.TryParse(strDimension1Array[1], out dimension2);
                    }
                }

                dimensionArray[i] = new object[] {new object[] {dimension1, dimension1IsVariable}, new object[] {dimension2, dimension2IsVariable}};
            }
            return dimensionArray;
        }

        #endregion

        #region Events

        /// <summary>
        /// Only the address text affects whether the type combo is locked.
        /// </summary>
        private void TextEditAddressEditValueChanged(object sender, EventArgs e)
        {
            CheckAddress();
        }

        /// <summary>
        /// A type change can lock the combo or change which boxes apply, so both checks run.
        /// </summary>
        private void ComboBoxEditTypeSelectedValueChanged(object sender, EventArgs e)
        {
            CheckAddress();
            CheckUi();
        }

        private void TextEditDimensionEditValueChanged(object sender, EventArgs e)
        {
            // Dimension text decides whether bit number and block size stay enabled.
            CheckUi();
        }

        private void TextEditBitNumberEditValueChanged(object sender, EventArgs e)
        {
            // Bit number text decides whether block size stays enabled.
            CheckUi();
        }

        #endregion
    }
}
