// Stand-in for the DevExpress UI library (Utils.Menu): menu items and pop-up menus that the
// controls show as context menus.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils.Menu
{
    public class DXMenuItem
    {
        public DXMenuItem()
        {
        }

        public DXMenuItem(string caption) : this(caption, null)
        {
        }

        public DXMenuItem(string caption, EventHandler click) : this(caption, click, null)
        {
        }

        public DXMenuItem(string caption, EventHandler click, Image image)
        {
            Caption = caption;
            Image = image;
            if (click != null)
                Click += click;
        }

        public string Caption { get; set; }
        public object Tag { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public bool BeginGroup { get; set; }
        public Image Image { get; set; }
        public Keys Shortcut { get; set; }

        public event EventHandler Click;

        public void GenerateClickEvent()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }

        internal virtual ToolStripItem CreateStripItem()
        {
            var item = new ToolStripMenuItem(Caption, Image) { Enabled = Enabled, Visible = Visible, ShortcutKeys = Shortcut };
            item.Click += (s, e) => GenerateClickEvent();
            return item;
        }
    }

    public class DXMenuCheckItem : DXMenuItem
    {
        public DXMenuCheckItem()
        {
        }

        public DXMenuCheckItem(string caption, bool check) : base(caption)
        {
            Checked = check;
        }

        public bool Checked { get; set; }

        public event EventHandler CheckedChanged;

        internal override ToolStripItem CreateStripItem()
        {
            var item = new ToolStripMenuItem(Caption, Image) { Enabled = Enabled, Visible = Visible, Checked = Checked, CheckOnClick = true };
            item.Click += (s, e) =>
            {
                Checked = item.Checked;
                CheckedChanged?.Invoke(this, EventArgs.Empty);
                GenerateClickEvent();
            };
            return item;
        }
    }

    public class DXMenuItemCollection : Collection<DXMenuItem>
    {
    }

    public class DXSubMenuItem : DXMenuItem
    {
        public DXSubMenuItem()
        {
        }

        public DXSubMenuItem(string caption) : base(caption)
        {
        }

        public DXMenuItemCollection Items { get; } = new DXMenuItemCollection();

        internal override ToolStripItem CreateStripItem()
        {
            var item = new ToolStripMenuItem(Caption, Image) { Enabled = Enabled, Visible = Visible };
            foreach (var child in Items)
            {
                if (child.BeginGroup && item.DropDownItems.Count > 0)
                    item.DropDownItems.Add(new ToolStripSeparator());
                item.DropDownItems.Add(child.CreateStripItem());
            }
            return item;
        }
    }

    public class DXPopupMenu : DXSubMenuItem
    {
        public DXPopupMenu()
        {
        }

        public DXPopupMenu(string caption) : base(caption)
        {
        }

        /// <summary>Shows the items as a context menu of <paramref name="control"/> at <paramref name="point"/>.</summary>
        internal void ShowPopup(Control control, Point point)
        {
            if (Items.Count == 0)
                return;
            var strip = new ContextMenuStrip();
            foreach (var item in Items)
            {
                if (item.BeginGroup && strip.Items.Count > 0)
                    strip.Items.Add(new ToolStripSeparator());
                strip.Items.Add(item.CreateStripItem());
            }
            strip.Closed += (s, e) => control.BeginInvoke(new Action(strip.Dispose));
            strip.Show(control, point);
        }
    }
}
