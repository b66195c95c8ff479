using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Solnolia.Common.Contracts;

namespace Solnolia.Common.Components.ComponentModel
{
  //-----------------------------------------------------------------------
  //	[public] class PropertyJetStringListAttribute 
  /// <summary>
  /// class to give a Property list
  /// </summary>
  //-----------------------------------------------------------------------
  [AttributeUsageAttribute(AttributeTargets.Property)]
  public class PropertyJetStringListAttribute : Attribute
  {
    #region Fields

    /// <summary>
    /// Key passed to GetValuesCollection to fetch the drop-down entries.
    /// </summary>
    private string m_strName;

    #endregion

    #region Construction

    //-----------------------------------------------------------------------
    //	[public] PropertyJetStringListAttribute  
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="strName">Display list of the Control property</param>
    //-----------------------------------------------------------------------
    public PropertyJetStringListAttribute(string strName)
    {
      m_strName = strName;
    }

    #endregion

    #region Read Access


    //-----------------------------------------------------------------------
    //	[public] Name  
    /// <summary>
    /// display list read acccess
    /// </summary>
    //-----------------------------------------------------------------------
    public string Name
    {
      get { return (m_strName); }
    }

    #endregion
  }

  //-----------------------------------------------------------------------
  //	[public] class JetStringListConverter  
  /// <summary>
  /// class to give a Property combobox
  /// </summary>
  //-----------------------------------------------------------------------
  public class JetStringListConverter : PropertySorter
  {
    #region Construction

    public JetStringListConverter()
      : base()
    { }

    #endregion
    #region Base Method

    //-----------------------------------------------------------------------
    //	[public] GetStandardValuesSupported  
    /// <summary>
    /// Supports StandardValues.
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    //-----------------------------------------------------------------------
    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
      return (true);
    }

    //-----------------------------------------------------------------------
    //	[public] GetStandardValuesExclusive  
    /// <summary>
    /// Supports GetStandardValuesExclusive.
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    //-----------------------------------------------------------------------
    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
    {
      // to set this value false allow the editing of entrys that are
      // not in list
      // to set this value true not allow the editing

      //false to allow editing of entries that are not in list
      //true to not allow editing of entries that are not in list
      // to specify the value you want to add to the basic dropdown 
      // list, but still be editable;
      return (true);
    }

    #endregion

    

    #region StandardValue

    //-----------------------------------------------------------------------
    //	[public] GetStandardValues  
    /// <summary>
    /// GetStandardValues.
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    //-----------------------------------------------------------------------
    public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      if (context != null)
      {
        List<IJetTypeListConverterConformable> _listConformable = new List<IJetTypeListConverterConformable>();

        // Single objects and multi-selections are gathered the same way as in
        // JetTypeListConverter.
        if (context.Instance is IJetTypeListConverterConformable)
        {
          _listConformable.Add(context.Instance as IJetTypeListConverterConformable);
        }
        else
        {
          if (context.Instance is object[])
          {
            foreach (object o in (context.Instance as object[]))
            {
              if (o is IJetTypeListConverterConformable)
              {
                _listConformable.Add(o as IJetTypeListConverterConformable);
              }
            }
          }
        }

        PropertyDescriptor propertyDescriptor = context.PropertyDescriptor;
        PropertyJetStringListAttribute attribute = (PropertyJetStringListAttribute)
        propertyDescriptor.Attributes[typeof(PropertyJetStringListAttribute)];

        if (attribute != null && _listConformable.Count != 0)
        {
          TypeConverter.StandardValuesCollection standardValues = _listConformable[0].GetValuesCollection(attribute.Name);
          // For a single object, its collection is returned as is, duplicates included.
          if (_listConformable.Count == 1)
          {
            return (standardValues);
          }
          else
          {
            List<object> standardValuesList = new List<object>();
            foreach (object o in standardValues)
            {
              standardValuesList.Add(o);
            }

            // For a multi-selection, only values every object offers are kept. Intersect uses the
            // values' own Equals, so entries of different types or without value equality drop
            // out.
            for (int i = 1; i < _listConformable.Count; i++)
            {
              TypeConverter.StandardValuesCollection c = _listConformable[i].GetValuesCollection(attribute.Name);
              List<object> newList = new List<object>();
              foreach (object o in c)
              {
                newList.Add(o);
              }

              standardValuesList = new List<object>(standardValuesList.Intersect(newList));

            }

            TypeConverter.StandardValuesCollection standardCollection = new TypeConverter.StandardValuesCollection(standardValuesList);
            return standardCollection;
          }
        }
      }
      // Also reached when context is null or nothing conforms.
      return (base.GetStandardValues(context));
    }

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
      return (false);
    }

    #endregion
  }
}
