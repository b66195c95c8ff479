/*
 * Shows a macro command picker made of three parts: a full command list, a search box that selects
 * the first command whose text starts with what was typed, and a list of recent commands kept in
 * the current user's registry. Typing into either list hands the typed characters to the search
 * box. Return or a double-click closes the owning popup. UpdateRecentCommands only writes the
 * registry, so InitRecentListBox has to run again before the recent list shows the change. Item
 * tooltips show images supplied by OnGetTooltipInfo subscribers, and the layout is rebuilt from
 * the bottom up on every resize.
 */
#region


using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Environment;

using Microsoft.Win32;

#endregion

namespace Solnolia.Controls.UserControls.MacroEditor
{
    /// <summary>
    /// Steuerung zum Editieren der Popup-Commands.
    /// </summary>    
    public partial class CommandSelectorControl : UserControl
    {
        /// <summary>
        /// Wird abgefeuert um die Tooltip für ein Command anzufordern
        /// </summary>
        public delegate void OnGetTooltipInfoHandler(object sender, TooltipInfoEventArgs e);

        /// <summary>
        /// Wird abgefeuert um die Tooltip für ein Command anzufordern
        /// </summary>
        public event OnGetTooltipInfoHandler OnGetTooltipInfo;

        /// <summary>
        /// Characters collected from key presses on either list box. StartSearch also sets them,
        /// and they are copied into the search box once they hold more than one character.
        /// </summary>
        private string _typedChars = "";
        /// <summary>
        /// While true, LBKeyPress collects characters. StartSearch clears it, and so does the
        /// second collected character; after that, typing in the lists is ignored.
        /// </summary>
        private bool _lookAtTypedCharsOfListbox = true;

        /// <summary> 
        /// Konstruktor.
        /// </summary>        
        public CommandSelectorControl()
        {
            this.InitializeComponent();
            this.textEdit.KeyDown += this.TextEditKeyDown;
            this.textEdit.TextChanged += this.TextEditTextChanged;
            // Both list boxes share the same handlers, so Return, Tab, double-click and type-ahead
            // behave the same in the full list and the recent list.
            this.listBoxControl.MouseDoubleClick += this.LBMouseDoubleClick;
            this.listBoxControl.KeyDown += this.LBKeyDown;
            this.listBoxControl.KeyPress += this.LBKeyPress;
            this.listBoxRecent.MouseDoubleClick += this.LBMouseDoubleClick;
            this.listBoxRecent.KeyDown += this.LBKeyDown;
            this.listBoxRecent.KeyPress += this.LBKeyPress;
            // Replaces the designer's placeholder items with the commands stored in the registry.
            this.InitRecentListBox();
        }

        /// <summary>
        /// Suchbegriff für ein Command starten.
        /// </summary>
        /// <param name="sValue">Suchbegriff</param>
        /// <param name="bInvoke">Wird nicht ausgewertet</param>
        public void StartSearch(string sValue, bool bInvoke = true)
        {
            this._typedChars = sValue;
            this._lookAtTypedCharsOfListbox = false;

            // Setting the text raises TextChanged, which already selects the first matching
            // command.
            this.textEdit.Text = this._typedChars;
            // Focus and caret placement run on a one-shot timer about 100 ms later instead of at
            // once. The tick handler disables the timer, so it fires only once.
            var t = new Timer() {Interval = 100, Enabled = true};
            t.Tick += (s, args) =>
                      {
                          t.Enabled = false;
                          this.textEdit.Focus();
                          this.textEdit.SelectionStart = this.textEdit.Text.Length;
                      }
                ;
        }

        private void LBKeyPress(object sender, KeyPressEventArgs e)
        {
            if (!this._lookAtTypedCharsOfListbox)
            {
                return;
            }

            this._typedChars += e.KeyChar.ToString();

            // For example, typing "a" only stores "a". Typing "b" next gives "ab", moves focus to
            // the search box with text "ab" and the caret at the end, and so selects the first
            // command starting with "ab".
            if (this._typedChars.Length > 1)
            {
                this._lookAtTypedCharsOfListbox = false;
                this.textEdit.Focus();
                this.textEdit.Text = this._typedChars;
                this.textEdit.SelectionStart = this.textEdit.Text.Length;
            }
        }

