/*
 * Lets the user pick the value for a command variable from one of three sources: a quoted fixed
 * value, a local variable from a list, or a variable chosen in a browse dialog. OnLoad reads an
 * XML parameter from the callback sink, which supplies the project, the previous value, the
 * fixed-value type, the title and the local variable names. SetLastValue then preselects whichever
 * source the previous value matches. OK validates and encodes the choice and hands it back through
 * SetDlgParam, and Cancel hands back an empty string. Enter and CheckedChanged handlers keep the
 * three check boxes acting as one choice.
 */
namespace Solnolia.JVDotNetApplications.Dialogs
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using System.Xml;

    using Solnolia.Common.Contracts.Xml;
    using Solnolia.Controls.Dialogs.DlgSelectDynVariable.SelectSTXVariable;
    using Solnolia.JVDotNetApplications.Dialogs.Base;
    using Solnolia.JVWorkspaceModel;
    using Solnolia.JVWorkspaceModel.Workspace.Project;

    [ComVisible(false)]
    public partial class DlgUCSetCmdVariable : DlgUserControlBase
    {
        /// <summary>
        /// Wraps fixed values in the returned string. SetLastValue treats any previous value
        /// containing this character as a fixed value.
        /// </summary>
        public const string FixedValMarker = "\"";
        public const string RootElement = "CmdVariableXml";
        /// <summary>
        /// This constant and the next two are attribute names read from the root node in OnLoad.
        /// LocalVarListElement, LocalVarElement and ValueAttributeName give the path to the local
        /// variable names.
        /// </summary>
        public const string LastValueAttribute = "LastValue";
        public const string FixedValTypeAttribute = "FixedValueType";
        public const string DialogTitleAttribute = "DlgTitle";
        public const string LocalVarListElement = "LocalVarList";
        public const string LocalVarElement = "LocalVar";
        public const string TagVarListElement = "TagVarList";
        public const string TagVarElement = "TagVar";
        public const string ValueAttributeName = "Name";

        /// <summary>
        /// Stays empty when the parameter has no LastValue attribute. SetLastValue then matches
        /// nothing, so the fixed-value source stays selected with an empty text box.
        /// </summary>
        private string _lastValue = string.Empty;
        private string _dialogTitle = "Set Commando variable";
        /// <summary>
        /// Set only when the parameter carries a parsable ProjectGuid. Otherwise it stays null and
        /// is passed as null to the browse dialog.
        /// </summary>
        private JVProjectItem _projectItem;

        /// <summary>
        /// Keeps the enum's default value when no FixedValueType attribute is present.
        /// CheckFixedValueForType decides from this value how the fixed text is validated.
        /// </summary>
        private PossibleFixedValTypes _fixedValType;

        #region "Constructor"

        public DlgUCSetCmdVariable()
        {
            this.InitializeComponent();
        }

        #endregion

        #region "Properties"

        public override IButtonControl CancelButton
        {
            get
            {
                return this.btnCancel;
            }
        }

        public override IButtonControl OKButton
        {
            get
            {
                return this.btnOK;
            }
        }

        /// <summary>
        /// The host gets the configurable dialog title here, not the control's own Text.
        /// </summary>
        public override string Text
        {
            get
            {
                return this._dialogTitle;
            }
        }

        #endregion

        #region "Member Functions"

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The fixed-value source is selected before any early return, so the dialog starts on
            // it even with no sink or parameter. Setting it also runs
            // CheckBoxFixedValCheckedChanged.
            this.checkBoxFixedVal.Checked = true;
            if (this.m_CallbackSink == null)
            {
                return;
            }

            string dlgParam = this.m_CallbackSink.GetDlgParam();

            if (string.IsNullOrEmpty(dlgParam))
            {
                return;
            }

            var doc = new XmlDocument();
            // LoadXml throws XmlException on malformed text, and nothing here catches it.
            doc.LoadXml(dlgParam);
            if (doc.DocumentElement == null)
            {
                return;
            }

            if (Guid.TryParse(XmlUtils.GetXmlNodeAttribute(doc.DocumentElement, "ProjectGuid"), out Guid projectGuid))
            {
                this._projectItem = Model.Instance.GetProjectFromGuid(projectGuid);
            }

            // The attributes and the lists are read from the document's last child, while
            // ProjectGuid above is read from DocumentElement.
            XmlNode rootNode = doc.LastChild;

            if (rootNode.Attributes != null)
            {
                XmlNode valueNode = rootNode.Attributes.GetNamedItem(LastValueAttribute);
                if (valueNode != null)
                {
                    this._lastValue = valueNode.Value;
                }

                valueNode = rootNode.Attributes.GetNamedItem(FixedValTypeAttribute);
                if (valueNode != null)
                {
                    // The parse ignores case, so "number" matches Number. A value that names no
                    // member throws ArgumentException.
                    this._fixedValType = (PossibleFixedValTypes)Enum.Parse(typeof(PossibleFixedValTypes), valueNode.Value, true);
                }

                valueNode = rootNode.Attributes.GetNamedItem(DialogTitleAttribute);
                if (valueNode != null)
                {
                    this._dialogTitle = valueNode.Value;
                }
            }

            // Only LocalVar children of a LocalVarList that carry a Name attribute are added.
            // Other nodes are skipped, and duplicate names are added again.
            foreach (XmlNode aListNode in rootNode.ChildNodes)
            {
                if (aListNode.Name == LocalVarListElement && aListNode.HasChildNodes)
                {
                    foreach (XmlNode localVarNode in aListNode.ChildNodes)
                    {
                        if (localVarNode.Name.Equals(LocalVarElement) && localVarNode.Attributes != null)
                        {
                            XmlNode localVarName = localVarNode.Attributes.GetNamedItem(ValueAttributeName);
                            if (localVarName != null)
                            {
                                this.comboBoxLocalVar.Items.Add(localVarName.Value);
                            }
                        }
                    }
                }
            }

            // Runs last because matching a local variable needs the combo box items that were just
            // added.
            this.SetLastValue();
        }

        private void SetLastValue()
        {
            if (this._lastValue.Contains(FixedValMarker))
            {
                this.textBoxFixedVal.Text = this._lastValue.Trim(FixedValMarker.ToCharArray());
            }
            else if (this._lastValue.Trim().IndexOf("@", StringComparison.Ordinal) == 0)
            {
                this.tbVariable.Text = this._lastValue;
                this.checkBoxFixedVal.Checked = false; 
                this.checkBoxLocalVar.Checked = false;
                this.checkBoxTagVar.Checked = true;
            }
            else
            {
                int index = 0;
                foreach (var item in this.comboBoxLocalVar.Items)
                {
                    if (this._lastValue.Equals(item.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        this.comboBoxLocalVar.SelectedIndex = index;
                        this.checkBoxFixedVal.Checked = false; 
                        this.checkBoxLocalVar.Checked = true;
                        this.checkBoxTagVar.Checked = false;
                        break;
                    }

                    index++;
                }
            }
        }

        /// <summary>
        /// Checks the sources in a fixed order, so if several boxes are checked the fixed value
        /// wins over the local and tag variables. If none is checked, an empty string is sent. A
        /// fixed value "5" is sent as "\"5\"". A failed type check returns before anything is sent.
        /// </summary>
        private void BtnOkClick(object sender, EventArgs e)
        {
            string returnValue = string.Empty;

            if (this.checkBoxFixedVal.Checked)
            {
                if (!this.CheckFixedValueForType())
                {
                    return;
                }

                returnValue = FixedValMarker + this.textBoxFixedVal.Text + FixedValMarker;
            }
            else if (this.checkBoxLocalVar.Checked)
            {
                // Uses the combo box Text, so a name typed into the default DropDown style is sent
                // as well as one picked from the list.
                returnValue = this.comboBoxLocalVar.Text;
            }
            else if (this.checkBoxTagVar.Checked)
            {
                returnValue = this.tbVariable.Text;
            }

            if (this.m_CallbackSink != null)
            {
                this.m_CallbackSink.SetDlgParam(returnValue);
            }
        }

        /// <summary>
        /// Returns false after showing a message when the fixed text does not fit _fixedValType.
        /// For Number, "3.5" and "2147483648" both fail int.TryParse. For FractionNumber the text
        /// is parsed with the current culture.
        /// </summary>
        private bool CheckFixedValueForType()
        {
            string warningMessage = string.Empty;

            switch (this._fixedValType)
            {
                case PossibleFixedValTypes.Number:
                    {
                        int intNumber;
                        if (!int.TryParse(this.textBoxFixedVal.Text, out intNumber))
                        {
                            warningMessage = "Only real Numbers (without fraction) are allowed!";
                        }
                    }

                    break;

                case PossibleFixedValTypes.FractionNumber:
                    {
                        double doubleNumber;
                        if (!double.TryParse(this.textBoxFixedVal.Text, out doubleNumber))
                        {
                            warningMessage = "Only Numbers (with fraction)are allowed!";
                        }
                    }

                    break;

                case PossibleFixedValTypes.NaturalNumber:
                    double naturalNumber;
                    if (!double.TryParse(this.textBoxFixedVal.Text, out naturalNumber) || (naturalNumber < 0))
                    {
                        warningMessage = "Only natural Numbers (without fraction and greater or equal zero) are allowed!";
                    }

                    break;

                // These types accept any text, including an empty one.
                case PossibleFixedValTypes.String:
                case PossibleFixedValTypes.AllTypesAllowed:
                    break;

                // Any other value, such as one the switch does not name, is reported as an error
                // and blocks OK.
                default:
                    MessageBox.Show(this, "No Type was selected for the Fixed Value", "Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
            }

            if (!warningMessage.Equals(string.Empty))
            {
                MessageBox.Show(this, warningMessage, "Information!", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }

            return true;
        }

        /// <summary>
        /// An empty parameter tells the host that no value was chosen.
        /// </summary>
        private void BtnCancelClick(object sender, EventArgs e)
        {
            if (this.m_CallbackSink != null)
            {
                this.m_CallbackSink.SetDlgParam(string.Empty);
            }        
        }

        /// <summary>
        /// Moving focus to the text box fires TextBoxFixedValEnter, which unchecks the other two
        /// boxes.
        /// </summary>
        private void CheckBoxFixedValCheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBoxFixedVal.Checked)
            {
                this.textBoxFixedVal.Focus();
            }
        }

        private void CheckBoxLocalVarCheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBoxLocalVar.Checked)
            {
                this.comboBoxLocalVar.Focus();
            }
        }

        /// <summary>
        /// tbVariable has no Enter handler, so checking this box by hand leaves the other boxes as
        /// they are.
        /// </summary>
        private void CheckBoxTagVarCheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBoxTagVar.Checked)
            {
                this.tbVariable.Focus();
            }
        }

        private void TextBoxFixedValEnter(object sender, EventArgs e)
        {
            this.checkBoxFixedVal.Checked = true;
            this.checkBoxLocalVar.Checked = false;
            this.checkBoxTagVar.Checked = false;
        }

        private void ComboBoxLocalVarEnter(object sender, EventArgs e)
        {
            this.checkBoxFixedVal.Checked = false;
            this.checkBoxLocalVar.Checked = true;
            this.checkBoxTagVar.Checked = false;
        }

        /// <summary>
        /// A result is taken only when the dialog returns OK with a non-empty value. The full name
        /// is also set as the tooltip, and the tag-variable source becomes the only checked one.
        /// </summary>
        private void BtnBrowseVariableClick(object sender, EventArgs e)
        {
            var aSelSTXVariable = new DlgSelectSTXVariable(this._projectItem, this.tbVariable.Text, 65535);
            if (aSelSTXVariable.ShowDialog(this) == DialogResult.OK
                && !string.IsNullOrEmpty(aSelSTXVariable.ReturnValue))
            {
                this.tbVariable.Text = aSelSTXVariable.ReturnValue;
                this.myToolTip.SetToolTip(this.tbVariable, aSelSTXVariable.ReturnValue);

                this.checkBoxFixedVal.Checked = false;
                this.checkBoxLocalVar.Checked = false;
                this.checkBoxTagVar.Checked = true;
            }
        }

        /// <summary>
        /// Leaves the check boxes as they are, so OK with the variable source still checked sends
        /// an empty string.
        /// </summary>
        private void BtnClearVariableClick(object sender, EventArgs e)
        {
            this.tbVariable.Text = "";
            this.myToolTip.SetToolTip(this.tbVariable, "");
        }

        #endregion
    }
}
