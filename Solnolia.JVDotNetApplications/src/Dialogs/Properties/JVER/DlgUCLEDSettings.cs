/*
 * Shows a two-column grid of LEDs and their write access source, and turns the user's edits back
 * into a new settings object. The constructor fills the drop-down choices first, then builds the
 * columns bound to them, then loads one row per LED, and keeps the given settings so GetData can
 * compare against them. GetData builds a fresh list from the rows and marks it dirty when any row
 * differs from the stored entry at the same index. The OK and Cancel buttons only carry dialog
 * results, so the hosting form decides what pressing them does.
 */
namespace Solnolia.JVDotNetApplications.Dialogs.Properties.JVER
{
    using Solnolia.Common.DataTypes.JetViewSystem;
    using Solnolia.Common.DataTypes.Properties;
    using Solnolia.JVDotNetApplications.Properties;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// LED settings custom dialog class
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisible(false)]
    internal class DlgUCLEDSettings : UserControl
    {
        /// <summary>
        /// LED write access enum type list
        /// </summary>
        private BindingList<EnumType<LEDWriteAccessType>> m_BindingList;

        /// <summary>
        /// LED settings data
        /// </summary>
        private JVERData.LEDSettingsData m_sLEDSettingsData;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// OK button
        /// </summary>
        public Button m_ButtonOK;

        /// <summary>
        /// Cancel button
        /// </summary>
        public Button m_ButtonCancel;

        /// <summary>
        /// LED choice table
        /// </summary>
        public DataGridView m_DataGridViewLEDChoice;
        
        /// <summary>
        /// LED settings dialog constructor
        /// </summary>
        public DlgUCLEDSettings(JVERData.LEDSettingsData sLEDSettingsData)
        {
            // Must run first, because the later steps add columns and rows to
            // m_DataGridViewLEDChoice, which is created here.
            this.InitializeComponent();
            // The editor copies this Text into the title of the form it builds around this
            // control.
            this.Text = "LED Settings";

            // create binding list
            this.CreateBindingList();

            // add columns
            this.AddColumns();

            // add data
            this.AddData(sLEDSettingsData);

            // save paramter
            this.m_sLEDSettingsData = sLEDSettingsData;
            // Clears IsDirty on the stored settings, so they start out unchanged; GetData reports
            // edits on a separate object.
            this.m_sLEDSettingsData.IsDirty = false;
        }

        /// <summary>
        /// Create the binding list.
        /// </summary>
        private void CreateBindingList()
        {
            // create list of LED write access
            this.m_BindingList = new BindingList<EnumType<LEDWriteAccessType>>();
            // The order added here is the order of the choices in each row's drop-down.
            this.m_BindingList.Add(new EnumType<LEDWriteAccessType>(LEDWriteAccessType.Application));
            this.m_BindingList.Add(new EnumType<LEDWriteAccessType>(LEDWriteAccessType.Network));
            this.m_BindingList.Add(new EnumType<LEDWriteAccessType>(LEDWriteAccessType.AppAndNetwork));
        }

        /// <summary>
        /// Add the columns.
        /// </summary>
        private void AddColumns()
        {
            // LED
            DataGridViewTextBoxColumn columnLED = new DataGridViewTextBoxColumn();
            columnLED.HeaderText = "LED";
            columnLED.ReadOnly = true;
            columnLED.Resizable = DataGridViewTriState.False;
            columnLED.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            // Cells are addressed by position elsewhere: AddData and GetData expect cell 0 to hold
            // the LED number text and cell 1 the write access value.
            this.m_DataGridViewLEDChoice.Columns.Insert(0, columnLED);

            // LED write access
            DataGridViewComboBoxColumn columnLEDWriteAccess = new DataGridViewComboBoxColumn();
            // The combo column takes its items from the binding list, which is why
            // CreateBindingList must run before AddColumns.
            columnLEDWriteAccess.DataSource = this.m_BindingList;
            columnLEDWriteAccess.DisplayMember = "Description";
            // Each cell shows the Description text but stores the EnumValue, so cell 1 holds a
            // plain LEDWriteAccessType value that GetData can cast back.
            columnLEDWriteAccess.ValueMember = "EnumValue";
            columnLEDWriteAccess.HeaderText = "Write Access";
            // With DisplayStyle set to Nothing, the drop-down button is not drawn while the cell
            // is not being edited.
            columnLEDWriteAccess.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            columnLEDWriteAccess.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.m_DataGridViewLEDChoice.Columns.Insert(1, columnLEDWriteAccess);
        }

        /// <summary>
        /// Add the data to the table.
        /// </summary>
        private void AddData(JVERData.LEDSettingsData sLEDSettingsData)
        {
            // One row per entry in list order, so row i matches LEDDataList[i]; an empty list
            // leaves the grid with no rows.
            foreach (var ledData in sLEDSettingsData.LEDDataList)
            {
                int indexRow = this.m_DataGridViewLEDChoice.Rows.Add();
                // The number goes into the read-only column as text, and the combo cell receives
                // the raw EnumValue, which is matched against ValueMember.
                this.m_DataGridViewLEDChoice.Rows[indexRow].Cells[0].Value = ledData.m_nNumber.ToString();
                (this.m_DataGridViewLEDChoice.Rows[indexRow].Cells[1] as DataGridViewComboBoxCell).Value = ledData.m_eSource.EnumValue;
            }
        }

        /// <summary>
        /// Get the data.
        /// </summary>
        /// <returns>LED settings data</returns>
        public JVERData.LEDSettingsData GetData()
        {
            // get data
            JVERData.LEDSettingsData sLEDSettingsData = new JVERData.LEDSettingsData();
            // Starts out clean, and any single differing row sets the flag; for example, three
            // rows with only row 1 changed still return IsDirty true.
            sLEDSettingsData.IsDirty = false;
            sLEDSettingsData.LEDDataList = new List<JVERData.LEDData>();

            // get additinal row values
            foreach (DataGridViewRow dataGridViewRow in this.m_DataGridViewLEDChoice.Rows)
            {
                // create new data entry
                JVERData.LEDData sLEDData = new JVERData.LEDData();

                // get data values
                sLEDData.m_nNumber = Convert.ToUInt32(dataGridViewRow.Index);
                // The number comes from the row position rather than from cell 0, so row 2 yields
                // number 2, and the stored enum value is wrapped in a new EnumType.
                sLEDData.m_eSource = new EnumType<LEDWriteAccessType>((LEDWriteAccessType)dataGridViewRow.Cells[1].Value);

                // ad new value
                sLEDSettingsData.LEDDataList.Add(sLEDData);

                // set new parameter
                if (!this.m_sLEDSettingsData.LEDDataList[dataGridViewRow.Index].Equals(sLEDData))
                {
                    // Compares by index against the list saved in the constructor, which relies on
                    // AddData having created rows in the same order and on users being unable to
                    // add or delete rows.
                    sLEDSettingsData.IsDirty = true;
                }
            }

            // A new object is returned, so the caller chooses whether to apply it.
            return sLEDSettingsData;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed</param>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only when disposing is true, and base.Dispose
            // then releases the child controls.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for designer support.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle alternatingCellStyle = new DataGridViewCellStyle();
            this.m_DataGridViewLEDChoice = new DataGridView();
            this.m_ButtonOK = new Button();
            this.m_ButtonCancel = new Button();
            ((ISupportInitialize)this.m_DataGridViewLEDChoice).BeginInit();
            this.SuspendLayout();

            // m_DataGridViewLEDChoice
            this.m_DataGridViewLEDChoice.AllowUserToAddRows = false;
            this.m_DataGridViewLEDChoice.AllowUserToDeleteRows = false;
            this.m_DataGridViewLEDChoice.AllowUserToResizeRows = false;
            alternatingCellStyle.BackColor = Color.Gainsboro;
            this.m_DataGridViewLEDChoice.AlternatingRowsDefaultCellStyle = alternatingCellStyle;
            this.m_DataGridViewLEDChoice.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.m_DataGridViewLEDChoice.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_DataGridViewLEDChoice.Location = new Point(6, 6);
            this.m_DataGridViewLEDChoice.Name = "m_DataGridViewLEDChoice";
            this.m_DataGridViewLEDChoice.RowHeadersVisible = false;
            this.m_DataGridViewLEDChoice.Size = new Size(137, 208);
            this.m_DataGridViewLEDChoice.TabIndex = 0;

            // m_ButtonOK
            this.m_ButtonOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.m_ButtonOK.DialogResult = DialogResult.OK;
            this.m_ButtonOK.Location = new Point(149, 6);
            this.m_ButtonOK.Name = "m_ButtonOK";
            this.m_ButtonOK.Size = new Size(75, 23);
            this.m_ButtonOK.TabIndex = 1;
            this.m_ButtonOK.Text = "&OK";
            this.m_ButtonOK.UseVisualStyleBackColor = true;

            // m_ButtonCancel
            this.m_ButtonCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.m_ButtonCancel.DialogResult = DialogResult.Cancel;
            this.m_ButtonCancel.Location = new Point(149, 35);
            this.m_ButtonCancel.Name = "m_ButtonCancel";
            this.m_ButtonCancel.Size = new Size(75, 23);
            this.m_ButtonCancel.TabIndex = 2;
            this.m_ButtonCancel.Text = "&Cancel";
            this.m_ButtonCancel.UseVisualStyleBackColor = true;

            // DlgUCLEDSettings
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.m_ButtonCancel);
            this.Controls.Add(this.m_ButtonOK);
            this.Controls.Add(this.m_DataGridViewLEDChoice);
            this.MinimumSize = new Size(230, 220);
            this.Name = "DlgUCLEDSettings";
            this.Padding = new Padding(3);
            this.Size = new Size(230, 220);
            ((ISupportInitialize)this.m_DataGridViewLEDChoice).EndInit();
            this.ResumeLayout(false);
        }
    }
}
