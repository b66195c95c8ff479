using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Solnolia.Controls.Dialogs.DlgCustomColorWithAlphaChannel;
using Solnolia.Controls.UserControls.TreeListView.Tree;
using Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls;

namespace Solnolia.Controls.UserControls.ColorPalette
{
    public class UCColorPalette : UserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private TreeViewAdv _treeView;
        private TreeColumn _treeColumnColor;
        private NodeColorBox _nodeColorPaletteBox;
        private NodeColorTextWithDottedButton _nodeColorTextWithDottedButton;

        public UCColorPalette()
        {
            InitializeComponent();
        }

        public void SetColorPalette(List<ColorPaletteData> colorPalette)
        {
            _treeView.Model = new ColorPaletteModel(_treeView, colorPalette);

            _nodeColorTextWithDottedButton.ButtonPressed -= NodeColorTextWithDottedButton_ButtonPressed;
            _nodeColorTextWithDottedButton.AfterMouseDoubleClick -= NodeColorTextWithDottedButton_AfterMouseDoubleClick;
            _nodeColorTextWithDottedButton.ButtonPressed += NodeColorTextWithDottedButton_ButtonPressed;
            _nodeColorTextWithDottedButton.AfterMouseDoubleClick += NodeColorTextWithDottedButton_AfterMouseDoubleClick;
        }

        private void NodeColorTextWithDottedButton_AfterMouseDoubleClick(object sender, TreeNodeAdvMouseEventArgs e)
        {
            ButtonEventArgs arguments = new ButtonEventArgs();
            arguments.OldValue = _nodeColorTextWithDottedButton.GetValue(e.Node);

            NodeColorTextWithDottedButton_ButtonPressed(sender, arguments);

            _nodeColorTextWithDottedButton.SetValue(e.Node, arguments.NewValue);
        }

        private void NodeColorTextWithDottedButton_ButtonPressed(object sender, ButtonEventArgs e)
        {
            e.NewValue = e.OldValue;
            if (e.OldValue is Color)
            {
                DlgCustomColorWithAlphaChannel colorDlg = new DlgCustomColorWithAlphaChannel( Handle);

                colorDlg.SelectedColor = (Color)e.OldValue;
                if (colorDlg.Show())
                {
                    e.NewValue = colorDlg.SelectedColor;                    
                }
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._treeView = new Solnolia.Controls.UserControls.TreeListView.Tree.TreeViewAdv();
            this._treeColumnColor = new Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn();
            this._nodeColorPaletteBox = new Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeColorBox();
            this._nodeColorTextWithDottedButton = new Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeColorTextWithDottedButton();
            this.SuspendLayout();
            // 
            // _treeView
            // 
            this._treeView.BackColor = System.Drawing.SystemColors.Window;
            this._treeView.Columns.Add(this._treeColumnColor);
            this._treeView.DefaultToolTipProvider = null;
            this._treeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._treeView.DragDropMarkColor = System.Drawing.Color.Black;
            this._treeView.KeepNodesExpanded = true;
            this._treeView.LineColor = System.Drawing.SystemColors.ControlDark;
            this._treeView.Location = new System.Drawing.Point(0, 0);
            this._treeView.Model = null;
            this._treeView.Name = "_treeView";
            this._treeView.NodeControls.Add(this._nodeColorPaletteBox);
            this._treeView.NodeControls.Add(this._nodeColorTextWithDottedButton);
            this._treeView.RowHeight = 23;
            this._treeView.ScrollPosition = new System.Drawing.Point(0, 0);
            this._treeView.SelectedNode = null;
            this._treeView.ShowLines = false;
            this._treeView.Size = new System.Drawing.Size(253, 260);
            this._treeView.TabIndex = 0;
            this._treeView.Text = "treeViewAdv";
            this._treeView.UseColumns = true;
            // 
            // _treeColumnColor
            // 
            this._treeColumnColor.Header = "Color";
            this._treeColumnColor.SortOrder = System.Windows.Forms.SortOrder.None;
            this._treeColumnColor.TooltipText = null;
            this._treeColumnColor.Width = 284;
            // 
            // _nodeColorPaletteBox
            // 
            this._nodeColorPaletteBox.DataPropertyName = "PaletteColor";
            this._nodeColorPaletteBox.FixedSize = false;
            this._nodeColorPaletteBox.LeftMargin = 0;
            this._nodeColorPaletteBox.ParentColumn = this._treeColumnColor;
            // 
            // _nodeColorTextWithDottedButton
            // 
            this._nodeColorTextWithDottedButton.ButtonText = "...";
            this._nodeColorTextWithDottedButton.DataPropertyName = "PaletteColor";
            this._nodeColorTextWithDottedButton.FixedSize = false;
            this._nodeColorTextWithDottedButton.IncrementalSearchEnabled = true;
            this._nodeColorTextWithDottedButton.LeftMargin = 3;
            this._nodeColorTextWithDottedButton.ParentColumn = this._treeColumnColor;
            // 
            // UCColorPalette
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._treeView);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "UCColorPalette";
            this.Size = new System.Drawing.Size(253, 260);
            this.ResumeLayout(false);
        }
    }
}
