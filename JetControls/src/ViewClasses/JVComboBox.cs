using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Control = System.Windows.Forms.Control;

namespace Solnolia.Controls.ViewClasses
{
    /// <summary>
    /// Summary description for JVComboBox.
    /// </summary>
    [ComVisible(false)]
    public sealed class JVComboBox : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// m_Disposed stops the public Dispose() from disposing twice.
        /// </summary>
        private bool m_Disposed = false, m_FixedSize = false;
        private System.Windows.Forms.Panel m_PnlBack;
        private System.Windows.Forms.Panel m_PnlDroppedDownControl;
        private ButtonEx m_BtnSelect;
        private System.Windows.Forms.Control m_DroppedDownControl;
        private LabelEx m_LblSizingGrip;
        private System.Windows.Forms.Form m_FrmDroppedDownControl;
        private System.Windows.Forms.TextBox m_TbSelectedValue;
        /// <summary>
        /// Right is the default; InitializeComponent overwrites it only for another value.
        /// </summary>
        private JVComboBoxAnchorSite m_AnchoredTo = JVComboBoxAnchorSite.Right;
        private Size m_DroppedDownControlFixedSize = Size.Empty;
        /// <summary>
        /// While true, OnLayout and RelocateGrip in non-fixed mode leave the drop-down geometry
        /// alone; this is set by BeginResize and cleared by EndResize.
        /// </summary>
        private bool m_OnResize = false;
        /// <summary>
        /// Drop-down height saved by BeginResize; -1 means no resize has been started.
        /// </summary>
        private int m_OldFrmDroppedDownControlHeight = -1;
        /// <summary>
        /// Distance from the cursor to the drop-down's bottom-right corner, taken at mouse-down so
        /// that dragging keeps the grip under the cursor.
        /// </summary>
        private Point DragOffset;

        /// <summary>
        /// The text shown in the text box of the combo box
        /// </summary>
        [Browsable(true)]
        [Description("The text in the ComboBoxTree control")]
        [Category("Appearance")]
        public override string Text
        {
            get { return m_TbSelectedValue.Text; }
            set { m_TbSelectedValue.Text = value; }
        }

        /// <summary>
        /// Shorthand for a resizable drop-down anchored to the right.
        /// </summary>
        public JVComboBox(Control droppedDownControl)
        {
            InitializeComponent(droppedDownControl, false, JVComboBoxAnchorSite.Right);
        }

        /// <summary>
        /// JVComboBox is a user control that is similar to VC++'s combo box control, but this control provides the usability that 
        /// VC++'s combo box control provide enforced with tree view capability, resizing capability and dropped down in fixed (not resizable) size capability.
        /// </summary>
        /// <param name="droppedDownControl">
        /// Any control (Control class) to be displayed when the combo box is dropped down, for example, TreeView, ListView.
        /// </param>
        /// <param name="fixedSize">
        /// Indicates whether the dropped down control is displayed in its original size (true) or resized before displayed (false)
        /// </param>
        public JVComboBox(Control droppedDownControl, bool fixedSize)
        {
            InitializeComponent(droppedDownControl, fixedSize, JVComboBoxAnchorSite.Right);
        }

        /// <summary>
        /// JVComboBox is a user control that is similar to VC++'s combo box control, but this control provides the usability that 
        /// VC++'s combo box control provide enforced with tree view capability, resizing capability and dropped down in fixed (not resizable) size capability. 
        /// This control provides peek-a-boo capability.
        /// </summary>
        /// <param name="droppedDownControl">
        /// Any control (Control class) to be displayed when the combo box is dropped down, for example, TreeView, ListView.
        /// </param>
        /// <param name="fixedSize">
        /// Indicates whether the dropped down control is displayed in its original size (true) or resized before displayed (false)
        /// </param>
        /// <param name="anchoredTo">
        /// The value of the JVComboBoxAnchorSite indicates the side of the combo box relatively to be anchored to (LEFT or RIGHT)
        /// </param>
        public JVComboBox(Control droppedDownControl, bool fixedSize, JVComboBoxAnchorSite anchoredTo)
        {
            InitializeComponent(droppedDownControl, fixedSize, anchoredTo);
        }


        //JVComboBox - a combo box similar to VC++'s combo box control but enforced with tree view capability

