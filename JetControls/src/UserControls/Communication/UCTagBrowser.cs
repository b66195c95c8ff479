/*
 * Provides a text box with browse and clear buttons for entering a variable tag. Init must be
 * called first to supply the project, a bitmask of allowed JVSVarType flags and an optional
 * tooltip. SetValueFromVarPointer turns a stored pointer string into the object-id/name text shown
 * to the user. GetValueOrVarPointer turns the shown text back into pointer form. IsValid accepts
 * object-id strings, or literals of the allowed types.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Solnolia.Common.Components.CommunicationService;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Controls.Properties;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.UserControls.Communication
{
    /// <summary>
    /// Serves the selection of Variables/Taggroups.
    /// </summary>
    public partial class UCTagBrowser : UserControl
    {
        private JVProjectItem _project;
        private int _varTypes;
        private ToolTip _toolTip;

        /// <summary>
        /// Serves the selection of Variables/Taggroups;
        /// Init before using.
        /// </summary>
        public UCTagBrowser()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Without a project the browse button does nothing, and without a tooltip no tooltip text
        /// is set. nVarTypes is passed to the selection dialog and is also checked by IsValid.
        /// </summary>
        public void Init(JVProjectItem project, int nVarTypes, ToolTip toolTip)
        {
            _project = project;
            _varTypes = nVarTypes;
            _toolTip = toolTip;
        }

        private void BtnClearClick(object sender, EventArgs e)
        {
            tbTag.Clear();
            if (_toolTip != null)
                this._toolTip.SetToolTip(this.tbTag, "");
        }

        private void BtnBrowseTagClick(object sender, EventArgs e)
        {
            if (_project == null)
                return;

            var dlg = new Dialogs.DlgSelectDynVariable.SelectSTXVariable.DlgSelectSTXVariable(_project, this.tbTag.Text, _varTypes);
            // The text changes only when the dialog returns OK with a non-empty value. The tooltip
            // then shows the full tag, which may be wider than the box.
            if (dlg.ShowDialog(this) == DialogResult.OK && !string.IsNullOrEmpty(dlg.ReturnValue) && !string.IsNullOrEmpty(dlg.ReturnValue))
            {
                tbTag.Text = dlg.ReturnValue;
                if (_toolTip != null)
                    _toolTip.SetToolTip(tbTag, dlg.ReturnValue);
            }
        }

        /// <summary>
        /// Gets/Sets the displayed Tag (see SetValueFromVarPointer/GetValueOrVarPointer).
        /// </summary>
        public override string Text
        {
            get { return tbTag.Text; }
            set { tbTag.Text = value; }
        }

        /// <summary>
        /// Sets the Contained Tag, according to the passed sValue, interpreting a VarPointer String and replacing it with its ObjectId/Name-counterpart.
        /// </summary>
        public void SetValueFromVarPointer(string sValue, JVProjectItem project)
        {
            // The box is cleared first, so a missing project or pool, an unresolved pointer or a
            // deleted variable all leave it empty.
            tbTag.Text = "";
            if (project == null || project.ObjectPool == null)
                return;

            var cslUtils = Solnolia.Common.Components.CommunicationService.CommunicationServiceUtils.Instance;
            if (cslUtils.IsVarPointerString(sValue))
            {
                // The pointer string is parsed into an address, and the variable is looked up in
                // the project's object pool by that raw pointer.
                var varPointer = new IntPtr(cslUtils.GetVarPointerFromTagString(sValue));
                var variable = project.ObjectPool.GetObjectPoolItemByRawPtr(varPointer) as VariableItem;
                if (variable != null)
                    tbTag.Text = variable.MarkedToDelete ? string.Empty : cslUtils.ReplaceVarPointerWithObjectIDAndName(sValue, variable.ObjectId, variable.Name);
            }
            else
                tbTag.Text = sValue;
        }

        /// <summary>
        /// Gets the contained Tag, according from GetValueOrVarPointer, interpreting an ObjectId String and replacing it with the Tag Pointer.
        /// </summary>
        public string GetValueOrVarPointer(JVProjectItem project)
        {
            if (project == null || project.ObjectPool == null)
                return "";

            var cslUtils = Solnolia.Common.Components.CommunicationService.CommunicationServiceUtils.Instance;
            // Text that is not an object-id string, such as a typed literal, is returned
            // unchanged.
            if (!cslUtils.IsObjectIDString(tbTag.Text))
                return tbTag.Text;

            var objectID = cslUtils.GetObjectIDFromTagString(tbTag.Text);
            // A null id, or an id with no matching variable, yields an empty string.
            if (cslUtils.IsNullID2(objectID))
                return "";

            var variable = project.ObjectPool.GetObjectPoolItemById(objectID) as VariableItem;
            if (variable == null)
                return "";

            // The pointer form is "@@" plus the raw pointer in decimal. For example, pointer 4096
            // with endpoint "X" and bit filter "3" gives "@@4096->X.3".
            string sValue = "@@" + ((IntPtr)(variable.RawObjectPtr)).ToInt32().ToString(CultureInfo.InvariantCulture);

            string sEndPoint = cslUtils.GetEndpointFromTagString(tbTag.Text, false);
            string sBitFilter = cslUtils.GetBitFilterFromTagString(tbTag.Text);

            // The endpoint and bit filter are appended only when present, and the endpoint always
            // comes before the bit filter.
            if (!string.IsNullOrEmpty(sEndPoint))
                sValue += "->" + sEndPoint;

            if (!string.IsNullOrEmpty(sBitFilter))
                sValue += "." + sBitFilter;

            return sValue;
        }

        /// <summary>
        /// Gets true, if the contained Tag is a valid (Tag/ObjektId-String).
        /// </summary>
        public bool IsValid
        {
            get { return getIsTagValid(tbTag.Text); }
        }

        /// <summary>
        /// Object-id strings always pass. Otherwise a number literal passes only if Number or Float
        /// is in the mask, and a boolean literal only if Bool is. With a mask holding neither
        /// number flag, "12.5" fails.
        /// </summary>
        private bool getIsTagValid(string tag)
        {
            var cslUtils = Solnolia.Common.Components.CommunicationService.CommunicationServiceUtils.Instance;
            if (cslUtils.IsObjectIDString(tag))
                return true;

            //Tag or BitmaskContent is number and allowed
            if ((_varTypes & (int)JVSVarType.Number) == (int)JVSVarType.Number ||
                (_varTypes & (int)JVSVarType.Float) == (int)JVSVarType.Float)
            {
                if (JVConvert.CanConvertToDouble(tag))
                    return true;
            }

            //Tag is boolean and allowed
            if ((_varTypes & (int)JVSVarType.Bool) == (int)JVSVarType.Bool)
            {
                if (JVConvert.CanConvertToBool(tag))
                    return true;
            }
            return false;
        }
    }

    partial class UCTagBrowser
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the designer's component container before the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The text box stretches horizontally, while the browse and clear buttons stay anchored to
        /// the top-right at x 252 and 277.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnBrowseTag = new DevExpress.XtraEditors.SimpleButton();
            this.btnClear = new DevExpress.XtraEditors.SimpleButton();
            this.tbTag = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // btnBrowseTag
            // 
            this.btnBrowseTag.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowseTag.Location = new System.Drawing.Point(252, 1);
            this.btnBrowseTag.Name = "btnBrowseTag";
            this.btnBrowseTag.Size = new System.Drawing.Size(23, 23);
            this.btnBrowseTag.TabIndex = 1;
            this.btnBrowseTag.Text = "...";
            this.btnBrowseTag.Click += new System.EventHandler(this.BtnBrowseTagClick);
            // 
            // btnClear
            // 
            this.btnClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClear.Image = global::Solnolia.Controls.Properties.Resources.EditDelete;
            this.btnClear.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.btnClear.Location = new System.Drawing.Point(277, 1);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(23, 23);
            this.btnClear.TabIndex = 2;
            this.btnClear.Click += new System.EventHandler(this.BtnClearClick);
            // 
            // tbTag
            // 
            this.tbTag.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbTag.BackColor = System.Drawing.SystemColors.Window;
            this.tbTag.Location = new System.Drawing.Point(0, 3);
            this.tbTag.MinimumSize = new System.Drawing.Size(25, 4);
            this.tbTag.Name = "tbTag";
            this.tbTag.Size = new System.Drawing.Size(250, 20);
            this.tbTag.TabIndex = 0;
            // 
            // UCTagBrowser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnBrowseTag);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.tbTag);
            this.Name = "UCTagBrowser";
            this.Size = new System.Drawing.Size(300, 25);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraEditors.SimpleButton btnBrowseTag;
        private DevExpress.XtraEditors.SimpleButton btnClear;
        private System.Windows.Forms.TextBox tbTag;
    }
}
