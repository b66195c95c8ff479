using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

using Solnolia.Common;
using Solnolia.Common.Components.CommandTaskHandler;
using Solnolia.Common.JetViewSystem.Library.DataClasses;
using Solnolia.Common.JetViewSystem.Library.LibraryManager;
using Solnolia.Controls.Dialogs.Library;
using WF = System.Windows.Forms;
using Solnolia.Controls.GuiThread;


namespace Solnolia.Controls.Utilities.Library
{

    [Serializable]
    [ComVisibleAttribute(false)]
    public class DragNDropHandler : MarshalByRefObject, IDisposable
    {

	#    region Drag Handling

	private bool _disposed;

	private LibMgrViewState _libMgrViewState;
	private bool _strgPressed;
	private JvDataObject _actDataSource;
	private SupportedDndSourceTypes _actDndSourceType;



	private DragNDropHandler()
	{
	}



	/// <summary> Constructor.</summary>
	/// 
	public DragNDropHandler(LibMgrViewState libMgrViewState)
	{
	    _libMgrViewState = libMgrViewState;

	    // 750 ms between automatic scroll steps, which is also the delay before thumb tracking
	    // starts.
	    _scrollingTimer.Interval = 750;

	    _scrollingTimer.Tick += ScrollingTimer_Tick;
	}



	public override object InitializeLifetimeService()
	{
	    // A null lease keeps this remoting object alive for the life of the process.
	    return null;
	}



	public void Dispose()
	{
	    if (_disposed) {
		return;
	    }
	    // Only the references are dropped; the scrolling timer is not disposed here.
	    _disposed = true;

	    _libMgrViewState = null;

	    _actDataSource = null;
	}


	internal bool HandleItemDrag(object sender, WF.ItemDragEventArgs e, List<JVLibComponent> selectedItems)
	{
	    if (((e.Button & WF.MouseButtons.Left) != WF.MouseButtons.Left) || (e.Item == null) || (sender == null)
		    || (!sender.GetType().IsSubclassOf(typeof(WF.Control)))) {
		return false;
	    }

	    try
	    {
		List<JVLibComponent> components;
		if( ( selectedItems != null ) && ( 0 < selectedItems.Count ) )
		{
		    components = selectedItems;
		}
		else if (e.Item is WF.ListViewItem) {
		    JVLibComponent selectedComponent = ((WF.ListViewItem)e.Item).Tag as JVLibComponent;
		    if (selectedComponent == null) {
			return false;
		    }
		    components = new List<JVLibComponent> { selectedComponent };
		}
		else if (e.Item is WF.TreeNode) {
		    JVLibComponent selectedComponent = ((WF.TreeNode)e.Item).Tag as JVLibComponent;
		    if (selectedComponent == null) {
			return false;
		    }
		    components = new List<JVLibComponent> { selectedComponent };
		}
		else {
		    return false;
		}

		// A selection list can contain null; a null first entry cancels the drag.
		if (components[0] == null) {
		    return false;
		}

		// Set before DoDragDrop because this same handler also receives the DragEnter and DragDrop
		// of its own drag.
		_actDndSourceType = SupportedDndSourceTypes.LibMgrClient;
		_actDataSource = new JvDataObject { Components = components };

		var data = new WF.DataObject();

		// Only the first JVLibControl among the components is offered as text, and only when its
		// ControlData is not empty.
		var ctrl = components.OfType<JVLibControl>().FirstOrDefault();
		if ( ctrl != null )
		{
		    var str = ctrl.ControlData;
		    if ( 0 < str.Length )
		    {
			data.SetText( str );
		    }
		}

		data.SetData("LibMgrClientDataObject", _actDataSource);

		var dndRes = ((WF.Control)sender).DoDragDrop(data, WF.DragDropEffects.All);

		// DoDragDrop returns the effect the target applied; any nonzero flag (Copy or Move) counts
		// as a completed drop, None (0) means the drop was refused or cancelled.
		return ((uint)dndRes) != 0;
	    }
	    catch (Exception ex) {
		Trace.WriteLine(ex);
	    }
	    return false;
	}

        public bool HandleQueryContinueDrag(object sender, WF.QueryContinueDragEventArgs e)
        {
	    // check for left CTRL-Key
	    //
	    if (e.EscapePressed)
            {
	        // Escape ends the drag here; the source type and Ctrl state are reset so the next drag
	        // starts clean.
	        _actDataSource?.Dispose();
		_actDataSource = null;
		_strgPressed = false;
		_actDndSourceType = SupportedDndSourceTypes.None;
		e.Action = WF.DragAction.Cancel;
		return false;
	    }

	    // Bit 8 of KeyState is the Ctrl key and bit 1 the left mouse button; releasing the left
	    // button turns the drag into a drop.
	    if ((e.KeyState & 8) == 8) {
		_strgPressed = true;
	    }
	    else {
		_strgPressed = false;
	    }

	    if ((e.KeyState & 1) == 1) {
		e.Action = WF.DragAction.Continue;
	    }
	    else
	    {
		e.Action = WF.DragAction.Drop;
		return true;
	    }
	    return true;
        }

