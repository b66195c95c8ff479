/*
 * Hosts a single-selection list view of display templates and raises SelectedDisplayChanged with
 * the selected template. It also shows a delayed tooltip with a template's description. Mouse
 * movement over a DisplayListViewItem records that item and starts a timer. When the timer ticks,
 * the tooltip appears only if the cursor is still over the same item. Leaving the list, moving off
 * an item, or showing the tip clears the recorded item and stops the timer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.ServiceModel;
using Solnolia.Common.JetViewSystem.Display;

namespace Solnolia.Controls.UserControls
{
public partial class UCDisplayListView : UserControl
{
    // Tooltip
    private ToolTip toolTip;
    /// <summary>
    /// Ticks every toolTipReshowDelayInterval ms while an item is pending, so the hover check
    /// repeats until it succeeds or is cancelled.
    /// </summary>
    private System.Windows.Forms.Timer toolTipTimer;
    /// <summary>
    /// Item the mouse last rested on; null means no tooltip is pending.
    /// </summary>
    private DisplayListViewItem toolTipItem = null;
    private const int toolTipReshowDelayInterval = 1500;
    private const int toolTipDisplayInterval = 5000;


    public UCDisplayListView()
    {
        InitializeComponent();
        InitializeTooltip();
    }
    /// <summary>
    /// Must run after InitializeComponent, because it subscribes to events of listViewDisplays,
    /// which that method creates.
    /// </summary>
    private void InitializeTooltip()
    {
        this.toolTip = new ToolTip();
        toolTip.Active = true;

        this.toolTipTimer = new System.Windows.Forms.Timer();
        this.toolTipTimer.Interval = toolTipReshowDelayInterval;
        this.toolTipTimer.Tick += new EventHandler(this.OnTooltipTimer_Tick);
        this.listViewDisplays.MouseMove += new MouseEventHandler(this.listViewDisplays_MouseMove);
        this.listViewDisplays.MouseLeave += new EventHandler(this.listViewDisplays_MouseLeave);
        this.listViewDisplays.SelectedIndexChanged += listViewDisplays_SelectedIndexChanged;
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
    }

    /// <summary>
    /// Items are appended to those already in the list, and every item draws its icon from the
    /// shared DisplayListViewItem image list.
    /// </summary>
    public void SetDisplayTemplates(List<JVDisplayTemplate> displays)
    {
        listViewDisplays.MultiSelect = false;
        listViewDisplays.LargeImageList = DisplayListViewItem.m_ImageList;

        foreach (JVDisplayTemplate display in displays)
        {
            DisplayListViewItem item = DisplayListViewItem.CreateDisplayListViewItem(display);
            item.Selected = false;
            listViewDisplays.Items.Add(item);
        }
    }

    /// <summary>
    /// With MultiSelect off there is at most one selected item; null means nothing is selected.
    /// </summary>
    public JVDisplayTemplate GetSelectedDisplayTemplate()
    {
        if (listViewDisplays.SelectedItems.Count > 0)
        {
            DisplayListViewItem item = listViewDisplays.SelectedItems[0] as DisplayListViewItem;
            return item.DisplayTemplate;
        }
        return null;
    }

    //==============================================================================================
    // Events
    //==============================================================================================
    public event Action<JVDisplayTemplate> SelectedDisplayChanged;

    /// <summary>
    /// Subscribers can receive null when the selection is cleared, for example between deselecting
    /// one item and selecting another.
    /// </summary>
    private void listViewDisplays_SelectedIndexChanged(object sender, EventArgs e)
    {
        if(SelectedDisplayChanged != null)
            SelectedDisplayChanged(GetSelectedDisplayTemplate());
    }

    private void OnTooltipTimer_Tick(object sender, EventArgs e)
    {
        try
        {
            if (toolTipItem == null)
            {
                toolTipTimer.Stop();
                toolTip.Hide(listViewDisplays);
                return;
            }
            Point cursorPos = listViewDisplays.PointToClient(Control.MousePosition);
            ListViewItem currentItem = listViewDisplays.GetItemAt(cursorPos.X, cursorPos.Y);
            // If the cursor has moved to another item or the description is empty, nothing is
            // shown and the timer keeps running for another check.
            if (currentItem != null && currentItem.Equals(toolTipItem) && !string.IsNullOrEmpty(toolTipItem.DisplayTemplate.Description))
            {
                // Places the tip below and to the right of the pointer, offset by the cursor size
                // less 5 pixels.
                Point showTipAt = new Point(cursorPos.X + this.Cursor.Size.Width - 5, cursorPos.Y + this.Cursor.Size.Height - 5);
                String toolTipString = toolTipItem.DisplayTemplate.Description;
                toolTip.ToolTipTitle = toolTipItem.DisplayTemplate.Name;
                toolTipTimer.Stop();
                // Clearing the pending item means the tip is shown once, until the next mouse move
                // arms it again.
                toolTipItem = null;
                toolTip.Show(toolTipString, listViewDisplays, showTipAt, toolTipDisplayInterval);
            }
        }
        catch (Exception)
        {
            // On any failure the pending tooltip is abandoned rather than retried.
            toolTipTimer.Stop();
            toolTip.Hide(listViewDisplays);
        }
    }

    private void listViewDisplays_MouseLeave(object sender, EventArgs e)
    {
        toolTipTimer.Stop();
        toolTipItem = null;
        toolTip.Hide(listViewDisplays);
    }

    private void listViewDisplays_MouseMove(object sender, MouseEventArgs e)
    {
        ListViewItem currentItem = listViewDisplays.GetItemAt(e.X, e.Y);

        // The exact type check rejects plain ListViewItems and also any subclass of
        // DisplayListViewItem.
        if(currentItem == null || ! currentItem.GetType().Equals(typeof(DisplayListViewItem)))
        {
            toolTipTimer.Stop();
            toolTipItem = null;
            toolTip.Hide(listViewDisplays);
            return;
        }

        DisplayListViewItem displayItem = currentItem as DisplayListViewItem;
        if(displayItem.DisplayTemplate == null)
        {
            toolTipTimer.Stop();
            toolTipItem = null;
            toolTip.Hide(listViewDisplays);
            return;
        }        

        // Records the hovered item; the tick handler later compares it with the item under the
        // cursor.
        toolTipItem = displayItem;
            
        toolTipTimer.Start();
        
    }
}
}
