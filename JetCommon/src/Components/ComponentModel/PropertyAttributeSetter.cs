/*
'===============================================================================
'   File:       PropertyAttributeSetter.cs
'
'   Summary
'   Methods to dynamically set attributes for properties  
'
'   Contains functions:
'   PropertyAttributeSetter.ReadOnlyAttributeSetter     
'   PropertyAttributeSetter.BrowsableAttributeSetter     
'
'
'===============================================================================
*/

using System;
using System.ComponentModel;
using System.Reflection;

namespace Solnolia.Common.Components.ComponentModel
{

  //-----------------------------------------------------------------------
  //	Public Class PropertyAttributeSetter
  /// <summary>
  /// The class provides some static methods for dynamically Attribute setting
  /// </summary>
  //-----------------------------------------------------------------------
  public static class PropertyAttributeSetter
  {
    //-----------------------------------------------------------------------
    //	Public Function ReadOnlyAttributeSetter
    /// <summary>
    /// Method to read/write propertie attributes <see cref="System.ComponentModel.ReadOnlyAttribute"/>.
    /// <remarks>
    /// This method work whith a variable isReadOnly.
    /// </remarks>
    /// </summary>
    /// <param name="component">Object with the propertie attribut.</param>
    /// <param name="propertyName">Name of propertie</param>
    /// <param name="value">Value to write </param>
    /// <returns>0 if ok</returns>
    //-----------------------------------------------------------------------
    public static Int32 ReadOnlyAttributeSetter(Object component, string propertyName, bool value)
    {
      // propertyName must name an existing property of the component; otherwise the indexer yields
      // null and the next access throws. The property must also carry a ReadOnlyAttribute, or the
      // cast result is null and GetType throws.
      AttributeCollection collection = TypeDescriptor.GetProperties(component)[propertyName].Attributes;
       ReadOnlyAttribute attribute = (ReadOnlyAttribute)collection[typeof(ReadOnlyAttribute)];
       // Writes the private field through reflection. This changes the attribute object itself, so
       // every descriptor that holds the same instance sees the new value. It returns -1 when the
       // attribute is a shared static instance or the field is not found.
       if (ReferenceEquals(attribute, ReadOnlyAttribute.Yes) || ReferenceEquals(attribute, ReadOnlyAttribute.No))
        return -1;
       FieldInfo description = attribute.GetType().GetField("isReadOnly", BindingFlags.NonPublic | BindingFlags.Instance);
      if (description == null)
        return -1;
      description.SetValue(attribute, value);
      return 0;

    }

    //-----------------------------------------------------------------------
    //	Public Function BrowsableAttributeSetter
    /// <summary>
    /// Method to read/write propertie attributes. <see cref="System.ComponentModel.BrowsableAttribute"/>.
    /// <remarks>
    /// This method work whith a variable browsable.
    /// </remarks>
    /// </summary>
    /// <param name="component">Object with the propertie attribut.</param>
    /// <param name="propertyName">Name of propertie</param>
    /// <param name="value">Value to write </param>
    /// <returns>0 if ok</returns>
    //-----------------------------------------------------------------------
    public static Int32 BrowsableAttributeSetter(Object component, string propertyName, bool value)
    {
      // The same preconditions apply as for ReadOnlyAttributeSetter: the property must exist and
      // carry a BrowsableAttribute.
      AttributeCollection collection = TypeDescriptor.GetProperties(component)[propertyName].Attributes;
       BrowsableAttribute attribute = (BrowsableAttribute)collection[typeof(BrowsableAttribute)];
       // Reflection on the private field mutates the shared attribute instance. The result is -1
       // when the attribute is a shared static instance or the field name is not found, and 0 after the write.
       if (ReferenceEquals(attribute, BrowsableAttribute.Yes) || ReferenceEquals(attribute, BrowsableAttribute.No))
        return -1;
       FieldInfo description =attribute.GetType().GetField("browsable",BindingFlags.NonPublic | BindingFlags.Instance);
      if (description == null)
        return -1;
      description.SetValue(attribute, value);
      return 0;

    }

  }
}