        public void HandleDragLeave(object sender, EventArgs e)
        {
	    _strgPressed = false;
	    _actDndSourceType = SupportedDndSourceTypes.None;

	    // Leaving the control ends any automatic scrolling, since the pointer is no longer at its
	    // edges.
	    _actDataSource = null;
	    if (_scrollingTimer.Enabled) {
		_scrollingTimer.Stop();
	    }
        }

        public bool HandleDragOver(object sender, WF.DragEventArgs e, JVLibComponent actSelectedParent)
        {
	    // not all features are supported
	    //
	    if ((e == null) || (e.Data == null) || (e.Effect == WF.DragDropEffects.None)
		    || (e.Effect == WF.DragDropEffects.All) || (e.Effect == WF.DragDropEffects.Link)
		    || (sender == null) || (!sender.GetType().IsSubclassOf(typeof(WF.Control))) || (actSelectedParent == null) )
	    {
		if (e != null) {
		    e.Effect = WF.DragDropEffects.None;
		}
		return false;
	    }

	    // 1. Get Drop Target. Protect against issues here. Else you'll f. the framework.
	    //
	    var p = ((WF.Control)sender).PointToClient(new Point(e.X, e.Y));

	    try
	    {
		JVLibComponent newParentComponent;

		if (sender is WF.ListView) {

		    WF.ListView dndListView = (WF.ListView)sender;

		    var actListItem = dndListView.GetItemAt(p.X, p.Y);
		    // if no item is found there, simple drop it as direct element of the component, where the component
		    // tree is drawn.
		    //
		    if (actListItem == null) {
			// Child-Element of the source itself, drop to the "parent" of the component tree
			// which is the element at the given point of the mouse reference the given
			// actSelectedParent
			newParentComponent = actSelectedParent;
		    }
		    else {

			// Change the selection to the dragNdrop point (because of the context menu)
			foreach (int selectedIndex in dndListView.SelectedIndices) {
			    if (selectedIndex != actListItem.Index) {
				dndListView.Items[selectedIndex].Selected = false;
			    }
			}
			actListItem.Selected = true;

			if (actListItem.Tag == null) {
			    e.Effect = WF.DragDropEffects.None;
			    return false;
			}

			// Child-Element of the source itself,
			newParentComponent = actListItem.Tag as JVLibComponent;
		    }

		    if (newParentComponent == null) {
			e.Effect = WF.DragDropEffects.None;
			return false;
		    }
		}
		else if (sender is WF.TreeView) {

		    WF.TreeView dndTreeView = (WF.TreeView)sender;

		    // select the actual Node to be the Drop Target (optical feedback for the user)
		    var actNode = dndTreeView.GetNodeAt(p);
		    if (actNode == null) {
			// Child-Element of the source itself, drop to the "parent" of the component tree
			// which is the element at the given point of the mouse reference the given
			// actSelectedParent
			newParentComponent = actSelectedParent;
		    }
		    else {
			dndTreeView.SelectedNode = actNode;

			if (actNode.Tag == null) {
			    e.Effect = WF.DragDropEffects.None;
			    return false;
			}

			// Child-Element of the source itself,
			newParentComponent = actNode.Tag as JVLibComponent;
		    }

		    if (newParentComponent == null) {
			e.Effect = WF.DragDropEffects.None;
			return false;
		    }
		}

		// When a Key is pressed while the Mouse is dragged, the Drop Target maybe different.
		// In this case explicit, "intentionally" is expressed, that some operation should
		// not be done. So don't show the "Move"-Cursor, when the Ctrl-Key is moved.
		// Else First test for "Move" when the Key is not pressed.
		//
		if ((e.KeyState & 8) == 8) {
		    _strgPressed = true;
		    e.Effect = WF.DragDropEffects.Copy;
		}
		else
		{
		    _strgPressed = false;
		    if (_actDndSourceType == SupportedDndSourceTypes.Jvs) {
			e.Effect = WF.DragDropEffects.Copy;
		    }
		    else {
			e.Effect = WF.DragDropEffects.Move;
		    }
		}

		HandleScrolling(sender, e);

		return true;
	    }
	    catch (Exception ex) {
		Trace.WriteLine(ex.ToString());
		e.Effect = WF.DragDropEffects.None;
		return false;
	    }
        }

#    endregion

#    region Automatic Scrolling

	private readonly WF.Timer _scrollingTimer = new WF.Timer();
	private WF.Control _dndControl;
	private bool _scrollingDelayElapsed;
	private DndScroling _actualScrollingType;

	enum DndScroling
	{
	    None = 0,
	    Vertical = 1,
	    ButtonUp = 3,
	    ButtonDown = 4,
	    ButtonLeft = 5,
	    ButtonRight = 6
	}

	[StructLayout(LayoutKind.Sequential)]
	[ComVisibleAttribute(false)]
	public struct SCROLLBARINFO
	{
	    public int cbSize;
	    public RECT rcScrollBar;
	    public int dxyLineButton;
	    public int xyThumbTop;
	    public int xyThumbBottom;
	    public int reserved;
	    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
	    public int[] rgstate;
	}

	[StructLayout(LayoutKind.Sequential)]
	[ComVisibleAttribute(false)]
	private struct SCROLLINFO
	{
	    public int cbSize;
	    public uint fMask;
	    public readonly int nMin;
	    public readonly int nMax;
	    public readonly uint nPage;
	    public readonly int nPos;
	    private int nTrackPos;
	}


