namespace Solnolia.Controls.UserControls.MacroEditor
{
  #region using

  using System;
  using System.Drawing;

  #endregion

  /// <summary>
  /// Contains the text and image to show within a tooltip
  /// </summary>
  public class TooltipInfoEventArgs : EventArgs
  {
    #region Properties

    /// <summary>
    /// Gets or sets the image to show within a tooltip
    /// </summary>
    public Image TooltipImage { get; set; }

    /// <summary>
    /// Gets or sets the command contained within the text to show within a tooltip
    /// </summary>
    public string CommandName { get; set; }

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the TooltipInfoEventArgs class
    /// </summary>
    /// <param name="sCmdName">Name of the subprog call command</param>
    public TooltipInfoEventArgs(string sCmdName)
    {
      // The image starts empty so that a handler can supply one; only the command name is known
      // when the event is raised.
      this.TooltipImage = null;
      // The name is stored as given, with no check for null or empty text.
      this.CommandName = sCmdName;
    }

    #endregion
  }
}
