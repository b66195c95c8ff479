/*
 * Shows a grid of named properties, each with a checkbox, built from an XML string that the
 * callback sink supplies, and writes the edited XML back to the sink when OK is clicked. OnLoad
 * parses the string into _Doc and adds one row for each child element of the root whose name is
 * not empty. A row's box is checked when that child's width attribute is above zero. btnOk_Click
 * later walks the rows and maps each checkbox back onto the width of the child with the same name.
 * It then returns the root's outer XML to the sink, while Cancel returns an empty string instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Solnolia.JVDotNetApplications.Dialogs.Base;
using System.Diagnostics;
using System.Xml;

namespace Solnolia.JVDotNetApplications.Dialogs
{
    /// <summary>
    /// Dialog to allow user to switch properties on or off
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class DlgProperties : DlgUserControlBase
    {
        #region private fields

        /// <summary>
        /// Holds the document parsed in OnLoad so btnOk_Click can edit the same nodes; it stays
        /// null when the sink gave an empty string.
        /// </summary>
        private XmlDocument _Doc = null;
        private string _Caption = "Properties";

        private IContainer components = null;
        private DataGridView dataGridViewProperties;
        private Button btnOk;
        private Button btnCancel;
        private DataGridViewTextBoxColumn colName;
        private DataGridViewCheckBoxColumn colValue;
        #endregion private fields

        #region constructor          

        /// <summary>
        /// Standard constructor
        /// </summary>
        public DlgProperties()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Caption starts as "Properties" and is replaced in OnLoad by the root's caption
        /// attribute, which GetAttribute returns as an empty string when the attribute is absent.
        /// </summary>
        public override string Text
        {
            get { return _Caption; }
        }

        public override IButtonControl OKButton
        {
            get { return btnOk; }

        }

        public override IButtonControl CancelButton
        {
            get { return btnCancel; }
        }


        #endregion constructor


        #region event handler

        protected override void OnLoad(EventArgs e)
        {
            if (m_CallbackSink == null)
            {
                throw new ApplicationException("DlgProperties: Cannot open dialog without a CallbackSink");
            }

            var  sDescription = m_CallbackSink.GetDlgParam();

            // An empty parameter returns before base.OnLoad and before the grid handlers are
            // attached below, leaving the grid without rows.
            if (String.IsNullOrEmpty(sDescription))
            { 
                return;
            }

            _Doc = new XmlDocument();
            // A null resolver keeps the parser from fetching external DTDs or entities referenced
            // in the XML.
            _Doc.XmlResolver = null;
            _Doc.LoadXml(sDescription);
            string sWidth = string.Empty;
            string sName = string.Empty;
            XmlAttribute attribute = null;
            if (_Doc.DocumentElement == null)
                return;
            _Caption = _Doc.DocumentElement.GetAttribute("caption");
            // A child whose name is empty adds no row. Any exception for a child is traced and the
            // loop moves on, for example a comment or text node whose Attributes is null, or a
            // width that is not an integer.
            foreach (XmlNode node in (_Doc.DocumentElement).ChildNodes)
            {
                try{
                attribute = node.Attributes[@"name"];
                if (attribute != null)
                    sName = attribute.Value;
                if(String.IsNullOrEmpty(sName))
                    continue;
                attribute = node.Attributes[@"width"];
                if (attribute != null)
                    sWidth = attribute.Value;
                int index = dataGridViewProperties.Rows.Add();
                DataGridViewRow row = dataGridViewProperties.Rows[index];
                row.Cells["colName"].Value = sName;
                // The width decides the checkbox: "120" gives true, while "0" or "-1" give false.
                if (Convert.ToInt32(sWidth) <= 0)
                {
                    row.Cells["colValue"].Value = false;
                }
                else
                {
                    row.Cells["colValue"].Value = true;
                }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.ToString());
                }
            }
            // Handlers are attached only after the rows are filled, so populating the grid raises
            // no CellValueChanged calls into this class.
            base.OnLoad(e);
            this.dataGridViewProperties.CurrentCellDirtyStateChanged += new EventHandler(dataGridViewProperties_CurrentCellDirtyStateChanged);
            this.dataGridViewProperties.CellValueChanged += new DataGridViewCellEventHandler(dataGridViewProperties_CellValueChanged);
        }

        void dataGridViewProperties_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Only a change in the checkbox column makes the grid repaint.
            if (dataGridViewProperties.Columns[e.ColumnIndex].Name.Equals("colValue"))
            {
                var cell = (DataGridViewCheckBoxCell)(dataGridViewProperties.Rows[e.RowIndex].Cells["colValue"]);
                this.dataGridViewProperties.Invalidate();
            }
        }

        void dataGridViewProperties_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Committing as soon as the checkbox becomes dirty makes a click take effect at once
            // and raise CellValueChanged, instead of waiting until the user leaves the cell.
            if (this.dataGridViewProperties.IsCurrentCellDirty)
            {
                this.dataGridViewProperties.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            string sName = null;
            bool   bValue = false;
            foreach (DataGridViewRow row in this.dataGridViewProperties.Rows)
            {
                try
                {
                    sName = row.Cells["colName"].Value.ToString();
                    bValue  = (bool)(row.Cells["colValue"].Value);
                    // Only the first child whose name matches the row, ignoring case, is updated.
                    // A checked row with width "0" or "-1" becomes "50", a checked row with width
                    // "120" keeps it, and an unchecked row becomes "-1".
                    foreach (XmlNode node in (_Doc.DocumentElement).ChildNodes)
                    {
                        if (sName.Equals(node.Attributes[@"name"].Value, StringComparison.OrdinalIgnoreCase))
                        {
                            if (bValue)
                            {
                                if (Convert.ToInt32(node.Attributes[@"width"].Value) <= 0)
                                    node.Attributes[@"width"].Value = "50";
                            }
                            else
                            {
                                node.Attributes[@"width"].Value = "-1";
                            }
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure on one row, for example when _Doc is null, is traced and the
                    // remaining rows are still processed.
                    Trace.WriteLine(ex.ToString());
                }
            }
            if (m_CallbackSink != null)
            {
                    // The whole root element is sent back, including children that produced no
                    // row.
                    m_CallbackSink.SetDlgParam(_Doc != null ? _Doc.DocumentElement.OuterXml : string.Empty);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {

            if (m_CallbackSink != null)
            { 
                // Cancel hands the sink an empty string rather than the XML.
                m_CallbackSink.SetDlgParam(string.Empty);  
            }
        }

        #endregion event handler

        #region designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Users cannot add or delete rows and the name column is read-only, so only the checkboxes
        /// of rows built from the XML can change.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataGridViewProperties = new DataGridView();
            this.colName = new DataGridViewTextBoxColumn();
            this.colValue = new DataGridViewCheckBoxColumn();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            ((ISupportInitialize)(this.dataGridViewProperties)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridViewProperties
            // 
            this.dataGridViewProperties.AllowUserToAddRows = false;
            this.dataGridViewProperties.AllowUserToDeleteRows = false;
            this.dataGridViewProperties.AllowUserToResizeRows = false;
            this.dataGridViewProperties.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.dataGridViewProperties.BackgroundColor = SystemColors.Control;
            this.dataGridViewProperties.ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;
            this.dataGridViewProperties.Columns.AddRange(new DataGridViewColumn[] { this.colName, this.colValue });
            this.dataGridViewProperties.Location = new Point(3, 3);
            this.dataGridViewProperties.MultiSelect = false;
            this.dataGridViewProperties.Name = "dataGridViewProperties";
            this.dataGridViewProperties.RowHeadersVisible = false;
            this.dataGridViewProperties.SelectionMode = DataGridViewSelectionMode.CellSelect;
            this.dataGridViewProperties.Size = new Size(187, 243);
            this.dataGridViewProperties.TabIndex = 0;
            // 
            // colName
            // 
            this.colName.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.colName.HeaderText = "Name";
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            this.colName.Width = 60;
            // 
            // colValue
            // 
            this.colValue.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colValue.HeaderText = "Value";
            this.colValue.Name = "colValue";
            // 
            // btnOk
            // 
            this.btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(34, 252);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "&Ok";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(115, 252);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // DlgProperties
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.dataGridViewProperties);
            this.MinimumSize = new Size(193, 279);
            this.Name = "DlgProperties";
            this.Size = new Size(193, 279);
            ((ISupportInitialize)(this.dataGridViewProperties)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion designer
    }
}