	[StructLayout(LayoutKind.Sequential)]
	[ComVisibleAttribute(false)]
	public struct RECT
	{
	    public int Left;        // x position of upper-left corner
	    public int Top;         // y position of upper-left corner
	    public int Right;       // x position of lower-right corner
	    public int Bottom;      // y position of lower-right corner
	}


	[ComVisibleAttribute(false)]
	[Flags]
	private enum ScrollInfoMask
	{
	    SIF_RANGE = 0x1,
	    SIF_PAGE = 0x2,
	    SIF_POS = 0x4,
	    SIF_TRACKPOS = 0x10,
	    SIF_ALL = (SIF_RANGE + SIF_PAGE + SIF_POS + SIF_TRACKPOS),
	}


	[ComVisibleAttribute(false)]
	private enum ScrollBarDirection
	{
	    SB_VERT = 1
	}

	[ComVisibleAttribute(false)]
	private enum ListViewMessages
	{
	    LVM_FIRST = 0x1000,
	    LVM_SCROLL = (LVM_FIRST + 20),
	}

	[ComVisibleAttribute(false)]
	private enum OBJID: uint
	{
	    OBJID_VSCROLL = 0xFFFFFFFB,
	    OBJID_HSCROLL = 0xFFFFFFFA,
	}

	private const int WM_HSCROLL = 0x0114;
	private const int WM_VSCROLL = 0x0115;
	private const int SB_LINEUP = 0x0000;
	private const int SB_LINEDOWN = 0x0001;
	private const int SB_LEFT = 0x0006;
	private const int SB_RIGHT = 0x0007;


	[DllImport("user32.dll", CharSet = CharSet.Auto, EntryPoint = "SendMessage")]
	[ComVisibleAttribute(false)]
	private static extern IntPtr SendMessage(HandleRef hWnd, uint msg, IntPtr wParam, IntPtr lParam);

	[DllImport("user32.dll")]
	[ComVisibleAttribute(false)]
	private static extern int GetScrollInfo(IntPtr hwnd, int fnBar, ref SCROLLINFO lpsi);

	[DllImport("user32.dll", SetLastError = true)]
	[ComVisibleAttribute(false)]
	private static extern int GetScrollBarInfo(IntPtr hWnd, OBJID idObject, ref SCROLLBARINFO sbi);



	private void HandleScrolling(object sender, WF.DragEventArgs e)
	{
	    if (_scrollingTimer == null) {
		return;
	    }

	    if ((sender == null) || (!sender.GetType().IsSubclassOf(typeof(WF.Control))) || (e == null)) {
		_dndControl = null;
		if (_scrollingTimer.Enabled) {
		    _scrollingTimer.Stop();
		}
		return;
	    }

	    var control = (WF.Control)sender;
	    control.PointToClient(new Point(e.X, e.Y));
	    try
	    {
		// Check Vertical Scrolling
		//
		var scrollBarInfo = new SCROLLBARINFO();
		scrollBarInfo.cbSize = Marshal.SizeOf(scrollBarInfo);
		int retValue = GetScrollBarInfo(control.Handle, OBJID.OBJID_VSCROLL, ref scrollBarInfo);
		if (retValue != 0) {
		    bool outOfVscrollBorders = HandleVScroll(control, e, ref scrollBarInfo);
		    if (outOfVscrollBorders) {
			return;
		    }
		}

		// "else" because we don't want to handle horizontal scrolling unless
		// we are outside of vertical scrolling borders
		//
		retValue = GetScrollBarInfo(control.Handle, OBJID.OBJID_HSCROLL, ref scrollBarInfo);
		if (retValue != 0) {
		    bool outOfHscrollBorders = HandleHScroll(control, e, ref scrollBarInfo);
		    if (outOfHscrollBorders) {
			return;
		    }
		}

		// "else" because we don't want to handle border stripe scrolling unless
		// we are outside of horizontal scrolling borders
		//
		bool outOfBorderStripe = HandleBorderScrolling(control, e);
		if (!outOfBorderStripe) {
		    _dndControl = null;
		    if (_scrollingTimer.Enabled) {
			_scrollingTimer.Stop();
		    }
		}
	    }
	    catch (Exception ) {
	    }
	}

	private bool HandleBorderScrolling(WF.Control control, WF.DragEventArgs e)
	{

	    if ((control == null) || (_scrollingTimer == null)) {
		return false;
	    }

	    var pt = control.PointToClient(new Point(e.X, e.Y));

	    if (pt.Y >= (control.ClientRectangle.Bottom - WF.SystemInformation.VerticalScrollBarWidth)) {
		// start timer for vertical scrolling
		_actualScrollingType = DndScroling.ButtonDown;
		_dndControl = control;
		if (!_scrollingTimer.Enabled) {
		    _scrollingTimer.Start();
		}
		return true;
	    }

	    if (pt.Y <= (control.ClientRectangle.Top + WF.SystemInformation.VerticalScrollBarWidth)) {
		// start timer for vertical scrolling
		_actualScrollingType = DndScroling.ButtonUp;
		_dndControl = control;
		if (!_scrollingTimer.Enabled) {
		    _scrollingTimer.Start();
		}
		return true;
	    }

	    if (pt.X <= (control.ClientRectangle.Left + WF.SystemInformation.HorizontalScrollBarHeight)) {
		// start timer for horizontal scrolling
		_actualScrollingType = DndScroling.ButtonLeft;
		_dndControl = control;
		if (!_scrollingTimer.Enabled) {
		    _scrollingTimer.Start();
		}
		return true;
	    }
	    return false;
	}

