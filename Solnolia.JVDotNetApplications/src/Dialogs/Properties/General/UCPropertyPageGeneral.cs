/*
 * Shows a project item's target platform, location and last-modified time as read-only text, plus
 * a checkbox whose changes are raised as an event. PropertiesGeneral hosts this control as a
 * property page. Its LoadData copies base-class values into the control. Each checkbox change
 * writes back to ProjectNeedsAWorkingSet and raises a "General.ProjectNeedsAWorkingSet"
 * notification. SaveData copies the checkbox state once more.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Solnolia.JVDotNetApplications.Dialogs.Properties.General
{
	[ComVisible(false)]
	internal partial class UCPropertyPageGeneral : UserControl
	{
        public event Action<bool> ProjectNeedsAWorkingSetChanged;
        
        public UCPropertyPageGeneral()
        {
            InitializeComponent();
            // Gives the box a value at construction; LoadData replaces it only when the item file
            // exists, so a missing file leaves this time shown.
            LastModified = DateTime.Now;
        }

        public DateTime LastModified
        {
            set
            {
                // The "g" format is the current culture's short date plus short time, without
                // seconds.
                m_TextBoxLastModified.Text = value.ToString("g");
            }
        }

        public string ItemLocation
        {
            set
            {
                m_TextBoxLocation.Text = value;
            }
        }

        public string TargetPlatform
        {
            set
            {
                m_TextBoxTargetPlatform.Text = value;
            }
        }

        public bool CheckboxWorkspaceNeedsAWorkingsSetVisible
        {
            set
            {
                 // The chained assignment shows or hides the separator and the checkbox together.
                 m_LineSeparatorNeedsWorkingSet.Visible = 
                     m_CheckBoxNeedsAWorkingSet.Visible = value;
            }
        }

        public bool ProjectNeedsAWorkingset
        {
            get
            {
                return m_CheckBoxNeedsAWorkingSet.Checked;
            }
            set
            {
                m_CheckBoxNeedsAWorkingSet.Checked = value;
            }
        }

        private void CheckBoxNeedsAWorkingSetCheckedChanged(object sender,
            EventArgs e)
        {
                    // CheckedChanged fires for user clicks and also when ProjectNeedsAWorkingset
                    // is set to a different value, for example from LoadData.
                    ProjectNeedsAWorkingSetChanged?.Invoke(m_CheckBoxNeedsAWorkingSet.Checked);
        }
    }

#region PropertiesGeneral
[ComVisible(false)]
internal class PropertiesGeneral : Controls.UserControls.PropertyPageTree.PropertyPageBase
{
    private UCPropertyPageGeneral m_PropertyPageGeneral = new UCPropertyPageGeneral();
    public PropertiesGeneral(Common.DataTypes.Properties.PropertiesDotNetParameter sPropertiesDotNetParameter)
        : base(sPropertiesDotNetParameter)
    {
        PropertyPageControl = m_PropertyPageGeneral;
        m_PropertyPageGeneral.ProjectNeedsAWorkingSetChanged += ProjectNeedsAWorkingSetChanged;
    }

    private void ProjectNeedsAWorkingSetChanged(bool value)
    {
        // LoadData sets the checkbox from this same property, so the equality check stops a reload
        // of an unchanged value from sending a notification.
        if (ProjectNeedsAWorkingSet == value) return;
        ProjectNeedsAWorkingSet = value;
        // With PropertyPageName "General", the name sent is "General.ProjectNeedsAWorkingSet".
        PropertyChangedNotifier.OnPropertyChanged(PropertyPageName + '.' +nameof(ProjectNeedsAWorkingSet));
    }
    public override void LoadData()
    {
        // KstProject items show "-" instead of a platform description.
        if (DocType.Equals(Common.Contracts.Enum.WorkspaceItemType.KstProject))
        {
            m_PropertyPageGeneral.TargetPlatform = "-";
        }
        else
        {
            m_PropertyPageGeneral.TargetPlatform =
            Common.Contracts.Extensions.EnumExtensionsGeneric<Common.Contracts.Enum.PlatformType>.ToDescription(Platform);
        }

        m_PropertyPageGeneral.ItemLocation = ItemPath;
        if (File.Exists(ItemPath))
        {
            m_PropertyPageGeneral.LastModified = File.GetLastWriteTime(ItemPath);
        }
        // Must run after the base-class value is known; a differing value raises the change event,
        // which then finds the values equal and returns.
        m_PropertyPageGeneral.ProjectNeedsAWorkingset =ProjectNeedsAWorkingSet;
        m_PropertyPageGeneral.CheckboxWorkspaceNeedsAWorkingsSetVisible = ProjectNeedsAWorkingSetIsVisible;
    }

    public override void SaveData()
    {
              ProjectNeedsAWorkingSet = m_PropertyPageGeneral.ProjectNeedsAWorkingset;
    }

    public override bool DataIsValid()
    {
        return true;
    }
    
    public override string PropertyPageName { get { return "General"; } }
}
#endregion

}
