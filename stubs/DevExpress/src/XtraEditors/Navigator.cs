// Stand-in for the DevExpress UI library (XtraEditors): the navigator bar with record buttons and
// custom buttons that a grid shows under its rows.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
    public enum NavigatorButtonType { Custom, First, PrevPage, Prev, Next, NextPage, Last, Append, Remove, Edit, EndEdit, CancelEdit }

    /// <summary>A control whose records a navigator moves through and edits.</summary>
    public interface INavigatableControl
    {
        /// <summary>
        /// The DevExpress interface also has members through which a navigator registers with the
        /// control and asks whether an action is enabled. This stub has only these three, so no
        /// button is ever enabled or disabled by record position. The record text changes only when
        /// a navigator button is clicked or the bar is rebuilt.
        /// </summary>
        void DoAction(NavigatorButtonType type);
        int Position { get; }
        int RecordCount { get; }
    }

    public abstract class NavigatorButtonBase
    {
        private bool enabled = true;
        private bool visible = true;
        private string hint = "";
        private int imageIndex = -1;

        internal NavigatorButtonsBase Owner;

        public abstract NavigatorButtonType ButtonType { get; }

        public bool Enabled
        {
            get => enabled;
            set { enabled = value; Owner?.OnChanged(); }
        }

        public bool Visible
        {
            get => visible;
            set { visible = value; Owner?.OnChanged(); }
        }

        public string Hint
        {
            get => hint;
            set { hint = value; Owner?.OnChanged(); }
        }

        public int ImageIndex
        {
            get => imageIndex;
            set { imageIndex = value; Owner?.OnChanged(); }
        }

        public object Tag { get; set; }
    }

    public class NavigatorButton : NavigatorButtonBase
    {
        private readonly NavigatorButtonType type;

        internal NavigatorButton(NavigatorButtonType type)
        {
            this.type = type;
        }

        public override NavigatorButtonType ButtonType => type;
    }

    public class NavigatorCustomButton : NavigatorButtonBase
    {
        public NavigatorCustomButton()
        {
        }

        public NavigatorCustomButton(int index, int imageIndex, bool enabled, bool visible, string hint, object tag)
        {
            Index = index;
            ImageIndex = imageIndex;
            Enabled = enabled;
            Visible = visible;
            Hint = hint;
            Tag = tag;
        }

        public int Index { get; set; } = -1;

        public override NavigatorButtonType ButtonType => NavigatorButtonType.Custom;
    }

    public class NavigatorCustomButtons : Collection<NavigatorCustomButton>
    {
        private readonly NavigatorButtonsBase owner;

        internal NavigatorCustomButtons(NavigatorButtonsBase owner)
        {
            this.owner = owner;
        }

        public void AddRange(NavigatorCustomButton[] buttons)
        {
            foreach (var button in buttons)
                Add(button);
        }

        protected override void InsertItem(int index, NavigatorCustomButton item)
        {
            item.Owner = owner;
            base.InsertItem(index, item);
            owner.OnChanged();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            owner.OnChanged();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            owner.OnChanged();
        }
    }

    /// <summary>The buttons of a navigator: the record buttons, then the custom buttons.</summary>
    public class NavigatorButtonsBase
    {
        private int updateCount;

        internal NavigatorButtonsBase()
        {
            First = Create(NavigatorButtonType.First);
            PrevPage = Create(NavigatorButtonType.PrevPage);
            Prev = Create(NavigatorButtonType.Prev);
            Next = Create(NavigatorButtonType.Next);
            NextPage = Create(NavigatorButtonType.NextPage);
            Last = Create(NavigatorButtonType.Last);
            Append = Create(NavigatorButtonType.Append);
            Remove = Create(NavigatorButtonType.Remove);
            Edit = Create(NavigatorButtonType.Edit);
            EndEdit = Create(NavigatorButtonType.EndEdit);
            CancelEdit = Create(NavigatorButtonType.CancelEdit);
            CustomButtons = new NavigatorCustomButtons(this);
        }

        private NavigatorButton Create(NavigatorButtonType type) => new NavigatorButton(type) { Owner = this };

        public NavigatorButton First { get; }
        public NavigatorButton PrevPage { get; }
        public NavigatorButton Prev { get; }
        public NavigatorButton Next { get; }
        public NavigatorButton NextPage { get; }
        public NavigatorButton Last { get; }
        public NavigatorButton Append { get; }
        public NavigatorButton Remove { get; }
        public NavigatorButton Edit { get; }
        public NavigatorButton EndEdit { get; }
        public NavigatorButton CancelEdit { get; }
        public NavigatorCustomButtons CustomButtons { get; }

        /// <summary>An ImageList or ImageCollection whose images custom buttons show by ImageIndex.</summary>
        public object ImageList { get; set; }

        internal event EventHandler Changed;

        internal ControlNavigator Navigator;

        /// <summary>Clicks <paramref name="button"/> as the user would.</summary>
        public void DoClick(NavigatorButtonBase button) => Navigator?.PerformClick(button);

        internal NavigatorButtonBase[] All => new NavigatorButtonBase[] { First, PrevPage, Prev, Next, NextPage, Last, Append, Remove, Edit, EndEdit, CancelEdit }
            .Concat(CustomButtons).ToArray();

        public void BeginUpdate() => updateCount++;

        public void EndUpdate()
        {
            if (--updateCount <= 0)
            {
                updateCount = 0;
                OnChanged();
            }
        }

        internal void OnChanged()
        {
            if (updateCount == 0)
                Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class NavigatorButtons : NavigatorButtonsBase
    {
    }

    public class NavigatorButtonClickEventArgs : EventArgs
    {
        public NavigatorButtonClickEventArgs(NavigatorButtonBase button)
        {
            Button = button;
        }

        public NavigatorButtonBase Button { get; }
        public bool Handled { get; set; }
    }

    public delegate void NavigatorButtonClickEventHandler(object sender, NavigatorButtonClickEventArgs e);

    /// <summary>
    /// A bar of navigator buttons. A click raises ButtonClick; unless a handler sets Handled, a
    /// record button then runs its action on NavigatableControl.
    /// </summary>
    [DesignerCategory("code")]
    public class ControlNavigator : Control
    {
        private readonly ToolStrip strip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Dock = DockStyle.Fill, CanOverflow = false };
        private readonly ToolStripLabel positionLabel = new ToolStripLabel();

        public ControlNavigator()
        {
            Buttons = new NavigatorButtons { Navigator = this };
            Buttons.Changed += (s, e) => Rebuild();
            Controls.Add(strip);
            Height = 24;
            Rebuild();
        }

        public NavigatorButtons Buttons { get; }

        public NavigatorCustomButtons CustomButtons => Buttons.CustomButtons;

        /// <summary>Format of the record text, "{0}" the current and "{1}" the total record.</summary>
        public string TextStringFormat { get; set; } = "Record {0} of {1}";

        public bool ShowToolTips { get; set; } = true;

        public INavigatableControl NavigatableControl { get; set; }

        public event NavigatorButtonClickEventHandler ButtonClick;

        /// <summary>Clicks <paramref name="button"/> as the user would.</summary>
        public void PerformClick(NavigatorButtonBase button)
        {
            var e = new NavigatorButtonClickEventArgs(button);
            ButtonClick?.Invoke(this, e);
            if (!e.Handled && button.ButtonType != NavigatorButtonType.Custom)
                NavigatableControl?.DoAction(button.ButtonType);
            UpdatePosition();
        }

        internal void UpdatePosition()
        {
            var control = NavigatableControl;
            positionLabel.Text = control == null ? "" : string.Format(TextStringFormat ?? "", control.Position + 1, control.RecordCount);
        }

        private void Rebuild()
        {
            strip.Items.Clear();
            var images = Buttons.ImageList as ImageList;
            var collection = Buttons.ImageList as ImageCollection;
            foreach (var button in Buttons.All.Where(b => b.Visible))
            {
                Image image = null;
                if (button.ImageIndex >= 0)
                    image = images != null && button.ImageIndex < images.Images.Count ? images.Images[button.ImageIndex]
                        : collection != null && button.ImageIndex < collection.Images.Count ? collection.Images[button.ImageIndex] : null;
                var item = new ToolStripButton(image == null ? Symbol(button) : "", image)
                {
                    Enabled = button.Enabled,
                    ToolTipText = button.Hint,
                    AutoToolTip = false,
                    Tag = button
                };
                item.Click += (s, e) => PerformClick((NavigatorButtonBase)((ToolStripItem)s).Tag);
                strip.Items.Add(item);
                if (button.ButtonType == NavigatorButtonType.Prev)
                    strip.Items.Add(positionLabel);
            }
            if (!strip.Items.Contains(positionLabel))
                strip.Items.Add(positionLabel);
            strip.ShowItemToolTips = ShowToolTips;
            UpdatePosition();
        }

        /// <summary>
        /// When a button has no image, this stub shows a text symbol (or, for custom buttons, the
        /// hint or "?") in its place. DevExpress draws skin glyphs for the record buttons instead.
        /// </summary>
        private static string Symbol(NavigatorButtonBase button)
        {
            switch (button.ButtonType)
            {
                case NavigatorButtonType.First: return "|<";
                case NavigatorButtonType.PrevPage: return "<<";
                case NavigatorButtonType.Prev: return "<";
                case NavigatorButtonType.Next: return ">";
                case NavigatorButtonType.NextPage: return ">>";
                case NavigatorButtonType.Last: return ">|";
                case NavigatorButtonType.Append: return "+";
                case NavigatorButtonType.Remove: return "-";
                case NavigatorButtonType.Edit: return "\u270E";
                case NavigatorButtonType.EndEdit: return "\u2713";
                case NavigatorButtonType.CancelEdit: return "\u2717";
                default: return string.IsNullOrEmpty(button.Hint) ? "?" : button.Hint;
            }
        }
    }
}
