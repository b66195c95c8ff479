/*
 * Builds the state behind a link-picking view for one project: one tab item per data model, the
 * current selection, and node events passed on to the owner. Each constructor sets the link,
 * required type or variable before calling Init, because Init reads them to choose a branch. Init
 * registers the project with the shared repository. It then either opens OPC UA tabs that match
 * the variable's scope name, or opens a tab per tag database model and preselects the tab and node
 * named by the current link. If neither selects anything, it falls back to the first tab.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.DataModels;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.ViewModels
{
    /// <summary>
    /// Summary description for SelectLinkViewModel.
    /// </summary>
    public class SelectLinkViewModel : ViewModelBase
    {
        public event Action<BaseDataNode> DoubleClickedTreeNode;
        public event Action<BaseDataNode> ClickedTreeNode;
        public event Action<BaseDataNode> EnterPressed;
        public event Action<bool> ShowWaitCursor;

        /// <summary>
        /// Holds one item per opened data model; the collection marshals change notifications onto
        /// a listener's dispatcher thread.
        /// </summary>
        public virtual MTObservableCollection<ExternalDataReferenceItem> ExternalDataReferences { get; set; }

        public virtual ObservableCollection<ProjectItem> Projects {get; set;}

        /// <summary>
        /// Setting an ExternalDataReferenceItem makes it the only item with IsActiveTab true; null
        /// or any other object is stored without touching the flags, and the change notification
        /// follows the flag updates.
        /// </summary>
        public virtual object SelectedTabControlItem
        {
            get => m_selectedTabControlItem;
            set
            {
                if (value != null)
                {
                    ExternalDataReferenceItem externalDataReference = value as ExternalDataReferenceItem;
                    if (externalDataReference != null && ExternalDataReferences != null)
                    {
                        foreach (ExternalDataReferenceItem item in ExternalDataReferences)
                        {
                            if (item != externalDataReference)
                                item.IsActiveTab = false;
                        }
                        externalDataReference.IsActiveTab = true;
                    }
                }
                SetProperty(ref m_selectedTabControlItem, value, ()=> SelectedTabControlItem);
            }
        }

        public virtual System.Windows.Visibility ProjectCollectionVisibleState { get; set; }
        public virtual System.Windows.Visibility TabControlVisibleState { get; set; }

        public virtual ProjectItem CurrentProject { get; set; }

        public string CurrentTagDbLink { get; set; }
        public JVSVarType RequiredType { get; set; }

        object m_selectedTabControlItem;

        /// <summary>
        /// Set only on the OPC UA path; when several endpoints match the scope name, it ends up
        /// holding the last model created.
        /// </summary>
        BaseDataModel m_currentModel;

        public static bool IsDebug
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// CurrentVarItem stays null here, so Init always takes the tag database path.
        /// </summary>
        public SelectLinkViewModel(JVWorkspaceModel.Workspace.Project.JVProjectItem project, string sCurrentTagDbLink, Common.Contracts.Enum.JVSVarType vtRequired)
        {
            m_currentModel = null;
            CurrentTagDbLink = sCurrentTagDbLink;
            RequiredType = vtRequired;
            Init(project);
        }

        public VariableItem CurrentVarItem { get; set; }


        /// <summary>
        /// The project is looked up by the variable's project guid; with a null variable Init is
        /// skipped, and ExternalDataReferences and Projects stay null.
        /// </summary>
        public SelectLinkViewModel(VariableItem varItem)
        {
            m_currentModel = null;
            CurrentTagDbLink = "";
            RequiredType = JVSVarType.undefined;
            CurrentVarItem = varItem;
            if (varItem != null)
                Init(JVWorkspaceModel.Model.Instance.GetProjectFromGuid(varItem.ProjectGuid));
        }

        private void Init(JVProjectItem project)
        {
            ExternalDataReferences = new MTObservableCollection<ExternalDataReferenceItem>();
            Projects = new ObservableCollection<ProjectItem>();
            // The picker holds a single project, wrapped once and marked active; the project list
            // stays hidden while the tab control is shown.
            Projects.Add(new ProjectItem(project));
            CurrentProject = Projects[0];
            CurrentProject.IsActive = true;

            ProjectCollectionVisibleState = Visibility.Hidden;
            TabControlVisibleState = Visibility.Visible;

            DataRepository.Instance.AddProject(project);

            // Clears any selection so that the fallback at the end of Init can tell whether a tab
            // was matched by name.
            SelectedTabControlItem = null;

            if (CurrentVarItem != null && CurrentVarItem.SourceLocation == DataSourceLocation.OpcUaServer)
            {
                string sTabName = CurrentVarItem.SourceOpcUaScopeName;
                // Only OPC UA models whose endpoint scope name equals the variable's scope name,
                // ignoring case, get a tab; all other models are skipped.
                foreach (BaseDataModel opcUaDataModel in DataRepository.Instance.GetModels(CurrentProject))
                {
                    if (!(opcUaDataModel is OpcUaDataModel model)) continue;

                    if (model.JetOpcEndpointItem.ScopeName.Equals(sTabName, StringComparison.OrdinalIgnoreCase))
                    {
                        // A new model is built for the matching endpoint instead of reusing the
                        // repository's instance, and the variable's full name is set before
                        // BeginLoad starts loading.
                        m_currentModel = new OpcUaDataModel(project, model.JetOpcEndpointItem);

                        ((OpcUaDataModel)m_currentModel).SelectedFullname = CurrentVarItem.SourceOpcUaFullname;
                        ((OpcUaDataModel)m_currentModel).BeginLoad();

                        ExternalDataReferenceItem item = ViewModelSource.Create(() => new ExternalDataReferenceItem(m_currentModel, false));
                        item.ClickedNode += OnClickedNode;
                        item.DoubleClickedNode += OnDoubleClickedNode;
                        item.EnterPressed += OnEnterPressed;
                        item.ShowWaitCursor += show => ShowWaitCursor?.Invoke(show);
                        ExternalDataReferences.Add(item);
                    }

                }
                // Selects the first tab whose Name equals the scope name, ignoring case; if none
                // matches, the fallback below picks the first tab.
                if (!string.IsNullOrEmpty(sTabName))
                {
                    foreach (ExternalDataReferenceItem info in ExternalDataReferences)
                    {
                        if (info.Name.Equals(sTabName, StringComparison.OrdinalIgnoreCase))
                        {
                            SelectedTabControlItem = info;
                            break;
                        }
                    }
                }

            }
            else
            {
                // Only the first link segment is used, as the tab name: for example
                // "Db1.Arr[3].Val" gives "Db1". An empty link gives an empty name, so no tab is
                // matched by name.
                List<string> tagDbLinkList = SplitTagDBLink(CurrentTagDbLink);
                string sTabName = tagDbLinkList.Count > 0 ? tagDbLinkList[0] : "";

                foreach (BaseDataModel tagDbDataModel in DataRepository.Instance.GetModels(CurrentProject))
                {
                    TagDbDataModel dataModel = tagDbDataModel as TagDbDataModel;
                    if (dataModel != null)
                    {
                        ExternalDataReferenceItem item = ViewModelSource.Create(() => new ExternalDataReferenceItem(dataModel, false));
                        item.ClickedNode += OnClickedNode;
                        item.DoubleClickedNode += OnDoubleClickedNode;
                        item.EnterPressed += OnEnterPressed;
                        item.ShowWaitCursor += show => ShowWaitCursor?.Invoke(show);
                        ExternalDataReferences.Add(item);
                    }
                }

                if (!string.IsNullOrEmpty(sTabName))
                {
                    foreach (ExternalDataReferenceItem info in ExternalDataReferences)
                    {
                        if (info.Name.Equals(sTabName, StringComparison.OrdinalIgnoreCase))
                        {
                            SelectedTabControlItem = info;
                            break;
                        }
                    }

                    // A node is preselected only when a tab matched by name and its model is a tag
                    // database model; the search compares the whole link, not just its first
                    // segment.
                    if (SelectedTabControlItem != null)
                    {
                        TagDbDataModel dataModel = ((ExternalDataReferenceItem)SelectedTabControlItem).Model as TagDbDataModel;
                        if (dataModel != null)
                        {
                            TagDbDataNode nodeSelected = FindNode(CurrentTagDbLink, dataModel.RootNode);
                            if (nodeSelected != null)
                            {
                                ((ExternalDataReferenceItem) SelectedTabControlItem).CurrentDataNode = nodeSelected;
                            }
                        }
                    }
                }
            }

            // Falls back to the first tab when nothing matched; with no models at all the
            // selection stays null.
            if (SelectedTabControlItem == null && ExternalDataReferences.Count > 0)
            {
                SelectedTabControlItem = ExternalDataReferences[0];
            }
        }

        /// <summary>
        /// Splits on dots and drops empty parts, then moves index brackets into their own segments.
        /// For example "Db1.Arr[3].Val" becomes "Db1", "Arr", "[3]", "Val". Null or empty input
        /// yields an empty list.
        /// </summary>
        private List<string> SplitTagDBLink(string sTagDbLink)
        {
            List<string> tagDbLinkList = new List<string>();
            if (string.IsNullOrEmpty(sTagDbLink))
            {
                return tagDbLinkList;
            }

            var stringArray = sTagDbLink.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string sItem in stringArray)
            {
                int iPos = sItem.IndexOf('[');
                if (iPos > -1)
                {
                    // Splitting "Arr[3]" on '[' gives "Arr" and "3]"; the split removed the '['
                    // from the part holding the closing bracket, so it is put back.
                    var strtemp = sItem.Split(new[] { '[' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string sInnerItem in strtemp)
                    {
                        if (sInnerItem.IndexOf(']') < 0)
                        {
                            tagDbLinkList.Add(sInnerItem);
                        }
                        else
                        {
                            tagDbLinkList.Add("[" + sInnerItem);
                        }
                    }
                }
                else
                {
                    tagDbLinkList.Add(sItem);
                }
            }
            return tagDbLinkList;
        }

        /// <summary>
        /// Depth-first search in pre-order that returns the first node whose TagDbLink equals the
        /// link exactly, compared ordinally and case-sensitively; a null root yields null.
        /// </summary>
        private TagDbDataNode FindNode(string sTagDbLink, TagDbDataNode node)
        {
            if (node == null)
            {
                return null;
            }

            if (node.TagDbLink.Equals(sTagDbLink))
            {
                return node;
            }
            foreach (TagDbDataNode childNode in node.Children)
            {
                TagDbDataNode nodeTemp = FindNode(sTagDbLink, childNode);
                if (nodeTemp != null)
                {
                    return nodeTemp;
                }
            }
            return null;
        }

        private void OnClickedNode(BaseDataNode node)
        {
            ClickedTreeNode?.Invoke(node);
        }

        private void OnDoubleClickedNode(BaseDataNode node)
        {
            DoubleClickedTreeNode?.Invoke(node);
        }

        private void OnEnterPressed(BaseDataNode node)
        {
            EnterPressed?.Invoke(node);
        }
    }
}
