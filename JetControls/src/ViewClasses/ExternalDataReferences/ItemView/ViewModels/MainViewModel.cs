using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using Solnolia.Common.JetViewSystem.TagDbFile;
using Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.DataModels;
using Solnolia.JVWorkspaceModel.Workspace;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

namespace Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.ViewModels
{
    /// <summary>
    /// This is the main viewmodel for the external datareferences.
    /// It handles repository changes, it manages the external datareferences and also the projects which can be associated with external datareferences
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
    #region Properties

    #region Simple Properties

    #region Public

    #endregion

    #region Protected (Only for inheritance)

    #endregion

    #region Private

    #endregion

    #endregion Simple Properties

    #region Composite Properties

    #region Public

    /// <summary>
    /// All external data references to display in the dock window
    /// </summary>
    public MTObservableCollection<ExternalDataReferenceItem> ExternalDataReferences { get; set; }

    /// <summary>
    /// All projects. The external datareferences are assigned to the corresponding projects
    /// </summary>
    public ObservableCollection<ProjectItem> Projects { get; set; }

    /// <summary>
    /// Represents the tab which is currently selected
    /// </summary>
    public object SelectedTabControlItem
    {
        get { return m_selectedTabControlItem; }
        set
        {
            if (value != null && m_lockChangeActiveTab == false)
            {
                ExternalDataReferenceItem item = value as ExternalDataReferenceItem;
                if (item != null)
                {
                    foreach (ExternalDataReferenceItem reference in ExternalDataReferences)
                    {
                        if (reference != item)
                        {
                            reference.IsActiveTab = false;
                        }
                    }
                    item.IsActiveTab = true;
                }
            }
            SetProperty(ref m_selectedTabControlItem, value, nameof(SelectedTabControlItem));
        }
    }

    /// <summary>
    /// This is the project which is currently viewed. 
    /// In the dock window are only external datareferences part of this project visible
    /// </summary>
    public ProjectItem CurrentProject { get; set; }

    #endregion

    #region Protected (Only for inheritance)

    #endregion

    #region Private

    #endregion

    #endregion Composite Properties

    #endregion Properties

    #region Events

    #region Public Events

    public event Action<bool> ShowWaitCursor;

    #endregion

    #endregion

    #region Functions

    #region Constructor

    public MainViewModel()
    {
        _instance = this;

        m_syncContext = SynchronizationContext.Current;

        m_dictAllExternalDataReferences = new Dictionary<Guid, MTObservableCollection<ExternalDataReferenceItem>>();

        //Register to repository events
        DataRepository.Instance.RepositoryChanged += OnRepositoryChanged;
        DataRepository.Instance.WorkspaceClosed += OnWorkspaceClosed;
        DataRepository.Instance.ProjectAdded += OnProjectAdded;
        DataRepository.Instance.ProjectRemoved += OnProjectRemoved;

        //Create the observable collection
        ExternalDataReferences = new MTObservableCollection<ExternalDataReferenceItem>();
        Projects = new ObservableCollection<ProjectItem>();
    }

    private void OnWorkspaceClosed()
    {
       
        Clear();
    }

    private void OnProjectRemoved(Solnolia.JVWorkspaceModel.Workspace.Project.JVProjectItem jvProjectItem)
    {
        //Remove the selected project from all projects
        ProjectItem projectItem = null;
        foreach (ProjectItem project in Projects)
        {
            if (project.JVProjectItem == jvProjectItem)
            {
                projectItem = project;
                break;
            }
        }
        if (projectItem == null)
        {
            return;
        }
        projectItem.PropertyChanged -= Project_OnPropertyChanged;
        Projects.Remove(projectItem);

        //Set the current project
        if (CurrentProject == projectItem)
        {
            CurrentProject = Projects.Count > 0 ? Projects[0] : null;
        }
        RaisePropertyChanged(nameof(Projects));
    }

    private void GetTagDBFilesFromProject(JVItemBase parentItem, List<JVTagDbFileItem> items)
    {
        JVTagDbFileItem tagDbFileItem = parentItem as JVTagDbFileItem;
        if (tagDbFileItem != null && tagDbFileItem.TagDBFile != null)
        {
            items.Add(tagDbFileItem);
        }
        foreach (JVItemBase childItem in parentItem.Items)
        {
            GetTagDBFilesFromProject(childItem, items);
        }
    }

