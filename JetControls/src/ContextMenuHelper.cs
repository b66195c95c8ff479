/*
 * Converts a ContextMenuStrip's item tree into an equivalent ContextMenu of MenuItem objects,
 * either as a new menu or by refilling an existing one. Both public methods hand the strip's
 * top-level Items to the private recursive CreateContexMenuFromStrip. That method appends one
 * MenuItem per strip item and descends into each ToolStripMenuItem's DropDownItems. The same
 * onClick handler is attached to every non-separator item at every depth, while onMenuPopup is
 * attached only to the top-level menu.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Solnolia.Common.Components.Extensions;

namespace Solnolia.Controls
{
    public static class ContextMenuHelper
    {
        static private void CreateContexMenuFromStrip(Menu parentMenu, ToolStripItemCollection toolStripItems, EventHandler onClick)
        {
            if (parentMenu == null)
            {
                return;
            }

            if (toolStripItems == null)
            {
                return;
            }

            if (toolStripItems.Count < 1)
            {
                return;
            }

            // Strip order is kept: each item is appended in turn, and its submenu is built under
            // the new MenuItem right after that item is added.
            foreach (ToolStripItem tt in toolStripItems)
            {
                MenuItem newItem;

                if (tt is ToolStripSeparator)
                {
                    // WinForms shows a MenuItem whose text is "-" as a separator line, and
                    // separators get no click handler.
                    newItem = new MenuItem("-");
                    newItem.Enabled = tt.Enabled;
                }
                else
                {
                    // Name and Tag are carried over so a shared onClick handler can tell items
                    // apart through its sender.
                    newItem = new MenuItem
                    {
                        Text = tt.Text,
                        Name = tt.Name,
                        Tag = tt.Tag,
                        Enabled = tt.Enabled,
                    };


                    if (onClick != null)
                    {
                        newItem.Click += onClick;
                    }
                }

                parentMenu.MenuItems.Add(newItem);

                var itm = tt as ToolStripMenuItem;
                if (itm != null)
                {
                    // Recursion stops at items without drop-down entries, because an empty
                    // DropDownItems collection returns at the Count check.
                    CreateContexMenuFromStrip(newItem, itm.DropDownItems, onClick);
                }
            }
        }

        public static ContextMenu CreateContextMenuFromMenuStrip(ContextMenuStrip contextMenuStrip, EventHandler onClick, EventHandler onMenuPopup = null)
        {
            if (contextMenuStrip == null)
            {
                return null;
            }
            var contextMenu = new ContextMenu();
            if (onMenuPopup != null)
            {
                contextMenu.Popup += onMenuPopup;
            }

            CreateContexMenuFromStrip(contextMenu, contextMenuStrip.Items, onClick);

            return contextMenu;
        }

        public static void UpdateContextMenuFromStrip(ContextMenu contextMenu, ContextMenuStrip contextMenuStrip, EventHandler onClick, EventHandler onMenuPopup = null)
        {
            if (contextMenu == null)
            {
                return;
            }

            if (contextMenuStrip == null)
            {
                return;
            }

            if (onMenuPopup != null)
            {
                // The handler is removed before it is added, so repeated calls with the same
                // handler leave it attached once.
                contextMenu.Popup -= onMenuPopup;
                contextMenu.Popup += onMenuPopup;
            }

            // Old items are disposed and removed before the rebuild, so calling this again with a
            // changed strip replaces the entries instead of appending a second set.
            contextMenu.MenuItems.OfType<IDisposable>().Execute((item => item.Dispose()));
            contextMenu.MenuItems.Clear();

            CreateContexMenuFromStrip(contextMenu, contextMenuStrip.Items, onClick);
        }
    }
}