        /// <summary>
        /// TextBox Control.
        /// </summary>
        public TextEdit TextBox
        {
            get { return this.textEdit; }
        }

        /// <summary>
        /// ListBox Control.
        /// </summary>
        public ListBoxControl ListBox
        {
            get { return this.listBoxControl; }
        }

        /// <summary>
        /// ListBox mit allen Commands initielaisieren.
        /// </summary>
        /// <param name="dictCommands">Dictionary</param>
        public void InitListBox(SortedDictionary<string, int> dictCommands)
        {
            // Only the keys are shown, in the dictionary's sorted order; the int values are not
            // used here.
            this.ListBox.Items.Clear();
            foreach (var sValue in dictCommands.Keys)
            {
                this.ListBox.Items.Add(sValue);
            }
        }

        private string RegistryKey
        {
            get
            {
                // Both registry values, RecentMacroCommandLength and RecentMacroCommands, are read
                // and written under this key.
                return "HKEY_CURRENT_USER\\Software\\" + JVEnvironment.RegistryPath + "\\General";
            }
        }

        /// <summary>
        /// Anzahl, der zuletzt verwendeten
        /// Commands auslesen.
        /// </summary>
        /// <returns></returns>
        protected int GetRecentListCount()
        {
            var value = Registry.GetValue(this.RegistryKey, "RecentMacroCommandLength", null);
            if (value != null)
            {
                return JVConvert.toInt(value);
            }

            // If the value is missing, the default of 5 is written, so the first call creates it.
            Registry.SetValue(this.RegistryKey, "RecentMacroCommandLength", 5);
            return 5;
        }

        /// <summary>
        /// ListBox mit den zuletzt verwendeten Commands füllln.
        /// </summary>
        public void InitRecentListBox()
        {
            this.listBoxRecent.Items.Clear();
            var sValue = Registry.GetValue(this.RegistryKey, "RecentMacroCommands", null);
            if (sValue != null)
            {
                // The stored string is the comma-joined list that UpdateRecentCommands writes.
                var list = ((string) sValue).FromStringToList();
                foreach (var s in list)
                {
                    this.listBoxRecent.Items.Add(s);
                }
            }
        }

        /// <summary>
        /// Command wurde ausgeführt.
        /// </summary>
        /// <param name="sCommand">Command</param>
        public void UpdateRecentCommands(string sCommand)
        {
            var list = new List<string>();
            var sValue = Registry.GetValue(this.RegistryKey, "RecentMacroCommands", null);
            if (sValue != null)
            {
                list = ((string) sValue).FromStringToList();
            }

            // The command is removed and then inserted at the front, so a repeated command moves
            // up instead of appearing twice. For example, stored "b,a,c" with command "a" becomes
            // "a,b,c".
            if (list.Contains(sCommand))
            {
                list.Remove(sCommand);
            }

            var iMaxItems = this.GetRecentListCount();
            list.Insert(0, sCommand);

            var iCount = 0;
            var sNewValue = "";
            foreach (var s in list)
            {
                // Only the first iMaxItems entries are joined, which drops the oldest ones. With a
                // maximum of 0 or less, an empty string is written.
                if (iCount >= iMaxItems)
                {
                    break;
                }

                if (sNewValue == "")
                {
                    sNewValue = s;
                }
                else
                {
                    sNewValue = sNewValue + "," + s;
                }

                iCount++;
            }

            Registry.SetValue(this.RegistryKey, "RecentMacroCommands", sNewValue);
        }

        private void BtnClearClick(object sender, EventArgs e)
        {
            // Clearing raises TextChanged, and empty text leaves the current selection as it is.
            this.textEdit.Text = "";
        }

        private void TextEditTextChanged(object sender, EventArgs e)
        {
            if (!(sender is TextEdit textEdit))
            {
                return;
            }

            var sValue = textEdit.Text;
            // The match is a case-insensitive prefix test, and the first item in list order wins.
            // If nothing matches, the selection is left unchanged.
            if (!string.IsNullOrEmpty(sValue))
            {
                var i = 0;
                sValue = sValue.ToLower();
                foreach (string s in this.ListBox.Items)
                {
                    if (s.ToLower().IndexOf(sValue, StringComparison.Ordinal) == 0)
                    {
                        this.ListBox.SelectedIndex = i;
                        return;
                    }

                    i++;
                }
            }
        }

