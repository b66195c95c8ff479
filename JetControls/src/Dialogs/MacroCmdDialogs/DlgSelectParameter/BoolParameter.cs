/*
 * Shows one boolean macro parameter as a label beside a true/false drop-down list and keeps the
 * chosen value in a private field. The constructor stores the name and start value and fills the
 * list. OnLoad then selects the matching item and sets the label, and only after that starts
 * listening for changes, so only later picks overwrite the stored value. Value hands that value
 * out as the integer 1 or 0, while BoolValue gives it as a bool.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Linq;
using Solnolia.Common.Contracts.Conversion;

namespace Solnolia.Controls.Dialogs.MacroCmdDialogs.DlgSelectParameter
{
    [ComVisible(false)]
    public class BoolParameter : UserControl, IParameter
    {
        public const string XmlTypeName = "Bool";

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelDescription;
        private System.Windows.Forms.ComboBox comboBoxValue;

        public BoolParameter(string parameterName, bool bValue)
        {
            InitializeComponent();
            ParameterName = parameterName;
            ParameterType = typeof (Boolean);
            Value = bValue;
            // initialize Values
            comboBoxValue.Items.Add(true);
            comboBoxValue.Items.Add(false);
        }

        public Type ParameterType { get; private set; }
        public string ParameterName { get; private set; }


        private object _value;
        public object Value
        {
            // Converts the stored object to bool and returns a boxed int, so a stored true reads
            // back as 1 and false as 0, not as a bool.
            get { return JVConvert.ConvertTo<bool>(_value) ? 1 : 0; }
            set { _value = value; }
        }

        public bool CreateFromXml(XElement parent)
        {
            // Reads nothing from the element and always reports success.
            return true;
        }

        public Size PreferedSize
        {
            get
            {
                // With the designer combo width of 71 and a name measured at 111 by 13, the result
                // is 71 + 111 + 20 = 202 wide, and 27 high because 13 is below the minimum height
                // of 27.
                Size nameSize = TextRenderer.MeasureText(ParameterName, Font);
                // Big enough to hold the name, plus a list box of some size, plus a little room for padding.
                return new Size(comboBoxValue.Width + nameSize.Width + 20,
                                nameSize.Height < MinimumSize.Height ? MinimumSize.Height : nameSize.Height);
            }
        }

        public bool BoolValue
        {
            get
            {
                // A null value reads as false here without reaching the converter.
                return _value != null && JVConvert.ConvertTo<Boolean>(_value);
            }
        }

        #region EventHander
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // set Selected Value
            comboBoxValue.SelectedItem = BoolValue;
            labelDescription.Text = ParameterName;

            comboBoxValue.SelectedValueChanged += ComboBoxValueSelectedValueChanged;
            // One-shot timer: its first tick stops it and moves focus to the list about 100 ms
            // after load.
            var t = new Timer { Interval = 100, Enabled = true };
            t.Tick += (sender, args) =>
            {
                t.Stop();
                //select ComboBox
                comboBoxValue.Focus();
            };
            t.Start();
        }

        private void ComboBoxValueSelectedValueChanged(object sender, EventArgs e)
        {
            Value = comboBoxValue.SelectedItem;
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

        private void InitializeComponent()
        {
            this.labelDescription = new System.Windows.Forms.Label();
            this.comboBoxValue = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // labelDescription
            // 
            this.labelDescription.AutoSize = true;
            this.labelDescription.Location = new System.Drawing.Point(3, 6);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new System.Drawing.Size(111, 13);
            this.labelDescription.TabIndex = 100;
            this.labelDescription.Text = "Parameter Description";
            // 
            // comboBoxValue
            // 
            this.comboBoxValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxValue.FormattingEnabled = true;
            this.comboBoxValue.Location = new System.Drawing.Point(126, 3);
            this.comboBoxValue.Name = "comboBoxValue";
            this.comboBoxValue.Size = new System.Drawing.Size(71, 21);
            this.comboBoxValue.TabIndex = 0;
            // 
            // BoolParameter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.comboBoxValue);
            this.Controls.Add(this.labelDescription);
            this.MinimumSize = new System.Drawing.Size(200, 27);
            this.Name = "BoolParameter";
            this.Size = new System.Drawing.Size(200, 27);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