	private bool HandleVScroll(WF.Control control, WF.DragEventArgs e, ref SCROLLBARINFO scrollBarInfo)
	{
	    if (control == null) {
		return false;
	    }

	    var pt = control.PointToClient(new Point(e.X, e.Y));

	    // calculate rect
	    var rect = new Rectangle(scrollBarInfo.rcScrollBar.Left, scrollBarInfo.rcScrollBar.Top,
		    (scrollBarInfo.rcScrollBar.Right - scrollBarInfo.rcScrollBar.Left),
		    (scrollBarInfo.rcScrollBar.Bottom - scrollBarInfo.rcScrollBar.Top));

	    // Tested with e.X and e.Y, which are screen coordinates, as is rcScrollBar from
	    // GetScrollBarInfo; pt is client-relative and only used for the thumb offset.
	    if (rect.Contains(e.X, e.Y)) {
		// up rect
		var rectUp = new Rectangle(scrollBarInfo.rcScrollBar.Left, scrollBarInfo.rcScrollBar.Top,
			(scrollBarInfo.rcScrollBar.Right - scrollBarInfo.rcScrollBar.Left),
			(scrollBarInfo.rcScrollBar.Right - scrollBarInfo.rcScrollBar.Left));

		// down rect
		var rectDown = new Rectangle(scrollBarInfo.rcScrollBar.Left,
			(scrollBarInfo.rcScrollBar.Bottom - (scrollBarInfo.rcScrollBar.Right - scrollBarInfo.rcScrollBar.Left)),
			(scrollBarInfo.rcScrollBar.Right - scrollBarInfo.rcScrollBar.Left),
			(scrollBarInfo.rcScrollBar.Right - scrollBarInfo.rcScrollBar.Left));

		// Prepare GetScrollInfo()
		var info = new SCROLLINFO();
		info.cbSize = Marshal.SizeOf(info);
		info.fMask = (uint)ScrollInfoMask.SIF_ALL;

		if (rectDown.Contains(e.X, e.Y)) {
		    // start timer for vertical scrolling
		    _actualScrollingType = DndScroling.ButtonDown;
		    _dndControl = control;
		    if (!_scrollingTimer.Enabled) {
			_scrollingTimer.Start();
		    }
		    return true;
		}
		else if (rectUp.Contains(e.X, e.Y)) {
		    // start timer for vertical scrolling
		    _actualScrollingType = DndScroling.ButtonUp;
		    _dndControl = control;
		    if (!_scrollingTimer.Enabled) {
			_scrollingTimer.Start();
		    }
		    return true;
		}
		else {
		    // Thumb tracking takes two passes: the first pass over the bar body sets Vertical and
		    // starts the timer; the tick sets _scrollingDelayElapsed and stops it, so only a later
		    // DragOver after the delay actually scrolls.
		    switch (_actualScrollingType) {
			case DndScroling.Vertical: {
			    if (_scrollingDelayElapsed) {
				if (GetScrollInfo(control.Handle, (int)ScrollBarDirection.SB_VERT, ref info) != 0) {

				    // calculate the offset for the Scroll Thumb
				    decimal percent = info.nPage / (decimal)(info.nMax - info.nMin);
				    int offsetScrollBarThumb = Convert.ToInt32(pt.Y / percent);

				    // maximal mouse position - which is maximal thumb position as well
				    decimal percentBarSize = (decimal)(scrollBarInfo.xyThumbBottom - scrollBarInfo.xyThumbTop + 2) / (decimal)(info.nMax - info.nMin);
				    int dragDeltaMax = info.nMax - info.nMin - offsetScrollBarThumb;

				    int positionOfThumb = Convert.ToInt32(percentBarSize * dragDeltaMax / percent);

				    // expected mouse position
				    //

				    int dragDeltaToSend = offsetScrollBarThumb - info.nPos - positionOfThumb;

				    if (control is WF.ListView) {
					// For a ListView the computed delta is sent as the vertical amount of
					// LVM_SCROLL (lParam); other controls get no thumb-tracking scroll here.
					SendMessage(new HandleRef(null, control.Handle), (uint)ListViewMessages.LVM_SCROLL, (IntPtr)0, (IntPtr)dragDeltaToSend);
				    }
				    if (_scrollingTimer.Enabled) {
					_scrollingTimer.Stop();
				    }
				    return true;

				}
				else {
				    _actualScrollingType = DndScroling.None;
				    _dndControl = null;
				    if (_scrollingTimer.Enabled) {
					_scrollingTimer.Stop();
				    }
				    return false;
				}
			    }
			    else {
				// Delay not yet elapsed: the flag is reset and the state stays Vertical, with the
				// timer still running from the first pass, so the next tick sets the flag again.
				_scrollingDelayElapsed = false;
			    }
			}
			break;
			// Any state other than Vertical (None or a button) restarts the delay, so moving off
			// an arrow button onto the bar body never scrolls at once.
			default: {
			    _scrollingDelayElapsed = false;
			    _actualScrollingType = DndScroling.Vertical;
			    _dndControl = control;
			    if (!_scrollingTimer.Enabled) {
				_scrollingTimer.Start();
			    }
			}
			break;
		    }
		}
		return true;
	    }
	    else {
		_actualScrollingType = DndScroling.None;
		_dndControl = null;
		return false;
	    }
	}

