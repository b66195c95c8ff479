/*
 * Lets the user edit a post-step command, with a collapsible list of macros below the text box.
 * The constructor finds the project by its path and seeds both Command and the text box. OnLoad
 * collapses the macro panel and fills the list with the macros the model offers for that project.
 * Double-click or Insert pastes the selected macro into the text, and OK copies the text into
 * Command.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Solnolia.Controls.Configuration;

namespace Solnolia.Controls.Dialogs
{
    /// <summary>
    /// dialog to define input for post step command
    /// </summary>
    public partial class DlgDefinePostStepCommand : StorableForm
    {
        #region Fields

        private readonly JVProjectItem _projectItem;

        #endregion

        #region Properties

        private string HeaderText { get; set; }

        #endregion

		/// <summary>
		/// The caption is kept in HeaderText and only applied in OnLoad, where it replaces the
		/// designer's caption.
		/// </summary>
		public DlgDefinePostStepCommand(string sHeaderText, string projectPath, string command)
        {
            HeaderText = sHeaderText;
            InitializeComponent();
            ShowInTaskbar = false;
            
            _projectItem = Model.Instance.WorkspaceItem.FindProjectByPath(projectPath);
            // Command keeps the incoming value unless OK is clicked, so after Cancel the caller
            // reads back the original command.
            Command = command;
            _textBoxCommand.Text = command;
        }

        public string Command { get; private set; }

        #region Events

        protected override void OnLoad(EventArgs e)
        {
            Text = HeaderText;

            base.OnLoad(e);
            
            // The designer leaves the panel expanded, so this collapses it and shrinks the form by
            // SplitterDistance (103 with the designer values).
            if (!_splitContainer.Panel2Collapsed)
                ToggleSplitterPanel2CollapsedState();

            // Each key fills the Macro column and becomes the item's Text used when pasting; each
            // value fills the Value column.
            var dictionaryProcessVariables = Model.Instance.GetAvailableProcessMacros(_projectItem, false);
            
            foreach (var keyValuePair in dictionaryProcessVariables)
            {
                var listViewItem = new ListViewItem(new[]
                                                       {
                                                           keyValuePair.Key,
                                                           keyValuePair.Value
                                                       });
                _listViewMacros.Items.Add(listViewItem);
            }

            EnableDisableButtonInsertMacro();
        }

        private void EnableDisableButtonInsertMacro()
        {
            _buttonInsertMacro.Enabled = _listViewMacros.SelectedItems.Count > 0;
        }

        private void ListViewMacrosDoubleClick(object sender, EventArgs e)
        {
            PasteCurrentSelectedItemInTextControl();
        }

        private void ButtonInsertMacroClick(object sender, EventArgs e)
        {
            PasteCurrentSelectedItemInTextControl();
        }

        /// <summary>
        /// MultiSelect is off, so at most one item is selected. The model turns the macro name into
        /// its command-line form, which Paste inserts at the caret or over any selected text.
        /// </summary>
        private void PasteCurrentSelectedItemInTextControl()
        {
            if (_listViewMacros.SelectedItems.Count == 0)
                return;

            var listViewItem = _listViewMacros.SelectedItems[0];
            
            var text = Model.Instance.GetMacroAsCommandlineParam(listViewItem.Text);
            
            _textBoxCommand.Paste(text);
        }

        private void ButtonOkClick(object sender, EventArgs e)
        {
            Command = _textBoxCommand.Text;
            DoClose();
        }

        private void ButtonCancelClick(object sender, EventArgs e)
        {
            DoClose();
        }

        /// <summary>
        /// Re-expanding first adds back the height OnLoad subtracted, so the form closes at its
        /// expanded size.
        /// </summary>
        private void DoClose()
        {
            if (_splitContainer.Panel2Collapsed)
                ToggleSplitterPanel2CollapsedState();

            Close();
        }

        private void ButtonShowHideMacrosClick(object sender, EventArgs e)
        {
            ToggleSplitterPanel2CollapsedState();
        }

        /// <summary>
        /// The splitter distance is read before the state changes, e.g. 103: expanding adds 103 to
        /// the form height and collapsing subtracts it, so toggles balance out.
        /// </summary>
        private void ToggleSplitterPanel2CollapsedState()
        {
            var listViewHeight = _splitContainer.SplitterDistance;

            if (_splitContainer.Panel2Collapsed)
            {
                _splitContainer.Panel2Collapsed = false;
                _buttonShowHideMacros.Text = @"Macros <<";
                _listViewMacros.Focus();

                // Selecting the first item raises ItemSelectionChanged, which enables Insert; an
                // empty list leaves it disabled.
                if (_listViewMacros.SelectedItems.Count == 0 &&
                    _listViewMacros.Items.Count != 0)
                {
                    _listViewMacros.Items[0].Selected = true;
                }

                Size = new Size(Size.Width, Size.Height + listViewHeight);
            }
            else
            {
                _splitContainer.Panel2Collapsed = true;
                _buttonShowHideMacros.Text = @"Macros >>";           
                Size = new Size(Size.Width, Size.Height - listViewHeight);        
            }

            _buttonInsertMacro.Visible = !_splitContainer.Panel2Collapsed;
        }

        /// <summary>
        /// Also fires on deselection, so Insert is disabled again when nothing is selected.
        /// </summary>
        private void ListViewMacrosItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            EnableDisableButtonInsertMacro();
        }

        #endregion
    }
}