        /// <summary>
        /// Form's constructor that instantiates all the windows controls used in the combo box
        /// </summary>
        /// <param name="droppedDownControl">
        /// Any control (Control class) to be displayed when the combo box is dropped down, for example, TreeView, ListView.
        /// </param>
        /// <param name="fixedSize">
        /// Indicates whether the dropped down control is displayed in its original size (true) or resized before displayed (false)
        /// </param>
        /// <param name="anchoredTo">
        /// The value of the JVComboBoxAnchorSite indicates the side of the combo box relatively to be anchored to (LEFT or RIGHT)
        /// </param>
        private void InitializeComponent(Control droppedDownControl, bool fixedSize, JVComboBoxAnchorSite anchoredTo)
        {
            Name = "JVComboBox";

            if (droppedDownControl != null)
                m_DroppedDownControl = droppedDownControl;

            if (anchoredTo != JVComboBoxAnchorSite.Right)
                m_AnchoredTo = anchoredTo;

            if (fixedSize)
            {
                m_DroppedDownControlFixedSize = droppedDownControl.Size;
                m_FixedSize = true;
            }

            m_PnlBack = new System.Windows.Forms.Panel();
            m_PnlBack.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            m_PnlBack.BackColor = Color.White;
            m_PnlBack.AutoScroll = false;

            m_TbSelectedValue = new System.Windows.Forms.TextBox();
            m_TbSelectedValue.BorderStyle = System.Windows.Forms.BorderStyle.None;

            m_BtnSelect = new ButtonEx();
            m_BtnSelect.Click += ToggleTreeView;

            m_LblSizingGrip = new LabelEx();
            m_LblSizingGrip.Size = new Size(9, 9);
            m_LblSizingGrip.BackColor = Color.Transparent;
            m_LblSizingGrip.Cursor = System.Windows.Forms.Cursors.SizeNS;
            m_LblSizingGrip.MouseMove += SizingGripMouseMove;
            m_LblSizingGrip.MouseDown += SizingGripMouseDown;

            m_DroppedDownControl.Location = new Point(0, 0);

            m_FrmDroppedDownControl = new System.Windows.Forms.Form();
            m_FrmDroppedDownControl.TopLevel = false;
            m_FrmDroppedDownControl.Parent = this.Parent;
            m_FrmDroppedDownControl.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            m_FrmDroppedDownControl.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            m_FrmDroppedDownControl.ShowInTaskbar = false;
            m_FrmDroppedDownControl.BackColor = SystemColors.Control;
            m_FrmDroppedDownControl.Size = new Size(200, 200);
            m_FrmDroppedDownControl.Leave += FrmDroppedDownControl_Leave;

            m_PnlDroppedDownControl = new System.Windows.Forms.Panel();
            m_PnlDroppedDownControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            m_PnlDroppedDownControl.BackColor = Color.White;


            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);

            m_PnlDroppedDownControl.Controls.Add(m_LblSizingGrip);
            m_PnlDroppedDownControl.Controls.Add(m_DroppedDownControl);

            m_FrmDroppedDownControl.Controls.Add(m_PnlDroppedDownControl);

            m_PnlBack.Controls.AddRange(new System.Windows.Forms.Control[] { m_BtnSelect, m_TbSelectedValue });

            Controls.Add(m_PnlBack);

