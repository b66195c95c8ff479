/*
 * User control for the deployment page, showing a target combo box above a property grid with a
 * separator line between them. When the user commits a new combo selection, the selected item is
 * passed to the DeploymentTargetChanged event. The combo and grid fields are public so the owning
 * page can fill and refresh them.
 */
using System;
using System.Windows.Forms;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Controls.UserControls.PropertyGrid;

namespace Solnolia.JVDotNetApplications.Dialogs.Properties.Deployment
{
  [System.Runtime.InteropServices.ComVisible(false)]
  internal class UCPropertyPageDeployment : UserControl
  {
    #region Constructor

    public UCPropertyPageDeployment()
    {
      InitializeComponent();
    }

    #region windows forms events

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      m_ComboBoxDeploymentTarget.Refresh();
    }


    /// <summary>
    /// Informs the DeploymentPropertyPage about changed for a new deployment target.
    /// </summary>
    private void ComboBoxDeploymentTargetDeploymentTargetChanged(object sender, EventArgs e)
    {
      // SelectionChangeCommitted fires only for user changes, not when code sets the selection, so
      // filling the combo does not raise this event. The cast requires every combo item to be an
      // EnumType<DeploymentTargetType>.
      if (DeploymentTargetChanged != null)
      {
        DeploymentTargetChanged((EnumType<DeploymentTargetType>)m_ComboBoxDeploymentTarget.SelectedItem);
      }
    }

    /// <summary>
    /// Event, if item in ComboBoxDeploymentTarget was changed
    /// </summary>
    public event Action<EnumType<DeploymentTargetType>> DeploymentTargetChanged;
    #endregion

    #endregion

    #region Methods

    #region Dispose

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion

    #region InitializeComponent
    private void InitializeComponent()
    {
      this.m_LabelDeploymentTarget = new System.Windows.Forms.Label();
      this.m_ComboBoxDeploymentTarget = new System.Windows.Forms.ComboBox();
      this.m_PropertyGridDeployment = new JVPropertyGridControl();
            Solnolia.Controls.UserControls.LineSeparator.LineSeparator lineSeparator1 = new Solnolia.Controls.UserControls.LineSeparator.LineSeparator();
            this.SuspendLayout();
      // 
      // lineSeparator
      // 
            lineSeparator1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | 
            System.Windows.Forms.AnchorStyles.Right)));
            lineSeparator1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            lineSeparator1.Location = new System.Drawing.Point(0, 27);
            lineSeparator1.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            lineSeparator1.MaximumSize = new System.Drawing.Size(2000, 2);
            lineSeparator1.MinimumSize = new System.Drawing.Size(0, 2);
            lineSeparator1.Name = "lineSeparator";
            lineSeparator1.Size = new System.Drawing.Size(447, 2);
            lineSeparator1.TabIndex = 2;
            lineSeparator1.TabStop = false;
      // 
      // m_LabelDeploymentTarget
      // 
      this.m_LabelDeploymentTarget.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.m_LabelDeploymentTarget.AutoSize = true;
      this.m_LabelDeploymentTarget.Location = new System.Drawing.Point(3, 4);
      this.m_LabelDeploymentTarget.Name = "m_LabelDeploymentTarget";
      this.m_LabelDeploymentTarget.Size = new System.Drawing.Size(100, 13);
      this.m_LabelDeploymentTarget.TabIndex = 0;
      this.m_LabelDeploymentTarget.Text = "Deployment Target:";
      // 
      // m_ComboBoxDeploymentTarget
      // 
      this.m_ComboBoxDeploymentTarget.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.m_ComboBoxDeploymentTarget.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.m_ComboBoxDeploymentTarget.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
      this.m_ComboBoxDeploymentTarget.FormattingEnabled = true;
      this.m_ComboBoxDeploymentTarget.Location = new System.Drawing.Point(110, 0);
      this.m_ComboBoxDeploymentTarget.Name = "m_ComboBoxDeploymentTarget";
      this.m_ComboBoxDeploymentTarget.Size = new System.Drawing.Size(337, 21);
      this.m_ComboBoxDeploymentTarget.TabIndex = 1;
      this.m_ComboBoxDeploymentTarget.SelectionChangeCommitted += new System.EventHandler(this.ComboBoxDeploymentTargetDeploymentTargetChanged);
      // 
      // m_PropertyGridDeployment
      // 
      this.m_PropertyGridDeployment.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_PropertyGridDeployment.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.m_PropertyGridDeployment.Location = new System.Drawing.Point(0, 30);
      this.m_PropertyGridDeployment.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
      this.m_PropertyGridDeployment.Name = "m_PropertyGridDeployment";
      this.m_PropertyGridDeployment.Size = new System.Drawing.Size(447, 292);
      this.m_PropertyGridDeployment.TabIndex = 3;
      // 
      // UCPropertyPageDeployment
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.m_PropertyGridDeployment);
      this.Controls.Add(this.m_LabelDeploymentTarget);
      this.Controls.Add(lineSeparator1);
      this.Controls.Add(this.m_ComboBoxDeploymentTarget);
      this.Name = "UCPropertyPageDeployment";
      this.Size = new System.Drawing.Size(447, 324);
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    #endregion
       
    #region Attributes

    private System.ComponentModel.IContainer components;
    /// <summary>
    /// Public so the page can bind the grid, refresh it and expand its rows, and can pass the combo
    /// box to DeploymentData.
    /// </summary>
    public JVPropertyGridControl m_PropertyGridDeployment;
    public System.Windows.Forms.ComboBox m_ComboBoxDeploymentTarget;
    private Label m_LabelDeploymentTarget;

    #endregion
  }
}
