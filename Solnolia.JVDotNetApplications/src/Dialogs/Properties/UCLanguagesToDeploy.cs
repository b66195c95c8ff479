/*
 * Shows the project languages in a grid with a Deploy checkbox on each row and turns the unchecked
 * rows back into a comma-separated list of locale IDs. SetData splits the current exclusion string
 * into a lookup and adds one row per language, checking the box unless that language's locale ID
 * is in the lookup. The default language is checked and locked whatever the string says.
 * ReadLanguagesNotToDeploy later walks the rows, then stores and returns the IDs whose box is
 * cleared.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Solnolia.JVWorkspaceModel.ResourceManagement;

namespace Solnolia.JVDotNetApplications.Dialogs.Properties
{
    [ComVisible(false)]
    internal class UCLanguagesToDeploy : UserControl
    {
        #region Properties
        public sealed override string Text
        {
            get => base.Text;
            set => base.Text = value;
        }
        /// <summary>
        /// Set only by ReadLanguagesNotToDeploy, so it stays null until that method runs.
        /// </summary>
        public string LanguagesNotToDeploy { get; private set; }
        #endregion

        #region Field variables
        /// <summary>
        /// Keys and values hold the same locale ID text, and only the keys are looked up; SetData
        /// replaces the dictionary on each call.
        /// </summary>
        private Dictionary<string, string> _languagesNotToDeployDictionary;
        private IContainer components;
        private DataGridViewCheckBoxColumn Deploy;
        private DataGridViewTextBoxColumn Language;
        private DataGridViewTextBoxColumn LocaleID;
        private DataGridViewTextBoxColumn Default;
        private DataGridView m_DataGridViewLanguagesToDeploy;
        #endregion

        #region Constructor

        public UCLanguagesToDeploy()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            Text = "Select Deploy Languages";
        }
        #endregion

        public void SetData(List<ResourceLanguage> projectLanguages, string strLanguagesNotToDeploy)
        {
            _languagesNotToDeployDictionary = new Dictionary<string, string>();
            AddLanguages2DataGridViewLanguagesToDeploy(projectLanguages, strLanguagesNotToDeploy);
        }
        public string ReadLanguagesNotToDeploy()
        {
            var tempLanguagesNotToDeploy = new StringBuilder();
            foreach (DataGridViewRow row in m_DataGridViewLanguagesToDeploy.Rows)
            {
                // Every row's Deploy cell is set to a bool when the row is added, so a cleared box
                // reads as the text "False".
                if (row.Cells[0].Value.ToString().Equals(false.ToString()))
                {
                    // Cell 2 holds the LocaleId itself. For example, with 1033 and 1031 unchecked
                    // the builder holds "1033,1031," and the trim below gives "1033,1031"; with
                    // every box checked the result is an empty string.
                    tempLanguagesNotToDeploy.Append(row.Cells[2].Value);
                    tempLanguagesNotToDeploy.Append(',');
                }
            }

            LanguagesNotToDeploy = tempLanguagesNotToDeploy.ToString();
            LanguagesNotToDeploy = LanguagesNotToDeploy.TrimEnd(',');

            return LanguagesNotToDeploy;
        }

        #region Helper methods

        private void AddLanguages2DataGridViewLanguagesToDeploy(IEnumerable<ResourceLanguage> projectLanguages, string strLanguagesNotToDeploy)
        {
            // SetData creates the dictionary just before calling this method, so the check passes
            // on that path.
            if (_languagesNotToDeployDictionary == null)
            {
                return;
            }
            // RemoveEmptyEntries keeps a trailing or doubled comma, as in "1033,,1031,", from
            // producing empty keys; an empty string yields no entries.
            var csvProjectLanguages = strLanguagesNotToDeploy.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var strLang in csvProjectLanguages)
            {
                // Dictionary.Add throws an ArgumentException when an ID repeats, as in
                // "1033,1033".
                _languagesNotToDeployDictionary.Add(strLang, strLang);
            }

            foreach (var language in projectLanguages)
            {
                var index = m_DataGridViewLanguagesToDeploy.Rows.Add();
                // Formatting with the invariant culture gives plain digits, e.g. 1031 becomes
                // "1031", so the key matches the text split from the string.
                m_DataGridViewLanguagesToDeploy.Rows[index].Cells[0].Value = !_languagesNotToDeployDictionary.ContainsKey(language.LocaleId.ToString(CultureInfo.InvariantCulture));
                m_DataGridViewLanguagesToDeploy.Rows[index].Cells[1].Value = language.Name + "; " + language.Code;
                m_DataGridViewLanguagesToDeploy.Rows[index].Cells[2].Value = language.LocaleId;
                if (language.IsDefault)
                {
                    m_DataGridViewLanguagesToDeploy.Rows[index].Cells[3].Value = "*";
                    // Forcing the box on and read-only overrides any exclusion listed for the
                    // default language, so its ID never appears in ReadLanguagesNotToDeploy's
                    // result.
                    m_DataGridViewLanguagesToDeploy.Rows[index].Cells[0].Value = true;
                    m_DataGridViewLanguagesToDeploy.Rows[index].Cells[0].ReadOnly = true;
                }
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            m_DataGridViewLanguagesToDeploy = new DataGridView();
            Deploy = new DataGridViewCheckBoxColumn();
            Language = new DataGridViewTextBoxColumn();
            LocaleID = new DataGridViewTextBoxColumn();
            Default = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)m_DataGridViewLanguagesToDeploy).BeginInit();
            SuspendLayout();
            // 
            // m_DataGridViewLanguagesToDeploy
            // 
            m_DataGridViewLanguagesToDeploy.AllowUserToAddRows = false;
            m_DataGridViewLanguagesToDeploy.AllowUserToDeleteRows = false;
            m_DataGridViewLanguagesToDeploy.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = Color.Gainsboro;
            m_DataGridViewLanguagesToDeploy.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            m_DataGridViewLanguagesToDeploy.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = SystemColors.Control;
            dataGridViewCellStyle2.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle2.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            m_DataGridViewLanguagesToDeploy.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            m_DataGridViewLanguagesToDeploy.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            m_DataGridViewLanguagesToDeploy.Columns.AddRange(new DataGridViewColumn[] { Deploy, Language, LocaleID, Default });
            m_DataGridViewLanguagesToDeploy.Dock = DockStyle.Fill;
            m_DataGridViewLanguagesToDeploy.Location = new Point(3, 3);
            m_DataGridViewLanguagesToDeploy.MultiSelect = false;
            m_DataGridViewLanguagesToDeploy.Name = "m_DataGridViewLanguagesToDeploy";
            m_DataGridViewLanguagesToDeploy.RowHeadersVisible = false;
            m_DataGridViewLanguagesToDeploy.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            m_DataGridViewLanguagesToDeploy.Size = new Size(394, 194);
            m_DataGridViewLanguagesToDeploy.StandardTab = true;
            m_DataGridViewLanguagesToDeploy.TabIndex = 0;
            // 
            // Deploy
            // 
            Deploy.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            Deploy.HeaderText = "Deploy";
            Deploy.Name = "Deploy";
            Deploy.Resizable = DataGridViewTriState.False;
            Deploy.SortMode = DataGridViewColumnSortMode.Automatic;
            Deploy.Width = 50;
            // 
            // Language
            // 
            Language.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Language.HeaderText = "Language";
            Language.Name = "Language";
            Language.ReadOnly = true;
            // 
            // LocaleID
            // 
            LocaleID.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleRight;
            LocaleID.DefaultCellStyle = dataGridViewCellStyle3;
            LocaleID.HeaderText = "Locale ID";
            LocaleID.Name = "LocaleID";
            LocaleID.ReadOnly = true;
            LocaleID.Width = 63;
            // 
            // Default
            // 
            Default.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleCenter;
            Default.DefaultCellStyle = dataGridViewCellStyle4;
            Default.HeaderText = "Default";
            Default.Name = "Default";
            Default.ReadOnly = true;
            Default.Resizable = DataGridViewTriState.False;
            Default.SortMode = DataGridViewColumnSortMode.NotSortable;
            Default.Width = 47;
            // 
            // UCLanguagesToDeploy
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Control;
            Controls.Add(m_DataGridViewLanguagesToDeploy);
            MinimumSize = new Size(360, 180);
            Name = "UCLanguagesToDeploy";
            Padding = new Padding(3);
            Size = new Size(400, 200);
            ((ISupportInitialize)m_DataGridViewLanguagesToDeploy).EndInit();
            ResumeLayout(false);
        }
    }
}
