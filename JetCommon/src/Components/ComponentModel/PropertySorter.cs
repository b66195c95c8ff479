using System;
using System.ComponentModel;
using System.Collections;

namespace Solnolia.Common.Components.ComponentModel
{
  #region SortedPropertyDescriptorController class

  //-----------------------------------------------------------------------
  //	Public Class PropertySorter
  /// <summary>
  /// class to give sorted properties
  /// </summary>
  //-----------------------------------------------------------------------
  public class PropertySorter : ExpandableObjectConverter
  {
    //-----------------------------------------------------------------------
    //	[public] GetPropertiesSupported  
    /// <summary>
    /// Supports GetPropertiesSupported.
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    //-----------------------------------------------------------------------
    public override bool GetPropertiesSupported(ITypeDescriptorContext context)
    {
      return true;
    }

    //-----------------------------------------------------------------------
    //	[public] GetProperties  
    /// <summary>
    /// Get propertie list
    /// </summary>
    /// <param name="context"></param>
    /// <param name="value"></param>
    /// <param name="attributes"></param>
    /// <returns></returns>
    //-----------------------------------------------------------------------
    public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
    {
      // sort the properties of the PropertyDescriptor
      PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(value, attributes);
      ArrayList orderedNames = new ArrayList();
      foreach (PropertyDescriptor pd in pdc)
      {
        Attribute attribute = pd.Attributes[typeof(PropertyOrderAttribute)];
        if (attribute != null)
        {
          // found a PropertyOrderAttribute!
          PropertyOrderAttribute poa = (PropertyOrderAttribute)attribute;
          // Properties without PropertyOrderAttribute get order 0, so they come before any
          // property with a positive order.
          orderedNames.Add(new PropertyOrderPair(pd.Name, poa.Order));
        }
        else
        {
          // no PropertyOrderAttribute specified
          // order of 0 puts the PD at the top of the list
          orderedNames.Add(new PropertyOrderPair(pd.Name, 0));
        }
      }
      // Uses PropertyOrderPair.CompareTo: order ascending, then name. For example, (B,0), (A,0),
      // (C,5) become A, B, C.
      orderedNames.Sort();

      ArrayList names = new ArrayList();
      foreach (PropertyOrderPair pop in orderedNames)
      {
        names.Add(pop.Name);
      }
      // PropertyDescriptorCollection.Sort arranges the descriptors by this name array.
      return pdc.Sort((string[])names.ToArray(typeof(string)));
    }
  }
  #endregion
}