            m_TbSelectedValue.TabStop = true;
            m_TbSelectedValue.TabIndex = 3;
            m_BtnSelect.TabStop = true;
            m_BtnSelect.TabIndex = 4;
            m_DroppedDownControl.TabStop = false;
            m_DroppedDownControl.TabIndex = 5;
        }

        /// <summary>
        /// Hides the drop-down only when focus leaves it with the cursor outside both the drop-down
        /// and the combo box. This lets a click on the toggle button be handled by ToggleTreeView
        /// instead of reopening the drop-down.
        /// </summary>
        private void FrmDroppedDownControl_Leave(object sender, System.EventArgs e)
        {
            Rectangle rect = m_FrmDroppedDownControl.RectangleToScreen(m_FrmDroppedDownControl.ClientRectangle);
            int x = Cursor.Position.X;
            int y = Cursor.Position.Y;

            Rectangle parentRect = RectangleToScreen(this.ClientRectangle);

            if (rect.Contains(new Point(x, y)) == false)
            {
                if (parentRect.Contains(new Point(x, y)) == false)
                {
                    m_FrmDroppedDownControl.Hide();
                }
            }
        }

        /// <summary>
        /// method that closes the dropped down form
        /// </summary>
        public void CloseFrmDroppedDownControl()
        {
            m_FrmDroppedDownControl.Hide();
        }

        /// <summary>
        /// Method that disposes the form
        /// </summary>
        public void Dispose()
        {
            // Ignores calls after disposal; Dispose(bool) sets the flag.
            if (!m_Disposed)
                Dispose(true);
        }

        /// <summary>
        /// Method that releases all resources for the form
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The hosted drop-down control is owned by this combo box and is disposed together
            // with it.
            if (disposing)
            {
                m_Disposed = true;

                if (m_DroppedDownControl != null)
                {
                    m_DroppedDownControl.Dispose();
                    m_DroppedDownControl = null;
                }

                // The drop-down form is not a child control of this control, so it has to be
                // closed and disposed here explicitly.
                if (m_FrmDroppedDownControl != null)
                {
                    m_FrmDroppedDownControl.Close();
                    m_FrmDroppedDownControl.Dispose();
                    m_FrmDroppedDownControl = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Properties that specify the default size of the combo box - 150 by 50
        /// </summary>
        protected override Size DefaultSize
        {
            get
            {
                return new Size(150, 50);
            }
        }

        /// <summary>
        /// Method that relocates the grip that allows the user to resize the dropped down control
        /// </summary>
        private void RelocateGrip()
        {
            // During a BeginResize/EndResize span the grip stays put unless the size is fixed;
            // EndResize moves it afterwards.
            if (m_FixedSize == false)
            {
                if (m_OnResize == false)
                {
                    // Puts the 9x9 grip 1 pixel inside the bottom-right corner. On a 200x200 form
                    // it sits at 190,190.
                    m_LblSizingGrip.Top = m_FrmDroppedDownControl.Height - m_LblSizingGrip.Height - 1;
                    m_LblSizingGrip.Left = m_FrmDroppedDownControl.Width - m_LblSizingGrip.Width - 1;
                }
            }

            else
            {
                m_LblSizingGrip.Top = m_FrmDroppedDownControl.Height - m_LblSizingGrip.Height - 1;
                m_LblSizingGrip.Left = m_FrmDroppedDownControl.Width - m_LblSizingGrip.Width - 1;
            }
        }

        /// <summary>
        /// An event handler that is fired when the button is clicked
        /// </summary>        
        /// <param name="sender">
        /// The object that sends the event
        /// </param>
        /// <param name="e">
        /// System.EventArgs - event's arguments
        /// </param>	
        private void ToggleTreeView(System.Object sender, System.EventArgs e)
        {
            if (m_FrmDroppedDownControl.Visible == false)
            {
                Rectangle rect = RectangleToScreen(this.ClientRectangle);
                // The drop-down is a non-top-level form placed in Parent's client coordinates, so
                // the combo box's screen rectangle is converted there.
                Rectangle pRect = Parent.RectangleToClient(rect);
                m_FrmDroppedDownControl.Parent = Parent;

                // Starts 1 pixel right and 2 pixels above the bottom edge, so the drop-down
                // overlaps the combo box border.
                m_FrmDroppedDownControl.Location = new Point(pRect.Location.X + 1, pRect.Location.Y + pRect.Height - 2);
                m_FrmDroppedDownControl.Show();
                m_FrmDroppedDownControl.BringToFront();
                // The drop-down must have focus so that its Leave event can close it later.
                m_FrmDroppedDownControl.Focus();

                RelocateGrip();
            }

            else
            {
                m_FrmDroppedDownControl.Hide();
            }
        }

        /// <summary>
        /// An event handler that is fired when the grip is dragged
        /// </summary>        
        /// <param name="sender">
        /// The object that sends the event
        /// </param>
        /// <param name="e">
        /// MouseEventArgs - event's arguments
        /// </param>	
        private void SizingGripMouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                int height;
                Point ptCursor = Cursor.Position;
                Point ptForm = Parent.PointToClient(Cursor.Position);

                // Keeps the drop-down's bottom edge at least 20 pixels above the parent's bottom.
                if (ptForm.Y + DragOffset.Y >= Parent.Height - 20)
                {
                    ptForm.Y = Parent.Height - 20 - DragOffset.Y;
                }

                // The new height is the cursor's Y plus the offset from mouse-down, minus the
                // form's top. A form at Y 30, cursor at 200 and offset 3 gives 173.
                height = ptForm.Y + DragOffset.Y - m_FrmDroppedDownControl.Location.Y;

                // check that we not resize to a too small 
                if (height < 50)
                {
                    height = 50;
                }

                m_FrmDroppedDownControl.Size = new Size(m_FrmDroppedDownControl.Size.Width, height);
                m_PnlDroppedDownControl.Size = m_FrmDroppedDownControl.Size;
                // Leaves room for the grip along the right and bottom edges.
                m_DroppedDownControl.Size = new Size(m_FrmDroppedDownControl.Size.Width - m_LblSizingGrip.Width,
                    m_FrmDroppedDownControl.Size.Height - m_LblSizingGrip.Height);

                RelocateGrip();
            }
        }

        /// <summary>
        /// An event handler that is fired when the grip is held down
        /// </summary>        
        /// <param name="sender">
        /// The object that sends the event
        /// </param>
        /// <param name="e">
        /// MouseEventArgs - event's arguments
        /// </param>	
        private void SizingGripMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Point ptCursor = System.Windows.Forms.Cursor.Position;

                // Uses absolute values so the offset stays positive whichever side of the corner
                // was clicked.
                this.DragOffset = new Point(
                    Math.Abs(ptCursor.X - m_FrmDroppedDownControl.RectangleToScreen((m_FrmDroppedDownControl.ClientRectangle)).Right),
                    Math.Abs(ptCursor.Y - m_FrmDroppedDownControl.RectangleToScreen((m_FrmDroppedDownControl.ClientRectangle)).Bottom));
            }
        }

        /// <summary>
        /// An event handler that is fired when the control is about to be layouted
        /// </summary>        
        /// <param name="e">
        /// LayoutEventArgs - event's arguments
        /// </param>	
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);

            // Height is always derived from the text box, so any height set from outside is
            // overridden on each layout.
            Height = m_TbSelectedValue.Height + 8;
            m_PnlBack.Size = new Size(Width, Height - 2);
            m_BtnSelect.Size = new Size(16, Height - 6);
            // Places the 16-pixel button 4 pixels in from the right edge, with the text box
            // filling the width left of it.
            m_BtnSelect.Location = new Point(Width - m_BtnSelect.Width - 4, 0);
            m_TbSelectedValue.Location = new Point(2, 2);
            m_TbSelectedValue.Width = Width - m_BtnSelect.Width - 4;

            if (m_FixedSize == false)
            {
                if (m_OnResize == false)
                {
                    // A resizable drop-down follows the combo box's width but keeps its own
                    // height.
                    m_FrmDroppedDownControl.Size = new Size(Size.Width - 2, m_FrmDroppedDownControl.Size.Height);
                    m_PnlDroppedDownControl.Size = m_FrmDroppedDownControl.Size;
                    m_DroppedDownControl.Width = m_FrmDroppedDownControl.ClientSize.Width - m_LblSizingGrip.Width;
                    // Subtracts the grip width from the height; the grip is square, so this
                    // matches its height.
                    m_DroppedDownControl.Height = m_FrmDroppedDownControl.ClientSize.Height - m_LblSizingGrip.Width;
                    RelocateGrip();
                }
            }

            else
            {
                // A fixed size always restores the size captured at construction, so changes made
                // elsewhere are undone on the next layout.
                m_DroppedDownControl.Width = m_DroppedDownControlFixedSize.Width - m_LblSizingGrip.Width;
                m_DroppedDownControl.Height = m_DroppedDownControlFixedSize.Height - m_LblSizingGrip.Width;
                m_FrmDroppedDownControl.Size = new Size(m_DroppedDownControlFixedSize.Width - 2, m_DroppedDownControlFixedSize.Height);

                m_PnlDroppedDownControl.Size = m_DroppedDownControlFixedSize;                
                RelocateGrip();
            }
        }

        /// <summary>
        /// Method that notifies the combo box that the resizing process to begin
        /// </summary>        
        public void BeginResize()
        {
            if (m_FixedSize == false)
            {
                m_OnResize = true;
                m_OldFrmDroppedDownControlHeight = m_FrmDroppedDownControl.Size.Height;
            }
        }

        /// <summary>
        /// Method that notifies the combo box that the resizing process has ended
        /// </summary>        
        /// <param name="newSize">
        /// System.Drawing.Size indicates the new size of the dropped down control
        /// </param>
        public void EndResize(Size newSize)
        {
            if (m_FixedSize == false)
            {
                if (m_OnResize == true)
                {
                    m_OnResize = false;

                    // A shrinking size sets the drop-down to half the new height; otherwise the
                    // height saved by BeginResize is restored. For a new height of 301, (301 / 2)
                    // is integer division and gives 150.
                    if (m_OldFrmDroppedDownControlHeight > newSize.Height)
                    {
                        int halfOfHeight = (int)Math.Floor((double)(newSize.Height / 2));
                        m_FrmDroppedDownControl.Size = new Size(Size.Width - 2, halfOfHeight);
                    }

                    else
                    {
                        m_FrmDroppedDownControl.Size = new Size(Size.Width - 2, m_OldFrmDroppedDownControlHeight);
                    }

                    m_PnlDroppedDownControl.Size = m_FrmDroppedDownControl.Size;
                    m_DroppedDownControl.Width = m_FrmDroppedDownControl.Width - m_LblSizingGrip.Width;
                    m_DroppedDownControl.Height = m_FrmDroppedDownControl.Height - m_LblSizingGrip.Width;
                    RelocateGrip();
                }
            }
        }

        /// <summary>
        /// Inner class that generates the sizing grip 
        /// </summary>        
        private class LabelEx : Label
        {
            /// <summary>
            /// Class that generates the sizing grip 
            /// </summary>        
            public LabelEx()
            {
                SetStyle(ControlStyles.UserPaint, true);
                SetStyle(ControlStyles.DoubleBuffer, true);
                SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
                SetStyle(ControlStyles.AllPaintingInWmPaint, true);
                SetStyle(ControlStyles.ResizeRedraw, true);
            }

            /// <summary>
            /// An event handler that is fired when the sizing grip is about to get repainted
            /// </summary>        
            /// <param name="e">
            /// PaintEventArgs - event's arguments
            /// </param>	
            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                // Draws the standard size grip over the whole label area.
                ControlPaint.DrawSizeGrip(e.Graphics, Color.Black, 1, 0, Size.Width, Size.Height);
            }
        }

        /// <summary>
        /// Inner class that generates an owner drawn button 
        /// </summary>        
        private class ButtonEx : Button
        {
            private ButtonState state;

            /// <summary>
            /// Class that generates the an owner drawn button 
            /// </summary>        
            public ButtonEx()
            {
                AllowDrop = true;
                SetStyle(ControlStyles.UserPaint, true);
                SetStyle(ControlStyles.DoubleBuffer, true);
                SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
                SetStyle(ControlStyles.AllPaintingInWmPaint, true);
                SetStyle(ControlStyles.ResizeRedraw, true);
            }

            /// <summary>
            /// An event handler that is fired when the button is about to get clicked
            /// </summary>        
            /// <param name="e">
            /// MouseEventArgs - event's arguments
            /// </param>	
            protected override void OnMouseDown(MouseEventArgs e)
            {
                // The pressed state is kept only for painting, so the button draws pushed between
                // mouse-down and mouse-up.
                state = ButtonState.Pushed;
                base.OnMouseDown(e);
            }

            /// <summary>
            /// An event handler that is fired after the button click has released
            /// </summary>        
            /// <param name="e">
            /// MouseEventArgs - event's arguments
            /// </param>	
            protected override void OnMouseUp(MouseEventArgs e)
            {
                state = ButtonState.Normal;
                base.OnMouseUp(e);
            }

            /// <summary>
            /// An event handler that is fired when the button is about to get repainted
            /// </summary>        
            /// <param name="e">
            /// PaintEventArgs - event's arguments
            /// </param>	
            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                ControlPaint.DrawComboButton(e.Graphics, 0, 0, Width, Height, state);
            }
        }
    }
}