	private bool HandleHScroll(WF.Control control, WF.DragEventArgs e, ref SCROLLBARINFO scrollBarInfo)
	{
	    if (control == null) {
		return false;
	    }

	    // calculate rect
	    var rect = new Rectangle(scrollBarInfo.rcScrollBar.Left, scrollBarInfo.rcScrollBar.Top,
		    (scrollBarInfo.rcScrollBar.Right - scrollBarInfo.rcScrollBar.Left),
		    (scrollBarInfo.rcScrollBar.Bottom - scrollBarInfo.rcScrollBar.Top));

	    if (rect.Contains(e.X, e.Y)) {

		// left rect
		var rectLeft = new Rectangle(scrollBarInfo.rcScrollBar.Left, scrollBarInfo.rcScrollBar.Top,
			(scrollBarInfo.rcScrollBar.Bottom - scrollBarInfo.rcScrollBar.Top),
			(scrollBarInfo.rcScrollBar.Bottom - scrollBarInfo.rcScrollBar.Top));

		// right rect
		var rectRight = new Rectangle((scrollBarInfo.rcScrollBar.Right - (scrollBarInfo.rcScrollBar.Bottom - scrollBarInfo.rcScrollBar.Top)),
			scrollBarInfo.rcScrollBar.Top,
			(scrollBarInfo.rcScrollBar.Bottom - scrollBarInfo.rcScrollBar.Top),
			(scrollBarInfo.rcScrollBar.Bottom - scrollBarInfo.rcScrollBar.Top));


		if (rectRight.Contains(e.X, e.Y)) {
		    // start timer for horizontal scrolling
		    _actualScrollingType = DndScroling.ButtonRight;
		    _dndControl = control;
		    if (!_scrollingTimer.Enabled) {
			_scrollingTimer.Start();
		    }
		    return true;
		}
		else if (rectLeft.Contains(e.X, e.Y)) {
		    // start timer for horizontal scrolling
		    _actualScrollingType = DndScroling.ButtonLeft;
		    _dndControl = control;
		    if (!_scrollingTimer.Enabled) {
			_scrollingTimer.Start();
		    }
		    return true;
		}
		else {
		    _actualScrollingType = DndScroling.None;
		    _dndControl = null;
		}
		// Over the bar body between the buttons, true is still returned, so no border-stripe
		// scrolling happens while the pointer is on the horizontal bar; the timer is left as it
		// was.
		return true;
	    }
	    else {
		_actualScrollingType = DndScroling.None;
		_dndControl = null;
		return false;
	    }
	}

	private void ScrollingTimer_Tick(object sender, EventArgs e)
	{
	    // The timer can outlive the drag; a missing control ends the scrolling without sending any
	    // message.
	    if ((_dndControl == null) || (_dndControl.Handle.Equals(IntPtr.Zero))) {
		_dndControl = null;
		_scrollingTimer.Stop();
		return;
	    }

	    var controlHandle = new HandleRef(null, _dndControl.Handle);
	    bool isListView = false;
	    int dragDelta = 1;

	    if (_dndControl is WF.ListView) {
		isListView = true;
	    }
	    // One tick scrolls one step: for a ListView by the first item's width or height in pixels
	    // (10 pixels when the list is empty), for other controls by one line or to the left or
	    // right edge.
	    switch (_actualScrollingType) {
		case DndScroling.ButtonRight: {
		    if (isListView) {
			if ((((WF.ListView)_dndControl).Items.Count > 0) && (((WF.ListView)_dndControl).Items[0] != null)) {
			    dragDelta *= ((WF.ListView)_dndControl).Items[0].Bounds.Width;
			}
			else {
			    dragDelta *= 10;
			}
			SendMessage(controlHandle, (uint)ListViewMessages.LVM_SCROLL, (IntPtr)dragDelta, (IntPtr)0);
		    }
		    else {
			SendMessage(controlHandle, WM_HSCROLL, (IntPtr)SB_RIGHT, (IntPtr)0);
		    }
		}
		break;
		case DndScroling.ButtonDown: {
		    if (isListView) {
			if ((((WF.ListView)_dndControl).Items.Count > 0) && (((WF.ListView)_dndControl).Items[0] != null)) {
			    dragDelta *= ((WF.ListView)_dndControl).Items[0].Bounds.Height;
			}
			else {
			    dragDelta *= 10;
			}
			SendMessage(controlHandle, (uint)ListViewMessages.LVM_SCROLL, (IntPtr)0, (IntPtr)dragDelta);
		    }
		    else {
			SendMessage(controlHandle, WM_VSCROLL, (IntPtr)SB_LINEDOWN, (IntPtr)0);
		    }
		}
		break;
		case DndScroling.ButtonLeft: {
		    if (isListView) {
			if ((((WF.ListView)_dndControl).Items.Count > 0) && (((WF.ListView)_dndControl).Items[0] != null)) {
			    // Left and up use negative deltas, e.g. an item width of 80 scrolls by -80.
			    dragDelta = -1 * dragDelta * ((WF.ListView)_dndControl).Items[0].Bounds.Width;
			}
			else {
			    dragDelta *= -10;
			}
			SendMessage(controlHandle, (uint)ListViewMessages.LVM_SCROLL, (IntPtr)dragDelta, (IntPtr)0);
		    }
		    else {
			SendMessage(controlHandle, WM_HSCROLL, (IntPtr)SB_LEFT, (IntPtr)0);
		    }
		}
		break;
		case DndScroling.ButtonUp: {
		    if (isListView) {
			if ((((WF.ListView)_dndControl).Items.Count > 0) && (((WF.ListView)_dndControl).Items[0] != null)) {
			    dragDelta = -1 * dragDelta * ((WF.ListView)_dndControl).Items[0].Bounds.Height;
			}
			else {
			    dragDelta *= -10;
			}
			SendMessage(controlHandle, (uint)ListViewMessages.LVM_SCROLL, (IntPtr)0, (IntPtr)dragDelta);
		    }
		    else {
			SendMessage(controlHandle, WM_VSCROLL, (IntPtr)SB_LINEUP, (IntPtr)0);
		    }
		}
		break;
		// Vertical state does not scroll on the tick; it only marks the delay as elapsed and stops
		// the timer so that HandleVScroll performs the scroll on the next DragOver.
		case DndScroling.Vertical: {
		    _scrollingDelayElapsed = true;
		    _scrollingTimer.Stop();
		}
		break;
		default: {
		    _dndControl = null;
		    _scrollingTimer.Stop();
		}
		break;
	    }
	}

#    endregion

#    region Drop Handling

