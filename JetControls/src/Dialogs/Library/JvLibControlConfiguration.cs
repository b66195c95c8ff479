/*
 * Lets the user edit a library component that is either a directory or a control. OnLoad copies
 * the component's fields into the form, fills a tree combo with the libraries and selects the
 * current parent, and makes the fields read-only when the library is read-only. The TextChanged
 * handlers write trimmed name, author, company and user type straight back into the component and
 * mirror each change in the default keyword list. On Save the names are validated, NewParent is
 * taken from the tree combo's text, and the name is written into a control's XML. Component must
 * be set before the form loads, because OnLoad dereferences it.
 */
namespace Solnolia.Controls.Dialogs.Library
{
    using System;
    using System.Linq;
    using System.Windows.Forms;
    using Common.Components.Extensions;
    using Configuration;
    using Solnolia.Common.Contracts.Enum;
    using Solnolia.Common.JetViewSystem.Library.DataClasses;
    using Solnolia.Common.JetViewSystem.Library.LibraryManager;
    using Solnolia.Controls.UserControls.Library;
    using Solnolia.Controls.Utilities.Library;
    using Solnolia.JVWorkspaceModel;
    
    public partial class JvLibControlConfiguration : StorableForm
    {
        /// <summary>
        /// Created in OnLoad, so it stays null until the form has loaded; ButtonOkClick reads its
        /// Text.
        /// </summary>
        private ComboBoxTree ComboBoxTree { get; set; }

        public LibMgrViewState LibMgrViewState { get; set; }
        public JVLibComponent Component { private get; set; }
        /// <summary>
        /// Directory and Control are casts of Component, so a Component that is neither subtype
        /// makes both of them null.
        /// </summary>
        JVLibDirectory Directory
        {
            get { return Component as JVLibDirectory; }
        }
        JVLibControl Control
        {
            get { return Component as JVLibControl; }
        }
        public JVLibComposite NewParent { get; set; }

        public bool IsAddNewObjectToLibrary { private get; set; }

        public JvLibControlConfiguration()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // These fields are filled before the TextChanged handlers are attached further down,
            // so loading them neither rewrites the component nor touches the keyword list.
            textBoxComponentName.Text = Component.Name;
            textBoxAuthor.Text = Component.Author;
            textBoxCompany.Text = Component.Company;
            // Example: "  a\t\tb\n\nc " trims to "a\t\tb\n\nc", splits on the delimiters with
            // empty entries removed into a, b and c, and comes back as those three lines, each
            // ended by Environment.NewLine. Ordinary spaces are not delimiters, so spaces inside a
            // line survive.
            textBoxControlDescription.Text = TrimMultiLineTextToString(Component.Description);

            listBoxDefaultKW.Items.AddRange(Component.DefaultKeywords.ToArray());

            var sb = new System.Text.StringBuilder();
            // One keyword per line, with blank ones skipped; ButtonOkClick splits on the same line
            // separator when it reads them back.
            foreach (string kw in Component.UserKeywords.Where(kw => !string.IsNullOrWhiteSpace(kw)))
            {
                sb.AppendLine(kw);
            }
            textBoxUserKW.Text = sb.ToString();

            // Each of these returns at once unless Component is of its subtype, so at most one of
            // them acts.
            HandleControlProperties();
            HandleDirectoryProperties();

            textBoxComponentName.TextChanged += TextBoxComponentNameTextChanged;
            textBoxAuthor.TextChanged        += TextBoxAuthorTextChanged;
            textBoxCompany.TextChanged       += TextBoxCompanyTextChanged;

