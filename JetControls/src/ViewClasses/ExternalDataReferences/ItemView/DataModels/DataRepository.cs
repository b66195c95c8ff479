/*
 * Keeps a single shared registry of the loaded projects and the data models built for them, with
 * one model per tag database file and one per OPC UA endpoint. AddProject creates both kinds of
 * model for a project, and the Add and Remove methods for tag databases and OPC UA connections
 * keep the model dictionary and the RepositoryChanged callback in step. Projects are keyed by
 * their Guid, and models are keyed by strings from the model classes' CreateKey methods, so adding
 * something with an existing key does not create a duplicate. CloseWorkspace shuts down every
 * model and empties both dictionaries before raising WorkspaceClosed.
 */
using System;
using System.Collections.Generic;
using NormeTra.UaBase;
using Solnolia.Common.Contracts.TagDB;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Solnolia.Common.JetViewSystem.TagDbFile;
using Solnolia.JVWorkspaceModel.Hardware;
using NormeTra.UaClient;

namespace Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.DataModels
{
  public class DataRepository
  {
    /// <summary>
    /// Projects are indexed by Guid, which AddProject uses to ignore a project that was already
    /// added.
    /// </summary>
    private readonly Dictionary<Guid, JVProjectItem> m_dictProjects = new Dictionary<Guid, JVProjectItem>();
    /// <summary>
    /// Models are indexed by the key string from TagDbDataModel.CreateKey or
    /// OpcUaDataModel.CreateKey; the key starts with the project Guid, so GetModels can separate
    /// models per project.
    /// </summary>
    private readonly Dictionary<String, BaseDataModel> m_dictModels = new Dictionary<string, BaseDataModel>();

    private static DataRepository _instance;
    /// <summary>
    /// The instance is created on first access and reused afterwards.
    /// </summary>
    public static DataRepository Instance => _instance ?? (_instance = new DataRepository());

    public Action WorkspaceClosed;
    public Action<JVProjectItem, int> ProjectAdded;
    public Action<JVProjectItem> ProjectRemoved;
    /// <summary>
    /// The bool argument is true when a model was added and false when it was removed.
    /// </summary>
    public Action<BaseDataModel, JVProjectItem, bool> RepositoryChanged;

    public ApplicationInstance OpcUaApplicationInstance { get; set; }

    public void ClearModels()
    {
      foreach (var pair in m_dictModels)
      {
        // Each model is shut down before the dictionary is cleared.
        pair.Value.ShutDown();
      }

      m_dictModels.Clear();
    }

    public void CloseWorkspace()
    {
      // Models are cleared before projects, and subscribers are notified only after both
      // dictionaries are empty.
      ClearModels();
      m_dictProjects.Clear();
      if (WorkspaceClosed != null)
      {
        WorkspaceClosed();
      }
    }

    public void AddProject(JVProjectItem project)
    {
      if (project == null) { return; }

      if (m_dictProjects.ContainsKey(project.Guid)) {  return;}

      m_dictProjects[project.Guid] = project;

      var list = project.GetTagDBFiles();
      foreach (Common.Contracts.TagDB.ITagDBFile tagDbBase in list)
      {
        // The cast assumes every file returned by GetTagDBFiles is the concrete TagDBFile type;
        // any other implementation throws InvalidCastException here.
        var tagDbFile = (Common.JetViewSystem.TagDbFile.TagDBFile)tagDbBase;
        AddTagDbFile(project, tagDbFile);
      }

      // OPC UA models are created only when the project's hardware has an endpoint list and the
      // platform enables it; entries in the list that are not endpoint items are skipped.
      if (project.HardwareItem?.DataSourceListItem?.OpcUaEndpointListItem != null && project.HardwareItem.DataSourceListItem.OpcUaEndpointListItem.IsEnabledByPlatform)
      {
        foreach (JVItemBase item in project.HardwareItem.DataSourceListItem.OpcUaEndpointListItem.Items)
        {
          var opcEndpoint = item as JVOpcUaEndpointItem;
          if (opcEndpoint == null) {continue;}
          AddOpcUaConnection(project, opcEndpoint);
        }
      }

      if (ProjectAdded != null)
      {
        // The count passed here is the total number of models across all projects, not only the
        // ones for this project.
        ProjectAdded(project, m_dictModels.Count);
      }
    }