	public bool HandleDragEnter(object sender, WF.DragEventArgs e)
	{
	    // The managed XML format is checked first so a payload that also has the plain XML format
	    // is treated as managed.
	    if (e.Data.GetDataPresent("JetViewSoft-DragInfo-Managed-XML", false)) {
		_actDndSourceType = SupportedDndSourceTypes.Jvs;
		_actDataSource = null;
	    }
	    else if (e.Data.GetDataPresent("JetViewSoft-DragInfo-XML", false)) {
		_actDndSourceType = SupportedDndSourceTypes.Jvs;
		_actDataSource = null;
	    }
	    else if (e.Data.GetDataPresent("LibMgrClientDataObject")) {
		object dat = e.Data.GetData("LibMgrClientDataObject");
		if ((dat != null) && (dat.GetType() == typeof(JvDataObject))) {
		    _actDataSource = (JvDataObject)dat;
		    _actDndSourceType = SupportedDndSourceTypes.LibMgrClient;
		}
		else {
		    _actDataSource = null;
		    e.Effect = WF.DragDropEffects.None;
		    _actDndSourceType = SupportedDndSourceTypes.None;
		    return false;
		}
	    }
	    else if (e.Data.GetDataPresent(WF.DataFormats.UnicodeText, true)) {
		string str = (string)e.Data.GetData(WF.DataFormats.UnicodeText, true);
		_actDndSourceType = SupportedDndSourceTypes.None;
		_actDataSource = null;
		// Unicode text is accepted only if it is a complete JVS-Control element, and then only as
		// Copy; it leaves the source type as None, though the Ctrl check below sets Move when Ctrl
		// is not pressed.
		if (  ( str != null )
		   && ( str.StartsWith( "<JVS-Control", StringComparison.Ordinal ) )
		   && ( str.EndsWith( "</JVS-Control>", StringComparison.Ordinal ) ) )
		{
		    e.Effect = WF.DragDropEffects.Copy;
		}
		else
		{
		    e.Effect = WF.DragDropEffects.None;
		    return false;
		}
	    }
	    else {
		_actDndSourceType = SupportedDndSourceTypes.None;
		e.Effect = WF.DragDropEffects.None;
		_actDataSource = null;
		return false;
	    }

	    // When a Key is pressed while the Mouse is dragged, the Drop Target maybe different.
	    // In this case explicit, "intentionally" is expressed, that some operation should
	    // not be done. So don't show the "Move"-Cursor, when the Ctrl-Key is moved.
	    // Else First test for "Move" when the Key is not pressed.
	    // Drag-And-Drop From JetViewDots (or similar things) does not offer DndSourceType.Move !!
	    // Drag-And-Drop From and to a DndSourceType.LibMgrClient.Move is possible
	    //
	    if ((e.KeyState & 8) == 8) {
		_strgPressed = true;
		e.Effect = WF.DragDropEffects.Copy;
	    }
	    else {
		_strgPressed = false;
		if (_actDndSourceType == SupportedDndSourceTypes.Jvs) {
		    e.Effect = WF.DragDropEffects.Copy;
		}
		else {
		    e.Effect = WF.DragDropEffects.Move;
		}
	    }
	    return true;
	}

