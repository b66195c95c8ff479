namespace Solnolia.Controls.UserControls.LineSeparator
{
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;

  /// <summary>
  /// Displays a line
  /// </summary>
  public class LineSeparator : UserControl
  {
    #region private fields

    private IContainer components;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the LineSeparator class
    /// </summary>
    public LineSeparator()
    {

      this.InitializeComponent();
      // The line is drawn by this handler rather than by an overridden OnPaint, so it must be
      // attached for anything to show.
      this.Paint += this.LineSeparator_Paint;
      //set maxsize to minimum
      this.MaximumSize = new Size(2000, 2);
      //set minsize on one position lower
      this.MinimumSize = new Size(0, 2);
      //set standard size
      this.Width = 350;
    }

    #endregion

    #region events

    /// <summary>
    /// Calls a method during the painting process
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">PaintEventArgs</param>
    private void LineSeparator_Paint(object sender, PaintEventArgs e)
    {
      Graphics g = e.Graphics;

      // Two one-pixel lines, gray on row 0 and white on row 1, give an etched look; the fixed
      // height of 2 below leaves room for exactly these two rows.
      g.DrawLine(System.Drawing.Pens.Gray, new Point(0, 0), new Point(this.Width, 0));
      g.DrawLine(System.Drawing.Pens.White, new Point(0, 1), new Point(this.Width, 1));
    }

    #endregion events

    #region Methods

    /// <summary>
    /// Prepares the user control for disposal
    /// </summary>
    /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources</param>
    protected override void Dispose(bool disposing)
    {
      // important to dispose all components and used resources.
      if (disposing && (this.components != null))
      {
        // Only the designer container is disposed here; the pens come from the shared system Pens
        // set and must not be disposed.
        this.components.Dispose();
      }

      base.Dispose(disposing);
    }
    #endregion

    #region private methods

    /// <summary>
    /// Instantiates the user control
    /// Always use instantiation after adding an event handler so that
    /// those events are handled properly.
    /// </summary>
    private void InitializeComponent()
    {
      this.SuspendLayout();
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.AutoSizeMode = AutoSizeMode.GrowAndShrink;

      this.Name = "LineSeparator";
      this.Size = new System.Drawing.Size(168, 67);


      this.ResumeLayout(false);
    }

    #endregion
  }
}
