/*
 * Displays compatibility notes for a project in a read-only rich text box. The parameterised
 * constructor loads an XML definition file from the project's folder into _xmlDoc, and LoadInfo
 * then walks the project's compatibility items. For each item it writes the file name and then one
 * coloured line per key, whose text it looks up in _xmlDoc through HasInfo and GetInfo.
 * _supressInvalidItems, shared by those lookups, decides whether keys without an entry are hidden
 * or shown as a red "Cannot find" line. A Ctrl-click on the warning icon flips that flag and
 * rebuilds the text.
 */
#region using

using System;
using System.Windows.Forms;
using System.IO;
using System.Globalization;
using System.Xml;
using System.Runtime.InteropServices;
using Solnolia.Controls.Configuration;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Solnolia.JVWorkspaceModel.VersionCompatibility;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Components.KeyboardHandling;

#endregion

namespace Solnolia.JVWorkspaceView.Dialogs
{
    /// <summary>
    /// Dialog to display compatibilty information.
    /// </summary>
    public class DlgShowCompatibilityInfo : StorableForm
    {
        #region Members

        /// <summary>
        /// Null when the designer constructor is used or a null project is passed; LoadInfo then
        /// writes nothing.
        /// </summary>
        private readonly JVProjectItem _project = null;
        /// <summary>
        /// Stays empty unless loading succeeded, so DocumentElement is null and HasInfo returns
        /// false for every key.
        /// </summary>
        private readonly XmlDocument _xmlDoc = new XmlDocument();
        /// <summary>
        /// True hides keys that have no entry in the XML; pictureAttention_Click flips it.
        /// </summary>
        private bool _supressInvalidItems = true;

        #endregion // Members


        #region Constructor / Destructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public DlgShowCompatibilityInfo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="project">Current project.</param>
        public DlgShowCompatibilityInfo(JVProjectItem project)
        {
            InitializeComponent();
            _project = project;
            if (_project == null)
                return;

            // Tab stops in pixels, used by the "\t" indentation that InsertKeyItem writes.
            rtbInfo.SelectionTabs = new int[] { 10, 20, 30, 40 };

            // The definition file sits beside the project file, under a fixed name.
            string sInfoPath = Path.GetDirectoryName(_project.ProjectPath) +
               "/CompatibilityInfo.xml";

            // On a missing or unreadable file the dialog shows only the error text, because
            // LoadInfo is never reached.
            if (!File.Exists(sInfoPath))
            {
                rtbInfo.SelectionColor = System.Drawing.Color.DarkRed;
                rtbInfo.AppendText("Cannot find the definition-file for Compatibility-Informations!\n");
                return;
            }

            try
            {
                _xmlDoc.Load(sInfoPath);

                // A document without a root element is turned into an exception so it gets the
                // same message as a parse error.
                if (_xmlDoc.DocumentElement == null)
                    throw new System.Exception("Invalid xml-document");
            }
            catch (System.Exception ex)
            {
                rtbInfo.SelectionColor = System.Drawing.Color.DarkRed;
                rtbInfo.AppendText("The definition-file for Compatibility-Informations has an invalid content!\n" + ex.Message);
                return;
            }

            LoadInfo();
        }

        #endregion // Constructor


        #region Methods

        private void OnLoad(object sender, EventArgs e)
        {
            HideCaret(rtbInfo.Handle);
            // _project is only set by the parameterised constructor. With the designer
            // constructor, or a null project, the title stays as it is. TrimEnd removes a
            // trailing "*" from the name before it goes into the title.
            if (_project != null)
                Text = Text + ": " + _project.Name.TrimEnd('*');
        }


