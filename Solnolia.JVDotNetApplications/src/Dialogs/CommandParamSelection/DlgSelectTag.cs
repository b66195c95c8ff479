/*
 * Builds a tag picker over the project found from the guid given to the constructor, which the
 * loader takes from its stored item guid. OnLoad reads the inputs from the sink parameter, builds
 * a TagView over the tree for that project and the mask file named in the parameters, then clears
 * the parameter. After that, selecting a node shows its name in the label, and the OK click writes
 * the result string back into the same parameter.
 */
using Solnolia.Common.COM;
using Solnolia.Common.Components.Conversion;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Controls.DataClasses;
using Solnolia.JVDotNetApplications.Dialogs.Base;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Solnolia.JVWorkspaceModel.Workspace.TagDbItems;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Solnolia.JVDotNetApplications.Dialogs.CommandParamSelection
{
    /// <summary>
    /// Tag picker that reads its inputs from the callback sink on load and writes the chosen tag or
    /// variable back as a parameter string.
    /// </summary>
    public class DlgSelectTag : DlgUserControlBase
    {
        private JVProjectItem m_ProjectItem;
        private JVFileItem m_MaskItem;
        private JVParamString m_Params;
        /// <summary>
        /// Fixed title returned by the Text override.
        /// </summary>
        private string m_DialogTitle = "Select Tag";
        /// <summary>
        /// Null until OnLoad creates it, which happens only when a sink is present; the AfterSelect
        /// handler that reads it is attached after that.
        /// </summary>
        TagView m_TagView;
        Guid m_guidProject = Guid.Empty;

        private IContainer components;
        private TreeView treeViewItems;

        private Button buttonCancel;
        private Button buttonOk;
        private Label labelSelection;

        public DlgSelectTag(Guid guidProject)
        {
            m_guidProject = guidProject;
            // The cast throws if the model returns an item of another type.
            m_ProjectItem = (JVProjectItem)Model.Instance.GetProjectFromGuid(guidProject);
            InitializeComponent();
        }
        public override string Text
        {
            get { return m_DialogTitle; }
        }
        public override IButtonControl CancelButton
        {
            get { return buttonCancel; }
        }
        public override IButtonControl OKButton
        {
            get { return buttonOk; }
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Without a sink there are no parameters, so the tree stays empty.
            if (m_CallbackSink == null)
            {
                return;
            }
            // The wait cursor stays until the tree is built and is reset at the end of OnLoad.
            Cursor = Cursors.WaitCursor;

            // Keys read: MaskGuid, SupportsOPVars, TagName and ObjectID.
            m_Params = new JVParamString(m_CallbackSink.GetDlgParam());
            Guid maskGuid = m_Params.GetAsGuid("MaskGuid");
            // The mask is passed to TagView together with the project resolved in the constructor.
            m_MaskItem = (JVFileItem)Model.Instance.GetFileItemFromGuid(maskGuid);

            m_TagView = new TagView(treeViewItems, m_ProjectItem, m_MaskItem, JVConvert.toBool(m_Params["SupportsOPVars"]));
            // Set before PopulateTree so they are in place when the tree is built.
            m_TagView.CurrentTag = m_Params["TagName"];
            m_TagView.CurrentObjectID = JVConvert.toInt(m_Params["ObjectID"]);
            // The tree is filled only after CurrentTag and CurrentObjectID are set.
            m_TagView.PopulateTree();
            // Hooked only after the tree is filled, so selections made while populating do not
            // reach the handler.
            treeViewItems.AfterSelect += treeViewItems_AfterSelect;

            // The sink was already checked at the top of the method, so this test is always true
            // here.
            if (m_CallbackSink != null)
            {
                // Clearing the parameter after reading means a cancelled dialog leaves it empty
                // rather than holding the inputs.
                m_CallbackSink.SetDlgParam("");
            }
            Cursor = Cursors.Default;
        }


        private void buttonOk_Click(object sender, EventArgs e)
        {
            // The result is "TagName:<name>" for a tag, "VarName:<name>;ObjectID:<id>" for a
            // variable, and empty for anything else.
            string strRet = "";
            // With no node selected the result stays empty.
            TreeNode n = treeViewItems.SelectedNode;
            if (n != null)
            {
                if (n.Tag != null)
                {
                    // A tag is checked before a variable, so a node whose Tag is a JVTag never
                    // yields a VarName result.
                    JVTag tag = n.Tag as JVTag;
                    if (tag != null)
                    {
                        strRet = "TagName:" + tag.Name;
                    }
                    else
                    {
                        JVOPVariable vari = n.Tag as JVOPVariable;
                        if (vari != null)
                        {
                            strRet = "VarName:" + vari.Name;
                            // For a variable named Speed with ObjectID 12 this gives
                            // "VarName:Speed;ObjectID:12".
                            strRet = strRet + ";ObjectID:" + vari.ObjectID;
                        }
                    }
                }
            }
            if (m_CallbackSink != null)
            {
                // Overwrites the parameter OnLoad cleared, so the host reads either the result or
                // an empty string.
                m_CallbackSink.SetDlgParam(strRet);
            }
            // Closing with OK means the loader's FormClosed handler sends no OnDlgClose NO for
            // this dialog.
            buttonOk.DialogResult = DialogResult.OK;
        }

        private void treeViewItems_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Only a tag or variable node accepts; other nodes are ignored.
            if (TagView.IsTagOrVariable(treeViewItems.SelectedNode))
            {
                buttonOk_Click(sender, e);
            }
        }

        private void treeViewItems_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (TagView.IsTagOrVariable(treeViewItems.SelectedNode))
            {
                buttonOk_Click(sender, e);
            }
        }
        private void treeViewItems_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Cleared first, so a node that is neither a tag nor a variable leaves the label
            // empty.
            labelSelection.Text = "";
            // Selections made before the view finishes initialising leave the label empty.
            if (!m_TagView.IsInitCompleted)
            {
                return;
            }

            // Uses the same order as the OK handler, tags before variables, so the label matches
            // the name that OK would return.
            if (e.Node != null && e.Node.Tag != null)
            {
                JVTag tag = e.Node.Tag as JVTag;
                if (tag != null)
                {
                    labelSelection.Text = tag.Name;
                }
                else
                {
                    JVOPVariable vari = e.Node.Tag as JVOPVariable;
                    if (vari != null)
                    {
                        labelSelection.Text = vari.Name;
                    }
                }
            }
        }

        #region Designer-generated code
        /// <summary>
        /// The designer container is disposed only on an explicit dispose, never from the finalizer
        /// path.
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
        /// The buttons' DialogResult values close the hosting form, and only buttonOk's Click is
        /// wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.treeViewItems = new System.Windows.Forms.TreeView();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.labelSelection = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // treeViewItems
            // 
            this.treeViewItems.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.treeViewItems.HideSelection = false;
            this.treeViewItems.Location = new System.Drawing.Point(10, 45);
            this.treeViewItems.Name = "treeViewItems";
            this.treeViewItems.Size = new System.Drawing.Size(349, 290);
            this.treeViewItems.TabIndex = 17;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(365, 45);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(85, 23);
            this.buttonCancel.TabIndex = 19;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Location = new System.Drawing.Point(365, 16);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(85, 23);
            this.buttonOk.TabIndex = 18;
            this.buttonOk.Text = "&Ok";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // labelSelection
            // 
            this.labelSelection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelSelection.BackColor = System.Drawing.SystemColors.Window;
            this.labelSelection.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelSelection.Location = new System.Drawing.Point(10, 16);
            this.labelSelection.Name = "labelSelection";
            this.labelSelection.Size = new System.Drawing.Size(349, 23);
            this.labelSelection.TabIndex = 21;
            this.labelSelection.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // DlgSelectTag
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelSelection);
            this.Controls.Add(this.treeViewItems);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Name = "DlgSelectTag";
            this.Size = new System.Drawing.Size(460, 349);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