	public bool HandleDragDrop(object sender, ref WF.DragEventArgs e, JVLibComposite actKeywordSetParent, WF.Control parentControl)
	{
	    if (  (  ( e       == null               ) )
	       || (  ( e.Data  == null               ) )
	       || (  ( sender  == null               ) )
	       || ( !sender.GetType().IsSubclassOf( typeof( WF.Control ) ) )
	       || (  ( actKeywordSetParent == null   ) ) )
	    {
		if ( _scrollingTimer.Enabled )
		{
		    _scrollingTimer.Stop();
		}
		return false;
	    }

	    // The wait cursor is reset in finally on every path, including early returns from within
	    // the try.
	    WF.Cursor.Current = WF.Cursors.WaitCursor;
	    try
	    {
		// Check the Drop-target. In all cases the target must be either the actKeywordSetParent
		// (a composite - from there dragNdrop was started), or any other item on the screen which
		// is in this case formely is the * parent * of the actKeywordSetParent
		//
		var pt = ((WF.Control)sender).PointToClient(new Point(e.X, e.Y));
		var newParentComp = GetLibraryDropTarget(sender, actKeywordSetParent, pt);
		if (newParentComp == null) {
		    return false;
		}

		// Only an internal drag that this handler also started (with _actDataSource still set) is
		// moved or copied; the same format without that state falls through.
		if ((_actDataSource != null) && e.Data.GetDataPresent("LibMgrClientDataObject")) {
		    return InternalDnd(e, newParentComp);
		}

		if (e.Data.GetDataPresent("JetViewSoft-DragInfo-Managed-XML")) {
		    DndFromManaged(e, newParentComp, parentControl);
		    return true;
		}

		if (e.Data.GetDataPresent("JetViewSoft-DragInfo-XML")){
		    DndFromJvs(e, newParentComp, parentControl);
		    return true;
		}

		// Data of no known format is refused; false is returned after the finally block.
		e.Effect = WF.DragDropEffects.None;

	    }
	    catch (Exception ex) {
		_actDndSourceType = SupportedDndSourceTypes.None;
		_strgPressed = false;
		_actDataSource = null;
		Trace.WriteLine(ex.ToString());
	    }
	    finally {
		if (_scrollingTimer.Enabled) {
		    _scrollingTimer.Stop();
		}
		WF.Cursor.Current = WF.Cursors.Default;
	    }
	    return false;
	}

	/// <summary>
	/// Returns the composite under the point: a control's parent, the composite itself, or
	/// actKeywordSetParent when nothing usable is hit. It can return null only if a control has no
	/// parent.
	/// </summary>
	private static JVLibComposite GetLibraryDropTarget(object sender, JVLibComposite actKeywordSetParent, Point p)
	{
	    if (sender == null) {
		return null;
	    }

	    JVLibComponent actComponent = null;
	    if (sender is WF.ListView) {
		var dndListView = (WF.ListView)sender;

		var actListItem = dndListView.GetItemAt(p.X, p.Y);
		if (actListItem != null) {
		    actComponent = actListItem.Tag as JVLibComponent;
		}
	    }
	    else if (sender is WF.TreeView) {
		var dndTreeView = (WF.TreeView)sender;

		var actTreeItem = dndTreeView.GetNodeAt(p);
		if (actTreeItem != null) {
		    actComponent = actTreeItem.Tag as JVLibComponent;
		}
	    }

	    JVLibComposite newParentComp;
	    if (actComponent == null) {
		// Child-Element of the source itself, drop to the "parent" of the component tree
		// which is the element at the given point of the mouse reference the given
		// actSelectedParent
		newParentComp = actKeywordSetParent;
	    }
	    else if (actComponent is JVLibControl) {
		// if the actual drop element is currently a Control, then select the parent
		// other wise the control will be moved into the control, which is drop target of
		// the other control :-!!
		newParentComp = actComponent.Parent;
	    }
	    else if ((actComponent is JVLibComposite)) {
		// Else, use the composite as drop target, because it is a valid composite and not a
		// CONTROL !
		newParentComp = actComponent as JVLibComposite;
	    }
	    else {
		newParentComp = actKeywordSetParent;
	    }
	    return newParentComp;
	}

	private void DndFromJvs(WF.DragEventArgs e, JVLibComposite newParentComp, WF.Control parentControl)
	{
	    TaskFactory actTaskFactory = Task.Factory;

	    var cmdInsertInLibrary = new CmdInsertInLibrary();
	    cmdInsertInLibrary.Parent = newParentComp;
	    cmdInsertInLibrary.LibMgrViewState = _libMgrViewState;
	    cmdInsertInLibrary.ParentControl = parentControl;
	    cmdInsertInLibrary.ImageData = JVLibControl.GetPictureData(e.Data.GetData("Bitmap") as Bitmap);
	    cmdInsertInLibrary.Data = e.Data.GetData("JetViewSoft-DragInfo-XML") as MemoryStream;
	    // The insert runs as a task and is not awaited; the drop returns true before the control
	    // exists in the library.
	    actTaskFactory.StartNew(cmdInsertInLibrary);
	}