        /// <summary>
        /// Clears the box before writing, so calling it again after the flag flips replaces the old
        /// text instead of adding to it.
        /// </summary>
        protected void LoadInfo()
        {
            rtbInfo.Clear();

            if (_project == null)
                return;

            foreach (CompatibilityItem item in _project.CompatibilityHandler.Items)
            {
                InsertFilePath(item.FileName);
                bool bAtLeatsOneKey = false;

                foreach (CompatibilityKey key in item.Keys)
                {
                    // The "- " bullet is written only when an item has more than one key.
                    if (InsertKeyItem(key, item.Keys.Count > 1) == true)
                        bAtLeatsOneKey = true;
                }

                // If no Items are defined –> insert general desciption
                if (bAtLeatsOneKey == false)
                {
                    // With no key written, a default CompatibilityKey is tried; if it also has no
                    // entry while suppression is on, the item shows only its file name and a blank
                    // line.
                    var keyItem = new CompatibilityKey(0, 0, "/");
                    InsertKeyItem(keyItem, false);
                }

                rtbInfo.AppendText("\n");
            }
        }


        private void InsertFilePath(string sFileName)
        {
            rtbInfo.SelectionColor = System.Drawing.Color.Black;
            rtbInfo.AppendText(sFileName + "\n");
        }


        /// <summary>
        /// Returns false without writing anything when suppression is on and the key has no entry;
        /// in every other case it writes and returns true.
        /// </summary>
        private bool InsertKeyItem(CompatibilityKey keyItem, bool bAddNumerationChar)
        {
            if (_supressInvalidItems == true && HasInfo(keyItem.Key) == false)
                return false;

            if (bAddNumerationChar == true)
            {
                rtbInfo.SelectionColor = System.Drawing.Color.Black;
                rtbInfo.AppendText("\t- ");
            }

            // Stays a tab only when no label is written, because the "Warning: " and "Attention: "
            // labels already end in a space.
            string sSeparator = "\t";

            // Any relevance other than 1 or 2 writes no label.
            switch (keyItem.Relevance)
            {
                case 1:
                    rtbInfo.SelectionColor = System.Drawing.Color.DarkRed;
                    rtbInfo.AppendText("\tWarning: ");
                    sSeparator = "";
                    break;
                case 2:
                    rtbInfo.SelectionColor = System.Drawing.Color.Red;
                    // The font is saved and restored so that only the label is bold, not the text
                    // that follows.
                    System.Drawing.Font fontTmp = rtbInfo.SelectionFont;

                    rtbInfo.SelectionFont = new System.Drawing.Font(rtbInfo.SelectionFont, System.Drawing.FontStyle.Bold);
                    rtbInfo.AppendText("\tAttention: ");

                    rtbInfo.SelectionFont = fontTmp;
                    sSeparator = "";
                    break;
            }

            string sInfo = "";

            // INFOTYPE.none writes no text at all.
            switch (GetInfo(keyItem.Key, ref sInfo))
            {
                case INFOTYPE.user:
                    rtbInfo.SelectionColor = System.Drawing.Color.Blue;
                    rtbInfo.AppendText(sSeparator + sInfo + "\n");
                    break;
                case INFOTYPE.developer:
                    rtbInfo.SelectionColor = System.Drawing.Color.Red;
                    rtbInfo.AppendText(sSeparator + sInfo + "\n");
                    break;
            }
            return true;
        }


        protected bool HasInfo(int nKey)
        {
            return (_xmlDoc.DocumentElement != null &&
                    _xmlDoc.DocumentElement.SelectSingleNode("Items/Item[@Key=" + nKey.ToString(CultureInfo.InvariantCulture) + "]") != null);
        }