    private void OnProjectAdded(Solnolia.JVWorkspaceModel.Workspace.Project.JVProjectItem jvProjectItem, int nModelCount)
    {
        //Check if the project is already added
        foreach (ProjectItem project in Projects)
        {
            if (project.JVProjectItem == jvProjectItem)
            {
                return;
            }
        }

        //Register to file created and deleted
        List<JVTagDbFileItem> items = new List<JVTagDbFileItem>();
        GetTagDBFilesFromProject(jvProjectItem, items);
        foreach (JVTagDbFileItem item in items)
        {
            if(item != null)
            {
                item.TagDBFile.Created += TagDBFile_Created;
                item.TagDBFile.Deleted += TagDBFile_Deleted;
            }
        }
       
        //Get project
        ProjectItem projectItem = new ProjectItem(jvProjectItem);

        //Add the project
        Projects.Add(projectItem);
        projectItem.PropertyChanged += Project_OnPropertyChanged;

        //Set the current project
        CurrentProject = projectItem;

        projectItem.HasExternalReferences = nModelCount > 0;

        RaisePropertyChanged(nameof(Projects));

        //If already active - set active 
        if (jvProjectItem.IsActiveProject)
        {
            SetActiveProject(jvProjectItem);
        }
    }

    private void TagDBFile_Created(object sender, EventArgs e)
    {
        TagDBFile tagDbFile = sender as TagDBFile;

        //Get the corresponding model item
        foreach (ProjectItem projectItem in Projects)
        {
            List<JVTagDbFileItem> items = new List<JVTagDbFileItem>();
            GetTagDBFilesFromProject(projectItem.JVProjectItem, items);
            foreach (JVTagDbFileItem item in items)
            {
                if (item.TagDBFile == tagDbFile)
                {
                    DataRepository.Instance.AddTagDbFile(projectItem.JVProjectItem, tagDbFile);
                }
            }
        }
    }

    private void TagDBFile_Deleted(object sender, EventArgs e)
    {
        TagDBFile tagDbFile = sender as TagDBFile;

        //Get the corresponding model item
        foreach (ProjectItem projectItem in Projects)
        {
            List<JVTagDbFileItem> items = new List<JVTagDbFileItem>();
            GetTagDBFilesFromProject(projectItem.JVProjectItem, items);
            foreach (JVTagDbFileItem item in items)
            {
                if (item.TagDBFile == tagDbFile)
                {
                    DataRepository.Instance.RemoveTagDbFile(projectItem.JVProjectItem, tagDbFile);
                }
            }
        }
    }

    private void Project_OnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
    {
        ProjectItem projectItem = sender as ProjectItem;
        if (projectItem != null)
        {
            if (propertyChangedEventArgs.PropertyName.Equals(nameof(ProjectItem.IsActive)) && projectItem.IsActive)
            {
                m_lockChangeActiveTab = true;

                //Set all projects unactive expect the one which changed
                foreach (ProjectItem project in Projects)
                {
                    if (project != projectItem)
                    {
                        project.IsActive = false;
                    }
                }

                //Set the current project which is displayed in the dockwindow
                CurrentProject = projectItem;

                //Display all external references for the selected project
                MTObservableCollection<ExternalDataReferenceItem> values;
                if (m_dictAllExternalDataReferences.TryGetValue(projectItem.JVProjectItem.Guid, out values))
                {
                    ExternalDataReferences = values;
                }
                else
                {
                    ExternalDataReferences = new MTObservableCollection<ExternalDataReferenceItem>();
                }
                //Set tab which ist active
                foreach (ExternalDataReferenceItem reference in ExternalDataReferences)
                {
                    if (reference.IsActiveTab)
                    {
                        SelectedTabControlItem = reference;
                    }
                }

                m_lockChangeActiveTab = false;

                RaisePropertyChanged(nameof(ExternalDataReferences));
            }
        }
    }

    private void OnRepositoryChanged(BaseDataModel dataModel, Solnolia.JVWorkspaceModel.Workspace.Project.JVProjectItem jvProject, bool wasAddeded)
    {
        MTObservableCollection<ExternalDataReferenceItem> dataReferences;
        if (m_dictAllExternalDataReferences.TryGetValue(jvProject.Guid, out dataReferences) == false)
        {
            dataReferences = new MTObservableCollection<ExternalDataReferenceItem>();
            m_dictAllExternalDataReferences[jvProject.Guid] = dataReferences;
        }

        //Check if item is already added
        ExternalDataReferenceItem item = null;
        foreach (ExternalDataReferenceItem reference in dataReferences)
        {
            if(reference.Model == dataModel)
            {
                item = reference;
                break;
            }
        }

        //Get the corresponding project item
        ProjectItem projectItem = ToProjectItem(jvProject);

        //Add/Remove item
        if (wasAddeded)
        {
            if (item == null)
            {
                ExternalDataReferenceItem externalDataReferenceItem = ViewModelSource.Create(() => new ExternalDataReferenceItem(dataModel, true));
                externalDataReferenceItem.ShowWaitCursor += show =>
            {
                ShowWaitCursor?.Invoke(show);
            };
                dataReferences.Add(externalDataReferenceItem);

                //Set new added tab as selected
                if(CurrentProject == projectItem)
                {
                    SelectedTabControlItem = externalDataReferenceItem;
                }

                bool selectedTabFound = false;
                foreach (ExternalDataReferenceItem reference in dataReferences)
                {
                    if (reference.IsActiveTab)
                    {
                        selectedTabFound = true;
                    }
                }
                if (!selectedTabFound && dataReferences.Count > 0)
                {
                    dataReferences[0].IsActiveTab = true;
                }
            }
            else
            {
                //Reload the data if it was an update
                if(item.IsConnectedOrOfflineFileLoaded == false || (item.Model != null && item.Model.IsDataLoaded == true))
                {
                    if(item.Model != null)
                    {
                        item.Model.DoReload(item.CurrentDataNode);
                    }
                }
            }
        }
        else if(item != null)
        {
            dataReferences.Remove(item);
        }
       
        //Update values if the corresponding project is the currently selected project
        if (CurrentProject == projectItem)
        {
            ExternalDataReferences = dataReferences;

            RaisePropertyChanged(nameof(ExternalDataReferences));
        }
    }