	/// <summary>
	/// Create a new Control out of a Jet Basic DragDrop Operation (e.g. from JVS System).
	/// The Control could be created on different LibMgrViewStates (e.g. JetViewDots or similar)
	/// Find the correct LibMgrState-Instance matching the current System.
	/// </summary>
	private void DndFromManaged(WF.DragEventArgs e, JVLibComposite newParentComp, WF.Control parentControl)
	{

	    var dragDropParameter = e.Data.GetData("JetViewSoft-DragInfo-Managed-XML");

	    var dragDropStream = dragDropParameter as string;

	    var image = e.Data.GetData(WF.DataFormats.Bitmap) as Image;
	    // Both the managed XML string and a bitmap must be present, otherwise the drop does
	    // nothing.
	    if ((dragDropStream != null) && (image != null)) {
		CreateControl(dragDropStream, image, newParentComp, parentControl);
	    }
	}

	public void CreateControl(string dragDropStream, Image image, JVLibComposite parent, WF.Control parentControl)
	{
	    try {
		// Returns an int pointer to callbackSimulator, which sends the managed Control Data via dndStream to the Managed Framework.
		//
		IntPtr dndStreamPtr = GuiThread.GuiThread.JVSCallbackSink.getComponentStream(Marshal.StringToBSTR(dragDropStream));
		// A zero pointer is turned into an exception so that nothing further runs; it is only
		// traced.
		if (dndStreamPtr.Equals(IntPtr.Zero)) {
		    throw new ApplicationException("Cannot receive ComponentStream Pointer!");
		}

		// Retrieve the Control Data
		//
		string controlData = Marshal.PtrToStringBSTR(dndStreamPtr);
		// The BSTR returned by the callback is owned here and freed once copied into a managed
		// string.
		Marshal.FreeBSTR(dndStreamPtr);
		byte[] imageData;
		using (var stream = new MemoryStream())
	    {
			image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
			imageData = stream.ToArray();
		}

		CreateNewControl(parent, controlData, imageData, parentControl);
	    }
	    catch (Exception ex) {
		Trace.WriteLine(ex.ToString());
	    }
	}

	///
	/// <summary>Change check for demoMode. Now using the component data itself instead of
	/// the object type to determine whether the DemoMode build is violated.</summary>
	/// <param name="parent">(JvLibComposite)parent ..</param>
	/// <param name="componentData">(String)componentData. XmlInformation </param>
	/// <param name="imageData">byte[]imageData.</param>
	/// <param name="parentControl">ClrInstance of the libMgrControl (which is required by the framework thru a lot of parameters)</param>
	private void CreateNewControl(JVLibComposite parent, string componentData, byte[] imageData, WF.Control parentControl)
	{
	    if (parent == null){
		return;
	    }
	    if (string.IsNullOrWhiteSpace(componentData)){
		return;
	    }
	    try
	    {
		if( !_libMgrViewState.AllowDemoVersionCreation( parent, componentData ) )
		{
		    return;
		}

		// parent will be ignored, because the Control is added directly to the library in create control.
		// IsAddNewObjectToLibrary-Parameter is a legacy parameter, to be refactored some time at a better place
		// Thru the handling for "AddObjectToLibrary" is now a bit mixed in some places, the current behaviour fits the needs
		// of the tasks. others solution would start a refactoring wave. so this is quick-and-dirty, but visually "smooth" :-)
		//
		var control = LibraryManager.Instance.CreateNewControl(_libMgrViewState.CreateContext(), parent, componentData, imageData, parentControl);
		// A control whose library is read-only is created but never configured or saved.
		if ((control.Library != null) && control.Library.IsReadOnly) {
		    return;
		}

		var dialog = new JvLibControlConfiguration
		{
		    LibMgrViewState      = _libMgrViewState,
		    Component            = control,
		    IsAddNewObjectToLibrary = true
		};
		var dialogResult = dialog.ShowDialog();
		if (dialogResult == WF.DialogResult.OK) {
		    // The dialog may choose another parent, which overrides the drop target.
		    control.Parent = dialog.NewParent;
		    LibraryManager.Instance.AddControlAndSaveLibrary(dialog.NewParent, componentData, imageData, parentControl, control);
		}
	    }
	    catch (Exception ex) {
		Trace.WriteLine(ex.ToString());
	    }
	}

	private bool InternalDnd(WF.DragEventArgs e, JVLibComposite newParentComp)
	{
	    // Get the DnD Data from Drag Event Args
	    var actDataSource = (JvDataObject)e.Data.GetData("LibMgrClientDataObject");
	    var components = actDataSource.Components.ToList();

	    // last check the count of selected items is correct !!
	    int counter = components.Count;
	    if (counter < 1) {
		return false;
	    }

	    // DoD: Prevent dropping of component to itself
	    foreach (var component in components)
	    {
		// A drop onto one of the dragged components is refused, so a composite is never moved into
		// itself.
		if (component == newParentComp) { return false; }
	    }

	    // Parent of first Component is TreeParent. DnD-Drop Target Parent is the newParentComLibComponent,
	    // created above. The old component is deleted, the new one is stored into the new LibComponent Parent
	    //
	    foreach( var component in components )
	    {
		if( component == newParentComp )
		{
		    return false;
		}
	    }

	    // Move unless Ctrl was held at the last key check; Ctrl means copy.
	    return CopyOrMoveComponentsHandler.CopyOrMoveComponents(newParentComp, components, !_strgPressed, _libMgrViewState);
	}

#	endregion

    }

}
