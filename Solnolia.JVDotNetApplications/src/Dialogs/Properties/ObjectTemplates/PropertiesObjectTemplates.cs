/*
 * Property page that connects the object template data to its editing control. LoadData loads the
 * project's object templates, binds their rows to the grid and shows the prefix in the text box.
 * SaveData writes the XML back to the project's object template file, and DataIsValid asks the
 * control to check the prefix again.
 */
using System.Windows.Forms;

using Solnolia.Common.DataTypes.Properties;
using Solnolia.Controls.UserControls.PropertyPageTree;

namespace Solnolia.JVDotNetApplications.Dialogs.Properties.ObjectTemplates
{
  /// <summary>
  /// Object template properties class for Project settings
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(false)]
  internal class PropertiesObjectTemplates : PropertyPageBase
  {
    #region ATTRIBUTES
    private ObjectTemplatesData m_ObjectTemplatesData;
    private UCPropertyPageObjectTemplates m_PropertyPageObjectTemplates;
    #endregion ATTRIBUTES

    #region CONSTRUCTOR
    public PropertiesObjectTemplates(PropertiesDotNetParameter sPropertiesDotNetParameter):
      base(sPropertiesDotNetParameter)
    {
      m_PropertyPageObjectTemplates = new UCPropertyPageObjectTemplates();
      PropertyPageControl = m_PropertyPageObjectTemplates;
      m_ObjectTemplatesData = new ObjectTemplatesData();
    }
    #endregion CONSTRUCTOR

    #region METHODS
    /// <summary>
    /// Loads the Object Template data
    /// </summary>
    public override void LoadData()
    {
      // The notifier must be set before loading, because ObjectTemplatesData.LoadData copies it
      // into each template row as it creates them.
      m_ObjectTemplatesData.PropertyChangedNotifier = PropertyChangedNotifier;
      m_ObjectTemplatesData.LoadData(ProjectPath, Platform);
      // Data is assigned before the prefix text is set, because setting the text raises
      // TextChanged, whose validation writes the text back to Data.PrefixValue.
      m_PropertyPageObjectTemplates.Data = m_ObjectTemplatesData;
      m_PropertyPageObjectTemplates.m_DataGridViewObjectTemplates.DataSource = m_ObjectTemplatesData.ObjectTemplateDataSourceList;
      m_PropertyPageObjectTemplates.TextBoxPrefixForObjectTemplates.Text = m_ObjectTemplatesData.PrefixValue;
    }

    /// <summary>
    /// Save the Object Template data
    /// </summary>
    public override void SaveData()
    {
      m_ObjectTemplatesData.SaveData();
    }

    public override bool DataIsValid()
    {
      return m_PropertyPageObjectTemplates.DataIsValid();
    }
    #endregion METHODS
    public override string PropertyPageName
    {
      get { return "Object Templates"; }
    }
  }
}
