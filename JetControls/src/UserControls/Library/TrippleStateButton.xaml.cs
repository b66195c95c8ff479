using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

namespace Solnolia.Controls.UserControls.Library
{
  public partial class TrippleStateButton : UserControl, INotifyPropertyChanged
  {
    #region Fields 

    /// <summary>
    /// Cached list of the toggle buttons found in the visual tree; it is rebuilt by GetButtons
    /// whenever the tree has children.
    /// </summary>
    private List<ToggleButton> _buttons;

    private SelectionType _currentSelectionType;

    #endregion

    #region Inner Classes

    /// <summary>
    /// The numeric values 0, 1 and 2 must match the Tag values of the three ToggleButtons in the
    /// XAML, because clicks and state updates compare them as integers.
    /// </summary>
    public enum SelectionType { Small, Medium, Large };

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="TrippleStateButton"/> class.
    /// </summary>
    public TrippleStateButton()
    {
      InitializeComponent();
      Loaded += TrippleStateButton_Loaded;
      

    }



    /// <summary>
    /// Handles the Loaded event of the TrippleStateButton control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
    private void TrippleStateButton_Loaded(object sender, RoutedEventArgs e)
    {
      // Runs on Loaded because before that the visual tree may have no children, so no button
      // would receive the initial selection.
      UpdateButtonStateFromSelectionType();
    }

    /// <summary>
    /// Updates the button state from selection type.
    /// </summary>
    private void UpdateButtonStateFromSelectionType()
    {
      foreach(var buttn in GetButtons())
      {
        // Only the button whose Tag equals the current selection ends up checked, which keeps
        // exactly one choice active.
        buttn.IsChecked = (Convert.ToInt16(buttn.Tag) == (int)_currentSelectionType);
      }
    }

    /// <summary>
    /// Gets the buttons.
    /// </summary>
    private List<ToggleButton> GetButtons()
    {
      // The cache is reused only while the tree reports no children; once children exist the list
      // is rebuilt on every call, so buttons are never added twice.
      if (_buttons != null && VisualTreeHelper.GetChildrenCount(this) == 0 && _buttons.Count > 0)
        return _buttons;

      // initialize 
      _buttons = new List<ToggleButton>();

      // Before the template is applied there is nothing to search, so an empty list is returned
      // and no button is updated.
      if (VisualTreeHelper.GetChildrenCount(this) == 0)
        return _buttons;

      EnumerateButtons(this);

      return _buttons;
    }

