/*
 * Is the search bar of the library client view. The constructor lays out a keyword combo box and a
 * search button above a ComboBoxTree for the scope, then fills the keyword history from the client
 * state. A search can start from the button, the Enter key or picking a history entry; all three
 * run Search. Search stores the keyword, refills the history if it changed, and asks the manager
 * to show the matches below the composite selected in the client state.
 */
namespace Solnolia.JVDotNetApplications.LibMgrClient.ViewClasses
{
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using Solnolia.Common.JetViewSystem.Library.LibraryManager;
    using Solnolia.Controls.UserControls.Library;
    using Solnolia.JVDotNetApplications.LibMgrClient.Classes;
    using Solnolia.JVDotNetApplications.Properties;

    /// <summary>
    /// Upper part of the library client view: the keyword to search for (with its history) and
    /// the search scope, a drop-down tree of the libraries.
    /// </summary>
    [ComVisible(false)]
    internal sealed class SearchView : UserControl
    {
        /// <summary>
        /// The owning client view; it supplies ClientLibraryManager, the element host and the tree
        /// callbacks.
        /// </summary>
        private readonly LibraryClientView _view;
        private TableLayoutPanel _layout;
        private ComboBox _cbSearchFor;
        private Button _btnSearch;

        internal JVLibTreeView TreeView { get; private set; }

        internal ComboBoxTree ComboboxTree { get; private set; }

        /// <summary>
        /// The typed keyword; the "empty" history entry stands for no keyword.
        /// </summary>
        internal string Keyword
        {
            get
            {
                string text = _cbSearchFor.Text;
                // Maps the placeholder back to no keyword: if the text equals EmptyKeywordsText
                // the result is "", otherwise the text as typed.
                return text == ClientLibraryManager.EmptyKeywordsText ? string.Empty : text;
            }
        }

        public SearchView(LibraryClientView view)
        {
            _view = view;
            InitializeComponent();

            var manager = view.ClientLibraryManager;
            ComboboxTree = new ComboBoxTree(manager.ClientState, view.ElementHost, manager.DnDHandler, manager.ClipboardHandler, view, ClientLibraryManager.TreeViewKeywordSet, false)
            {
                Dock = DockStyle.Fill
            };
            // Goes in row 1 from column 1, spanning two columns, so the scope tree lines up under
            // the combo box and the button.
            _layout.Controls.Add(ComboboxTree, 1, 1);
            _layout.SetColumnSpan(ComboboxTree, 2);
            TreeView = ComboboxTree.GetTreeView();

            // Shows the keyword last used, or the placeholder if there was none.
            FillSearchHistory(manager.ClientState.ActualUsedState.Keyword);
        }

        private void FillSearchHistory(string keyword)
        {
            _cbSearchFor.BeginUpdate();
            _cbSearchFor.Items.Clear();
            foreach (string item in _view.ClientLibraryManager.ClientState.SearchForComboBoxItems)
            {
                _cbSearchFor.Items.Add(item);
            }
            _cbSearchFor.EndUpdate();
            // Set after the items are refilled, so a pick from the list is replaced by this
            // keyword. An empty keyword shows EmptyKeywordsText, which Keyword maps back to "".
            _cbSearchFor.Text = string.IsNullOrEmpty(keyword) ? ClientLibraryManager.EmptyKeywordsText : keyword;
        }

        /// <summary>
        /// Stores the keyword in the history and shows the matching components below the
        /// selected search scope.
        /// </summary>
        private void Search()
        {
            var manager = _view.ClientLibraryManager;
            string keyword = Keyword;
            // The history is refilled only when the client state reports a change, and the refill
            // also writes the keyword back into the box.
            if (manager.ClientState.AddSearchForKeyword(keyword))
            {
                FillSearchHistory(keyword);
            }

            // The scope comes from the client state's selected tree path. If no composite matches,
            // the keyword is still stored but no selection is shown.
            var root = LibraryManager.Instance.FindCompositeByFullPathName(manager.ClientState.ActualUsedState.SelectedTreeComponent);
            if (root != null)
            {
                manager.CreateImageViewSelection(root);
            }
        }

        private void BtnSearchClick(object sender, EventArgs e)
        {
            Search();
        }

        private void CbSearchForKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // SuppressKeyPress keeps the Enter key from being handled further by the combo box
                // after the search starts.
                e.SuppressKeyPress = true;
                Search();
            }
        }

        private void CbSearchForSelectionChangeCommitted(object sender, EventArgs e)
        {
            // Deferred with BeginInvoke because while this event is running, the combo box's Text
            // may not yet show the picked entry.
            BeginInvoke(new Action(Search));
        }

        /// <summary>
        /// Three columns: the labels, a stretching middle column (100%) and the button. Two rows of
        /// 28 pixels each, with the scope tree added to the second row in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            _layout = new TableLayoutPanel();
            _cbSearchFor = new ComboBox();
            _btnSearch = new Button();
            var lblSearchFor = new Label();
            var lblSearchScope = new Label();
            _layout.SuspendLayout();
            SuspendLayout();
            // 
            // _layout
            // 
            _layout.ColumnCount = 3;
            _layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            _layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            _layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            _layout.RowCount = 2;
            _layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            _layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            _layout.Dock = DockStyle.Fill;
            _layout.Controls.Add(lblSearchFor, 0, 0);
            _layout.Controls.Add(_cbSearchFor, 1, 0);
            _layout.Controls.Add(_btnSearch, 2, 0);
            _layout.Controls.Add(lblSearchScope, 0, 1);
            // 
            // labels
            // 
            lblSearchFor.AutoSize = true;
            lblSearchFor.Anchor = AnchorStyles.Left;
            lblSearchFor.Text = Resources.JvSearchViewSearchForLabel;
            lblSearchScope.AutoSize = true;
            lblSearchScope.Anchor = AnchorStyles.Left;
            lblSearchScope.Text = Resources.JvSearchViewSearchScopeLabel;
            // 
            // _cbSearchFor
            // 
            _cbSearchFor.Dock = DockStyle.Fill;
            _cbSearchFor.Name = "_cbSearchFor";
            _cbSearchFor.KeyDown += CbSearchForKeyDown;
            _cbSearchFor.SelectionChangeCommitted += CbSearchForSelectionChangeCommitted;
            // 
            // _btnSearch
            // 
            _btnSearch.Name = "_btnSearch";
            _btnSearch.Size = new Size(24, 22);
            _btnSearch.Image = Resources.SearchLetter.ToBitmap();
            _btnSearch.Click += BtnSearchClick;
            // 
            // SearchView
            // 
            Controls.Add(_layout);
            MinimumSize = new Size(180, 58);
            Name = "SearchView";
            Size = new Size(261, 58);
            _layout.ResumeLayout(false);
            _layout.PerformLayout();
            ResumeLayout(false);
        }
    }
}
