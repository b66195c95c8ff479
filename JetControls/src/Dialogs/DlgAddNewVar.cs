/*
 * Lets the user pick a name and a type for a new variable in a project, and hands both back
 * through VarType and VarName once the dialog closes with OK. The constructor disables the types
 * missing from the given flags and works out, per type, the next free object ID from the variables
 * already in the project's object pool. It then pre-fills a name such as NumberVariable_N, which
 * switching type replaces until the user types a name of their own. OK, or a released Return key,
 * first checks that the name is non-empty and not already used, then records the choice and
 * closes. The _bSkipReturnPressed flag, set by ValidateName and cleared by the key handler, stops
 * the Return that dismissed a warning box from confirming the dialog again.
 */
#region using

using System;
using System.Collections.Generic;
using System.Windows.Forms;

using DevExpress.XtraEditors;

using Solnolia.Common;
using Solnolia.Common.Components.KeyboardHandling;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.JetComponentFactory.Base;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel;

#endregion using

namespace Solnolia.Controls.Dialogs
{
    public partial class DlgAddNewVar : Form
    {
        #region Private Fields
        /// <summary>
        /// Holds the enum's default value until btnOK_Click sets it, so VarType means something
        /// only after an OK result.
        /// </summary>
        protected JVSVarType m_VarType;
        /// <summary>
        /// Stays empty until OK; after that it holds the trimmed text of txtName.
        /// </summary>
        protected string m_VarName = "";
        protected Guid m_guidProject;
        /// <summary>
        /// Maps each type's radio button to the ID used in that type's suggested name; filled by
        /// InitNextObjectIDs.
        /// </summary>
        protected Dictionary<RadioButton, int> m_dictNextObjectIDs = new Dictionary<RadioButton, int>();
        protected PlatformType m_PlatformType;
        /// <summary>
        /// Set when a validation warning was shown while Return was down, so the next Return
        /// release is ignored once.
        /// </summary>
        protected bool _bSkipReturnPressed;

        #endregion Private Fields

        #region constructors

        public DlgAddNewVar(Guid projectGuid, JVSVarType enabledTypes)
        {
            m_guidProject = projectGuid;
            // Must come before InitNextObjectIDs, which reads the platform to get each type's
            // start ID.
            m_PlatformType = Model.Instance.GetProjectPlatform(m_guidProject);

            InitializeComponent();

            // An unchecked, disabled button cannot be picked; if this removes the default Number
            // choice, no button stays checked, no name is suggested and OK yields
            // JVS_VarType_NONE.
            if (!enabledTypes.HasFlag(JVSVarType.JVS_VarType_Bool))
            {
                rbBoolVar.Checked = false;
                rbBoolVar.Enabled = false;
            }

            if (!enabledTypes.HasFlag(JVSVarType.JVS_VarType_Num))
            {
                rbNumVar.Checked = false;
                rbNumVar.Enabled = false;
            }

            if (!enabledTypes.HasFlag(JVSVarType.JVS_VarType_String))
            {
                rbStringVar.Checked = false;
                rbStringVar.Enabled = false;
            }

            if (!enabledTypes.HasFlag(JVSVarType.JVS_VarType_Array))
            {
                rbArrayVar.Checked = false;
                rbArrayVar.Enabled = false;
            }

            if (!enabledTypes.HasFlag(JVSVarType.JVS_VarType_Struct))
            {
                rbStructVar.Checked = false;
                rbStructVar.Enabled = false;
            }

            // Must run before the next call, which indexes the dictionary with the checked button
            // and would throw for a missing key.
            InitNextObjectIDs();
            // Called by hand to put the first suggested name into the still-empty text box.
            OnCheckedChanged(this, EventArgs.Empty);
        }
        #endregion constructors

        #region public methods

        /// <summary>
        /// press OK button
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // On failure the dialog stays open and keeps all its state.
            if (!ValidateName())
            {
                return;
            }

            m_VarName = txtName.Text.Trim();

