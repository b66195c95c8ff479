/*
 * Modal dialog that shows the variable-selection user control next to OK, Cancel and Add New
 * buttons, and hands back the chosen name. The constructor loads the control with the project, the
 * current value and the type mask, then lays it out once by hand. OK does not close the form
 * itself: it asks the control for a result, and the form closes with DialogResult.OK only when the
 * control's OkAction event fires. Cancel closes through the button's DialogResult and leaves
 * ReturnValue null.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using DevExpress.XtraTreeList;

namespace Solnolia.Controls.Dialogs.DlgSelectDynVariable.SelectSTXVariable
{
    public class DlgSelectSTXVariable : Solnolia.Controls.Configuration.StorableForm
    {
        #region Constructors

        public DlgSelectSTXVariable( JVProjectItem project,
                                     string        sCurrentValue,
                                     int           nVarTypes)
        {
            InitializeComponent();
            ucSelectSTXVariable.OkAction += new EventHandler(ucSelectSTXVariable_OKAction);
            ucSelectSTXVariable.InitData(project, sCurrentValue, nVarTypes);
            // The Resize handler is attached in InitializeComponent after ClientSize is set, so it
            // has not run yet; this call does the first layout.
            DlgSelectSTXVariable_Resize(this, EventArgs.Empty);
        }

        #endregion

        #region EventHandler

        private void ucSelectSTXVariable_OKAction(object sender, EventArgs e)
        {
            // The only place the result is stored, so ReturnValue is non-null only after the
            // control has confirmed a selection.
            _ReturnValue = ucSelectSTXVariable.ResultVarName;
            DialogResult = DialogResult.OK;
            Close();
        }

        #endregion

        #region Properties

        public string ReturnValue
        {
            get { return _ReturnValue; }
        }

        #endregion

        #region  Methods

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Only asks for the result; the form closes in ucSelectSTXVariable_OKAction when the
            // control raises OkAction.
            ucSelectSTXVariable.RequestResult();
        }

        private void DlgSelectSTXVariable_Resize(object sender, EventArgs e)
        {
            // Keeps the bottom margin equal to the top one: with client height 412 and Top 12 the
            // control gets 412 - 24 = 388.
            this.ucSelectSTXVariable.Height = this.ClientSize.Height - this.ucSelectSTXVariable.Top * 2;
            // Leaves room for the button column: client width 684, Left 12, OK width 75 and right
            // gap 684 - 672 = 12 give 684 - (24 + 75 + 12) = 573.
            this.ucSelectSTXVariable.Width = this.ClientSize.Width - (this.ucSelectSTXVariable.Left*2 + this.buttonOK.Width + (this.ClientSize.Width - this.buttonOK.Right));
        }

        private void btnAddNew_Click(object sender, EventArgs e)
        {
            ucSelectSTXVariable.AddNewVariable(); 
        }
        #endregion

        #region Designer

        /// <summary> 
        ///    Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if( disposing )
            {
                if(components != null)
                    {
                    components.Dispose();
                    }
            }
            base.Dispose( disposing );
        }
        
        private void InitializeComponent()
        {
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.btnAddNew = new System.Windows.Forms.Button();
            this.ucSelectSTXVariable = new global::Solnolia.Controls.Dialogs.DlgSelectDynVariable.SelectSTXVariable.UCSelectSTXVariable();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.Location = new System.Drawing.Point(597, 12);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 16;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(597, 41);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 22);
            this.buttonCancel.TabIndex = 17;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // btnAddNew
            // 
            this.btnAddNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddNew.Location = new System.Drawing.Point(597, 83);
            this.btnAddNew.Name = "btnAddNew";
            this.btnAddNew.Size = new System.Drawing.Size(75, 22);
            this.btnAddNew.TabIndex = 17;
            this.btnAddNew.Text = "&Add New...";
            this.btnAddNew.UseVisualStyleBackColor = true;
            this.btnAddNew.Click += new System.EventHandler(this.btnAddNew_Click);
            // 
            // ucSelectSTXVariable
            // 
            this.ucSelectSTXVariable.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ucSelectSTXVariable.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ucSelectSTXVariable.BackColor = System.Drawing.Color.Transparent;
            this.ucSelectSTXVariable.Location = new System.Drawing.Point(12, 12);
            this.ucSelectSTXVariable.MinimumSize = new System.Drawing.Size(395, 280);
            this.ucSelectSTXVariable.Name = "ucSelectSTXVariable";
            this.ucSelectSTXVariable.Size = new System.Drawing.Size(579, 388);
            this.ucSelectSTXVariable.TabIndex = 0;
            // 
            // DlgSelectSTXVariable
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(684, 412);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.btnAddNew);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.ucSelectSTXVariable);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(518, 395);
            this.Name = "DlgSelectSTXVariable";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select Variable";
            this.Resize += new System.EventHandler(this.DlgSelectSTXVariable_Resize);
            this.ResumeLayout(false);

        }
        #endregion

        #region Fields
        protected  string   _ReturnValue;                
        private IContainer components;
        private UCSelectSTXVariable ucSelectSTXVariable;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button btnAddNew;

        #endregion
    }
}
