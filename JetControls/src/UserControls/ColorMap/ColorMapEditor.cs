/*
 * Hosts a colour-type combo box above a UCColorMapping grid and keeps one mapping string for each
 * of three colour types: monochrome, 16 and 256 colours. Callers fill the combo box and the three
 * strings through the Set methods. After load, the number before the '-' in the selected entry
 * decides which stored string is loaded into the grid. Grid edits raise ColorChanged, and a combo
 * box switch saves first, so the grid's text is copied back into the slot of the type last shown.
 * The Get methods return those saved strings, not the live grid.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Solnolia.Common.Contracts.Conversion;

namespace Solnolia.Controls.UserControls.ColorMap
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("739E3822-0777-4FBB-846C-D8546866E7EC")]
    [ProgId("JetControls.ColorMapEditor")]
    [ComVisible(true)]
    public class ColorMapEditor : UserControl, IColorMapEditor
    {
        string _colorsMonoChrome;
        string _colors16;
        string _colors256;
        /// <summary>
        /// Number parsed from the shown combo entry; -1 until an entry is shown or when the entry
        /// has no leading number, and SaveLastMapping only writes a slot for 2, 16 or 256.
        /// </summary>
        int _shownNumberOfColors = -1;
        private IContainer components;
        private UCColorMapping _userControlColorMapping;
        private Label label1;
        private ComboBox _comboBoxColorType;

        public ColorMapEditor()
        {
            this.InitializeComponent();
        }

        protected string WindowTitle { get; set; }

        /// <summary>
        /// The getter returns WindowTitle (empty while unset), not the text of the control itself.
        /// </summary>
        public override string Text
        {
            get { return this.WindowTitle ?? string.Empty; }
        }

        /// <summary>
        /// Handlers are attached only here, so a selection made by SetColorTypeSelection before
        /// load triggers no save; the entry selected then is shown once, directly below.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // Combobox ColorType
            this._comboBoxColorType.SelectedValueChanged += this.ComboBoxColorTypeSelectedValueChanged;

            this._userControlColorMapping.ColorChanged += this.UserControlColorMappingColorChanged;

            this.ShowSelectedColorType(_comboBoxColorType.SelectedItem as string);
            base.OnLoad(e);
        }

        private void UserControlColorMappingColorChanged(object sender, EventArgs e)
        {
            this.SaveLastMapping();
        }

        private void ComboBoxColorTypeSelectedValueChanged(object sender, EventArgs e)
        {
            // save the last mapping, when switching back to the colortable,
            // the reload will take the last colortype information
            if (sender != this._comboBoxColorType)
                return;

            var currentColorType = _comboBoxColorType.SelectedItem as string;
            if (string.IsNullOrEmpty(currentColorType))
                return;

            // Runs while _shownNumberOfColors still names the previous type, so the grid's edits
            // land in the old slot before ShowSelectedColorType replaces the grid's model; in the
            // other order the edits would be lost.
            this.SaveLastMapping();

            this.ShowSelectedColorType(currentColorType);
        }

        private void ShowSelectedColorType(string currentSelectedItem)
        {
            if (string.IsNullOrEmpty(currentSelectedItem))
                return;

            int numberOfColors = -1;

            // The count is the text before the first '-': for "16-Colors" IndexOf gives 2,
            // Substring(0, 2) is "16" and numberOfColors becomes 16. With no '-' or one at
            // position 0 it stays -1, no case matches, the grid keeps its model and later saves
            // write nothing.
            int index = currentSelectedItem.IndexOf('-');
            if (index > 0)
                numberOfColors = currentSelectedItem.Substring(0, index).toInt();
            _shownNumberOfColors = numberOfColors;

            // All three cases initialise the grid as Color256To256, so the grid tells the types
            // apart only by how many colours the chosen string holds.
            switch (numberOfColors)
            {
                case 2:
                    this._userControlColorMapping.Init(Common.DataTypes.JetViewSystem.ColorMappingType.Color256To256, _colorsMonoChrome);
                    break;
                case 16:
                    this._userControlColorMapping.Init(Common.DataTypes.JetViewSystem.ColorMappingType.Color256To256, _colors16);
                    break;
                case 256:
                    this._userControlColorMapping.Init(Common.DataTypes.JetViewSystem.ColorMappingType.Color256To256, _colors256);
                    break;
            }
        }

        private void SaveLastMapping()
        {
            // The slot is the one of the colour type shown (every mapping holds all 256 colours).
            switch (_shownNumberOfColors)
            {
                case 2:
                    this._colorsMonoChrome = _userControlColorMapping.ColorMapping;
                    break;
                case 16:
                    this._colors16 = _userControlColorMapping.ColorMapping;
                    break;
                case 256:
                    this._colors256 = _userControlColorMapping.ColorMapping;
                    break;
            }
        }

        /// <summary>
        /// colorTypeEnum holds the combo entries separated by '\n'; AddRange appends, so each call
        /// adds to the entries already there.
        /// </summary>
        public void SetColorTypeSelection(string colorTypeEnum, string colorType)
        {
            var enums = colorTypeEnum.Split('\n');

            // Set enumerated values for colortable/palette
            _comboBoxColorType.Items.AddRange(enums);
            this._comboBoxColorType.SelectedItem = colorType;
        }

        public void SetMappingMonochrome(string mapMonoChrome)
        {
            _colorsMonoChrome = mapMonoChrome;
        }

        public void SetMapping16Colors(string map16Colors)
        {
            _colors16 = map16Colors;
        }

        public void SetMapping256Colors(string map256Colors)
        {
            _colors256 = map256Colors;
        }

        public string GetColorType()
        {
            return this._comboBoxColorType.SelectedItem.ToString();
        }

        /// <summary>
        /// Reflects the grid only up to the last save; an edit made through the colour dialog is
        /// saved at once via ColorChanged.
        /// </summary>
        public string GetMappingMonochrome()
        {
            return this._colorsMonoChrome;
        }

        public string GetMapping16Colors()
        {
            return this._colors16;
        }

        public string GetMapping256Colors()
        {
            return this._colors256;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            _userControlColorMapping = new UCColorMapping();
            label1 = new Label();
            _comboBoxColorType = new ComboBox();
            this.SuspendLayout();
            // 
            // userControlColorMapping
            // 
            this._userControlColorMapping.Anchor = ((AnchorStyles) ((((AnchorStyles.Top | AnchorStyles.Bottom)
                                                                      | AnchorStyles.Left)
                                                                     | AnchorStyles.Right)));
            this._userControlColorMapping.Location = new System.Drawing.Point(4, 31);
            this._userControlColorMapping.Name = "_userControlColorMapping";
            this._userControlColorMapping.Size = new System.Drawing.Size(200, 242);
            this._userControlColorMapping.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(4, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(58, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "&ColorType:";
            // 
            // comboBoxColorType
            // 
            this._comboBoxColorType.Anchor = ((AnchorStyles) (((AnchorStyles.Top | AnchorStyles.Left)
                                                               | AnchorStyles.Right)));
            this._comboBoxColorType.FormattingEnabled = true;
            this._comboBoxColorType.Location = new System.Drawing.Point(68, 3);
            this._comboBoxColorType.Name = "_comboBoxColorType";
            this._comboBoxColorType.Size = new System.Drawing.Size(136, 21);
            this._comboBoxColorType.TabIndex = 1;
            // 
            // ColorMapEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._comboBoxColorType);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._userControlColorMapping);
            this.Name = "ColorMapEditor";
            this.Size = new System.Drawing.Size(207, 276);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