        private void TextEditKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Return closes the popup only when this control sits directly in a
                // PopupContainerControl; anywhere else it does nothing.
                if (this.Parent is PopupContainerControl popup)
                {
                    popup.OwnerEdit.ClosePopup();
                }
            }
            else if (e.KeyCode == Keys.Tab)
            {
                // Tab moves between the search box and the full list; LBKeyDown does the reverse.
                this.listBoxControl.Focus();
            }
        }

        private void LBKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                if (this.Parent is PopupContainerControl popup)
                {
                    popup.OwnerEdit.ClosePopup();
                }
            }
            else if (e.KeyCode == Keys.Tab)
            {
                this.textEdit.Focus();
            }
        }

        private void LBMouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (this.Parent is PopupContainerControl popup)
            {
                popup.OwnerEdit.ClosePopup();
            }
        }

        private void ListBoxRecentSelectedIndexChanged(object sender, EventArgs e)
        {
            // The same text is looked up in the full list by exact comparison. If it is not found,
            // the full list's selection stays as it was.
            var text = this.listBoxRecent.SelectedValue.toString();
            for (var i = 0; i < this.listBoxControl.Items.Count; i++)
            {
                if (this.listBoxControl.Items[i].toString() == text)
                {
                    this.listBoxControl.SelectedIndex = i;
                    return;
                }
            }
        }

        private void CommandSelectorControl_SizeChanged(object sender, EventArgs e)
        {
            // For example, with a 193x159 control and designer heights of 48, 13 and 20: the
            // recent list goes to y=109 with width 189, the label to y=96, the search box to y=66
            // with width 169, the clear button to x=171, and the full list from y=2 with height
            // 64.
            var iWidth = this.Size.Width - 4;
            var iHeight = this.Height;

            this.listBoxRecent.Location = new Point(2, iHeight - this.listBoxRecent.Size.Height - 2);
            this.listBoxRecent.Size = new Size(iWidth, this.listBoxRecent.Size.Height);

            this.labelRecent.Location = new Point(2, this.listBoxRecent.Location.Y - this.labelRecent.Size.Height);
            this.labelRecent.Size = new Size(iWidth, this.labelRecent.Size.Height);

            // The 10-pixel gap separates the search box from the label above the recent list.
            this.textEdit.Location = new Point(2, this.labelRecent.Location.Y - (this.textEdit.Size.Height + 10));
            this.textEdit.Size = new Size(iWidth - 20, this.textEdit.Size.Height);

            this.btnClear.Location = new Point(this.textEdit.Location.X + this.textEdit.Size.Width, this.textEdit.Location.Y);
            this.btnClear.Size = new Size(20, this.textEdit.Size.Height);

            var iListBoxHeight = this.textEdit.Location.Y;
            var iY = iListBoxHeight - 2;
            this.listBoxControl.Location = new Point(2, 2);
            this.listBoxControl.Size = new Size(iWidth, iY);
        }

        private void ToolTipControllerGetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            // Tooltips are only given for the two list boxes, and only when some handler is
            // subscribed.
            if (e.SelectedControl != this.listBoxControl && e.SelectedControl != this.listBoxRecent)
            {
                return;
            }

            if (this.OnGetTooltipInfo != null)
            {
                if (!(e.SelectedControl is ListBoxControl lb))
                {
                    return;
                }

                // A negative index means the mouse is not over an item.
                var objNo = lb.IndexFromPoint(e.ControlMousePosition);
                if (objNo < 0)
                {
                    return;
                }

                var obj = lb.GetItem(objNo);
                var sValue = obj.toString();

                var eventTooltip = new TooltipInfoEventArgs(sValue);
                this.OnGetTooltipInfo(this, eventTooltip);

                // Without an image from the subscriber, e.Info stays unset and no tooltip appears.
                if (eventTooltip.TooltipImage == null)
                {
                    return;
                }

                // The tooltip is keyed by the item object and has only a space as its text, so its
                // content is the supplied image.
                e.Info = new ToolTipControlInfo(obj, " ");
                e.Info.ToolTipImage = eventTooltip.TooltipImage;
            }
        }
    }
}
