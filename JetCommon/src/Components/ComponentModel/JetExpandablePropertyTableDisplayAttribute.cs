/*
 * Attribute that pairs a display condition with a comparison value, both set once in the
 * constructor. It has no AttributeUsage, so it can be applied to any target.
 */
using System;

namespace Solnolia.Common.Components.ComponentModel
{
  public class JetExpandablePropertyTableDisplayAttribute : Attribute
  {
    #region Enums

    public enum DisplayOptionType
    {
      IsEqual,
      IsNotEqual,
      None,
      /// <summary>
      /// These aliases share their values with IsEqual and IsNotEqual.
      /// </summary>
      EQUALS = IsEqual,
      DIFFER_FROM = IsNotEqual
    }

    #endregion


    #region Properties

    public DisplayOptionType DisplayOption { get; private set; }

    public object Value { get; private set; }

    #endregion

    
    #region Construction
    
    public JetExpandablePropertyTableDisplayAttribute(DisplayOptionType option, object value)
    {
      DisplayOption = option;

      Value = value;
    }

    #endregion

  }
}