            ComboBoxTree = new ComboBoxTree(LibMgrViewState, tableLayoutPanel1, new DragNDropHandler(LibMgrViewState), new ClipboardHandler(LibMgrViewState), this, null, true)
                               {
                                   Location = new System.Drawing.Point(0, 0),
                                   Name     = "comboBoxTree"
                               };
            // The control is created before it is moved into the placeholder panel, and its width
            // is then matched to that panel.
            ComboBoxTree.CreateControl();
            ComboBoxTree.Parent = ComboBoxTreePanel;
            ComboBoxTree.Width = ComboBoxTreePanel.Width;
            ComboBoxTree.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right))));

            // Adds one root node per library.
            LibraryManager.Instance.Libraries.Execute(library => ComboBoxTree.GetTreeView().Nodes.Add(JVLibTreeView.CreateTreeNode(library)));

            ComboBoxTree.Select(Component.Parent);


            // adjust enablement when library is read-only
            bool readOnly = Component.Library.IsReadOnly;

            textBoxComponentName.ReadOnly = readOnly;
            textBoxUserType.ReadOnly      = readOnly;
            textBoxAuthor.ReadOnly        = readOnly;
            textBoxCompany.ReadOnly       = readOnly;
            textBoxControlDescription.ReadOnly = readOnly;
            textBoxUserKW.ReadOnly        = readOnly;

            // In a read-only library the tree and Save are disabled, while Cancel still closes the
            // dialog.
            ComboBoxTree.Enabled          = !readOnly;
            buttonOK.Enabled              = !readOnly;
        }
        
        private void HandleDirectoryProperties()
        {
            if (Directory == null)
            {
                return;
            }

            // Directories have no picture of their own, so a folder icon is shown, scaled to fit
            // the preview box.
            textBoxUserType.Enabled   = false;
            pictureBoxControl.Image = ScaleToFixedSize(Properties.Resources.folder64.ToBitmap(), pictureBoxControl.ClientSize.Height, pictureBoxControl.ClientSize.Width); 
        }

        private void HandleControlProperties()
        {
            if (Control == null)
            {
                return;
            }

            //Former checks for no image showed only type "filter" or "invertedFilter" for custom icon or base icon. Due to legacy icon functionality, all Blocks (objects) and Diagrams (functions) should be usable as custom icon.
            pictureBoxControl.Image = ScaleToFixedSize(Control.Picture, pictureBoxControl.ClientSize.Height, pictureBoxControl.ClientSize.Width);

            // Disabling the box blocks typing into it, so TextBoxUserTypeTextChanged only runs
            // when code sets the text.
            textBoxUserType.Text      = Control.UserType;
            textBoxUserType.Enabled   = false;

            Text = IsAddNewObjectToLibrary ? "Add object to library" : "Edit object";

            #region check for valid Name and UserType

            // Defaults come from CreateDefaultNameAndUserType, which reads the top-level object in
            // ControlData and falls back to resource strings when an attribute is empty. Both
            // values are added as default keywords if they are not listed yet.
            if (string.IsNullOrEmpty(Control.Name) || string.IsNullOrEmpty(Control.UserType))
            {
                string name, userType;
                if (CreateDefaultNameAndUserType(Control, out name, out userType))
                {
                    // check, if there is a user keyword for the pre-defined name
                    int index = listBoxDefaultKW.Items.IndexOf(name);
                    if (index < 0)
                    {
                        listBoxDefaultKW.Items.Add(name);
                    }

                    index = listBoxDefaultKW.Items.IndexOf(userType);
                    if (index < 0)
                    {
                        listBoxDefaultKW.Items.Add(userType);
                    }

                    if (!string.IsNullOrEmpty(name))
                    {
                        Control.Name    = name;
                        // The name handler is not attached yet, so this assignment does not call
                        // ReplaceDefaultKeyword a second time.
                        textBoxComponentName.Text = name;
                    }

                    if (!string.IsNullOrEmpty(userType))
                    {
                        Control.UserType   = userType;
                        textBoxUserType.Text = userType;
                    }
                }
            }
            #endregion

            textBoxUserType.TextChanged += TextBoxUserTypeTextChanged;
        }

        private void ButtonOkClick(object sender, EventArgs e)
        {
            string error;
            // The Type check runs only if the Name check passes, so error holds the message of the
            // first failure. Setting DialogResult to None keeps the dialog open, overriding
            // buttonOK's DialogResult.OK.
            if (!ComponentNameHandler.IsValidComponentName(textBoxComponentName.Text, "Name", out error) ||
                !ComponentNameHandler.IsValidComponentName(textBoxUserType.Text, "Type", out error))
            {
                MessageBox.Show(this, error, "Attention", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                DialogResult = DialogResult.None;
                return;
            }
            
            NewParent = LibraryManager.Instance.FindCompositeByFullPathName(ComboBoxTree.Text);

            // For a directory Control is null, and SaveDefaultNameAndUserType returns true without
            // doing anything.
            if (!SaveDefaultNameAndUserType(Control, textBoxComponentName.Text, textBoxUserType.Text))
            {
                MessageBox.Show(this, "Cannot save the Control! Some properties are not valid!" + Environment.NewLine + "(e.g. check the Name and Type property!)", "Attention!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                DialogResult = DialogResult.None;
            }

            Component.Description = textBoxControlDescription.Text;
            // Example: "a\r\n\r\nb" gives ["a","b"]. Lines made only of spaces are kept as they
            // are, because nothing is trimmed here.
            Component.UserKeywords = textBoxUserKW.Text.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// A null in either argument is treated as an empty string. If oldKeyword is listed, its
        /// entry is replaced in place; otherwise newKeyword is appended. For example, with an empty
        /// old name the new name is added as a new entry.
        /// </summary>
        private void ReplaceDefaultKeyword(string oldKeyword, string newKeyword)
        {
            if (oldKeyword == null)
            {
                oldKeyword = string.Empty;
            }
            if (newKeyword == null)
            {
                newKeyword = string.Empty;
            }

            int index = listBoxDefaultKW.Items.IndexOf(oldKeyword);
            if (index < 0)
            {
                listBoxDefaultKW.Items.Add(newKeyword);
            }
            else
            {
                listBoxDefaultKW.Items[index] = newKeyword;
            }
        }

        private void TextBoxUserTypeTextChanged(object sender, EventArgs e)
        {
            if (Control == null)
            {
                return;
            }

            // Whitespace-only input is ignored, so clearing the box leaves the model value and the
            // keyword list as they were.
            string newUserType = textBoxUserType.Text.Trim();
            if (string.IsNullOrEmpty(newUserType))
            {
                return;
            }

            ReplaceDefaultKeyword(Control.UserType, newUserType);

            Control.UserType = newUserType;
        }

        private void TextBoxComponentNameTextChanged(object sender, EventArgs e)
        {
            // This runs on every keystroke. With Name "X", typing "a" replaces keyword "X" with
            // "a", then typing "ab" replaces "a" with "ab", so only the latest value stays in the
            // list.
            string newName = textBoxComponentName.Text.Trim();
            if (string.IsNullOrEmpty(newName))
            {
                return;
            }

            ReplaceDefaultKeyword(Component.Name, newName);

            Component.Name = newName;
        }

        private void TextBoxCompanyTextChanged(object sender, EventArgs e)
        {
            string company = textBoxCompany.Text.Trim();
            if (string.IsNullOrEmpty(company))
            {
                return;
            }

            // Follows the same rules as the name handler: the value is trimmed, empty input is
            // ignored, and the keyword list is updated before the model value.
            ReplaceDefaultKeyword(Component.Company, company);

            Component.Company = company;
        }

        private void TextBoxAuthorTextChanged(object sender, EventArgs e)
        {
            string author = textBoxAuthor.Text.Trim();
            if (string.IsNullOrEmpty(author))
            {
                return;
            }

            ReplaceDefaultKeyword(Component.Author, author);

            Component.Author = author;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
