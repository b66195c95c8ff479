namespace Solnolia.Controls.Dialogs.AddEventISO
{
    partial class UCAddEvent
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            btnOK = new System.Windows.Forms.Button();
            btnCancel = new System.Windows.Forms.Button();
            listViewEvents = new System.Windows.Forms.ListView();
            colID = new System.Windows.Forms.ColumnHeader();
            colName = new System.Windows.Forms.ColumnHeader();
            myToolTip = new System.Windows.Forms.ToolTip(components);
            myTimer = new System.Windows.Forms.Timer(components);
            comboBoxMacros = new System.Windows.Forms.ComboBox();
            label1 = new System.Windows.Forms.Label();
            SuspendLayout();
            // 
            // btnOK
            // 
            btnOK.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            btnOK.Location = new System.Drawing.Point(312, 8);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(75, 25);
            btnOK.TabIndex = 2;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += new System.EventHandler(BtnOkClick);
            // 
            // btnCancel
            // 
            btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(312, 36);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(75, 25);
            btnCancel.TabIndex = 3;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += new System.EventHandler(BtnCancelClick);
            // 
            // listViewEvents
            // 
            listViewEvents.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            listViewEvents.AutoArrange = false;
            listViewEvents.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { colID, colName });
            listViewEvents.FullRowSelect = true;
            listViewEvents.HideSelection = false;
            listViewEvents.LabelWrap = false;
            listViewEvents.Location = new System.Drawing.Point(11, 8);
            listViewEvents.MultiSelect = false;
            listViewEvents.Name = "listViewEvents";
            listViewEvents.ShowItemToolTips = true;
            listViewEvents.Size = new System.Drawing.Size(288, 193);
            listViewEvents.TabIndex = 0;
            listViewEvents.UseCompatibleStateImageBehavior = false;
            listViewEvents.View = System.Windows.Forms.View.Details;
            listViewEvents.DoubleClick += new System.EventHandler(ListViewEventsDoubleClick);
            listViewEvents.MouseLeave += new System.EventHandler(ListViewEventsMouseLeave);
            listViewEvents.MouseMove += new System.Windows.Forms.MouseEventHandler(ListViewEventsMouseMove);
            // 
            // colID
            // 
            colID.Text = "ID";
            colID.Width = 24;
            // 
            // colName
            // 
            colName.Text = "Event";
            colName.Width = 184;
            // 
            // myTimer
            // 
            myTimer.Interval = 1000;
            myTimer.Tick += new System.EventHandler(MyTimerTick);
            // 
            // comboBoxMacros
            // 
            comboBoxMacros.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            comboBoxMacros.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBoxMacros.FormattingEnabled = true;
            comboBoxMacros.Location = new System.Drawing.Point(11, 222);
            comboBoxMacros.Name = "comboBoxMacros";
            comboBoxMacros.Size = new System.Drawing.Size(288, 21);
            comboBoxMacros.Sorted = true;
            comboBoxMacros.TabIndex = 1;
            // 
            // label1
            // 
            label1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(8, 204);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(83, 13);
            label1.TabIndex = 4;
            label1.Text = "&Select A Macro:";
            // 
            // UCAddEvent
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(label1);
            Controls.Add(comboBoxMacros);
            Controls.Add(listViewEvents);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            Name = "UCAddEvent";
            Size = new System.Drawing.Size(399, 255);
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion

        public System.Windows.Forms.Button btnOK;
        public System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ListView listViewEvents;
        private System.Windows.Forms.ColumnHeader colID;
        private System.Windows.Forms.ColumnHeader colName;
        private System.Windows.Forms.ToolTip myToolTip;
        private System.Windows.Forms.Timer myTimer;
        private System.Windows.Forms.ComboBox comboBoxMacros;
        private System.Windows.Forms.Label label1;
    }
}