    public void RemoveProject(JVProjectItem project)
    {
      // Subscribers are notified before the project is taken out of the dictionary, and they are
      // notified even when project is null.
      if (ProjectRemoved != null)
      {
        ProjectRemoved(project);
      }
      if (project != null)
      {
        m_dictProjects.Remove(project.Guid);
      }
    }

    public void AddTagDbFile(JVProjectItem project, TagDBFile tagDbFile)
    {
      // Files that cannot provide items are skipped before any key is built.
      if (!tagDbFile.CanUseJDEItems()) { return; }

      var key = TagDbDataModel.CreateKey(project, tagDbFile);
      if (string.IsNullOrEmpty(key)) { return; }

      // A tag database that already has a model is left as it is, and no event is raised for it.
      if (m_dictModels.ContainsKey(key)) {  return; }

      var model = new TagDbDataModel(project, tagDbFile);
      m_dictModels[key] = model;
      if (RepositoryChanged != null)
      {
        RepositoryChanged(model, project, true);
      }
    }

    public void RemoveTagDbFile(JVProjectItem project, TagDBFile tagDbFile)
    {
      var key = TagDbDataModel.CreateKey(project, tagDbFile);
      if (string.IsNullOrEmpty(key)) { return; }

      BaseDataModel hwModel = null;
      if (m_dictModels.ContainsKey(key))
      {
        hwModel = m_dictModels[key];
        m_dictModels.Remove(key);
        // The model is removed from the dictionary first and then shut down; the event fires only
        // when a model was actually found.
        hwModel.ShutDown();
      }

      if (hwModel != null && RepositoryChanged != null)
      {
        RepositoryChanged(hwModel, project, false);
      }
    }

    public void AddOpcUaConnection(JVProjectItem project, JVOpcUaEndpointItem opcEndpoint)
    {
      var key = OpcUaDataModel.CreateKey(project, opcEndpoint);
      if (string.IsNullOrEmpty(key)) { return; }

      BaseDataModel model;
      // If an OPC UA model already exists for this key, it is reused. It is reloaded only when it
      // has no session or is not connected, and no RepositoryChanged event is raised. A non-OPC
      // model stored under the same key falls through and is replaced.
      if (m_dictModels.TryGetValue(key, out model))
      {
        var opcModel = model as OpcUaDataModel;
        if (opcModel != null)
        {
          if (opcModel.OpcSession == null || !opcModel.IsConnected)
          {
            model.DoReload(null);
          }
          return;
        }
      }

      model = new OpcUaDataModel(project, opcEndpoint);
      m_dictModels[key] = model;
      ((OpcUaDataModel)model).BeginLoad();

      if (RepositoryChanged != null)
      {
        RepositoryChanged(model, project, true);
      }
    }

    public void RemoveOpcUaConnection(JVProjectItem project, JVOpcUaEndpointItem opcEndpoint)
    {
      var key = OpcUaDataModel.CreateKey(project, opcEndpoint);
      if (string.IsNullOrEmpty(key)) { return; }

      BaseDataModel hwModel = null;
      if (m_dictModels.ContainsKey(key))
      {
        hwModel = m_dictModels[key];
        m_dictModels.Remove(key);
        hwModel.ShutDown();
      }

      if (hwModel != null && RepositoryChanged != null)
      {
        RepositoryChanged(hwModel, project, false);
      }
    }

    /// <summary>
    /// Counts by building the full per-project list with GetModels.
    /// </summary>
    public int GetModelCount(ProjectItem p)
    {
      var projectModels = GetModels(p);
      return projectModels.Count;
    }

    public List<BaseDataModel> GetModels(ProjectItem p)
    {
      var projectModels = new List<BaseDataModel>();
      foreach (KeyValuePair<string, BaseDataModel> pair in m_dictModels)
      {
        var model = pair.Value;
        // Projects are matched by reference to the same JVProjectItem, and the check walks through
        // every model in the dictionary.
        if (model != null && model.JVProjectItem == p.JVProjectItem)
        {
          projectModels.Add(model);
        }
      }
      return projectModels;
    }
  }
}