            if (rbBoolVar.Checked)
            {
                m_VarType = JVSVarType.JVS_VarType_Bool;
            }
            else if (rbNumVar.Checked)
            {
                m_VarType = JVSVarType.JVS_VarType_Num;
            }
            else if (rbStringVar.Checked)
            {
                m_VarType = JVSVarType.JVS_VarType_String;
            }
            else if (rbArrayVar.Checked)
            {
                m_VarType = JVSVarType.JVS_VarType_Array;
            }
            else if (rbStructVar.Checked)
            {
                m_VarType = JVSVarType.JVS_VarType_Struct;
            }
            else
            {
                // Reached only when every type was disabled in the constructor.
                m_VarType = JVSVarType.JVS_VarType_NONE;
            }

            // Setting DialogResult alone would close a modal dialog; Close also covers a dialog
            // shown without ShowDialog.
            DialogResult = DialogResult.OK;
            this.Close();
        }

        protected bool ValidateName()
        {
            // A name of only spaces counts as empty, because the check runs on the trimmed text.
            if (String.IsNullOrEmpty(txtName.Text.Trim()))
            {
                MessageBox.Show("Please select a valid name!", "Attention", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // If Return is still reported down after the message box closes, its release would
                // reach DlgAddNewVar_KeyUp and call OK again; the flag makes that release a no-op.
                if (Keyboard.IsKeyDown(Keys.Return))
                {
                    _bSkipReturnPressed = true;
                }
                return false;
            }

            // With no pool (empty project GUID or no pool manager) only the empty-name check
            // applies.
            ObjectPool objectPool = GetObjectPool();
            if (objectPool != null)
            {
                foreach (ObjectPoolItem item in objectPool.GetAll())
                {
                    // The comparison ignores case and skips pool items marked for deletion, so
                    // "numbervariable_5" clashes with an existing "NumberVariable_5", but not with
                    // a deleted one.
                    if ((!item.MarkedToDelete) && (item.Name.Equals(txtName.Text.Trim(), StringComparison.OrdinalIgnoreCase)))
                    {
                        MessageBox.Show("Please select a different name! An object with the name exists already.", "Attention", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        if (Keyboard.IsKeyDown(Keys.Return))
                        {
                            _bSkipReturnPressed = true;
                        }
                        return false;
                    }
                }
            }

            return true;
        }
        public JVSVarType VarType
        {
            get
            {
                return m_VarType;
            }
        }

        public String VarName
        {
            get
            {
                return m_VarName;
            }
        }
        #endregion public methods



    #region helper methods

    /// <summary>
    /// Each type's next ID becomes one past the highest ObjectId of that type below start+1000, or
    /// the start ID itself if there is none. Example: with a start of 2000 and bool IDs 2000, 2005
    /// and 3500, the 3500 is skipped (not below 3000), giving 2006.
    /// </summary>
    protected void InitNextObjectIDs()
        {
            // -1 marks "no existing variable found" and is swapped for the start ID at the end.
            m_dictNextObjectIDs[rbBoolVar] = -1;
            m_dictNextObjectIDs[rbNumVar] = -1;
            m_dictNextObjectIDs[rbStringVar] = -1;
            m_dictNextObjectIDs[rbArrayVar] = -1;
            m_dictNextObjectIDs[rbStructVar] = -1;

            Dictionary<RadioButton, int> dictMinObjectIDs = new Dictionary<RadioButton, int>();
            dictMinObjectIDs[rbBoolVar] = (int)JVPlatformMgr.GetObjectStartID(m_PlatformType, ObjectType.BOOLVARIABLE);
            dictMinObjectIDs[rbNumVar] = (int)JVPlatformMgr.GetObjectStartID(m_PlatformType, ObjectType.NUMBERVARIABLE);
            dictMinObjectIDs[rbStringVar] = (int)JVPlatformMgr.GetObjectStartID(m_PlatformType, ObjectType.STRINGVARIABLE);
            dictMinObjectIDs[rbArrayVar] = (int)JVPlatformMgr.GetObjectStartID(m_PlatformType, ObjectType.ARRAYVARIABLE);
            dictMinObjectIDs[rbStructVar] = (int)JVPlatformMgr.GetObjectStartID(m_PlatformType, ObjectType.STRUCTVARIABLE);

            ObjectPool objectPool = GetObjectPool();
            if (objectPool != null)
            {
                // Unlike ValidateName, this loop also counts items marked for deletion.
                foreach (ObjectPoolItem item in objectPool.GetAll())
                {
                    VariableItem variableItem = item as VariableItem;
                    if (variableItem != null)
                    {
                        if(variableItem is BoolVariableItem)
                        {
                            if ((variableItem.ObjectId < dictMinObjectIDs[rbBoolVar] + 1000) &&
                                (m_dictNextObjectIDs[rbBoolVar] <= variableItem.ObjectId))
                            {
                                m_dictNextObjectIDs[rbBoolVar] = (int)(variableItem.ObjectId) + 1;
                            }
                        }
                        else if (variableItem is NumberVariableItem)
                        {
                            if ((variableItem.ObjectId < dictMinObjectIDs[rbNumVar] + 1000) &&
                                (m_dictNextObjectIDs[rbNumVar] <= variableItem.ObjectId))
                            {
                                m_dictNextObjectIDs[rbNumVar] = (int)(variableItem.ObjectId) + 1;
                            }
                        }
                        else if (variableItem is StringVariableItem)
                        {
                            if ((variableItem.ObjectId < dictMinObjectIDs[rbStringVar] + 1000) &&
                                (m_dictNextObjectIDs[rbStringVar] <= variableItem.ObjectId))
                            {
                                m_dictNextObjectIDs[rbStringVar] = (int)(variableItem.ObjectId) + 1;
                            }
                        }
                        else if (variableItem is ArrayVariableItem)
                        {
                            if ((variableItem.ObjectId < dictMinObjectIDs[rbArrayVar] + 1000) &&
                                (m_dictNextObjectIDs[rbArrayVar] <= variableItem.ObjectId))
                            {
                                m_dictNextObjectIDs[rbArrayVar] = (int)(variableItem.ObjectId) + 1;
                            }
                        }
                        else if (variableItem is StructVariableItem)
                        {
                            if ((variableItem.ObjectId < dictMinObjectIDs[rbStructVar] + 1000) &&
                                (m_dictNextObjectIDs[rbStructVar] <= variableItem.ObjectId))
                            {
                                m_dictNextObjectIDs[rbStructVar] = (int)(variableItem.ObjectId) + 1;
                            }
                        }
                    }
                }
            }

            // Still negative means no variable of this type was found in range.
            if (m_dictNextObjectIDs[rbBoolVar] < 0)
            {
                m_dictNextObjectIDs[rbBoolVar] = dictMinObjectIDs[rbBoolVar];
            }

            if (m_dictNextObjectIDs[rbNumVar] < 0)
            {
                m_dictNextObjectIDs[rbNumVar] = dictMinObjectIDs[rbNumVar];
            }

            if (m_dictNextObjectIDs[rbStringVar] < 0)
            {
                m_dictNextObjectIDs[rbStringVar] = dictMinObjectIDs[rbStringVar];
            }
            if (m_dictNextObjectIDs[rbArrayVar] < 0)
            {
                m_dictNextObjectIDs[rbArrayVar] = dictMinObjectIDs[rbArrayVar];
            }

            if (m_dictNextObjectIDs[rbStructVar] < 0)
            {
                m_dictNextObjectIDs[rbStructVar] = dictMinObjectIDs[rbStructVar];
            }
        }

        /// <summary>
        /// Returns null for an empty project GUID or when the pool manager is null; both callers
        /// take null to mean the pool holds no objects.
        /// </summary>
        protected ObjectPool GetObjectPool()
        {
            if ((m_guidProject.Equals(Guid.Empty)) || (NativeComponents.GetObjectPoolMgr() == null))
            {
                return null;
            }
            return(NativeComponents.GetObjectPoolMgr().GetProjectObjectPool(m_guidProject));
        }

        // update name automatically?
        private void OnCheckedChanged(object sender, EventArgs e)
        {
            // Leaves alone a name the user typed, so changing type never overwrites it.
            if (!CanSuggestName())
            {
                return;
            }

            if (rbNumVar.Checked)
            {
                // D0 writes the integer with no zero padding, e.g. 2006 gives NumberVariable_2006.
                txtName.Text = string.Format("NumberVariable_{0:D0}", m_dictNextObjectIDs[rbNumVar]);
            }
            else if(rbBoolVar.Checked)
            {
                txtName.Text = string.Format("BoolVariable_{0:D0}", m_dictNextObjectIDs[rbBoolVar]);
            }
            else if (rbStringVar.Checked)
            {
                txtName.Text = string.Format("StringVariable_{0:D0}", m_dictNextObjectIDs[rbStringVar]);
            }
            else if (rbArrayVar.Checked)
            {
                txtName.Text = string.Format("ArrayVariable_{0:D0}", m_dictNextObjectIDs[rbArrayVar]);
            }
            else if (rbStructVar.Checked)
            {
                txtName.Text = string.Format("StructVariable_{0:D0}", m_dictNextObjectIDs[rbStructVar]);
            }
        }

        /// <summary>
        /// True when the box is empty or holds exactly one of the five names this dialog suggests.
        /// Because the text is compared unchanged and ordinally, a suggested name with an added
        /// space or a different letter case counts as user input.
        /// </summary>
        private bool CanSuggestName()
        {
            // no entry?
            if (txtName.Text.Trim().Length < 1)
            {
                return true;
            }

            // user has entered a name so don't interfere?
            if ((txtName.Text.Trim().Length < 1) ||
                (txtName.Text.Equals(string.Format("NumberVariable_{0:D0}", m_dictNextObjectIDs[rbNumVar]), StringComparison.Ordinal)) ||
                (txtName.Text.Equals(string.Format("BoolVariable_{0:D0}", m_dictNextObjectIDs[rbBoolVar]), StringComparison.Ordinal)) ||
                (txtName.Text.Equals(string.Format("StringVariable_{0:D0}", m_dictNextObjectIDs[rbStringVar]), StringComparison.Ordinal)) ||
                (txtName.Text.Equals(string.Format("ArrayVariable_{0:D0}", m_dictNextObjectIDs[rbArrayVar]), StringComparison.Ordinal)) ||
                (txtName.Text.Equals(string.Format("StructVariable_{0:D0}", m_dictNextObjectIDs[rbStructVar]), StringComparison.Ordinal)))
            {
                return true;
            }
            return false;
        }
        #endregion helper methods

        private void DlgAddNewVar_KeyUp(object sender, KeyEventArgs e)
        {
            // KeyPreview is set on the form, so this handler sees key releases even while a child
            // control has focus.
            Keys key = e.KeyCode;
            switch (key)
            {
                case Keys.Return:
                    // return was pressed while the validation message was shown, so don't confirm the dialog again
                    if (!_bSkipReturnPressed)
                    {
                        // Runs the same validation and close path as clicking OK.
                        btnOK_Click(sender, EventArgs.Empty);
                    }
                    // Cleared every time, so only one Return release is ever skipped.
                    _bSkipReturnPressed = false;
                    break;
            }
        }

        private void DlgAddNewVar_Load(object sender, EventArgs e)
        {
            // The timer ticks about 100 ms after Load, and the tick handler turns it off on its
            // first run, so focus and select-all happen once, after the form is shown. The
            // selected suggestion is then replaced by whatever the user types.
            Timer t = new Timer
            {
                Interval = 100,
                Enabled = true
            };
            t.Tick += (s2, e2) =>
                { Timer tmr = s2 as Timer; tmr.Enabled = false; txtName.Focus(); txtName.SelectAll(); };
        }
    }
}
