/*
 * Shows property pages as a tree on the left and puts the selected page into the panel on the
 * right. Pages are added with their sub-pages recursively, and each page loads its data as its
 * node is created. A parent loads before its children. Saving walks the same tree depth-first and
 * calls SaveData on every page. Nodes are keyed by page name, which is how SelectPropertyPage
 * finds them.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Solnolia.Controls.UserControls.PropertyPageTree
{
    public class PropertyPageTree : UserControl
    {
        public PropertyPageTree()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Searches only the top-level nodes (searchAllChildren false) by node Name, which is set
        /// to the page name. It selects the first match and does nothing if none is found.
        /// </summary>
        public void SelectPropertyPage(PropertyPageBase propertyPage)
        {
            TreeNode[] propertyPageFoundInTree = m_TreePropertyPages.Nodes.Find(propertyPage.PropertyPageName, false);
            if (propertyPageFoundInTree.Length > 0)
            {
                m_TreePropertyPages.SelectedNode = propertyPageFoundInTree[0];
            }
        }

        #region Add Pages

        /// <summary>
        /// A null parent puts the pages at the root.
        /// </summary>
        public void AddFirstLevelPropertyPages(List<PropertyPageBase> propertyPageList)
        {
            AddPropertyPages(propertyPageList, null);
        }

        public void AddFirstLevelPropertyPage(PropertyPageBase propertyPage)
        {
            AddPropertyPage(propertyPage, null);
        }
        #endregion

        #region Save Page Data

        /// <summary>
        /// Pass null to save the whole tree. Each page saves before its own sub-pages, depth-first.
        /// </summary>
        public void SavePropertyPages(TreeNode parentTreeNode)
        {
            TreeNodeCollection pageCollection;
            if (parentTreeNode == null)
            {
                pageCollection = m_TreePropertyPages.Nodes;
            }
            else
            {
                pageCollection = parentTreeNode.Nodes;
            }

            foreach (TreeNode pageNode in pageCollection)
            {
                // Nodes in this tree are only created by AddPropertyPage2Tree, which always sets
                // Tag to the page.
                PropertyPageBase propertyPage = (PropertyPageBase)pageNode.Tag;

                propertyPage.SaveData();

                SavePropertyPages(pageNode);
            }
        }
		#endregion

        #region Private Methods

        private void AddPropertyPages(List<PropertyPageBase> propertyPageList, TreeNode parentTreeNode)
        {
            foreach(PropertyPageBase propertyPage in propertyPageList)
            {
                AddPropertyPage(propertyPage, parentTreeNode);  
            }
        }

        /// <summary>
        /// Adds the node first so that sub-pages can be attached under it. A null SubPages list
        /// means a leaf.
        /// </summary>
        private void AddPropertyPage(PropertyPageBase propertyPage, TreeNode parentTreeNode)
        {
            TreeNode currentNode = AddPropertyPage2Tree(propertyPage, parentTreeNode);
            List<PropertyPageBase> subPropertyPages = propertyPage.SubPages;
            if (subPropertyPages != null)
            {
                AddPropertyPages(subPropertyPages, currentNode);
            }
        }

        private TreeNode AddPropertyPage2Tree(PropertyPageBase propertyPage, TreeNode parentTreeNode)
        {
            TreeNodeCollection pageCollection;
            if (parentTreeNode == null)
            {
                pageCollection = m_TreePropertyPages.Nodes;
            }
            else
            {
                pageCollection = parentTreeNode.Nodes;
            }

            TreeNode newNode = new TreeNode(propertyPage.PropertyPageName);
            // Name is set so that Nodes.Find in SelectPropertyPage can locate the node. Pages with
            // the same name are all added, and Find returns the first.
            newNode.Name = propertyPage.PropertyPageName;
            newNode.Tag = propertyPage;
            pageCollection.Add(newNode);

            // LoadData runs as soon as the node is added, before any sub-pages are added.
            propertyPage.LoadData();

            return newNode;
        }

        #endregion

        #region UI Event Handler

        /// <summary>
        /// Hands the panel to the selected page through Add2Panel, so the page itself decides how
        /// it is placed there.
        /// </summary>
        private void TreePropertyPages_AfterSelect(object sender, TreeViewEventArgs e)
        {
            PropertyPageBase propertyPage = (PropertyPageBase)m_TreePropertyPages.SelectedNode.Tag;
            if (propertyPage != null)
            {
                propertyPage.Add2Panel(m_PanelPropteryPage);
            }
        }
        #endregion

        #region Designer
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_PanelPropteryPage = new System.Windows.Forms.Panel();
            this.m_TreePropertyPages = new System.Windows.Forms.TreeView();
            this.m_LineSeparator = new Solnolia.Controls.UserControls.LineSeparator.LineSeparator();
            this.SuspendLayout();
            // 
            // m_PanelPropteryPage
            // 
            this.m_PanelPropteryPage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_PanelPropteryPage.Location = new System.Drawing.Point(211, 0);
            this.m_PanelPropteryPage.Margin = new System.Windows.Forms.Padding(4);
            this.m_PanelPropteryPage.Name = "m_PanelPropteryPage";
            this.m_PanelPropteryPage.Size = new System.Drawing.Size(215, 101);
            this.m_PanelPropteryPage.TabIndex = 2;
            // 
            // m_TreePropertyPages
            // 
            this.m_TreePropertyPages.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.m_TreePropertyPages.HideSelection = false;
            this.m_TreePropertyPages.Location = new System.Drawing.Point(0, 0);
            this.m_TreePropertyPages.Margin = new System.Windows.Forms.Padding(4);
            this.m_TreePropertyPages.Name = "m_TreePropertyPages";
            this.m_TreePropertyPages.ShowNodeToolTips = true;
            this.m_TreePropertyPages.Size = new System.Drawing.Size(201, 101);
            this.m_TreePropertyPages.TabIndex = 0;
            this.m_TreePropertyPages.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TreePropertyPages_AfterSelect);
            // 
            // m_LineSeparator
            // 
            this.m_LineSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_LineSeparator.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_LineSeparator.Location = new System.Drawing.Point(0, 110);
            this.m_LineSeparator.Margin = new System.Windows.Forms.Padding(5);
            this.m_LineSeparator.MaximumSize = new System.Drawing.Size(1500, 2);
            this.m_LineSeparator.MinimumSize = new System.Drawing.Size(0, 2);
            this.m_LineSeparator.Name = "m_LineSeparator";
            this.m_LineSeparator.Size = new System.Drawing.Size(429, 2);
            this.m_LineSeparator.TabIndex = 1;
            this.m_LineSeparator.TabStop = false;
            // 
            // PropertyPageTree
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.m_LineSeparator);
            this.Controls.Add(this.m_PanelPropteryPage);
            this.Controls.Add(this.m_TreePropertyPages);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "PropertyPageTree";
            this.Size = new System.Drawing.Size(429, 120);
            this.ResumeLayout(false);

        }
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel m_PanelPropteryPage;
        private TreeView m_TreePropertyPages;
        private Solnolia.Controls.UserControls.LineSeparator.LineSeparator m_LineSeparator;
        #endregion
    }
}
