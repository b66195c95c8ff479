using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using Solnolia.Controls.UserControls;

namespace Solnolia.Controls.ViewClasses.JVContextMenuStrip
{
    /// <summary>
    /// The description provider lets the designer show this abstract type as a plain
    /// ContextMenuStrip.
    /// </summary>
    [TypeDescriptionProvider(typeof(AbstractControlDescriptionProvider<JvContextMenuStrip, ContextMenuStrip>))]
    public abstract class JvContextMenuStrip : ContextMenuStrip
    {
        #region constructors --------------------------------------------------

        protected JvContextMenuStrip(System.ComponentModel.IContainer container)
            : base(container)
        {
            this.Gate = new object();
            this.ToolStripItems = new List<ToolStripMenuItem>();
            this.ToolStripItemShortcuts = new List<Keys>();
        }

        protected JvContextMenuStrip()
        {
            this.Gate = new object();
            this.ToolStripItems = new List<ToolStripMenuItem>();
            this.ToolStripItemShortcuts = new List<Keys>();
        }
        #endregion

        #region dependent properties -----------------------------------------
        private object Gate { get; set; }

        private List<Keys> ToolStripItemShortcuts { get; set; }

        private List<ToolStripMenuItem> ToolStripItems { get; set; }

        private bool CmdKeysDisabled { get; set; }

        private ContextMenu ContextMenu { get; set; }
        
        #endregion

        #region public methods -------------------------------------------
   
        /// <summary>
        /// A new classic ContextMenu is built and stored on each call; UpdateContextMenu refreshes
        /// only the most recently created one.
        /// </summary>
        public ContextMenu CreateContextMenu()
        {
            //Bei jedem popup aufruf neu erstellen
            ContextMenu = ContextMenuHelper.CreateContextMenuFromMenuStrip(this, OnContextMenuItemClicked, OnContextMenuPopup);

            return ContextMenu;
        }

        public void UpdateContextMenu()
        {
            // No popup handler is passed here, so the existing menu's popup wiring is left as
            // CreateContextMenu set it.
            ContextMenuHelper.UpdateContextMenuFromStrip(ContextMenu, this, OnContextMenuItemClicked, null);
        }

        /// <summary>
        /// Event to be fired, when an item of the context menu has been clicked
        /// </summary>
        public event System.Action<MenuItem> MenuItemClicked;

        /// <summary>
        /// Calls associated event to notify subscribers that an item of the context menu has been clicked.
        /// Overwrite this, if it is required to intercept and interprete the event in a special way. 
        /// Don't forget to call the base implementation, though.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected virtual void OnContextMenuItemClicked(object sender, EventArgs args)
        {
            // Null when the sender is not a MenuItem; subscribers must accept a null argument.
            if (MenuItemClicked != null)
            {
                MenuItemClicked(sender as MenuItem);
            }
        }

        public event System.Action BeforeContextMenuOpened;

        /// <summary>
        /// Calls associated event to notify subscribers that the context menu has been opened.
        /// Overwrite this, if it is required to intercept and interprete the event in a special way. 
        /// Don't forget to call the base implementation, though.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected virtual void OnContextMenuPopup(object sender, EventArgs args)
        {
            if (BeforeContextMenuOpened != null)
            {
                BeforeContextMenuOpened();
            }
        }
        /// <summary>
        /// Disables CMD keys
        /// </summary>
        public void DisableCmdKeys()
        {
            // Gate serializes shortcut toggling against key processing and item clicks; a second
            // call while disabled returns early so saved shortcuts are not overwritten with
            // Keys.None.
            lock (this.Gate)
            {
                if (this.CmdKeysDisabled)
                    return;

                // Both lists are parallel: index i of ToolStripItemShortcuts holds the shortcut
                // taken from ToolStripItems[i].
                this.ToolStripItems.Clear();
                this.ToolStripItemShortcuts.Clear();

                // Only top-level ToolStripMenuItems are visited; shortcuts on nested drop-down
                // items stay active.
                foreach (var item in this.Items)
                {
                    if (item == null)
                        continue;

                    var menuItem = item as ToolStripMenuItem;
                    if (menuItem == null)
                        continue;

                    this.ToolStripItems.Add(menuItem);
                    this.ToolStripItemShortcuts.Add(menuItem.ShortcutKeys);
                    menuItem.ShortcutKeys = Keys.None;
                }

                this.CmdKeysDisabled = true;
            }
        }
        /// <summary>
        /// Enables the CMD keys.
        /// </summary>
        public void EnableCmdKeys()
        {
            // Items are matched by reference, so an item removed from Items while disabled keeps
            // its saved entry and triggers the warning below.
            lock (this.Gate)
            {
                if (this.CmdKeysDisabled == false)
                    return;

                foreach (var item in this.Items)
                {
                    if (item == null)
                        continue;

                    var menuItem = item as ToolStripMenuItem;
                    if (menuItem == null)
                        continue;

                    // After RemoveAt, the entry that moves into slot i is skipped by i++; this
                    // only matters if one item was saved twice.
                    for (int i = 0; i < this.ToolStripItems.Count; i++)
                    {
                        if (this.ToolStripItems[i] != null && this.ToolStripItems[i].Equals(menuItem))
                        {
                            menuItem.ShortcutKeys = this.ToolStripItemShortcuts[i];
                            this.ToolStripItems.RemoveAt(i);
                            this.ToolStripItemShortcuts.RemoveAt(i);
                        }
                    }
                }

                // Any entries left here belong to items no longer in Items; their shortcuts are
                // lost once the flag is cleared.
                if (this.ToolStripItems.Count > 0)
                    Trace.WriteLine("Warning!!! The shortcut for " + this.ToolStripItems.Count.ToString() + " Items cannot enabled again!");

                this.CmdKeysDisabled = false;
            }
        }

        #endregion

        /// <summary>
        /// Fires when a <see cref="ToolStripMenuItem" /> or <see cref="ToolStripControlHost" /> is clicked. Also raises <see cref="ToolStripItem.Click" /> or <see cref="ToolStripItem.DoubleClick" />.
        /// </summary>
        /// <param name="e">A <see cref="ToolStripItemClickedEventArgs" /> that contains the event data.</param>
        protected override void OnItemClicked(System.Windows.Forms.ToolStripItemClickedEventArgs e)
        {
            // While shortcuts are disabled, clicks are swallowed, so neither ItemClicked nor the
            // item's Click handlers run.
            lock (Gate)
            {
                if (!CmdKeysDisabled)
                {
                    base.OnItemClicked(e);
                }
            }
        }

        /// <summary>
        /// Processes the command key event.
        /// </summary>
        /// <param name="m">Windows Message.</param>
        /// <param name="keyData">The key data.</param>
        /// <returns>Value true if the event was handled, value false otherwise.</returns>
        protected override bool ProcessCmdKey(ref Message m, Keys keyData)
        {
            lock (this.Gate)
            {

                // Returning true marks every command key as handled, so it is neither dispatched
                // to items nor passed on to the parent.
                if (this.CmdKeysDisabled)
                    return true;

                return base.ProcessCmdKey(ref m, keyData);
            }
        }
    }

}
