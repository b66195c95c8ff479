/*
 * Wraps a workspace project for display and raises INotifyPropertyChanged when its active state,
 * its active-workspace state or its external-reference flag actually changes.
 */
using System.ComponentModel;
using DevExpress.Utils;
using Solnolia.Controls.Annotations;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.DataModels
{
  public class ProjectItem : INotifyPropertyChanged
  {
    #region Ctor

    /// <summary>
    /// jvProjectItem must not be null, because its Name is read here straight away.
    /// </summary>
    public ProjectItem(JVProjectItem jvProjectItem)
    {
      JVProjectItem = jvProjectItem;
      Name = jvProjectItem.Name;
      //remove '*' from end of the Name if project is not saved
      Name = Name.TrimEnd('*');
      m_isActive = false;
    }

    #endregion

    #region Members

    private bool m_hasExternalReferences;
    public virtual string Name { get; private set; }

    private bool m_isActive;
    public virtual bool IsActive
    {
      get { return m_isActive; }
      set
      {
        // Assigning the same value again returns early, so PropertyChanged is raised only on a
        // real change; the two setters below follow the same rule.
        if (m_isActive == value)
        {
          return;
        }
        m_isActive = value;
        OnPropertyChanged(nameof(IsActive));
      }
    }

    private bool m_isActiveWorkspaceProject;
    public virtual bool IsActiveWorkspaceProject
    {
      get { return m_isActiveWorkspaceProject; }
      set
      {
        if (m_isActiveWorkspaceProject == value)
        {
          return;
        }
        m_isActiveWorkspaceProject = value;
        OnPropertyChanged(nameof(IsActiveWorkspaceProject));
      }
    }

    public JVProjectItem JVProjectItem { get; set; }

    #endregion

    public bool HasExternalReferences
    {
      get { return m_hasExternalReferences; }
      set
      {
        if (m_hasExternalReferences == value)
        {
          return;
        }
        m_hasExternalReferences = value;
        OnPropertyChanged(nameof(HasExternalReferences));
      }
    }

    #region Private Methods
    public event PropertyChangedEventHandler PropertyChanged;

    [NotifyPropertyChangedInvocator]
    protected virtual void OnPropertyChanged(string propertyName)
    {
      // Copying the handler to a local first means a subscriber removed between the null check and
      // the call cannot cause a null invocation.
      var handler = PropertyChanged;
      handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
    #endregion
  }

}
