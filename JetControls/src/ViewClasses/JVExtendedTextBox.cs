/*
 * Pairs a borderless text box with a square custom-painted button in a two-column table layout.
 * The text box fills the remaining width and the button column is RowHeigth wide. Clicking the
 * button raises ButtonClicked with this panel as sender. OnButtonClickedData reads back as the
 * constructor's default data until a non-null value is stored, and JVConfigurationTLP reads that
 * property, not Text, as the row value and calls SetRowHeigth when adding the box.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Solnolia.Controls.ViewClasses
{
    /// <summary>
    /// Textfield with attached Button to generate specific appendices by Button Click.
    /// OnButtonClickedData is filled within the button event handler
    /// </summary>
    public class JVExtendedTextBox : TableLayoutPanel
    {
        /// <summary>
        /// Button painted as a combo drop-down arrow; state follows mouse down and up so the arrow
        /// draws pressed while held.
        /// </summary>
        private class ButtonEx : System.Windows.Forms.Button
        {
            private ButtonState state;
            
            protected Rectangle m_ButtonCellRect = System.Drawing.Rectangle.Empty;
            protected Rectangle m_ComboButtonRect = System.Drawing.Rectangle.Empty;
            protected Rectangle m_FocusRect = System.Drawing.Rectangle.Empty;

            //---------------------
            // ...And constructor
            //---------------------
            public ButtonEx() : base() 
            {
                this.AllowDrop = true;
                // UserPaint with AllPaintingInWmPaint makes OnPaint do all drawing, with no
                // separate background erase.
                this.SetStyle(ControlStyles.UserPaint, true); 
                this.SetStyle(ControlStyles.AllPaintingInWmPaint, true); 
            }

            protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e) 
            {
                state = ButtonState.Pushed; 
                base.OnMouseDown (e); 
            }

            protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e) 
            {
                state = ButtonState.Normal; 
                base.OnMouseUp (e); 
            }
            protected override void OnSizeChanged(EventArgs e)
            {
                base.OnSizeChanged(e);
                // Recomputed on every resize, e.g. a 19x19 button gives a combo rectangle of 18x18
                // at the origin, keeping its right and bottom edges inside the client area, and a
                // focus rectangle of 14x14 at (2,2).
                m_ButtonCellRect = new Rectangle(0,0,this.Size.Width,this.Size.Height);
                m_ComboButtonRect = new Rectangle(0, 0, m_ButtonCellRect.Width-1, m_ButtonCellRect.Height-1);
                m_FocusRect = Rectangle.Inflate(m_ComboButtonRect, -2, -2);
            }
            protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
            {
                base.OnPaint(e);
                ControlPaint.DrawComboButton(e.Graphics, m_ComboButtonRect, state);

                if (this.Focused)
                {
                    ControlPaint.DrawFocusRectangle(e.Graphics,m_FocusRect);
                }
            }
        }

        #region Attributes
        private ButtonEx m_Button;
        private TextBox m_TextBox;
        
        private object m_DefaultData;
        private object m_OnButtonClickedData;
        /// <summary>
        /// Starts at the shared row height; SetRowHeigth may replace it.
        /// </summary>
        private int m_RowHeight = JVConfigurationTLP.RowHeigth;        //default
        private static readonly Brush m_BackgroundColor = new SolidBrush(SystemColors.Window);
        private static readonly Padding m_TextBoxMargin = new Padding(2, 0, 1, 0);
        private static readonly Padding m_ButtonMargin = new Padding(0);
        #endregion

        #region Events
        public event EventHandler ButtonClicked;
        #endregion

        #region ctor
        public JVExtendedTextBox(object defaultData)
            : base()
        {
            // Layout is suspended while children and column styles are set up; ResumeLayout(false)
            // ends this without forcing an immediate layout.
            this.SuspendLayout();

            // init controls
            m_Button = new ButtonEx();
            m_TextBox = new TextBox();

            if (defaultData != null)
            {
                m_DefaultData = defaultData;
            }

            // setting table layout
            this.ColumnCount = 2;
            this.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100.0F));
            // Square button cell: the column width equals the row height.
            this.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, (float)JVConfigurationTLP.RowHeigth));

            m_Button.Text = "...";
            this.Controls.Add(m_TextBox);
            this.Controls.Add(m_Button);

            this.CellBorderStyle = TableLayoutPanelCellBorderStyle.None;
            
            // ...and setting controls
            m_Button.Margin = JVExtendedTextBox.m_ButtonMargin;
            m_Button.Padding = JVExtendedTextBox.m_ButtonMargin;

            // The button is sized once from the starting height; SetRowHeigth later resizes only
            // the panel.
            m_Button.Size = new Size(m_RowHeight, m_RowHeight);
            m_Button.Location = new Point(0, 0);

            m_TextBox.BorderStyle = BorderStyle.None;
            m_TextBox.BackColor = System.Drawing.SystemColors.Window;
            m_TextBox.Margin = JVExtendedTextBox.m_TextBoxMargin;
            m_TextBox.Dock = DockStyle.Fill;

            AutoScroll = false;
            this.ResumeLayout(false);

            m_Button.Click += new EventHandler(m_Button_Click);
        }
        #endregion

        #region publicMethods
        /// <summary>
        /// A non-positive height keeps the previous value, but the panel is still resized to it.
        /// </summary>
        public void SetRowHeigth(int height)
        {
            if (height>0)
            {
                m_RowHeight = height;
            }
            this.Size = new Size(this.Size.Width, m_RowHeight);
        }
        #endregion

        #region eventhandler
        private void m_Button_Click(object sender, EventArgs e)
        {
            if (ButtonClicked != null)
            {
                // The sender is this panel, not the inner button.
                ButtonClicked(this, e);
            }
        }
        #endregion

        #region publicProperties
        public object OnButtonClickedData
        {
            get
            { 
                // A null stored value falls back to the default, so assigning null restores the
                // default data.
                if (m_OnButtonClickedData == null)
                {
                    return m_DefaultData;
                }
                return m_OnButtonClickedData;
            }
            set { m_OnButtonClickedData = value; }
        }

        public object DefaultData
        {
            get { return m_DefaultData; }
        }

        /// <summary>
        /// Hides Control.Text rather than overriding it: read through a Control reference, the
        /// panel's own Text is returned instead of the text box's.
        /// </summary>
        public string Text
        {
            get
            {
                return m_TextBox.Text;
            }
            set
            {
                m_TextBox.Text = value;
            }
        }
        #endregion
    }
}