    private ProjectItem ToProjectItem(Solnolia.JVWorkspaceModel.Workspace.Project.JVProjectItem jvProjectItem)
    { 
        if (Projects == null || Projects.Count < 1)
        {
            return null;
        }
        foreach (ProjectItem projectItem in Projects)
        {
            if (projectItem.JVProjectItem == jvProjectItem)
            {
                return projectItem;
            }
        }
        return null;
    }

    #endregion Constructor

    #region Public

    /// <summary>
    /// Clears the dock window
    /// </summary>
    public void Clear()
    {
        ExternalDataReferences = new MTObservableCollection<ExternalDataReferenceItem>();
        if (Projects.Count > 0)
        {
            foreach (ProjectItem projectItem in Projects)
            {
                projectItem.PropertyChanged -= Project_OnPropertyChanged;
            }
            Projects.Clear();
        }
        m_dictAllExternalDataReferences.Clear();
        CurrentProject = null;

        RaisePropertyChanged(nameof(Projects));
        RaisePropertyChanged(nameof(ExternalDataReferences));
    }

    /// <summary>
    /// Sets the project as active 
    /// </summary>
    public void SetActiveProject(Solnolia.JVWorkspaceModel.Workspace.Project.JVProjectItem jvProject)
    {
        foreach (ProjectItem project in Projects)
        {
            if (jvProject == project.JVProjectItem)
            {
                project.IsActiveWorkspaceProject = true;
                project.IsActive = true;
            }
            else
            {
                project.IsActiveWorkspaceProject = false;
            }
        }
    }

    /// <summary>
    /// Checks if the model is currently visible
    /// </summary>
    public bool IsVisibleModel(BaseDataModel model)
    {
        if (SelectedTabControlItem == null)
        {
            return false;
        }

        //Get selected model
        ExternalDataReferenceItem item = SelectedTabControlItem as ExternalDataReferenceItem;
        if (item == null)
        {
            return false;
        }
        else
        {
            return item.Model == model;
        }
    }

    /// <summary>
    /// Shows the project and the tab of the tag database which is opened in the workspace tree
    /// </summary>
    public void SelectedProjectOrJdeFile(Solnolia.JVWorkspaceModel.Workspace.Project.JVProjectItem project, TagDBFile jdeFile)
    {
        foreach (ProjectItem projectItem in Projects)
        {
            if (projectItem.JVProjectItem == project)
            {
                //An active project is not always the current one (a project added after it is)
                if (projectItem.IsActive)
                {
                    Project_OnPropertyChanged(projectItem, new PropertyChangedEventArgs(nameof(ProjectItem.IsActive)));
                }
                projectItem.IsActive = true;
            }
        }

        //Select the tab of the tag database
        foreach (ExternalDataReferenceItem reference in ExternalDataReferences)
        {
            if (reference.Model is TagDbDataModel tagDbDataModel && tagDbDataModel.TagDbFile == jdeFile)
            {
                SelectedTabControlItem = reference;
            }
        }
    }
    #endregion Public

    #region Protected (Only for inheritance)

    #endregion

    #region Private



    #endregion

    #endregion Functions

    public static bool IsDebug
    {
        get
        {
#if DEBUG
                return true;
#else
            return false;
#endif
        }
    }

    #region Fields

    #region Simple Fields

    #region Public

    #endregion

    #region Protected (Only for inheritance)

    #endregion

    #region Private

    private readonly Dictionary<Guid, MTObservableCollection<ExternalDataReferenceItem>> m_dictAllExternalDataReferences;

    private bool m_lockChangeActiveTab;
    private object m_selectedTabControlItem;
    private readonly SynchronizationContext m_syncContext;

    #endregion

    #endregion Simple Fields

    #region Composite Fields

    #region Public

    #region Static

    public SynchronizationContext SynContext
    {
        get { return m_syncContext; }
    }

    #endregion

    #endregion Public

    #region Protected (Only for inheritance)

    #endregion

    #region Private

    #region Static

    private static MainViewModel _instance;
    #endregion

    #endregion

    public static MainViewModel Instance
    {
        get { return _instance; }
    }

    #endregion Composite Fields

    #endregion Fields
    }
}
