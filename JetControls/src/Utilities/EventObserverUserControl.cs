/*
 * Provides a UserControl that records window messages and control events into a SyncedTrace so
 * that the order in which they arrive can be read afterwards. The constructor creates the tracer
 * and, when an interval is given, a WinForms timer that is started only in OnHandleCreated. Each
 * tick prints the traces added since the previous tick. Overrides either log a short label,
 * sometimes with a rectangle, a name or a flag, and then call the base method, or they only
 * forward to the base. WndProc logs a fixed set of messages before passing every message on.
 * Dispose stops the timer and then disposes the tracer, which writes all traces to a file.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Text;
using System.Drawing;
using System.ComponentModel;

namespace Solnolia.Controls.Utilities
{
  /// <summary>
  /// this class should only be used for debugging purposes.
  /// with this class derived you can trace the events 
  /// by overriding all the methods with 
  /// base.MethodName(parameters)
  /// IMPORTANT!!! You need to call the m_Tracer.ShowTraces(false, false);
  /// destructor of your derived class.
  /// </summary>
  [ComVisible(false)]
  public class EventObserverUserControl : UserControl
  {
    #region Protected Members

    /// <summary>
    /// Shared by every override and by the timer tick; set in the only usable constructor, so the
    /// overrides call it without a null check, while the tick handler still checks for null.
    /// </summary>
    protected SyncedTrace m_Tracer = null;
    /// <summary>
    /// Scratch builder used only by OnLayout; it is emptied by setting Length to 0 on each call, so
    /// no new builder is allocated per layout event.
    /// </summary>
    protected StringBuilder m_TmpStrB = null;
    /// <summary>
    /// Passed to SyncedTrace as the target of its Dispose save, which creates the directory if it
    /// does not exist yet.
    /// </summary>
    private const string SaveDirectoryPath = @"c:\EventObserverFormTraces";
    private EventObserverType m_Type;

    #endregion
    /// <summary>
    /// Stays null when showTracesIntervalSec is zero or negative; when created in the constructor
    /// it is not running until OnHandleCreated starts it.
    /// </summary>
    private Timer m_ShowTracesTimer;

    #region Constructors

    public EventObserverUserControl()
    {
      // Throwing here forces every instance through the parameterized constructor, which is the
      // one place m_Tracer is assigned.
      throw new NotSupportedException("the DefaultConstructor is not supported");
    }


    /// <param name="traceName">name of the trace</param>
    /// <param name="initialCapacity">capacity if the sorted dictionary to avoid memory reallocation while runtime</param>
    /// <param name="showTracesIntervalSec">trace outputs should be shown every this number in seconds</param>
    /// <param name="showTraces">should traces be shown immediately or only if the intervall is over</param>
    public EventObserverUserControl(string traceName, int initialCapacity, 
      int showTracesIntervalSec, bool showTraces, 
      EventObserverType type)
    {
      m_Type = type;

      // Initial capacity of 200 characters covers typical layout descriptions without
      // reallocating.
      m_TmpStrB = new StringBuilder(200);

      // if there is a reasonable time space in seconds, start the time to show the traces
      if (showTracesIntervalSec > 0)
      {
        this.m_ShowTracesTimer = new System.Windows.Forms.Timer();
        this.m_ShowTracesTimer.Tick += new System.EventHandler(this.m_ShowTracesTimer_Tick);
        // The timer interval is in milliseconds, so for example an interval of 5 seconds becomes
        // 5000.
        this.m_ShowTracesTimer.Interval = showTracesIntervalSec * 1000;
      }

      // The showTraces flag is handed to the tracer, where it decides whether each AddAndShowTrace
      // call also writes its line to the Trace output at once.
      m_Tracer = new SyncedTrace(SaveDirectoryPath, traceName, initialCapacity, showTraces);

    }

    #endregion

    #region Event Handler

    /// <summary>
    /// Passing showAll false makes the tracer print only the entries added since its last partial
    /// print and then move its start index forward, so successive ticks never repeat old entries;
    /// sorted false keeps insertion order.
    /// </summary>
    private void m_ShowTracesTimer_Tick(object sender, EventArgs e)
    {
      if (m_Tracer != null)
      {
        m_Tracer.ShowTraces(false, false);
      }
    }

    #endregion

    /// <summary>
    /// The timer is stopped, released and nulled first, so a repeated Dispose skips it. m_Tracer is
    /// not nulled, so each call disposes it again and writes another file. This runs whether
    /// disposing is true or false.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (this.m_ShowTracesTimer != null)
      {
        this.m_ShowTracesTimer.Stop();
        this.m_ShowTracesTimer.Dispose();
        this.m_ShowTracesTimer = null;
      }

      if (m_Tracer != null)
      {
        m_Tracer.Dispose();
      }

      base.Dispose(disposing);
    }

    #region Method Overrides

    #region WndProc Mesages (not needed!)
    /// <summary>
    /// the WndProc method is constantly called for all Windows messages.
    /// so any of the windows messages that you don't need should be ignored!
    /// </summary>
    /// <param name="m">the windows message</param>
    protected override void WndProc(ref Message m)
    {
      // The message number is cast to the WindowMessages enum. Messages that match no case are
      // left untraced, but all of them still reach base.WndProc below.
      switch ((WindowMessages)m.Msg)
      {
        case WindowMessages.WM_PAINT:
          m_Tracer.AddAndShowTrace("WM_PAINT");
          break;
        case WindowMessages.WM_SHOWWINDOW:
          m_Tracer.AddAndShowTrace("WM_SHOWWINDOW");
          break;
        case WindowMessages.WM_ERASEBKGND:
          m_Tracer.AddAndShowTrace("WM_ERASEBKGND");
          break;
        case WindowMessages.WM_KILLFOCUS:
          m_Tracer.AddAndShowTrace("WM_KILLFOCUS");
          break;
        case WindowMessages.WM_MOVING:
          m_Tracer.AddAndShowTrace("WM_MOVING");
          break;
        case WindowMessages.WM_MOVE:
          m_Tracer.AddAndShowTrace("WM_MOVE");
          break;
        case WindowMessages.WM_NCPAINT:
          m_Tracer.AddAndShowTrace("WM_NCPAINT");
          break;
        case WindowMessages.WM_SETFOCUS:
          m_Tracer.AddAndShowTrace("WM_SETFOCUS");
          break;
        case WindowMessages.WM_SETREDRAW:
          m_Tracer.AddAndShowTrace("WM_SETREDRAW");
          break;
        case WindowMessages.WM_SIZE:
          m_Tracer.AddAndShowTrace("WM_SIZE");
          break;
        case WindowMessages.WM_SIZING:
          m_Tracer.AddAndShowTrace("WM_SIZING");
          break;
        case WindowMessages.WM_WINDOWPOSCHANGED:
          m_Tracer.AddAndShowTrace("WM_WINDOWPOSCHANGED");
          break;
        case WindowMessages.WM_WINDOWPOSCHANGING:
          m_Tracer.AddAndShowTrace("WM_WINDOWPOSCHANGING");
          break;
        case WindowMessages.WM_ACTIVATE:
          m_Tracer.AddAndShowTrace("WM_ACTIVATE");
          break;
        case WindowMessages.WM_ACTIVATEAPP:
          m_Tracer.AddAndShowTrace("WM_ACTIVATEAPP");
          break;
        case WindowMessages.WM_CANCELMODE:
          m_Tracer.AddAndShowTrace("WM_CANCELMODE");
          break;
        case WindowMessages.WM_CHILDACTIVATE:
          m_Tracer.AddAndShowTrace("WM_CHILDACTIVATE");
          break;
        case WindowMessages.WM_CLOSE:
          m_Tracer.AddAndShowTrace("WM_CLOSE");
          break;
        case WindowMessages.WM_CREATE:
          m_Tracer.AddAndShowTrace("WM_CREATE");
          break;
        case WindowMessages.WM_DESTROY:
          m_Tracer.AddAndShowTrace("WM_DESTROY");
          break;
        case WindowMessages.WM_ENABLE:
          m_Tracer.AddAndShowTrace("WM_ENABLE");
          break;
        case WindowMessages.WM_NCACTIVATE:
          m_Tracer.AddAndShowTrace("WM_NCACTIVATE");
          break;
        case WindowMessages.WM_NCCREATE:
          m_Tracer.AddAndShowTrace("WM_NCCREATE");
          break;
        case WindowMessages.WM_NCDESTROY:
          m_Tracer.AddAndShowTrace("WM_NCDESTROY");
          break;
        case WindowMessages.WM_QUIT:
          m_Tracer.AddAndShowTrace("WM_QUIT");
          break;
      }


      // Forwarding every message is what keeps the control's normal painting, sizing and creation
      // working; the trace lines above only observe.
      base.WndProc(ref m);
    }

    #endregion

    /// <summary>
    /// Overrides like this one that only call the base keep the default behaviour and add no trace
    /// entry.
    /// </summary>
    protected override void OnAutoSizeChanged(EventArgs e)
    {
      base.OnAutoSizeChanged(e);
    }

    /// <summary>
    /// The base method raises the Invalidated event, so one invalidation usually yields this line
    /// with its rectangle and then the OnInvalidated line.
    /// </summary>
    protected override void NotifyInvalidate(Rectangle invalidatedArea)
    {
      m_Tracer.AddAndShowTrace("NotifyInvalidate Rect: " + invalidatedArea.ToString());
      base.NotifyInvalidate(invalidatedArea);
    }

    protected override void OnAutoValidateChanged(EventArgs e)
    {
      base.OnAutoValidateChanged(e);
    }

    protected override void OnBackColorChanged(EventArgs e)
    {
      base.OnBackColorChanged(e);
    }

    protected override void OnBackgroundImageChanged(EventArgs e)
    {
      base.OnBackgroundImageChanged(e);
    }

    protected override void OnBackgroundImageLayoutChanged(EventArgs e)
    {
      base.OnBackgroundImageLayoutChanged(e);
    }

    protected override void OnBindingContextChanged(EventArgs e)
    {
      base.OnBindingContextChanged(e);
    }

    protected override void OnCausesValidationChanged(EventArgs e)
    {
      base.OnCausesValidationChanged(e);
    }

    protected override void OnChangeUICues(UICuesEventArgs e)
    {
      base.OnChangeUICues(e);
    }

    protected override void OnClick(System.EventArgs e)
    {
      base.OnClick(e);
    }

    protected override void OnClientSizeChanged(EventArgs e)
    {
      base.OnClientSizeChanged(e);
    }

    protected override void OnContextMenuChanged(EventArgs e)
    {
      base.OnContextMenuChanged(e);
    }

    protected override void OnContextMenuStripChanged(EventArgs e)
    {
      base.OnContextMenuStripChanged(e);
    }


    protected override void OnControlAdded(ControlEventArgs e)
    {
      // Uses the added child's Name, which is empty for a control that was never named. The entry
      // then ends right after the colon.
      m_Tracer.AddAndShowTrace("OnControlAdded: " + e.Control.Name);
      base.OnControlAdded(e);
    }

    protected override void OnControlRemoved(ControlEventArgs e)
    {
      m_Tracer.AddAndShowTrace("OnControlRemoved: " + e.Control.Name);
      base.OnControlRemoved(e);
    }

    protected override void OnCreateControl()
    {
      m_Tracer.AddAndShowTrace("OnCreateControl");
      base.OnCreateControl();
    }

    protected override void OnCursorChanged(EventArgs e)
    {
      base.OnCursorChanged(e);
    }

    protected override void OnDockChanged(EventArgs e)
    {
      m_Tracer.AddAndShowTrace("OnDockChanged");
      base.OnDockChanged(e);
    }

    protected override void OnDoubleClick(System.EventArgs e)
    {
      base.OnDoubleClick(e);
    }

    protected override void OnDragDrop(DragEventArgs drgevent)
    {
      base.OnDragDrop(drgevent);
    }

    protected override void OnDragEnter(DragEventArgs drgevent)
    {
      base.OnDragEnter(drgevent);
    }

    protected override void OnDragLeave(EventArgs e)
    {
      base.OnDragLeave(e);
    }

    protected override void OnDragOver(DragEventArgs drgevent)
    {
      base.OnDragOver(drgevent);
    }

    protected override void OnEnabledChanged(EventArgs e)
    {
      m_Tracer.AddAndShowTrace("OnEnabledChanged");
      base.OnEnabledChanged(e);
    }

    protected override void OnEnter(EventArgs e)
    {
      m_Tracer.AddAndShowTrace("OnEnter");
      base.OnEnter(e);
    }

    protected override void OnFontChanged(EventArgs e)
    {
      base.OnFontChanged(e);
    }

    protected override void OnForeColorChanged(EventArgs e)
    {
      base.OnForeColorChanged(e);
    }

    protected override void OnGiveFeedback(GiveFeedbackEventArgs gfbevent)
    {
      base.OnGiveFeedback(gfbevent);
    }

    protected override void OnGotFocus(EventArgs e)
    {
      m_Tracer.AddAndShowTrace("OnGotFocus");
      base.OnGotFocus(e);
    }

    /// <summary>
    /// The timer is started after the base call, so periodic printing begins only once the control
    /// has a window handle; if the handle is recreated, Start runs again on a timer that is already
    /// running.
    /// </summary>
    protected override void OnHandleCreated(EventArgs e)
    {
      m_Tracer.AddAndShowTrace("OnHandleCreated");
      base.OnHandleCreated(e);

      if (this.m_ShowTracesTimer != null)
      {
        this.m_ShowTracesTimer.Start();
      }
    }

    protected override void OnHandleDestroyed(EventArgs e)
    {
      m_Tracer.AddAndShowTrace("OnHandleDestroyed");
      base.OnHandleDestroyed(e);
    }

    protected override void OnHelpRequested(HelpEventArgs hevent)
    {
      base.OnHelpRequested(hevent);
    }

    protected override void OnImeModeChanged(EventArgs e)
    {
      m_Tracer.AddAndShowTrace("OnImeModeChanged");
      base.OnImeModeChanged(e);
    }

    protected override void OnInvalidated(System.Windows.Forms.InvalidateEventArgs e)
    {
      m_Tracer.AddAndShowTrace("OnInvalidated");
      base.OnInvalidated(e);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);
    }

    protected override void OnKeyPress(KeyPressEventArgs e)
    {
      base.OnKeyPress(e);
    }

    protected override void OnKeyUp(KeyEventArgs e)
    {
      base.OnKeyUp(e);
    }

    /// <summary>
    /// Builds a one-line description of the layout request. The site name is added only when the
    /// affected component and its site both exist, and the control name only when there is an
    /// affected control. The property name is always added. For example, with no site, control
    /// button1 and property Bounds, the entry reads "Layout Event- Control: button1 Prop: Bounds".
    /// </summary>
    protected override void OnLayout(LayoutEventArgs levent)
    {
      // Resets the shared builder so that text from the previous layout event is not carried over.
      m_TmpStrB.Length = 0;
      if (levent.AffectedComponent != null && levent.AffectedComponent.Site != null)
      {
        m_TmpStrB.Append("Comp-SiteName: " + levent.AffectedComponent.Site.Name);
      }
      if (levent.AffectedControl != null)
      {
        m_TmpStrB.Append(" Control: " + levent.AffectedControl.Name);
      }
      // AffectedProperty may be null; string concatenation then adds nothing after "Prop: ".
      m_TmpStrB.Append(" Prop: " + levent.AffectedProperty);

      m_Tracer.AddAndShowTrace("Layout Event-" + m_TmpStrB.ToString());

      base.OnLayout(levent);
    }

    protected override void OnLeave(EventArgs e)
    {
      m_Tracer.AddAndShowTrace("OnLeave");
      base.OnLeave(e);
    }

    protected override void OnLoad(EventArgs e)
    {
      m_Tracer.AddAndShowTrace("OnLoad");
      base.OnLoad(e);
    }

    protected override void OnLocationChanged(EventArgs e)
    {
      base.OnLocationChanged(e);
    }

    protected override void OnLostFocus(EventArgs e)
    {
      m_Tracer.AddAndShowTrace("OnLostFocus");
      base.OnLostFocus(e);
    }

    protected override void OnMarginChanged(EventArgs e)
    {
      base.OnMarginChanged(e);
    }

    protected override void OnMouseCaptureChanged(EventArgs e)
    {
      base.OnMouseCaptureChanged(e);
    }

    protected override void OnMouseClick(MouseEventArgs e)
    {
      m_Tracer.AddAndShowTrace("OnMouseClick");
      base.OnMouseClick(e);
    }

    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
      base.OnMouseDoubleClick(e);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      m_Tracer.AddAndShowTrace("OnMouseClick");
      base.OnMouseDown(e);
    }

    protected override void OnMouseEnter(EventArgs e)
    {
      base.OnMouseEnter(e);
    }

    protected override void OnMouseHover(EventArgs e)
    {
      base.OnMouseHover(e);
    }

    protected override void OnMouseLeave(EventArgs e)
    {
      base.OnMouseLeave(e);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
    }

    protected override void OnMouseWheel(MouseEventArgs e)
    {
      base.OnMouseWheel(e);
    }

    protected override void OnMove(EventArgs e)
    {
      m_Tracer.AddAndShowTrace("OnMove");
      base.OnMove(e);
    }

    protected override void OnNotifyMessage(Message m)
    {
      // Msg is written as a decimal integer and HWnd as the numeric handle value.
      m_Tracer.AddAndShowTrace("OnNotifyMessage + Msg: " + m.Msg.ToString() + " HWnd: " + m.HWnd.ToString());
      base.OnNotifyMessage(m);
    }

    protected override void OnPaddingChanged(EventArgs e)
    {
      base.OnPaddingChanged(e);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      m_Tracer.AddAndShowTrace("OnPaint Rect: " + e.ClipRectangle.ToString());
      base.OnPaint(e);
    }

    protected override void OnPaintBackground(PaintEventArgs e)
    {
      m_Tracer.AddAndShowTrace("OnPaintBackground Rect: " + e.ClipRectangle.ToString());
      base.OnPaintBackground(e);
    }

    protected override void OnParentBackColorChanged(EventArgs e)
    {
      base.OnParentBackColorChanged(e);
    }

    protected override void OnParentBackgroundImageChanged(EventArgs e)
    {
      base.OnParentBackgroundImageChanged(e);
    }

    protected override void OnParentBindingContextChanged(EventArgs e)
    {
      m_Tracer.AddAndShowTrace("OnParentBindingContextChanged");
      base.OnParentBindingContextChanged(e);
    }

    protected override void OnParentChanged(EventArgs e)
    {
      m_Tracer.AddAndShowTrace("OnParentChanged");

      base.OnParentChanged(e);
    }

    protected override void OnParentCursorChanged(EventArgs e)
    {
      base.OnParentCursorChanged(e);
    }

    /// <summary>
    /// Parent can be null here, for example after the control is removed from its container, so the
    /// enabled state is added only when a parent exists.
    /// </summary>
    protected override void OnParentEnabledChanged(EventArgs e)
    {
      if (this.Parent != null)
      {
        m_Tracer.AddAndShowTrace("OnParentEnabledChanged Enabled: " + this.Parent.Enabled.ToString());
      }
      else
      {
        m_Tracer.AddAndShowTrace("OnParentEnabledChanged");
      }
      base.OnParentEnabledChanged(e);
    }

    protected override void OnParentFontChanged(EventArgs e)
    {
      base.OnParentFontChanged(e);
    }

    protected override void OnParentForeColorChanged(EventArgs e)
    {
      base.OnParentForeColorChanged(e);
    }

    protected override void OnParentRightToLeftChanged(EventArgs e)
    {
      base.OnParentRightToLeftChanged(e);
    }

    protected override void OnParentVisibleChanged(EventArgs e)
    {
      // Same null guard as OnParentEnabledChanged, here reporting the parent's Visible value.
      if (this.Parent != null)
      {
        m_Tracer.AddAndShowTrace("OnParentVisibleChanged Visible: " + this.Parent.Visible.ToString());
      }
      else
      {
        m_Tracer.AddAndShowTrace("OnParentVisibleChanged");
      }
      base.OnParentVisibleChanged(e);
    }

    protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
    {
      base.OnPreviewKeyDown(e);
    }

    protected override void OnPrint(PaintEventArgs e)
    {
      base.OnPrint(e);
    }

    protected override void OnQueryContinueDrag(QueryContinueDragEventArgs qcdevent)
    {
      base.OnQueryContinueDrag(qcdevent);
    }

    protected override void OnRegionChanged(EventArgs e)
    {
      m_Tracer.AddAndShowTrace("OnRegionChanged");
      base.OnRegionChanged(e);
    }

    protected override void OnResize(EventArgs e)
    {
      m_Tracer.AddAndShowTrace("OnResize");
      base.OnResize(e);
    }

    protected override void OnRightToLeftChanged(EventArgs e)
    {
      base.OnRightToLeftChanged(e);
    }

    protected override void OnScroll(ScrollEventArgs se)
    {
      base.OnScroll(se);
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      m_Tracer.AddAndShowTrace("OnSizeChanged");
      base.OnSizeChanged(e);
    }

    protected override void OnStyleChanged(EventArgs e)
    {
      m_Tracer.AddAndShowTrace("OnStyleChanged");
      base.OnStyleChanged(e);
    }

    protected override void OnSystemColorsChanged(EventArgs e)
    {
      base.OnSystemColorsChanged(e);
    }

    protected override void OnTabIndexChanged(EventArgs e)
    {
      base.OnTabIndexChanged(e);
    }

    protected override void OnTabStopChanged(EventArgs e)
    {
      base.OnTabStopChanged(e);
    }

    protected override void OnTextChanged(EventArgs e)
    {
      base.OnTextChanged(e);
    }

    protected override void OnValidated(EventArgs e)
    {
      base.OnValidated(e);
    }

    protected override void OnValidating(CancelEventArgs e)
    {
      base.OnValidating(e);
    }

    protected override void OnVisibleChanged(EventArgs e)
    {
      // Logs the control's Visible property as it reads when the event fires.
      m_Tracer.AddAndShowTrace("OnVisibleChanged Visible: " + this.Visible.ToString());
      base.OnVisibleChanged(e);
    }

    #endregion
  }
}
