/*
 * Lists, when the form loads, every component below Root that matches the keyword set. Each row
 * holds the name, a display path and the keywords, and the component itself is kept in Tag. The
 * caller sets the properties before showing the form; a row equal to SelectedComponent is selected
 * and scrolled into view.
 */
namespace Solnolia.JVDotNetApplications.LibMgrClient.ViewClasses
{
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using Solnolia.Common.Components.Keywords;
    using Solnolia.Common.JetViewSystem.Library.DataClasses;
    using Solnolia.Controls.Utilities.Library;

    /// <summary>
    /// "Keyword set overview": lists the components below Root that match the keyword set, with
    /// their paths and keywords, and selects the component the context menu was opened on.
    /// </summary>
    [ComVisible(false)]
    internal sealed class KeywordSetView : Form
    {
        private ListView _listView;
        private Button _btnClose;

        public LibMgrViewState LibMgrViewState { get; set; }

        public JVLibComposite Root { get; set; }

        public KeywordSet KeywordSet { get; set; }

        public JVLibComponent SelectedComponent { get; set; }

        public string PathSeparator { get; set; }

        public KeywordSetView()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // A null KeywordSet is replaced by an empty one, so the title is always set.
            var keywordSet = KeywordSet ?? new KeywordSet(null);
            Text = "Keyword set: " + keywordSet.GetKeywordString();
            // Without Root the form opens with its title and an empty list.
            if (Root == null)
            {
                return;
            }

            // BeginUpdate and EndUpdate keep the list from repainting once for each added row.
            _listView.BeginUpdate();
            foreach (var component in keywordSet.GetMatchedDescendants<JVLibComponent>(Root))
            {
                string path = component.Path.GetFullPath();
                if (!string.IsNullOrEmpty(PathSeparator))
                {
                    // Paths are built with the library's default delimiter and shown with the
                    // caller's separator; a null or empty separator keeps the default.
                    path = path.Replace(LibraryFileInfo.DefaultComponentPathDelimiter, PathSeparator);
                }
                // The keywords column shows the default keywords first, then the user keywords,
                // joined by ", ".
                var item = new ListViewItem(new[] { component.Name, path, string.Join(", ", component.DefaultKeywords.Concat(component.UserKeywords)) }) { Tag = component };
                _listView.Items.Add(item);
                // Every row whose component equals SelectedComponent is selected, and the list
                // scrolls to show it.
                if (component.Equals(SelectedComponent))
                {
                    item.Selected = true;
                    item.EnsureVisible();
                }
            }
            _listView.EndUpdate();
        }

        private void InitializeComponent()
        {
            _listView = new ListView();
            _btnClose = new Button();
            SuspendLayout();
            // 
            // _listView
            // 
            _listView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _listView.Columns.Add("Name", 150);
            _listView.Columns.Add("Path", 220);
            _listView.Columns.Add("Keywords", 200);
            _listView.FullRowSelect = true;
            _listView.HideSelection = false;
            _listView.Location = new Point(12, 12);
            _listView.Name = "_listView";
            _listView.Size = new Size(600, 300);
            _listView.View = View.Details;
            // 
            // _btnClose
            // 
            _btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _btnClose.DialogResult = DialogResult.OK;
            _btnClose.Location = new Point(537, 320);
            _btnClose.Name = "_btnClose";
            _btnClose.Size = new Size(75, 23);
            _btnClose.Text = "Close";
            // 
            // KeywordSetView
            // 
            AcceptButton = _btnClose;
            CancelButton = _btnClose;
            ClientSize = new Size(624, 355);
            Controls.Add(_listView);
            Controls.Add(_btnClose);
            MinimizeBox = false;
            Name = "KeywordSetView";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(false);
        }
    }
}
