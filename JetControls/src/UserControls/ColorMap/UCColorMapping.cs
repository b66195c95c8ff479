/*
 * Shows a two-column tree of colour-table entries beside the colour each maps to, built from a
 * '|'-separated string of colours and read back in the same form through ColorMapping. Init parses
 * the string into JetColor values and hands them to a ColorMappingModel that becomes the tree's
 * model. The mapped-colour column runs in virtual mode: its value, editability and pushed edits go
 * through handlers that read and write the ColorMappingData in each node's Tag. Its "..." button
 * opens a JetColorDialog with an ISO palette chosen from the mapping type, writes the pick into
 * the current node and raises ColorChanged.
 */
using Solnolia.Common.Contracts.Color;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Controls.Dialogs;
using Solnolia.Controls.Properties;
using Solnolia.Controls.UserControls.TreeListView.Tree;
using Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Solnolia.Controls.UserControls.ColorMap
{
    public class UCColorMapping : UserControl
    {
        private IContainer components;
        private TreeViewAdv _treeView;
        private TreeColumn _columnColorTable;
        private TreeColumn _columnMappedColor;
        private NodeColorBox _nodeColorTableColorBox;
        private NodeTextBox _nodeColorTableTextBox;
        private NodeColorBox _nodeMappedColorColorBox;
        private NodeTextWithDottedButton _nodeMappedColorTextWithDottedButton;

        /// <summary>
        /// Set only by Init; it drives the window text, which entries may be edited and which
        /// palette the colour dialog offers.
        /// </summary>
        public ColorMappingType ColorMappingType { get; private set; }

        /// <summary>
        /// Zero when no ColorMappingModel is assigned, as before the first Init.
        /// </summary>
        public int MappedColorsCount
        {
            get
            {
                var model = _treeView.Model as ColorMappingModel;
                return model == null ? 0 : model.ColorMapping.Count;
            }
        }

        public UCColorMapping()
        {
            Ctor();
        }

        public UCColorMapping(ColorMappingType colorMappingType, string colorMapping)
        {
            Ctor();
            Init(colorMappingType, colorMapping);
        }

        /// <summary>
        /// Shared by both constructors: builds the child controls, then attaches the handler that
        /// opens the colour dialog.
        /// </summary>
        private void Ctor()
        {
            // Required designer variables.
            this.InitializeComponent();

            // mapped color properties
            this._nodeMappedColorTextWithDottedButton.ButtonPressed += NodeMappedColorTextWithDottedButtonButtonPressed;
        }

        public void Init(ColorMappingType colorMappingType, string colorMapping)
        {
            ColorMappingType = colorMappingType;
            // Capacity is only preallocated; the list ends up with one entry per token in
            // colorMapping, whatever that count is.
            var colorTableList = new List<JetColor>(ISOColorTable.MaxColors);

            // split the string
            List<string> colors = new List<string>(colorMapping.Split('|'));

            foreach (string color in colors)
            {
                // get the type
                var jetColor = new JetColor(color);
                colorTableList.Add(jetColor);
            }

            // A new model replaces the old one on each call, so edits in the previous model are
            // dropped unless read out first; ColorMapEditor saves before calling Init.
            _treeView.Model = new ColorMappingModel(_treeView, this.ColorMappingType, colorTableList);

            // Color256To256 has no case, so this.Text keeps its previous value.
            switch (ColorMappingType)
            {
                case ColorMappingType.Color256To16:
                    this.Text = Resources.DlgColoMappingText256To16;
                    break;
                case ColorMappingType.Color256To2:
                    this.Text = Resources.DlgColoMappingText256To2;
                    break;
            }
        }

        /// <summary>
        /// get/set the color mapping<para/>
        /// the values will be presented in form of the colors#RRGGBB|colors#RRGGBB|.......
        /// </summary>
        public string ColorMapping
        {
            // Appends each colour plus '|' and then trims the separators from the ends: two
            // colours give "#A|#B|" and return "#A|#B". Returns an empty string with no tree, no
            // model or a model of another type.
            get
            {
                if (_treeView != null && _treeView.Model != null)
                {
                    var model = _treeView.Model as ColorMappingModel;
                    if (model == null)
                        return "";

                    var colorMapping = model.ColorMapping;
                    string mappedColors = "";


                    foreach (var jetColor in colorMapping)
                    {
                        mappedColors = mappedColors + jetColor.ToHtmlColorString() + "|";
                    }

                    return mappedColors.Trim('|');
                }

                return "";
            }
        }

        void NodeMappedColorTextWithDottedButtonButtonPressed(object sender, ButtonEventArgs e)
        {
            // Only acts on the button of the mapped-colour column and on a node whose current
            // value is a JetColor.
            var value = e.OldValue as JetColor;
            if (value == null || sender != this._nodeMappedColorTextWithDottedButton)
                return;

            // show color dialog
            var dlg = new JetColorDialog();

            ISOColorTable.ColorType colorType;
            // Picks the palette offered: the reduced types use their target size, while
            // Color256To256 goes by how many colours the model holds, so a 16-entry mapping gets
            // the 16-colour palette. Any other count or mapping type returns without showing the
            // dialog.
            switch (ColorMappingType)
            {
                case ColorMappingType.Color256To16:
                    colorType = ISOColorTable.ColorType.Color16;
                    break;
                case ColorMappingType.Color256To2:
                    colorType = ISOColorTable.ColorType.MonoChrome;
                    break;
                case ColorMappingType.Color256To256:
                    var model = _treeView.Model as ColorMappingModel;
                    if (model == null)
                        return;

                    switch (model.ColorMapping.Count)
                    {
                        case 2:
                            colorType = ISOColorTable.ColorType.MonoChrome;
                            break;
                        case 16:
                            colorType = ISOColorTable.ColorType.Color16;
                            break;
                        case 256:
                            colorType = ISOColorTable.ColorType.Color256;
                            break;
                        default:
                            return;
                    }
                    break;
                default:
                    return;
            }

            var colors = ISOColorTable.GetISOColorTable(colorType);

            // The ISO palette entries are converted to System.Drawing colours because the dialog
            // takes a list of Color.
            var cols = new List<Color>();

            foreach (var c in colors)
            {
                cols.Add(c.GetColor());
            }

            dlg.Colors = cols;
            dlg.SelectedColor = value.GetColor();
            dlg.ColorSize = new Size(15, 15);
            dlg.ButtonPadding = new Padding(1);

            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                var newColor = new JetColor(dlg.SelectedColor);
                // Writes the pick to the tree's current node, not to a node taken from the event
                // arguments, then redraws it so the colour box shows the new value.
                _nodeMappedColorTextWithDottedButton.SetValue(_treeView.CurrentNode, newColor);
                _treeView.RedrawNode(_treeView.CurrentNode);

                // Raised only after OK; ColorMapEditor listens and copies ColorMapping into its
                // stored slot.
                FireColorChanged();
            }
        }

        /// <summary>
        /// Editing is allowed from index maxColors on: in Color256To16, node 5 gives false and node
        /// 20 gives true. Color256To256 makes every node editable, and a type not listed leaves
        /// maxColors at 0, which also enables every node. Nodes without ColorMappingData leave
        /// e.Value unset.
        /// </summary>
        void NodeMappedColorTextWithDottedButtonIsEditEnabledValueNeeded(object sender, NodeControlValueEventArgs e)
        {
            var colorMapping = e.Node.Tag as ColorMappingData;

            // disable the editing for the first x colors according to coloradaption
            if (colorMapping != null)
            {
                int maxColors = 0;
                switch (ColorMappingType)
                {
                    case ColorMappingType.Color256To16:
                        maxColors = 16;
                        break;
                    case ColorMappingType.Color256To2:
                        maxColors = 2;
                        break;
                    case ColorMappingType.Color256To256:
                        e.Value = true;
                        return;
                }

                if (e.Node.Index >= maxColors)
                    e.Value = true;
                else
                    e.Value = false;
            }
        }

        /// <summary>
        /// VirtualMode on this node control means its value comes from this handler and edits
        /// arrive through ValuePushed, both via the ColorMappingData in the node's Tag.
        /// </summary>
        void NodeMappedColorTextWithDottedButtonValueNeeded(object sender, NodeControlValueEventArgs e)
        {
            var colorMapping = e.Node.Tag as ColorMappingData;
            if (colorMapping != null)
            {
                e.Value = colorMapping.ColorMapped;
            }
        }

        void NodeMappedColorTextWithDottedButtonValuePushed(object sender, NodeControlValueEventArgs e)
        {
            var colorMapping = e.Node.Tag as ColorMappingData;
            var color = e.Value as JetColor;

            // A value that is not a JetColor is ignored, leaving the stored mapping unchanged.
            if (colorMapping != null && color != null)
                colorMapping.ColorMapped = color;
        }

        public event EventHandler<EventArgs> ColorChanged;

        private void FireColorChanged()
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot make the call fail.
            var handler = ColorChanged;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        #region Component Designer generated code
        #region Dispose
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Child components are released only when disposing is true, that is, when called
            // through Dispose rather than from a finaliser.
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion


        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._treeView = new TreeViewAdv();
            this._columnColorTable = new TreeColumn();
            this._columnMappedColor = new TreeColumn();

            this._nodeColorTableColorBox = new NodeColorBox();
            this._nodeColorTableTextBox = new NodeTextBox();
            this._nodeMappedColorColorBox = new NodeColorBox();
            this._nodeMappedColorTextWithDottedButton = new NodeTextWithDottedButton();

            this.SuspendLayout();

            // 
            // treeViewAdv1
            // 
            this._treeView.BackColor = System.Drawing.SystemColors.Window;
            this._treeView.BorderStyle = BorderStyle.None;
            this._treeView.Columns.Add(this._columnColorTable);
            this._treeView.Columns.Add(this._columnMappedColor);
            this._treeView.DefaultToolTipProvider = null;
            this._treeView.Dock = DockStyle.Fill;
            this._treeView.DragDropMarkColor = Color.Black;
            this._treeView.KeepNodesExpanded = true;
            this._treeView.LineColor = System.Drawing.SystemColors.ControlDark;
            this._treeView.Location = new Point(0, 0);
            this._treeView.Model = null;
            this._treeView.Name = "_treeView";
            this._treeView.NodeControls.Add(this._nodeColorTableColorBox);
            this._treeView.NodeControls.Add(this._nodeColorTableTextBox);
            this._treeView.NodeControls.Add(this._nodeMappedColorColorBox);
            this._treeView.NodeControls.Add(this._nodeMappedColorTextWithDottedButton);
            this._treeView.SelectedNode = null;
            this._treeView.ShowLines = false;
            this._treeView.Size = new Size(291, 359);
            this._treeView.TabIndex = 5;
            this._treeView.Text = "treeViewAdv1";
            this._treeView.UseColumns = true;
            // 
            // columnColorTable
            // 
            this._columnColorTable.Header = "Color Table";
            this._columnColorTable.SortOrder = SortOrder.None;
            this._columnColorTable.TooltipText = null;
            this._columnColorTable.Width = 130;
            // 
            // columnMappedColor
            // 
            this._columnMappedColor.Header = "Mapped Color";
            this._columnMappedColor.SortOrder = SortOrder.None;
            this._columnMappedColor.TooltipText = null;
            this._columnMappedColor.Width = 140;
            // 
            // nodeColorTableColorBox
            // 
            this._nodeColorTableColorBox.DataPropertyName = "ColorColorTable";
            this._nodeColorTableColorBox.FixedSize = false;
            this._nodeColorTableColorBox.LeftMargin = 0;
            this._nodeColorTableColorBox.ParentColumn = this._columnColorTable;
            // 
            // nodeColorTableTextBox
            // 
            this._nodeColorTableTextBox.DataPropertyName = "ColorColorTable";
            this._nodeColorTableTextBox.EditEnabled = false;
            this._nodeColorTableTextBox.FixedSize = false;
            this._nodeColorTableTextBox.IncrementalSearchEnabled = true;
            this._nodeColorTableTextBox.LeftMargin = 3;
            this._nodeColorTableTextBox.ParentColumn = this._columnColorTable;
            // 
            // nodeMappedColorColorBox
            // 
            this._nodeMappedColorColorBox.DataPropertyName = "ColorMapped";
            this._nodeMappedColorColorBox.FixedSize = false;
            this._nodeMappedColorColorBox.LeftMargin = 0;
            this._nodeMappedColorColorBox.ParentColumn = this._columnMappedColor;
            // 
            // this._nodeMappedColorTextWithDottedButton
            // 
            this._nodeMappedColorTextWithDottedButton.ButtonText = "...";
            this._nodeMappedColorTextWithDottedButton.DataPropertyName = "ColorMapped";
            this._nodeMappedColorTextWithDottedButton.FixedSize = false;
            this._nodeMappedColorTextWithDottedButton.IncrementalSearchEnabled = true;
            this._nodeMappedColorTextWithDottedButton.LeftMargin = 3;
            this._nodeMappedColorTextWithDottedButton.ParentColumn = this._columnMappedColor;
            this._nodeMappedColorTextWithDottedButton.VirtualMode = true;
            this._nodeMappedColorTextWithDottedButton.IsEditEnabledValueNeeded +=
                NodeMappedColorTextWithDottedButtonIsEditEnabledValueNeeded;
            this._nodeMappedColorTextWithDottedButton.ValueNeeded += NodeMappedColorTextWithDottedButtonValueNeeded;
            this._nodeMappedColorTextWithDottedButton.ValuePushed += NodeMappedColorTextWithDottedButtonValuePushed;
            // 
            // UCColorMapping
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._treeView);
            this.Name = "UCColorMapping";
            this.Size = new System.Drawing.Size(291, 359);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
