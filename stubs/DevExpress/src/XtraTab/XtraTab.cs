// Stand-in for the DevExpress UI library (XtraTab): a tab control whose page changes can be
// cancelled, built on the WinForms TabControl.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraTab
{
    /// <summary>
    /// Tab pages and a tab control that turn WinForms tab selection into change events. OnSelecting
    /// raises SelectedPageChanging and copies its Cancel back, so a handler can keep the current
    /// page. OnSelectedIndexChanged raises SelectedPageChanged with the page it last tracked as
    /// previous. A page set as SelectedTabPage before it is added is selected once OnControlAdded
    /// sees it.
    /// </summary>
    [DesignerCategory("code")]
    public class XtraTabPage : TabPage
    {
        public XtraTabPage()
        {
            UseVisualStyleBackColor = true;
        }

        public bool PageEnabled
        {
            get => Enabled;
            set => Enabled = value;
        }
    }

    public class TabPageChangedEventArgs : EventArgs
    {
        public TabPageChangedEventArgs(XtraTabPage prevPage, XtraTabPage page)
        {
            PrevPage = prevPage;
            Page = page;
        }

        public XtraTabPage PrevPage { get; }
        public XtraTabPage Page { get; }
    }

    public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);

    public class TabPageChangingEventArgs : TabPageChangedEventArgs
    {
        public TabPageChangingEventArgs(XtraTabPage prevPage, XtraTabPage page) : base(prevPage, page)
        {
        }

        public bool Cancel { get; set; }
    }

    public delegate void TabPageChangingEventHandler(object sender, TabPageChangingEventArgs e);

    /// <summary>Tab pages; SelectedPageChanging may cancel a change, SelectedPageChanged follows it.</summary>
    [DesignerCategory("code")]
    public class XtraTabControl : TabControl, ISupportInitialize
    {
        private XtraTabPage pendingPage;
        private XtraTabPage previousPage;

        public XtraTabPage SelectedTabPage
        {
            get => SelectedTab as XtraTabPage;
            set
            {
                if (value != null && !TabPages.Contains(value))
                    pendingPage = value;
                else
                    SelectedTab = value;
            }
        }

        public int SelectedTabPageIndex
        {
            get => SelectedIndex;
            set => SelectedIndex = value;
        }

        public event TabPageChangingEventHandler SelectedPageChanging;

        public event TabPageChangedEventHandler SelectedPageChanged;

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control == pendingPage)
            {
                pendingPage = null;
                SelectedTab = (TabPage)e.Control;
            }
            if (previousPage == null)
                previousPage = SelectedTabPage;
        }

        protected override void OnSelecting(TabControlCancelEventArgs e)
        {
            base.OnSelecting(e);
            if (e.Cancel)
                return;
            var args = new TabPageChangingEventArgs(previousPage, e.TabPage as XtraTabPage);
            SelectedPageChanging?.Invoke(this, args);
            e.Cancel = args.Cancel;
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            var page = SelectedTabPage;
            var previous = previousPage;
            previousPage = page;
            SelectedPageChanged?.Invoke(this, new TabPageChangedEventArgs(previous, page));
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
