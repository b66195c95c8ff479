namespace Solnolia.Controls.UserControls.Library
{
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;
  using System.Windows.Forms.VisualStyles;

  using Solnolia.Common.Components.Keywords;
  using Solnolia.Common.JetViewSystem.Library.DataClasses;
  using Solnolia.Controls.Utilities.Library;
  using Solnolia.Controls.ViewClasses.JVContextMenuStrip;
  using Solnolia.Controls.Properties;

  using Label = System.Windows.Forms.Label;
  using Panel = System.Windows.Forms.Panel;
  using Button = System.Windows.Forms.Button;


  /// <summary>
  /// ComboBoxTree  is a UserControl implementing a simple Tree within a ComboBox that provides Drag and Drop functionality       //     
  /// </summary>
  public sealed class ComboBoxTree : UserControl
  {
    private readonly TextBox _tbSelectedValue;

    private ButtonEx _btnSelect;

    private bool _buttonPressed = true;

    private bool _disposed;

    private Point _dragOffset;

    private Form _frmTreeView;

    private LabelEx _lblSizingGrip;

    private bool _onResize;

    private string _pathSeparator = @"\";

    private Panel _pnlBack;

    private Panel _pnlTree;

    private JVLibTreeView _tvTreeView;

    private readonly LibMgrViewState _libMgrViewState;

    private readonly Control _mostBottomControl;

    private readonly DragNDropHandler _dragNDropHandler;


    /// <summary>
    /// Initializes a new instance of the ComboBoxTree class
    /// </summary>
    /// <param name="libMgrViewState">LibMgrViewState</param>
    /// <param name="mostBottomControl">Most bottom control</param>
    /// <param name="dragNDropHandler">DragDropHandler</param>
    /// <param name="clipboardHandler">ClipboardHandler</param>
    /// <param name="parentControl">Parent control</param>
    /// <param name="keywordSet">KeywordSet</param>
    /// <param name="runsInLibControlConfigDialog">Indicates whether the user control runs inside the LibraryControlConfigDialog</param>
    public ComboBoxTree(LibMgrViewState libMgrViewState, Control mostBottomControl, DragNDropHandler dragNDropHandler, ClipboardHandler clipboardHandler, Control parentControl, KeywordSet keywordSet, bool runsInLibControlConfigDialog)
    {
      this._libMgrViewState = libMgrViewState;
      this._mostBottomControl = mostBottomControl;
      this._dragNDropHandler = dragNDropHandler;

      this.InitializeComponent();

      // Opaque and UserPaint mean the control paints no background of its own, so the panel added
      // below must cover the whole client area.
      this.SetStyle(ControlStyles.Opaque, true);
      this.SetStyle(ControlStyles.DoubleBuffer, true);
      this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
      this.SetStyle(ControlStyles.Selectable, true);
      this.SetStyle(ControlStyles.ContainerControl, true);
      this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      this.SetStyle(ControlStyles.ResizeRedraw, true);
      this.SetStyle(ControlStyles.UserPaint, true);

      // This panel holds the text box and the drop-down button and is sized to the full control in
      // OnLayout.
      this._pnlBack = new Panel { BorderStyle = BorderStyle.Fixed3D, BackColor = Color.White, AutoScroll = false, TabStop = false };

      this._tbSelectedValue = new TextBox { BorderStyle = BorderStyle.None };

      this._btnSelect = new ButtonEx { FlatStyle = FlatStyle.Flat };
      this._btnSelect.Click += this.ToggleTreeView;
      this._btnSelect.DragEnter += this.DragEnterEvent;

      this._lblSizingGrip = new LabelEx { Size = new Size(9, 9), BackColor = Color.Transparent, Cursor = Cursors.SizeNS };
      this._lblSizingGrip.MouseMove += this.SizingGripMouseMove;
      this._lblSizingGrip.MouseDown += this.SizingGripMouseDown;
      // The host control is handed to the tree only when it is an ElementHost; any other bottom
      // control is passed as null.
      this._tvTreeView = new JVLibTreeView(this, libMgrViewState, mostBottomControl is System.Windows.Forms.Integration.ElementHost ? mostBottomControl : null, dragNDropHandler, clipboardHandler, keywordSet, runsInLibControlConfigDialog)
      {
        BorderStyle = BorderStyle.None,
        Location = new Point(0, 0)
      };
      this._tvTreeView.VisibleChanged += this.TvTreeViewVisibleChanged;
      // Losing focus on the inner tree closes the drop-down unless the mouse is over the button or
      // the drop-down itself.
      this._tvTreeView._tree.LostFocus += this.TreeLostFocus;
      this._tvTreeView.InitTreeView();
      this._tvTreeView._tree.ShowNodeToolTips = true;

      // A non top-level, borderless Form placed on the parent control acts as the drop-down, so it
      // can extend past this control's own bounds.
      this._frmTreeView = new Form
      {
        TopLevel = false,
        Parent = parentControl,
        ShowInTaskbar = false,
        AutoSize = false,
        BackColor = SystemColors.Control,
        FormBorderStyle = FormBorderStyle.None,
        StartPosition = FormStartPosition.Manual
      };
      this._frmTreeView.GotFocus += this.FrmTreeViewGotFocus;
      this._frmTreeView.Leave += this.FrmTreeViewLeave;

      this._pnlTree = new Panel { BorderStyle = BorderStyle.FixedSingle, BackColor = Color.White };
      this._pnlTree.Controls.Add(this._lblSizingGrip);
      this._pnlTree.Controls.Add(this._tvTreeView);

      this._frmTreeView.Controls.Add(this._pnlTree);
      // The stored height is used only when it exceeds 100; smaller, zero or unset values fall
      // back to 100 pixels.
      if (Settings.Default.LibraryTreeViewHeight > 100)
      {
        this._frmTreeView.Size = new Size(200, Settings.Default.LibraryTreeViewHeight);
      }
      else
      {
        this._frmTreeView.Size = new Size(200, 100);
      }

      this._pnlBack.Controls.AddRange(new Control[] { this._btnSelect, this._tbSelectedValue });
      this.Controls.Add(this._pnlBack);

      this._tbSelectedValue.TabStop = true;
      this._tbSelectedValue.TabIndex = 3;
      this._btnSelect.TabStop = true;
      this._btnSelect.TabIndex = 4;

      this._tvTreeView.TabStop = false;
      this._tvTreeView.TabIndex = 5;

      // The state event may be raised from another thread; the handler marshals it with
      // BeginInvoke before touching the text box.
      this._libMgrViewState.ActualStateChanged += this.ClientViewStateActualStateChanged;

      // The delimiter is read once here and from then on is replaced only through the state change
      // event.
      this._pathSeparator = this._libMgrViewState.ActualUsedState.PathDelimiter;
    }

    /// <summary>
    /// Gets or sets the input text for the ComboBoxTree control
    /// </summary>
    [Browsable(true)]
    [Description("The text in the ComboBoxTree control")]
    [Category("Appearance")]
    public override string Text
    {
      get
      {
        return this._tbSelectedValue.Text;
      }

      set
      {
        // Paths are built with a backslash, so any other delimiter is swapped in on assignment;
        // for example, with "/" the value "A\B" is shown as "A/B".
        if (!@"\".Equals(this._pathSeparator))
        {
          this._tbSelectedValue.Text = value.Replace(@"\", this._pathSeparator);
        }
        else
        {
          this._tbSelectedValue.Text = value;
        }
      }
    }


    /// <summary>
    /// Gets the default size of the control
    /// </summary>
    protected override Size DefaultSize
    {
      get { return new Size(150, 50); }
    }

    /// <summary>
    /// Releases de resources being used by this instance
    /// </summary>
    public void Dispose()
    {
      // The guard makes repeated calls no-ops once a disposing pass has run.
      if (!this._disposed)
      {
        this.Dispose(true);
      }
    }

    /// <summary>
    /// Releases de resources being used by this instance
    /// </summary>
    /// <param name="disposing">true to indicate that the disposal is being performed explicitly; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        this._disposed = true;
        if (this._tvTreeView != null)
        {
          this._tvTreeView.Dispose();
          this._tvTreeView = null;
        }

        if (this._frmTreeView != null)
        {
          // The drop-down height is saved before the form is disposed, so the next instance opens
          // at the same height.
          Settings.Default.LibraryTreeViewHeight = this._frmTreeView.Height;
          Settings.Default.Save();
          this._frmTreeView.Close();
          this._frmTreeView.Dispose();
          this._frmTreeView = null;
        }

        this._btnSelect = null;
        this._lblSizingGrip = null;
        this._pnlBack = null;
        this._pnlTree = null;

        if (this._libMgrViewState != null)
        {
          // The handler is removed so the longer-lived view state keeps no reference to this
          // disposed control.
          this._libMgrViewState.ActualStateChanged -= this.ClientViewStateActualStateChanged;
        }
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Calls method when an element of the library has been dragged and dropped into the element on screen
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">DragEventArgs</param>
    private void DragEnterEvent(object sender, DragEventArgs e)
    {
      if (this._dragNDropHandler == null)
      {
        e.Effect = DragDropEffects.None;
        return;
      }

      // Dragging over the button opens the drop-down, so an item can be dropped onto a node in the
      // tree.
      if (this._dragNDropHandler.HandleDragEnter(sender, e))
      {
        this._btnSelect.PerformClick();
      }
    }

    /// <summary>
    /// Calls method when the focus on this instance has been lost
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">EventArgs</param>
    private void TreeLostFocus(object sender, EventArgs e)
    {
      Point mousePosition = Control.MousePosition;
      Rectangle rectBtnTree = this._pnlBack.RectangleToScreen(this._btnSelect.Bounds);
      Rectangle rectFrmTree = this._frmTreeView.Parent.RectangleToScreen(this._frmTreeView.Bounds);
      if (!rectBtnTree.Contains(mousePosition) && !rectFrmTree.Contains(mousePosition))
      {
        this._frmTreeView.Hide();
      }
    }

    /// <summary>
    /// Calls method when the visibility of the tree in this instance has changed
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">EventArgs</param>
    private void TvTreeViewVisibleChanged(object sender, EventArgs e)
    {
      if (!this._tvTreeView.Visible)
      {
        this.CloseTreeViewForm();
      }
    }

    /// <summary>
    /// Calls a method when the focus of the frmTreeView component
    /// has changed
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">EventArgs</param>
    private void FrmTreeViewGotFocus(object sender, EventArgs e)
    {
      this._lblSizingGrip.BringToFront();
      this._tvTreeView.BringToFront();
      this._tvTreeView.Focus();
    }

    /// <summary>
    /// Calls a method when the status of LibraryManager clientView has changed
    /// </summary>
    /// <param name="newState">LibMgrViewState</param>
    private void ClientViewStateActualStateChanged(LibMgrViewState newState)
    {
      // Without a handle, BeginInvoke would throw, so changes that arrive before the handle exists
      // are dropped.
      if (this.IsHandleCreated)
      {
        this.BeginInvoke(new Action<LibMgrViewState>(this.InvokeClientViewStateActualStateChanged), newState);
      }
    }

    /// <summary>
    /// Calls a method on the UI thread when the status of LibraryManager clientView has changed
    /// </summary>
    /// <param name="newState">LibMgrViewState</param>
    private void InvokeClientViewStateActualStateChanged(LibMgrViewState newState)
    {
      // An empty delimiter is ignored because replacing text with it would remove every separator.
      if (this._pathSeparator == null || newState == null || string.IsNullOrEmpty(newState.ActualUsedState.PathDelimiter))
      {
        return;
      }

      // The lock is taken on the current delimiter string, and that field is reassigned inside the
      // block.
      lock (this._pathSeparator)
      {
        if (!this._pathSeparator.Equals(newState.ActualUsedState.PathDelimiter))
        {
          // The shown text is converted first and the field updated after, so the replace still
          // finds the old delimiter.
          this._tbSelectedValue.Text = this._tbSelectedValue.Text.Replace(this._pathSeparator, newState.ActualUsedState.PathDelimiter);
          this._pathSeparator = newState.ActualUsedState.PathDelimiter;
        }
      }
    }

    /// <summary>
    /// Calls a method when the focus of the frmTreeView component
    /// has been lost
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">EventArgs</param>
    private void FrmTreeViewLeave(object sender, EventArgs e)
    {
      Rectangle rectfrmTree = this._frmTreeView.RectangleToScreen(this._frmTreeView.ClientRectangle);
      Point mousePosition = Control.MousePosition;
      Rectangle rectThis = this.RectangleToScreen(this.ClientRectangle);
      if (!rectfrmTree.Contains(mousePosition) && !rectThis.Contains(mousePosition))
      {
        this._frmTreeView.Hide();
      }
    }

    /// <summary>
    /// Closes the tree
    /// </summary>
    public void CloseTreeViewForm()
    {
      this._frmTreeView.Hide();
    }

    /// <summary>
    /// Returns the tree view of this instance
    /// </summary>
    /// <returns>Returns the tree view of this instance</returns>
    public JVLibTreeView GetTreeView()
    {
      return this._tvTreeView;
    }

    /// <summary>
    /// Re-positions the grip based on the tree coordinates
    /// </summary>
    private void RelocateGrip()
    {
      // While the resize flag is set the grip stays where it is.
      if (this._onResize)
      {
        return;
      }

      // The grip sits one pixel inside the bottom-right corner; for a 200 by 100 form and a 9 by 9
      // grip it lands at left 190, top 90.
      this._lblSizingGrip.Top = this._frmTreeView.Height - this._lblSizingGrip.Height - 1;
      this._lblSizingGrip.Left = this._frmTreeView.Width - this._lblSizingGrip.Width - 1;
    }

    /// <summary>
    /// Toggles (shows/hides) the tree view
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">EventArgs</param>
    internal void ToggleTreeView(object sender, EventArgs e)
    {
      if (!this._frmTreeView.Visible)
      {
        if (!this._buttonPressed)
        {
          this._buttonPressed = true;
        }

        Rectangle rectThis = this.RectangleToScreen(this.ClientRectangle);
        // The drop-down is positioned in the coordinates of its own parent, which can differ from
        // this control's parent.
        Rectangle rectParentChildrens = this._frmTreeView.Parent.RectangleToClient(rectThis);
        Rectangle rectOwner = this._mostBottomControl.RectangleToScreen(this._mostBottomControl.ClientRectangle);
        Rectangle rectForm = this._frmTreeView.Parent.RectangleToScreen(this._frmTreeView.Bounds);
        // The shift is how far the drop-down would run past the bottom of the lowest control; the
        // height shrinks by that much, and never grows here.
        int shift = rectForm.Bottom - rectOwner.Bottom;
        if (shift < 0)
        {
          shift = 0;
        }

        // The form is inset one pixel on each side and overlaps this control's bottom by two
        // pixels, so it sits under the combo's border.
        this._frmTreeView.Bounds = new Rectangle(rectParentChildrens.Location.X + 1,
          rectParentChildrens.Location.Y + rectParentChildrens.Height - 2,
          rectParentChildrens.Width - 2,
          this._frmTreeView.Bounds.Height - shift);

        // Sizes are set after Show so that ClientSize reflects the shown form.
        this._frmTreeView.Show();
        this._pnlTree.Size = this._frmTreeView.Size;
        this._tvTreeView.Width = this._frmTreeView.ClientSize.Width - this._lblSizingGrip.Width;
        // The grip's width is subtracted from the height as well; this only matches the grip's
        // height because the grip is square.
        this._tvTreeView.Height = this._frmTreeView.ClientSize.Height - this._lblSizingGrip.Width;
        this._frmTreeView.BringToFront();
        this._frmTreeView.Focus();
        this._lblSizingGrip.BringToFront();
        this._tvTreeView.BringToFront();
        this.RelocateGrip();
      }
      else
      {
        this._frmTreeView.Hide();
        if (!this._buttonPressed)
        {
          this._buttonPressed = true;
        }
      }
    }

    /// <summary>
    /// Selects an element on this instance
    /// </summary>
    /// <param name="composite">Element</param>
    public void Select(JVLibComposite composite)
    {
      if (composite == null)
      {
        if (this._tvTreeView.Nodes.Count > 0)
        {
          // With no element given, the first root node is selected, and nothing changes when the
          // tree is empty.
          this._tbSelectedValue.Text = this._tvTreeView.Nodes[0].FullPath;
          this._tvTreeView.SelectItem(this._tvTreeView.Nodes[0].Tag as JVLibComposite);
        }
      }
      else
      {
        // This method is always called with JVLibComposite instance

        if (@"\".Equals(this._pathSeparator))
        {
          this._tbSelectedValue.Text = composite.Path.GetFullPath();
        }
        else
        {
          // The fullpath will not contain the delimiter specified by the user
          this._tbSelectedValue.Text = composite.Path.GetFullPath().Replace(@"\", this._pathSeparator);
        }

        this._tvTreeView.SelectItem(composite);
      }
    }

    /// <summary>
    /// Calls a method when the user has moved the mouse
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">MouseEventArgs</param>
    private void SizingGripMouseMove(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left)
      {
        Point cursorPoint = this._frmTreeView.Parent.PointToClient(Cursor.Position);
        // The bottom edge is kept at least 20 pixels above the bottom of the parent.
        if (cursorPoint.Y + this._dragOffset.Y >= this._frmTreeView.Parent.Height - 20)
        {
          cursorPoint.Y = this._frmTreeView.Parent.Height - 20 - this._dragOffset.Y;
        }

        // The drag offset keeps the grab point steady under the cursor; for example, a top of 40,
        // a cursor at 200 and an offset of 3 give a height of 163, and the height is never less
        // than 50.
        int fHeight = cursorPoint.Y + this._dragOffset.Y - this._frmTreeView.Location.Y;
        if (fHeight < 50)
        {
          fHeight = 50;
        }

        this._frmTreeView.Size = new Size(this._frmTreeView.Size.Width, fHeight);
        this._pnlTree.Size = this._frmTreeView.Size;
        this._tvTreeView.Size = new Size(this._frmTreeView.Size.Width - this._lblSizingGrip.Width, this._frmTreeView.Size.Height - this._lblSizingGrip.Height);
        this.RelocateGrip();
      }
    }

    /// <summary>
    /// Calls a method when the user has pressed the left mouse button
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">MouseEventArgs</param>
    private void SizingGripMouseDown(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left)
      {
        Point cursorPoint = Cursor.Position;
        // Offsets are taken from the client corner so that a drag does not make the form jump by
        // the distance between the click and the edge.
        int xOffset = Math.Abs(cursorPoint.X - this._frmTreeView.RectangleToScreen(this._frmTreeView.ClientRectangle).Right);
        int yOffset = Math.Abs(cursorPoint.Y - this._frmTreeView.RectangleToScreen(this._frmTreeView.ClientRectangle).Bottom);
        this._dragOffset = new Point(xOffset, yOffset);
      }
    }

    /// <summary>
    /// Instantiates the user control
    /// Always use instantiation after adding an event handler so that
    /// those events are handled properly.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      this.CausesValidation = false;
      this.Name = "ComboBoxTree";
      this.ResumeLayout(false);
    }

    /// <summary>
    /// Calls a method when the layout of the control has changed
    /// </summary>
    /// <param name="e">LayoutEventArgs</param>
    protected override void OnLayout(LayoutEventArgs e)
    {
      base.OnLayout(e);

      // The height is always forced to the text box height plus 9, whatever height a caller sets.
      this.Height = this._tbSelectedValue.Height + 9;
      this._pnlBack.Size = new Size(this.Width, this.Height);
      this._btnSelect.Size = new Size(17, 18);

      this._btnSelect.Location = new Point(this.Width - this._btnSelect.Width - 4, 0);

      this._tbSelectedValue.Location = new Point(2, 2);
      this._tbSelectedValue.Width = this.Width - this._btnSelect.Width - 4;

      if (!this._onResize)
      {
        // The drop-down is two pixels narrower than the control to match the one-pixel inset used
        // when it opens.
        this._frmTreeView.Size = new Size(this.Size.Width - 2, this._frmTreeView.Size.Height);
        this._pnlTree.Size = this._frmTreeView.Size;

        if (this._tvTreeView != null)
        {
          this._tvTreeView.Width = this._frmTreeView.ClientSize.Width - this._lblSizingGrip.Width;
          this._tvTreeView.Height = this._frmTreeView.ClientSize.Height - this._lblSizingGrip.Width;
        }

        this.RelocateGrip();
      }
    }

    #region LabelEx

    /// <summary>
    /// Customized Label
    /// </summary>
    private class LabelEx : Label
    {
      /// <summary>
      /// Initializes a new instance of the LabelEx class
      /// </summary>
      public LabelEx()
      {
        this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        this.SetStyle(ControlStyles.UserPaint, true);
        this.TabStop = false;
      }

      /// <summary>
      /// Calls a method when the control is being drawn
      /// </summary>
      /// <param name="e">PaintEventArgs</param>
      protected override void OnPaint(PaintEventArgs e)
      {
        base.OnPaint(e);
        // The grip is drawn in black, regardless of the system colors.
        ControlPaint.DrawSizeGrip(e.Graphics, Color.Black, 1, 0, this.Size.Width, this.Size.Height);
      }
    }

    #endregion

    #region ButtonEx

    /// <summary>
    /// Customized button
    /// </summary>
    private sealed class ButtonEx : Button
    {
      /// <summary>
      /// Initializes a new instance of the ButtonEx class
      /// </summary>
      public ButtonEx()
      {
        // AllowDrop lets the button raise DragEnter, which opens the tree during a drag.
        this.AllowDrop = true;
        this.SetStyle(ControlStyles.DoubleBuffer, true);
        this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        this.SetStyle(ControlStyles.UserPaint, true);
        this.TabStop = true;
      }

      private Rectangle FocusRect { get; set; }

      private ComboBoxState State { get; set; }

      /// <summary>
      /// Calls a method when the size of the button has changed
      /// </summary>
      /// <param name="e">EventArgs</param>
      protected override void OnSizeChanged(EventArgs e)
      {
        base.OnSizeChanged(e);
        // The focus rectangle is recomputed on every resize and is inset two pixels from each
        // edge.
        this.FocusRect = new Rectangle(2, 2, this.Width - 4, this.Height - 4);
      }

      /// <summary>
      /// Calls a method when the user has pressed a mouse button over this control
      /// </summary>
      /// <param name="e">MouseEventArgs</param>
      protected override void OnMouseDown(MouseEventArgs e)
      {
        this.State = ComboBoxState.Pressed;
        base.OnMouseDown(e);
      }

      /// <summary>
      /// Calls a method when the user has released a mouse button over this control
      /// </summary>
      /// <param name="e">MouseEventArgs</param>
      protected override void OnMouseUp(MouseEventArgs e)
      {
        this.State = ComboBoxState.Normal;
        base.OnMouseUp(e);
      }

      /// <summary>
      /// Calls a method when the control is being painted
      /// </summary>
      /// <param name="e">PaintEventArgs</param>
      protected override void OnPaint(PaintEventArgs e)
      {
        base.OnPaint(e);
        // When visual styles are not available, the classic combo button is drawn and the pressed
        // state is mapped to Pushed.
        if (ComboBoxRenderer.IsSupported)
        {
          ComboBoxRenderer.DrawDropDownButton(e.Graphics, new Rectangle(0, 0, this.Width, this.Height), this.State);
        }
        else
        {
          ButtonState state = ButtonState.Normal;
          if (this.State == ComboBoxState.Pressed)
          {
            state = ButtonState.Pushed;
          }

          ControlPaint.DrawComboButton(e.Graphics, 0, 0, this.Width, this.Height, state);
        }

        if (this.Focused)
        {
          ControlPaint.DrawFocusRectangle(e.Graphics, this.FocusRect);
        }
      }
    }

    #endregion
  }
}