        /// <summary>
        /// Throws if sInfo is null. With no document it returns user with empty text. A missing
        /// entry gives none when suppression is on, or otherwise a developer message. A found entry
        /// has its line breaks turned into spaces, so each entry stays on one line.
        /// </summary>
        protected INFOTYPE GetInfo(int nKey, ref string sInfo)
        {
            if (sInfo == null)
                throw new ArgumentNullException(nameof(sInfo));

            sInfo = "";

            if (_xmlDoc.DocumentElement != null)
            {
                XmlNode xmlNode = _xmlDoc.DocumentElement.SelectSingleNode("Items/Item[@Key=" + nKey.ToString(CultureInfo.InvariantCulture) + "]");

                if (xmlNode == null)
                {
                    if (_supressInvalidItems == true)
                        return INFOTYPE.none;

                    sInfo = "Cannot find Informations for Key " + nKey.ToString(CultureInfo.InvariantCulture);
                    return INFOTYPE.developer;
                }

                sInfo = JVConvert.toString(xmlNode.InnerText).Replace('\n', ' ').Replace('\r', ' ').Trim();
            }
            return INFOTYPE.user;
        }


        /// <summary>
        /// Only a click with Ctrl held counts; the text is rebuilt at once under the new flag.
        /// </summary>
        private void pictureAttention_Click(object sender, EventArgs e)
        {
            if (Keyboard.IsKeyDown(Keys.ControlKey) == true)
            {
                _supressInvalidItems = !_supressInvalidItems;
                LoadInfo();
            }
        }

        #endregion // Methods


        #region External library funtions

        /// <summary>
        /// Win32 HideCaret, used in OnLoad so that the read-only box shows no text cursor.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern long HideCaret(IntPtr hwnd);

        #endregion // External library funtions


        #region Auto generated code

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


        #region Designer generated code


        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            btnOK = new Button();
            label1 = new Label();
            pictureAttention = new PictureBox();
            rtbInfo = new RichTextBox();
            ((System.ComponentModel.ISupportInitialize)pictureAttention).BeginInit();
            SuspendLayout();
            // 
            // btnOK
            // 
            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new System.Drawing.Point(540, 276);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(91, 25);
            btnOK.TabIndex = 21;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            label1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            label1.Location = new System.Drawing.Point(52, 13);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(579, 33);
            label1.TabIndex = 23;
            label1.Text = "The project has been createtd with an higher application version than the one you are using. If You are going to modify and save documents, you may loose some informations. ";
            // 
            // pictureAttention
            // 
            pictureAttention.Image = Properties.Resources.warning;
            pictureAttention.Location = new System.Drawing.Point(14, 11);
            pictureAttention.Name = "pictureAttention";
            pictureAttention.Size = new System.Drawing.Size(32, 32);
            pictureAttention.SizeMode = PictureBoxSizeMode.AutoSize;
            pictureAttention.TabIndex = 24;
            pictureAttention.TabStop = false;
            pictureAttention.Click += pictureAttention_Click;
            // 
            // rtbInfo
            // 
            rtbInfo.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            rtbInfo.BackColor = System.Drawing.SystemColors.Window;
            rtbInfo.Location = new System.Drawing.Point(14, 50);
            rtbInfo.Name = "rtbInfo";
            rtbInfo.ReadOnly = true;
            rtbInfo.Size = new System.Drawing.Size(617, 220);
            rtbInfo.TabIndex = 26;
            rtbInfo.TabStop = false;
            rtbInfo.Text = "";
            // 
            // DlgShowCompatibilityInfo
            // 
            AcceptButton = btnOK;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(643, 313);
            Controls.Add(rtbInfo);
            Controls.Add(pictureAttention);
            Controls.Add(label1);
            Controls.Add(btnOK);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DlgShowCompatibilityInfo";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Document Compatibility";
            Load += OnLoad;
            ((System.ComponentModel.ISupportInitialize)pictureAttention).EndInit();
            ResumeLayout(false);
            PerformLayout();

        }
        #endregion


        /// <summary>
        /// Enum for diffrent type of information which can be displayed.
        /// </summary>
        protected enum INFOTYPE
        {
            /// <summary>
            /// none: nothing is written; user: blue entry text; developer: red "Cannot find"
            /// message.
            /// </summary>
            none,
            user,
            developer
        }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private Button btnOK;
        private Label label1;
        private PictureBox pictureAttention;
        private RichTextBox rtbInfo;


        #endregion // Auto generated code
    }
}
