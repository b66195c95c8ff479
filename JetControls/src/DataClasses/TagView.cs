/*
 * Builds a WinForms TreeView that lists communication-service tags and object pool variables for
 * one project item, and works out which node should start selected. The constructor optionally
 * reads number and string variables from the project's object pool XML, collects the CSFile list
 * and registers image keys on the tree. PopulateTree must run after that: it hooks the expand and
 * collapse handlers, adds a "Tags" section and then number and string variable sections, and uses
 * a short timer to focus the tree and select the chosen node. The selection is held in shared
 * state that the caller can preset and that each population step can overwrite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Solnolia.JVWorkspaceModel.Workspace.TagDbItems;
using Solnolia.JVWorkspaceModel.Workspace;
using System.IO;
using System.Xml;

using System.Runtime.InteropServices;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JetComponentFactory.Base;
using Solnolia.Common.JetViewSystem.Platforms;

namespace Solnolia.Controls.DataClasses
{
    [ComVisible(false)]
    public class TagView
    {
        public enum NodeType
        {
            Unknown,
            Var,
            Tag,
            CSFile,
        }

        private Solnolia.JVWorkspaceModel.Workspace.Project.JVProjectItem _projectItem;
        /// <summary>
        /// Mask item whose CommServiceFile supplies the default CS file when building the file
        /// list.
        /// </summary>
        private Solnolia.JVWorkspaceModel.Workspace.JVFileItem _maskItem;

        /// <summary>
        /// Never null, because the CurrentTag setter maps null to an empty string; InitTagList
        /// relies on this when it reads Length.
        /// </summary>
        private string _currentTag = "";
        /// <summary>
        /// The value -1 means no variable is preselected; InitVariableList only matches IDs greater
        /// than zero.
        /// </summary>
        private int _currentObjectID = -1;
        /// <summary>
        /// Node to select once population ends; the caller can preset it, and AddTags, InitTagList
        /// and InitVariableList can replace it.
        /// </summary>
        private TreeNode _treeNodeSelected;

        private TreeView _treeView;
        /// <summary>
        /// Becomes null when CreateViewFileList finds no project item, so the readers of this list
        /// guard against null.
        /// </summary>
        private List<CSFile> _listViewCSFiles = new List<CSFile>();
        /// <summary>
        /// CS files keyed by a lowercased path with backslashes, rebuilt on each call to
        /// CreateViewFileList.
        /// </summary>
        private Dictionary<string, JVFileItem> _dictCSFiles = new Dictionary<string, JVFileItem>();

        private List<JVOPVariable> _listOPVariables = new List<JVOPVariable>();
        private ImageList _imageList;

        /// <summary>
        /// Set only by the timer tick in PopulateTree, so it stays false until focus and selection
        /// have been applied.
        /// </summary>
        private bool _bInitComplete;

        //---------------------------------------------------------
        public TagView(TreeView treeView, Solnolia.JVWorkspaceModel.Workspace.Project.JVProjectItem projectItem,
                      Solnolia.JVWorkspaceModel.Workspace.JVFileItem maskItem,
                      bool bSupportOPVars)
        {
            _projectItem = projectItem;
            _maskItem = maskItem;
            _treeView = treeView;

            // Object pool variables are loaded only on request; without the flag the variable list
            // stays empty and no variable sections appear.
            if (bSupportOPVars)
            {
                ObjectPoolManager objPoolMgr = NativeComponents.GetObjectPoolMgr();
                ObjectPool objectPool = objPoolMgr.GetProjectObjectPool(_projectItem.Guid);
                string xmlList = objectPool.VariableListToXML();
                // An empty or null XML string skips parsing altogether.
                if (!string.IsNullOrEmpty(xmlList))
                {
                    // Any parse or construction error is swallowed, and the variables added before
                    // the failure stay in the list.
                    try
                    {
                        XmlDocument docVarList = new XmlDocument();
                        docVarList.LoadXml(xmlList);

                        if (docVarList.DocumentElement != null)
                        {
                            // Both XPath queries are relative to the root element, so number
                            // variables sit under NumberVars and string variables under
                            // StringVars.
                            XmlNodeList nodeListNumVars = docVarList.DocumentElement.SelectNodes("NumberVars/NumberVar");
                            if (nodeListNumVars != null)
                            {
                                foreach (XmlNode nodeVar in nodeListNumVars)
                                {
                                    JVOPVariable opVar = new JVOPVariable(nodeVar as XmlElement,
                                                                          JVOPVariable.VarType.Number);
                                    _listOPVariables.Add(opVar);
                                }
                            }
                            nodeListNumVars = docVarList.DocumentElement.SelectNodes("StringVars/StringVar");
                            if (nodeListNumVars != null)
                            {
                                foreach (XmlNode nodeVar in nodeListNumVars)
                                {
                                    JVOPVariable opVar = new JVOPVariable(nodeVar as XmlElement,
                                                                          JVOPVariable.VarType.String);
                                    _listOPVariables.Add(opVar);
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // Built after the variables, whether or not a tree view was passed in.
            _listViewCSFiles = CreateViewFileList();

            // The image list exists only when there is a tree, and its keys are the ImageKey
            // values the nodes use later.
            if (_treeView != null)
            {
                _imageList = new System.Windows.Forms.ImageList();
                _imageList.ImageSize = new System.Drawing.Size(16, 16);
                _imageList.TransparentColor = System.Drawing.Color.White;

                _imageList.Images.Add("openfolder", Solnolia.Controls.Properties.Resources.openfolder16);
                _imageList.Images.Add("closedfolder", Solnolia.Controls.Properties.Resources.closedfolder16);
                _imageList.Images.Add("numvar", Solnolia.Controls.Properties.Resources.numvar);
                _imageList.Images.Add("stringvar", Solnolia.Controls.Properties.Resources.stringvar);
                _imageList.Images.Add("file", Solnolia.Controls.Properties.Resources.CommunicationService);
                _imageList.Images.Add("tag", Solnolia.Controls.Properties.Resources.tag);

                _treeView.ImageList = _imageList;
                _treeView.ShowNodeToolTips = true;
            }
        }

        //---------------------------------------------------------
        /// <summary>
        /// For STX-machines, we have to collect the tags and variables not only
        /// from the mask, but from all available RT-plcs.
        /// To handle that, this function creates the needed CSFiles from the
        /// possible multiple tags-xml-files with a corresponding data structure inside
        /// </summary>
        private List<CSFile> CreateViewFileList()
        {
            List<CSFile> csFilesList = new List<CSFile>();
            // A missing project item yields null rather than an empty list.
            if (_projectItem == null) return null;
            _dictCSFiles.Clear();

            JVFileItem csDefaultItem = null;
            if (_maskItem != null)
            {
                csDefaultItem = _maskItem.CommServiceFile;
            }

            // On STX platforms every CS file of the project is listed; on other platforms only the
            // mask's own CS file is.
            if (PlatformIdentification.IsSTXJVERPlatform(_projectItem.Platform, false))
            {
                List<JVFileItem> list = _projectItem.GetCSFiles(true);
                foreach (JVFileItem file in list)
                {
                    // Paths are normalized before lookup, e.g. "Tags/Main.xml" and "tags\main.xml"
                    // both become "tags\main.xml", so only the first of them is kept.
                    string pathKey = file.ItemPath;
                    pathKey = pathKey.Replace("/", "\\");
                    pathKey = pathKey.ToLower();
                    if (!_dictCSFiles.ContainsKey(pathKey))
                    {
                        _dictCSFiles[pathKey] = file;

                        //now cumulate (referenced) masks for every tag
                        List<Solnolia.JVWorkspaceModel.Workspace.JVFileItem> references = _projectItem.GetCSMaskReferences(file);
                        // Each CSFile gets the file, the mask's CS file as its default item, and
                        // the masks that reference the file.
                        csFilesList.Add(new CSFile(file, csDefaultItem, references));
                    }
                }
            }
            else if(csDefaultItem != null)
            {
                string pathKey = csDefaultItem.ItemPath;
                pathKey = pathKey.Replace("/", "\\");
                pathKey = pathKey.ToLower();
                _dictCSFiles[pathKey] = csDefaultItem;

                //now cumulate (referenced) masks for the tag
                List<Solnolia.JVWorkspaceModel.Workspace.JVFileItem> references = _projectItem.GetCSMaskReferences(csDefaultItem);
                // Here the default item is the file itself.
                csFilesList.Add(new CSFile(csDefaultItem, csDefaultItem, references));
            }
            return csFilesList;
        }

        //---------------------------------------------------------
        public List<JVTag> GetTags()
        {
            // With no file list, GetTags returns an empty list.
            if (_listViewCSFiles == null) return new List<JVTag>();

            List<JVTag> listTags = new List<JVTag>();
            foreach (CSFile csFile in _listViewCSFiles)
            {
                foreach (JVTag tag in csFile.Tags)
                {
                    // Tags with the same name in different files are all kept.
                    listTags.Add(tag);
                }
            }
            // The sort is ordinal and case-sensitive, so "Zeta" comes before "alpha"; the tree
            // nodes use a culture-aware comparison instead.
            listTags.Sort(TagNameComparer);
            return listTags;
        }

        //---------------------------------------------------------
        public ImageList ImageList
        {
            get { return _imageList; }
            set { _imageList = value; }
        }

        //---------------------------------------------------------
        public string CurrentTag
        {
            get
            {
                return _currentTag;
            }
            set
            {
                _currentTag = value == null ? string.Empty : value;
            }
        }

        //---------------------------------------------------------
        public int CurrentObjectID
        {
            get
            {
                return _currentObjectID;
            }
            set
            {
                _currentObjectID = value;
            }
        }

        //---------------------------------------------------------
        public TreeNode TreeNodeSelected
        {
            get { return _treeNodeSelected; }
            set { _treeNodeSelected = value; }
        }

        //---------------------------------------------------------
        public List<CSFile> ViewCSFiles
        {
            get { return _listViewCSFiles; }
        }

        //---------------------------------------------------------
        public List<JVOPVariable> OPVariables
        {
            get { return _listOPVariables; }
        }

        //---------------------------------------------------------
        public bool IsInitCompleted
        {
            get { return _bInitComplete; }
        }

        //---------------------------------------------------------
        public void PopulateTree()
        {
            // Without a tree view nothing is built, and the timer and init flag are never set.
            if (_treeView == null) return;

            _treeView.BeforeExpand += new TreeViewCancelEventHandler(OnBeforeExpand);
            _treeView.BeforeCollapse += new TreeViewCancelEventHandler(OnBeforeCollapse);

            // BeginUpdate and EndUpdate hold back redrawing while the nodes are added.
            _treeView.BeginUpdate();

            // Tags go first so the Tags root comes before the variable roots, and InitVariableList
            // runs last, so a matching object ID overrides any tag selection.
            InitTagList();

            InitVariableList();

            // When neither step added a root, a single placeholder node without images is shown
            // and tree lines are hidden.
            if (_treeView.Nodes.Count < 1)
            {
                TreeNode nodeNoList = new TreeNode("No Tags or Variables available.");
                nodeNoList.ImageKey = "";
                nodeNoList.StateImageKey = "";
                nodeNoList.SelectedImageKey = "";
                _treeView.Nodes.Add(nodeNoList);

                _treeView.ShowLines = false;
                _treeView.ShowRootLines = false;
            }

            _treeView.ExpandAll();

            _treeView.EndUpdate();

            // A WinForms timer fires once on the UI thread about 100 ms later; the handler
            // disables it on its first tick and then marks init complete, focuses the tree and
            // applies the selection.
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Enabled = true;
            timer.Tick += (sender, args) =>
            {
                var t = sender as Timer;
                if (t != null) t.Enabled = false;
                _bInitComplete = true;
                _treeView.Focus();
                if (TreeNodeSelected != null) _treeView.SelectedNode = TreeNodeSelected;
            };
        }

        //---------------------------------------------------------
        private void InitTagList()
        {
            // Each CS file marked IsSelected overwrites this, so it ends up as the last such file
            // node.
            TreeNode treeNodeFirstSelected = null;

            //create the root node for the tags

            TreeNode nodeTagsRoot = new TreeNode();
            nodeTagsRoot.Text = "Tags";
            nodeTagsRoot.ImageKey = "openfolder";
            nodeTagsRoot.StateImageKey = nodeTagsRoot.ImageKey;
            nodeTagsRoot.SelectedImageKey = nodeTagsRoot.ImageKey;

            //create a TreeNode for each communication service file

            foreach (CSFile csFile in ViewCSFiles ?? new List<CSFile>())
            {
                TreeNode csNode = new TreeNode(csFile.Name);
                // The tooltip lists the referenced mask file names without extension, one per
                // line, e.g. "a/Main.x" and "a/Setup.x" give "Main" then "Setup".
                foreach (JVFileItem maskItem in csFile.References)
                {
                    if (csNode.ToolTipText != null && csNode.ToolTipText.Length > 0)
                    {
                        csNode.ToolTipText = csNode.ToolTipText + "\n" + Path.GetFileNameWithoutExtension(maskItem.ItemPath);
                    }
                    else
                    {
                        csNode.ToolTipText = Path.GetFileNameWithoutExtension(maskItem.ItemPath);
                    }
                }

                csNode.ImageKey = "file";
                csNode.StateImageKey = csNode.ImageKey;
                csNode.SelectedImageKey = csNode.ImageKey;
                // The CSFile is kept in Tag, so IsTagOrVariable reports false for file nodes.
                csNode.Tag = csFile;

                if (csFile.IsSelected)
                {
                    treeNodeFirstSelected = csNode;
                }
                
                //Create Tags from Communication service
                AddTags(csFile, csNode);
                // File nodes without tags are left out of the tree.
                if (csNode.Nodes.Count > 0)
                {
                    nodeTagsRoot.Nodes.Add(csNode);
                }
            }

            //if we have no node selected and we have a current selectedTag, find
            //the node with the related tag...
            if (_treeNodeSelected == null)
            {
                // The fallback search compares node text to the current tag exactly and stops at
                // the first match across all files.
                if (_currentTag.Length > 0)
                {
                    //for objects with a valid current tag
                    foreach (TreeNode nodeTreeView in nodeTagsRoot.Nodes)
                    {
                        foreach (TreeNode nodeTag in nodeTreeView.Nodes)
                        {
                            if (nodeTag.Text == _currentTag)
                            {
                                _treeNodeSelected = nodeTag;
                            }
                            if (_treeNodeSelected != null)
                            {
                                break;
                            }
                        }
                        if (_treeNodeSelected != null)
                        {
                            break;
                        }
                    }
                }
                // With no tag match, the selected CS file node is used, which may still be null.
                if (_treeNodeSelected == null)
                {
                    //for missing or invalid tag select the selected communication service file node
                    _treeNodeSelected = treeNodeFirstSelected;
                }
            }

            // The Tags root is added only when at least one file contributed tags.
            if (nodeTagsRoot.Nodes.Count > 0)
            {
                _treeView.Nodes.Add(nodeTagsRoot);
                nodeTagsRoot.ExpandAll();
            }
        }

        //---------------------------------------------------------
        private void AddTags(CSFile csFile, TreeNode nodeParent)
        {
            List<TreeNode> liNodes = new List<TreeNode>();
            foreach (JVTag tag in csFile.Tags)
            {
                TreeNode nodeVar = new TreeNode(tag.Name);
                nodeVar.ImageKey = "tag";
                nodeVar.StateImageKey = nodeVar.ImageKey;
                nodeVar.SelectedImageKey = nodeVar.ImageKey;
                nodeVar.Tag = tag;

                // A non-empty IP address gives an Ethernet tooltip, otherwise an InterfaceTypeID
                // of 0 gives a serial one; any other interface type gets no tooltip.
                if (tag.Hardware.ControllerData.IP_Address.Length > 0)
                {
                    //ethernet
                    nodeVar.ToolTipText += "Hardware.IPAddress:\t" + tag.Hardware.ControllerData.IP_Address + "\n";
                    nodeVar.ToolTipText += "Group.Name:\t\t" + tag.Group.Name + "\n";
                    nodeVar.ToolTipText += "Group.Interval:\t\t" + tag.Group.Interval.ToString() + " ms\n";
                    nodeVar.ToolTipText += "Group.Active:\t\t" + (tag.Group.Active ? "true\n" : "false\n");
                    nodeVar.ToolTipText += "Tag.Source:\t\t" + tag.Source + "\n";
                    nodeVar.ToolTipText += "Tag.Active:\t\t" + tag.Active;
                }
                else if (tag.Hardware.ControllerData.InterfaceTypeID == 0)
                {
                    //serial
                    nodeVar.ToolTipText += "Hardware.SerialPort:\t" + tag.Hardware.ControllerData.COMPort + "\n";
                    nodeVar.ToolTipText += "Hardware.Baudrate:\t" + tag.Hardware.ControllerData.Baudrate + "\n";
                    nodeVar.ToolTipText += "Group.Name:\t\t" + tag.Group.Name + "\n";
                    nodeVar.ToolTipText += "Group.Interval:\t\t" + tag.Group.Interval.ToString() + " ms\n";
                    nodeVar.ToolTipText += "Group.Active:\t\t" + (tag.Group.Active ? "true\n" : "false\n");
                    nodeVar.ToolTipText += "Tag.Source:\t\t" + tag.Source + "\n";
                    nodeVar.ToolTipText += "Tag.Active:\t\t" + tag.Active;
                }

                // Only tags of a selected file can become the selection here, and a later match
                // overwrites an earlier one.
                if (csFile.IsSelected && this._currentTag == tag.Name)
                {
                    _treeNodeSelected = nodeVar;
                }
                liNodes.Add(nodeVar);
            }

            // Nodes are sorted by name before they are attached, which keeps the tree order
            // independent of the file order.
            liNodes.Sort(TreeNodeComparer);
            foreach (TreeNode nodeVar in liNodes)
            {
                nodeParent.Nodes.Add(nodeVar);
            }
        }

        //---------------------------------------------------------
        private void InitVariableList()
        {
            List<TreeNode> liNumVarNodes = new List<TreeNode>();
            List<TreeNode> liStrVarNodes = new List<TreeNode>();

            //create a TreeNode for Each ObPool variable
            foreach (JVOPVariable opVar in this.OPVariables)
            {
                // Node text combines the ID and the name, e.g. ID 12 and name Speed give
                // "ObjectID: 12, Name: 'Speed'".
                TreeNode nodeVar = new TreeNode("ObjectID: " + opVar.ObjectID.ToString() + ", Name: '" + opVar.Name + "'");
                // A matching variable overwrites any selection set during tag population.
                if (_currentObjectID > 0 && opVar.ObjectID == _currentObjectID)
                {
                    _treeNodeSelected = nodeVar;
                }

                nodeVar.Tag = opVar;
                if (opVar.Type == JVOPVariable.VarType.Number)
                {
                    nodeVar.ImageKey = "numvar";
                }
                else
                {
                    nodeVar.ImageKey = "stringvar";
                }

                nodeVar.StateImageKey = nodeVar.ImageKey;
                nodeVar.SelectedImageKey = nodeVar.ImageKey;
                nodeVar.ToolTipText = "Value:\t" + opVar.StringValue;

                // Anything that is not a number variable goes into the string section.
                if (opVar.Type == JVOPVariable.VarType.Number)
                {
                    liNumVarNodes.Add(nodeVar);
                }
                else
                {
                    liStrVarNodes.Add(nodeVar);
                }
            }

            //if numeric variables are available, add a numeric var section
            if (liNumVarNodes.Count > 0)
            {
                // Each section root exists only when it has variables, and the number section is
                // added before the string section.
                TreeNode nodeNumVarsRoot = new TreeNode("Number Variables");
                nodeNumVarsRoot.ImageKey = "openfolder";
                nodeNumVarsRoot.StateImageKey = nodeNumVarsRoot.ImageKey;
                nodeNumVarsRoot.SelectedImageKey = nodeNumVarsRoot.ImageKey;
                _treeView.Nodes.Add(nodeNumVarsRoot);

                liNumVarNodes.Sort(TreeNodeComparer);
                foreach (TreeNode nodeVar in liNumVarNodes)
                {
                    nodeNumVarsRoot.Nodes.Add(nodeVar);
                }
                nodeNumVarsRoot.ExpandAll();
            }

            //if string variables are available, add a string var section
            if (liStrVarNodes.Count > 0)
            {
                TreeNode nodeStrVarsRoot = new TreeNode("String Variables");
                nodeStrVarsRoot.ImageKey = "openfolder";
                nodeStrVarsRoot.StateImageKey = nodeStrVarsRoot.ImageKey;
                nodeStrVarsRoot.SelectedImageKey = nodeStrVarsRoot.ImageKey;
                _treeView.Nodes.Add(nodeStrVarsRoot);

                liStrVarNodes.Sort(TreeNodeComparer);
                foreach (TreeNode nodeVar in liStrVarNodes)
                {
                    nodeStrVarsRoot.Nodes.Add(nodeVar);
                }
                nodeStrVarsRoot.ExpandAll();
            }
        }

        //---------------------------------------------------------
        private int TreeNodeComparer(TreeNode node1, TreeNode node2)
        {
            // Nodes without a Tag, or with Tags of different types, compare as equal.
            if (node1.Tag == null || node2.Tag == null) return 0;
            if (node1.Tag.GetType() != node2.Tag.GetType()) return 0;

            if (node1.Tag.GetType() == typeof(JVOPVariable) &&
                node2.Tag.GetType() == typeof(JVTag))
            {
                return -1;
            }
            if (node1.Tag.GetType() == typeof(JVTag) &&
                node2.Tag.GetType() == typeof(JVOPVariable))
            {
                return 1;
            }

            if (node1.Tag is JVTag && node2.Tag is JVTag)
            {
                JVTag t1 = node1.Tag as JVTag;
                JVTag t2 = node2.Tag as JVTag;

                // Tag names use a culture-aware invariant comparison.
                return string.Compare(t1.Name, t2.Name, StringComparison.InvariantCulture);
            }
            if (node1.Tag is JVOPVariable && node2.Tag is JVOPVariable)
            {
                JVOPVariable t1 = node1.Tag as JVOPVariable;
                JVOPVariable t2 = node2.Tag as JVOPVariable;
                // The ID difference is clamped to -1..1, e.g. 5 and 12 give -7, which becomes -1.
                int iRes = t1.ObjectID - t2.ObjectID;
                if (iRes < -1) iRes = -1;
                if (iRes > 1) iRes = 1;
                return iRes;
            }
            return 0;
        }

        //---------------------------------------------------------
        private int TagNameComparer(JVTag t1, JVTag t2)
        {
            // The cast to object forces a reference null check and bypasses any == operator
            // defined on JVTag; a null tag compares as equal.
            if ((object)t1 == null || (object)t2 == null) return 0;
            return string.Compare(t1.Name, t2.Name, StringComparison.Ordinal);
        }

        //---------------------------------------------------------
        public void OnBeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            // Only folder roots carry folder image keys, so file, tag and variable nodes keep
            // their icons when collapsed.
            if (e.Node.ImageKey == "openfolder")
            {
                e.Node.ImageKey = "closedfolder";
                e.Node.SelectedImageKey = e.Node.ImageKey;
                e.Node.StateImageKey = e.Node.ImageKey;
            }
        }
        //---------------------------------------------------------
        protected void OnBeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            // This mirrors OnBeforeCollapse and restores the open-folder icon.
            if (e.Node.ImageKey == "closedfolder")
            {
                e.Node.ImageKey = "openfolder";
                e.Node.SelectedImageKey = e.Node.ImageKey;
                e.Node.StateImageKey = e.Node.ImageKey;
            }
        }

        //---------------------------------------------------------
        public static bool IsTagOrVariable(TreeNode node)
        {
            if (node == null || node.Tag == null) return false;
            // The exact type check means subclasses of JVTag or JVOPVariable return false.
            if (node.Tag.GetType() == typeof(Solnolia.JVWorkspaceModel.Workspace.TagDbItems.JVTag) ||
                node.Tag.GetType() == typeof(JVOPVariable))
            {
                return true;
            }
            return false;
        }
    }
}
