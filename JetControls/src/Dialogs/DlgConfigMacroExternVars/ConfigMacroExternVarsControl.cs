/*
 * Edits a macro's external variables in a two-column tree list where names are read-only and
 * values can be edited on click. SetExtVars parses an XML string, reads each vars/var element
 * under the root and fills in platform defaults for values marked "<undefined>". It sorts the
 * variables by name and hands them to an ExternVarsModel bound to the tree. GetExtVars writes the
 * model's current list, including any edits, back out as XML with each value in a CDATA section.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.Controls.UserControls.TreeListView.Tree;

namespace Solnolia.Controls.Dialogs.DlgConfigMacroExternVars
{
    public class ConfigMacroExternVarsControl : UserControl
    {
        private ExternVarsModel _model;

        public ConfigMacroExternVarsControl()
        {
            InitializeComponent();
            _model = new ExternVarsModel(treeViewVars);
        }

        /// <summary>
        /// If the XML fails to parse or has no root element, the method returns early and the
        /// previously shown variables stay in place.
        /// </summary>
        public void SetExtVars(PlatformType platformType, string sExtVarsXmlDoc)
        {
            XmlDocument doc = new XmlDocument();

            try
            {
                doc.LoadXml(sExtVarsXmlDoc);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
                return;
            }

            if (doc.DocumentElement == null)
            {
                return;
            }

            List<ExternVar> varList = new List<ExternVar>();
            var jvPlatformTemplate = JVPlatformMgr.GetPlatformTemplate(platformType);

            XmlNodeList varNodeList = doc.DocumentElement.SelectNodes("vars/var");
            foreach (XmlNode varNode in varNodeList)
            {
                string sVarName = ((XmlElement) varNode).GetAttribute("name");
                string sVarValue = varNode.InnerText;

                // The "<undefined>" marker is matched case-insensitively, and the template's
                // default for that name replaces it.
                if (sVarValue.Equals("<undefined>", StringComparison.OrdinalIgnoreCase))
                {
                    sVarValue = jvPlatformTemplate.GetExternVarDefaultValue(sVarName);
                }

                varList.Add(new ExternVar(sVarName, sVarValue));
            }

            // Ordinal ordering, so uppercase names sort before lowercase ones; for example "Zed"
            // comes before "alpha".
            varList.Sort(ExternVarComparer);
            _model.Variables = varList;
            // The model is assigned only after its list is filled, so the tree reads the complete
            // sorted list.
            treeViewVars.Model = _model;
        }

        

        /// <summary>
        /// Reads _model.Variables, which is the same list objects the tree edits, so values changed
        /// in the Value column appear in the output.
        /// </summary>
        public string GetExtVars()
        {
            string xmlDoc = "";
            xmlDoc += "<?xml version=\"1.0\"?>";
            xmlDoc += "    <Macro-ExtVars>    ";
            xmlDoc += "    <vars>             ";

            foreach (ExternVar var in _model.Variables)
            {
                xmlDoc += "<var name='" + var.Name + "'><![CDATA[" + var.Value + "]]></var>";
            }

            xmlDoc += "    </vars>";
            xmlDoc += "</Macro-ExtVars>";

            return xmlDoc;
        }

        private int ExternVarComparer(ExternVar v1, ExternVar v2)
        {
            return string.CompareOrdinal(v1.Name, v2.Name);
        }

        /// <summary>
        /// Splits the visible width evenly across the columns and gives the last column the
        /// rounding remainder; for example, 251 pixels over 2 columns gives 125 and 126.
        /// </summary>
        private void treeViewVars_SizeChanged(object sender, EventArgs e)
        {
            int columnWidths = treeViewVars.DisplayRectangle.Width;

            if (treeViewVars.Columns.Count > 0)
            {
                int columnWidth = columnWidths/treeViewVars.Columns.Count;

                foreach (TreeColumn item in treeViewVars.Columns)
                {
                    item.Width = columnWidth;
                }

                TreeColumn lastColumn = treeViewVars.Columns[treeViewVars.Columns.Count - 1];
                lastColumn.Width = columnWidths - columnWidth * (treeViewVars.Columns.Count - 1);
            }
        }

        #region Form Designer generated code

        /// <summary>
        ///   Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        ///   Required method for Designer support - do not modify
        ///   the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.treeViewVars = new Solnolia.Controls.UserControls.TreeListView.Tree.TreeViewAdv();
            this.treeColumnName = new Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn();
            this.treeColumnValue = new Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn();
            this.nodeTextBox1 = new Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeTextBox();
            this.nodeTextBox2 = new Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeTextBox();
            this.SuspendLayout();
            // 
            // treeViewVars
            // 
            this.treeViewVars.BackColor = System.Drawing.SystemColors.Window;
            this.treeViewVars.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.treeViewVars.Columns.Add(this.treeColumnName);
            this.treeViewVars.Columns.Add(this.treeColumnValue);
            this.treeViewVars.DefaultToolTipProvider = null;
            this.treeViewVars.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewVars.DragDropMarkColor = System.Drawing.Color.Black;
            this.treeViewVars.HideSelection = true;
            this.treeViewVars.Indent = 0;
            this.treeViewVars.KeepNodesExpanded = true;
            this.treeViewVars.LineColor = System.Drawing.SystemColors.ControlDark;
            this.treeViewVars.Location = new System.Drawing.Point(0, 0);
            this.treeViewVars.Model = null;
            this.treeViewVars.Name = "treeViewVars";
            this.treeViewVars.NodeControls.Add(this.nodeTextBox1);
            this.treeViewVars.NodeControls.Add(this.nodeTextBox2);
            this.treeViewVars.ScrollPosition = new System.Drawing.Point(0, 0);
            this.treeViewVars.SelectedNode = null;
            this.treeViewVars.ShowLines = false;
            this.treeViewVars.ShowPlusMinus = false;
            this.treeViewVars.Size = new System.Drawing.Size(250, 184);
            this.treeViewVars.TabIndex = 1;
            this.treeViewVars.Text = "treeViewAdv1";
            this.treeViewVars.UseColumns = true;
            this.treeViewVars.SizeChanged += new System.EventHandler(this.treeViewVars_SizeChanged);
            // 
            // treeColumnName
            // 
            this.treeColumnName.Header = "Name";
            this.treeColumnName.SortOrder = System.Windows.Forms.SortOrder.None;
            this.treeColumnName.TooltipText = null;
            this.treeColumnName.Width = 125;
            // 
            // treeColumnValue
            // 
            this.treeColumnValue.Header = "Default Value";
            this.treeColumnValue.SortOrder = System.Windows.Forms.SortOrder.None;
            this.treeColumnValue.TooltipText = null;
            this.treeColumnValue.Width = 125;
            // 
            // nodeTextBox1
            // 
            this.nodeTextBox1.DataPropertyName = "Name";
            this.nodeTextBox1.EditEnabled = false;
            this.nodeTextBox1.FixedSize = false;
            this.nodeTextBox1.IncrementalSearchEnabled = true;
            this.nodeTextBox1.LeftMargin = 3;
            this.nodeTextBox1.ParentColumn = this.treeColumnName;
            // 
            // nodeTextBox2
            // 
            this.nodeTextBox2.DataPropertyName = "Value";
            this.nodeTextBox2.EditOnClick = true;
            this.nodeTextBox2.FixedSize = false;
            this.nodeTextBox2.IncrementalSearchEnabled = true;
            this.nodeTextBox2.LeftMargin = 3;
            this.nodeTextBox2.ParentColumn = this.treeColumnValue;
            // 
            // ConfigMacroExternVarsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeViewVars);
            this.Name = "ConfigMacroExternVarsControl";
            this.Size = new System.Drawing.Size(250, 184);
            this.ResumeLayout(false);

        }
        #endregion

        private IContainer components;
        /// <summary>
        /// Internal so other code in the assembly can reach the tree directly.
        /// </summary>
        internal TreeViewAdv treeViewVars;
        private Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn treeColumnName;
        private Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn treeColumnValue;
        private Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeTextBox nodeTextBox1;
        private Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeTextBox nodeTextBox2;
    }
}
