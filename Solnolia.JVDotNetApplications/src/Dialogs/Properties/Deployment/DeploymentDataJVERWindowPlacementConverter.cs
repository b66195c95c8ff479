/*
 * Converts window placement data for the deployment property grid to and from text holding two
 * unsigned numbers, top then left. ConvertTo writes "Top;Left". ConvertFrom parses such text into
 * the placement object of the DeploymentData being edited, so the grid context must point at a
 * DeploymentData. Other types fall through to the PropertySorter base.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Solnolia.Common.Components.ComponentModel;

namespace Solnolia.JVDotNetApplications.Dialogs.Properties.Deployment
{
  /// <summary>
  /// DeploymentData.PropertyConverter for DeploymentData.JVERWindowPlacementData
  /// </summary>
  internal class DeploymentDataJVERWindowPlacementConverter : PropertySorter
  {
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      if (destinationType == typeof(DeploymentData.JVERWindowPlacementData))
      {
        return true;
      }

      return base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(string) && value is DeploymentData.JVERWindowPlacementData)
      {
        var jVERWindowPlacementData = (DeploymentData.JVERWindowPlacementData)value;

        // Example: Top 12 and Left 34 give "12;34", which ConvertFrom reads back to the same two
        // values.
        return string.Format("{0};{1}", jVERWindowPlacementData.Top, jVERWindowPlacementData.Left);
      }

      return base.ConvertTo(context, culture, value, destinationType);
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      if (sourceType == typeof(string))
      {
        return true;
      }

      return base.CanConvertFrom(context, sourceType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
            string sValue;
            string[] sValues;
            DeploymentData.JVERWindowPlacementData jVERWindowPlacementData;
            uint val;

      if (value is string)
      {
        sValue = (string)value;

        try
        {
          // Semicolons and spaces both split and empty pieces are dropped, so "12; 34" and "12 34"
          // both yield two parts.
          sValues = sValue.Split(new[] { ';', ' ' }, StringSplitOptions.RemoveEmptyEntries);

          if (sValues.Length != 2)
          {
            throw new ArgumentException("Error: Four values expected. Found: " + sValues.Length);
          }

          // The edited instance's existing placement is reused and its fields overwritten; if the
          // context instance is not a DeploymentData this throws, and the catch below turns that
          // into an ArgumentException.
          jVERWindowPlacementData = (context.Instance as DeploymentData).JVERWindowPlacement;

          // A part that does not parse as uint leaves val at 0, so "abc;34" sets Top to 0 rather
          // than failing.
          uint.TryParse(sValues[0], out val);
          jVERWindowPlacementData.Top = val;

          uint.TryParse(sValues[1], out val);
          jVERWindowPlacementData.Left = val;

          return jVERWindowPlacementData;
        }
        catch
        {
          // Every failure inside the try, including the count check, is rethrown with the original
          // input text.
          throw (new ArgumentException("Error: Could not convert value '" + sValue + "'"));
        }
      }
      else
      {
        return base.ConvertFrom(context, culture, value);
      }
    }
  }
}
