/*
 * Deployment property page that ties a DeploymentData object to its user control. The constructor
 * builds the control first because DeploymentData takes the control's target combo box, then wires
 * the combo's target change and the CAN editor's static event to a grid refresh. LoadData loads
 * from the project path before binding the grid, and SaveData writes the data and copies back the
 * resulting deployment options. After each load or refresh, the first child row of the first grid
 * row is expanded.
 */
using System;
using System.Windows.Forms.Design;
using Solnolia.Common.Components.ComponentModel;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Properties;
using Solnolia.Common.JetViewSystem.Deployment;
using Solnolia.Jet32DotNet;
using Solnolia.JVDotNetApplications.Dialogs.Properties.Deployment.Jet32ScanCANDevice;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Controls.UserControls.PropertyPageTree;
using DevExpress.XtraVerticalGrid.Rows;
using System.Windows.Forms;

namespace Solnolia.JVDotNetApplications.Dialogs.Properties.Deployment
{
  [System.Runtime.InteropServices.ComVisible(false)]
  internal class PropertiesDeployment : PropertyPageBase
  {
    #region Constructor

    public PropertiesDeployment(PropertiesDotNetParameter sPropertiesDotNetParameter, DeploymentOptions sDeploymentOptions)
      : base(sPropertiesDotNetParameter)
    {
      DeployOptions = sDeploymentOptions;
      _propertyPageDeployment = new UCPropertyPageDeployment();

      _deploymentData = new DeploymentData(Platform, _propertyPageDeployment.m_ComboBoxDeploymentTarget, DeployOptions);
      _propertyPageDeployment.DeploymentTargetChanged += propertyPageDeployment_DeploymentTargetChanged;
      Jet32ScanCANDeviceUITypeEditor.CANDataChanged += OnJet32ScanCANDeviceUITypeEditor_CANDataChanged;
      PropertyPageControl = _propertyPageDeployment;
    }

    /// <summary>
    /// Switches the data to the chosen target and refreshes the grid to show that target's
    /// properties, then re-expands the options row.
    /// </summary>
    private void propertyPageDeployment_DeploymentTargetChanged(EnumType<DeploymentTargetType> eDeploymentTargetType)
    {
      Data.ChangeDeploymentTarget(eDeploymentTargetType.EnumValue);
      _propertyPageDeployment.m_PropertyGridDeployment.RefreshPropertyGrid();

      ExpandDeploymentTargetData();
    }

    /// <summary>
    /// Because the CAN editor's event is static, this handler runs for any CAN edit raised through
    /// it, not only edits made on this page's grid.
    /// </summary>
    void OnJet32ScanCANDeviceUITypeEditor_CANDataChanged(object sender, EventArgs e)
    {
      _propertyPageDeployment.m_PropertyGridDeployment.RefreshPropertyGrid();
      ExpandDeploymentTargetData();
    }

    private void ExpandDeploymentTargetData()
    {
      // Treats the first row as the deployment target and its first child as the target options; a
      // null row at either level leaves the grid unchanged.
      BaseRow deploymentTargetRow = _propertyPageDeployment.m_PropertyGridDeployment.PropGrid.Rows[0];
      if (deploymentTargetRow == null)
        return;

      BaseRow rowDepoymentTargetOptions = deploymentTargetRow.ChildRows[0];
      if (rowDepoymentTargetOptions == null)
        return;

      rowDepoymentTargetOptions.Expanded = true;
    }

    #endregion

    #region Methods

    #region Data Interface Methods

    public override void LoadData()
    {
      // The notifier is set before loading so the data object already holds it. The grid is bound
      // only after loading so it shows the loaded values.
      Data.PropertyChangedNotifier = PropertyChangedNotifier;
      Data.LoadData(ProjectPath);
      _propertyPageDeployment.m_PropertyGridDeployment.PropGrid.SelectedObject = _deploymentData;

      ExpandDeploymentTargetData();
    }

    /// <summary>
    /// Save properties mask to this
    /// </summary>
    public override void SaveData()
    {
      Data.SaveData();
      DeployOptions = Data.DeployOptions;
    }

    public override bool DataIsValid()
    {
      // No checks are made; the page always reports its data as valid.
      return true;
    }
    #endregion

    #region PropertyPageBase Members

    public override string PropertyPageName
    {
      get
      {
        return "Deployment";
      }
    }

    #endregion

    #region Properties

    public DeploymentData Data
    {
      get { return _deploymentData; }
      set { _deploymentData = value; }
    }

    public DeploymentOptions DeployOptions
    {
      get { return _deploymentOptions; }
      private set { _deploymentOptions = value; }
    }
    #endregion
    #endregion

    #region Attributes

    private DeploymentData _deploymentData;
    private DeploymentOptions _deploymentOptions;
    private UCPropertyPageDeployment _propertyPageDeployment;
    #endregion
  }
}
