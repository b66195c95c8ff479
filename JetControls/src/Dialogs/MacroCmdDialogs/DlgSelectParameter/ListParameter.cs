/*
 * A label sits beside a text box and a "..." button, and Value holds the edited parameter. The
 * caller sets Value and ListElementName before the control loads. OnLoad shows Value, then wires
 * the handlers. Typing converts the text box contents to UInt32 on each change. The button opens a
 * list built from the ObjectPoolItem entries of the constructor's possibleValues, and on OK stores
 * the chosen ObjectId as UInt32 and mirrors it into the text box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Controls.Properties;
using Solnolia.JetComponentFactory.Managed;

namespace Solnolia.Controls.Dialogs.MacroCmdDialogs.DlgSelectParameter
{
    /// <summary>
    /// Parameter editor whose value is typed in or picked from a list of object pool items. The
    /// value is converted to UInt32.
    /// </summary>
    [ComVisible(false)]
    public class ListParameter : UserControl, IParameter
    {
        public const string XmlTypeName = "List";

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.SplitContainer splitContainerListParameter;
        private System.Windows.Forms.TextBox textBoxSelect;
        private System.Windows.Forms.Button buttonSelect;
        private System.Windows.Forms.Label labelDescription;

        /// <summary>
        /// possibleValues is kept as given and only filtered when the button is clicked, so entries
        /// that are not ObjectPoolItem never appear in the list; it must be non-null by then,
        /// because OfType throws on null.
        /// </summary>
        public ListParameter(string parameterName, IEnumerable<object> possibleValues)
        {
            ParameterName = parameterName;
            InitializeComponent();
            // ParameterType is fixed to UInt32, so both typed text and the chosen item's ObjectId
            // are converted to it.
            ParameterType = typeof(UInt32);
            Source = possibleValues;
        }

        /// <summary>
        /// Null until a caller sets it. After editing it holds whatever JVConvert.ChangeType
        /// returned for the UInt32 target.
        /// </summary>
        public object Value { get; set; }
        public Type ParameterType { get; private set; }
        public string ParameterName { get; private set; }
        private IEnumerable<object> Source { get; set; }
        /// <summary>
        /// Appended to the localized title prefix of the selection dialog. A null name leaves just
        /// the prefix, since C# string concatenation treats null as empty.
        /// </summary>
        public string ListElementName { get; set; }
        /// <summary>
        /// Width is the name width plus the button width, 100 for the text box and 20 for padding;
        /// a 111-pixel name with the 28-pixel button gives 259. Height is the larger of the text
        /// height and MinimumSize.Height, so 13-pixel text still yields 27.
        /// </summary>
        public Size PreferedSize
        {
            get
            {
                Size nameSize = TextRenderer.MeasureText(ParameterName, Font);
                // Big enough to hold the name, plus a list box of some size, plus a little room for padding.
                return new Size(nameSize.Width + buttonSelect.Width + 100 + 20,
                                nameSize.Height < MinimumSize.Height ? MinimumSize.Height : nameSize.Height);
            }
        }

        #region EventHandler
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // With no value, the placeholder text is shown. The TextChanged handler is attached
            // afterwards, so this text is not converted into Value.
            textBoxSelect.Text = Value != null ? Value.ToString() : ResXML.RESOURCE_NULL_NONE;
            labelDescription.Text = ParameterName;
            textBoxSelect.TextChanged += TextBoxSelectTextChanged;
            buttonSelect.Click += ButtonSelectClick;
            textBoxSelect.Focus();

            // Focus is set again after 100 ms, together with select-all, because the earlier Focus
            // call during load may not take effect before the control is visible.
            var t = new Timer { Interval = 100, Enabled = true };
            // The lambda captures t and stops it on the first tick, so the focus and select-all
            // run only once.
            t.Tick += (sender, args) =>
            {
                t.Stop();
                //select textBox
                textBoxSelect.Focus();
                textBoxSelect.SelectAll();
            };
            t.Start();
        }

        private void TextBoxSelectTextChanged(object sender, EventArgs e)
        {
            // Runs on every keystroke, so partial input is converted immediately.
            Value = JVConvert.ChangeType(textBoxSelect.Text, ParameterType);
        }

        private void ButtonSelectClick(object sender, EventArgs e)
        {
            // Each row shows two columns, ObjectId first and then Name.
            var selectFromListDlg = new SelectFromList<ObjectPoolItem>
            {
                Text = Resources.ListParameter_Select_a_ + ListElementName,
                Items = Source.OfType<ObjectPoolItem>(),
                RetrieveColumnData = (item) => new object[] { item.ObjectId, item.Name },
                SelectedItem = Value as ObjectPoolItem
            };
            // Cancel or closing the dialog leaves both Value and the text box unchanged.
            if (selectFromListDlg.ShowDialog() == DialogResult.OK)
            {
                // Stores the converted ObjectId instead of the item, so later opening the list
                // passes a non-item value and no preselection takes place.
                Value = JVConvert.ChangeType(selectFromListDlg.SelectedItem.ObjectId, ParameterType);
                // Changing the text also fires TextBoxSelectTextChanged, which converts the same
                // id again.
                textBoxSelect.Text = Value.ToString();
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The label sits in the left panel, and the text box and button sit in the right panel of
        /// a splitter fixed at 199 pixels. The text box stretches with the panel while the button
        /// stays anchored right.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainerListParameter = new System.Windows.Forms.SplitContainer();
            this.labelDescription = new System.Windows.Forms.Label();
            this.buttonSelect = new System.Windows.Forms.Button();
            this.textBoxSelect = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerListParameter)).BeginInit();
            this.splitContainerListParameter.Panel1.SuspendLayout();
            this.splitContainerListParameter.Panel2.SuspendLayout();
            this.splitContainerListParameter.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainerListParameter
            // 
            this.splitContainerListParameter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerListParameter.IsSplitterFixed = true;
            this.splitContainerListParameter.Location = new System.Drawing.Point(0, 0);
            this.splitContainerListParameter.Name = "splitContainerListParameter";
            this.splitContainerListParameter.Panel1.Controls.Add(this.labelDescription);
            this.splitContainerListParameter.Panel2.Controls.Add(this.buttonSelect);
            this.splitContainerListParameter.Panel2.Controls.Add(this.textBoxSelect);
            this.splitContainerListParameter.Size = new System.Drawing.Size(300, 27);
            this.splitContainerListParameter.SplitterDistance = 199;
            this.splitContainerListParameter.TabIndex = 60;
            // 
            // labelDescription
            // 
            this.labelDescription.AutoSize = true;
            this.labelDescription.Location = new System.Drawing.Point(3, 7);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new System.Drawing.Size(111, 13);
            this.labelDescription.TabIndex = 100;
            this.labelDescription.Text = "Parameter Description";
            // 
            // buttonSelect
            // 
            this.buttonSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSelect.Location = new System.Drawing.Point(66, 3);
            this.buttonSelect.Name = "buttonSelect";
            this.buttonSelect.Size = new System.Drawing.Size(28, 21);
            this.buttonSelect.TabIndex = 1;
            this.buttonSelect.Text = "...";
            this.buttonSelect.UseVisualStyleBackColor = true;
            // 
            // textBoxSelect
            // 
            this.textBoxSelect.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxSelect.Location = new System.Drawing.Point(3, 4);
            this.textBoxSelect.Name = "textBoxSelect";
            this.textBoxSelect.Size = new System.Drawing.Size(66, 20);
            this.textBoxSelect.TabIndex = 0;
            // 
            // ListParameter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainerListParameter);
            this.MinimumSize = new System.Drawing.Size(200, 27);
            this.Name = "ListParameter";
            this.Size = new System.Drawing.Size(300, 27);
            this.splitContainerListParameter.Panel1.ResumeLayout(false);
            this.splitContainerListParameter.Panel1.PerformLayout();
            this.splitContainerListParameter.Panel2.ResumeLayout(false);
            this.splitContainerListParameter.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerListParameter)).EndInit();
            this.splitContainerListParameter.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