    /// <summary>
    /// Enumerates the buttons.
    /// </summary>
    private void EnumerateButtons(Visual parentItem)
    {
      for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parentItem); i++)
      {
        var child = VisualTreeHelper.GetChild(parentItem, i) as Visual;
        if (child is ToggleButton)
          _buttons.Add(child as ToggleButton);

        // Recurses into every child because the buttons sit inside a StackPanel rather than
        // directly under the control.
        EnumerateButtons(child);
      }
    }

    /// <summary>
    /// Gets or sets the current selection type.
    /// </summary>
    /// <value>The current selection type.</value>
    public SelectionType CurrentSelectionType
    {
      get
      {
        return _currentSelectionType;
      }
      set
      {
        // Returning early when the value is unchanged avoids a redundant PropertyChanged and a
        // needless button update.
        if (_currentSelectionType == value)
          return;

        _currentSelectionType = value;
        UpdateButtonStateFromSelectionType();

        OnPropertyChanged(() => this.CurrentSelectionType);
      }
    }

    /// <summary>
    /// Handles the Click event of the ToggleButton control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="args">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
    private void HandleClick(object sender, RoutedEventArgs args)
    {
      ToggleButton buttonClicked = sender as ToggleButton;

      if (buttonClicked == null)
        return;

      // Setting the property first rechecks every button from the new value; the code below then
      // corrects the IsChecked value that the click itself toggled.
      CurrentSelectionType = (SelectionType)Convert.ToInt16(buttonClicked.Tag);

      // do not allow unselecting a selected ToggleButton
      if (buttonClicked.IsChecked == false)
        buttonClicked.IsChecked = true;
      else
      {
        // make sure any other toggle buttons get unchecked
        int siblingCount = VisualTreeHelper.GetChildrenCount(buttonClicked.Parent);

        for (int i = 0; i < siblingCount; i++)
        {
          // Only ToggleButton siblings are unchecked, so other children of the same panel are left
          // alone.
          if (!(VisualTreeHelper.GetChild(buttonClicked.Parent, i) is ToggleButton sibling))
            continue;

          if (sibling != buttonClicked)
            sibling.IsChecked = false;
        }
      }
    }

    /// <summary>
    /// Gets the name of the property.
    /// </summary>
    /// <typeparam name="TResult">The type of the result.</typeparam>
    /// <param name="expression">The expression.</param>
    private string GetPropertyName<TResult>(Expression<Func<TResult>> expression)
    {
      // The expression body must be a plain member access, for example () =>
      // this.CurrentSelectionType; any other shape makes the cast throw.
      return ((MemberExpression)expression.Body).Member.Name;
    }

    /// <summary>
    /// Raises the <see cref="PropertyChanged" /> event
    /// </summary>
    /// <typeparam name="TPropertyType">Type of the property.</typeparam>
    /// <param name="propertyExpression">The property expression.</param>
    protected void OnPropertyChanged<TPropertyType>(Expression<Func<TPropertyType>> propertyExpression)
    {
      OnPropertyChanged(this.GetPropertyName(propertyExpression));
    }

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Raises the <see cref="PropertyChanged" /> event
    /// </summary>
    /// <param name="propertyName">Name of the property.</param>
    protected virtual void OnPropertyChanged(string propertyName)
    {
      PropertyChangedEventHandler handler = PropertyChanged;
      if (handler != null)
        handler(this, new PropertyChangedEventArgs(propertyName));
    }


  }

  /// <summary>
  /// Maps a size to a column count: Small gives 4, Medium 3 and Large 2, so a smaller size shows
  /// more columns.
  /// </summary>
  class TrippleStateButtonSelectionTypeToColumnCountConverter : System.Windows.Data.IValueConverter
  {
    /// <summary>
    /// Converts a value.
    /// </summary>
    /// <param name="value">The value produced by the binding source.</param>
    /// <param name="targetType">The type of the binding target property.</param>
    /// <param name="parameter">The converter parameter to use.</param>
    /// <param name="culture">The culture to use in the converter.</param>
    /// <returns>
    /// A converted value. If the method returns null, the valid null value is used.
    /// </returns>
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // Any value that is not a SelectionType, including null, throws instead of falling back to a
      // default.
      if (!(value is TrippleStateButton.SelectionType))
        throw new NotImplementedException();

      switch ((TrippleStateButton.SelectionType)value)
      {
        case TrippleStateButton.SelectionType.Small:
          return 4;

        case TrippleStateButton.SelectionType.Medium:
          return 3;

        case TrippleStateButton.SelectionType.Large:
          return 2;

        default:
          throw new NotImplementedException();
      }
    }

    /// <summary>
    /// Converts a value.
    /// </summary>
    /// <param name="value">The value that is produced by the binding target.</param>
    /// <param name="targetType">The type to convert to.</param>
    /// <param name="parameter">The converter parameter to use.</param>
    /// <param name="culture">The culture to use in the converter.</param>
    /// <returns>
    /// A converted value. If the method returns null, the valid null value is used.
    /// </returns>
    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      if (targetType != typeof(TrippleStateButton.SelectionType))
        throw new NotImplementedException();

      try
      {
        switch (System.Convert.ToInt32(value))
        {
          case 4:
            return TrippleStateButton.SelectionType.Small;

          case 3:
            return TrippleStateButton.SelectionType.Medium;

          case 2:
            return TrippleStateButton.SelectionType.Large;

          default:
            // Any count other than 2, 3 or 4 maps back to Medium, so the round trip is lossy for
            // other values.
            return TrippleStateButton.SelectionType.Medium;
        }
      }
      catch (Exception)
      {
        throw;
      }
    }
  }

    class ViewBoxConstantFontSizeConverter : System.Windows.Data.IValueConverter
    {
        //define for all font sizes of the tripple state button the same size
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is double viewboxsize)
            {
                // A zero size would divide by zero, so the base font size of 9 is returned
                // instead.
                if (viewboxsize == 0)
                {
                    return 9d;
                }
                // Scales the font inversely with the viewbox so the rendered text keeps one size.
                // A viewbox of 100 gives 200 / 100 * 9 = 18, and 200 gives 9.
                return 200 / viewboxsize * 9;
            }
            return null;

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
