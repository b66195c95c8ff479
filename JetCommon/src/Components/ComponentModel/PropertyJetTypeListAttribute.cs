using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;

using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;

namespace Solnolia.Common.Components.ComponentModel
{
  //-----------------------------------------------------------------------
  //	[public] class PropertyJetTypeListAttribute 
  /// <summary>
  /// class to give a Property list with look up of the propertie type
  /// </summary>
  //-----------------------------------------------------------------------
  [AttributeUsageAttribute(AttributeTargets.Property)]
  public class PropertyJetTypeListAttribute : Attribute
  {
    #region Fields

    /// <summary>
    /// Name is the list key passed to GetValuesCollection. DisplayProperty names the member shown
    /// for each entry, and "ToString" selects enum descriptions.
    /// </summary>
    private string m_strName;

    private string m_strDisplayProperty;

    private bool m_boolKeepType;

    private bool m_boolEditable;

    #endregion

    #region Construction

    //-----------------------------------------------------------------------
    //	[public] PropertyJetTypeListAttribute  
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="strName">Display list of the Control property</param>
    /// <param name="strDisplayProperty">Property name to look up</param>
    //-----------------------------------------------------------------------
    public PropertyJetTypeListAttribute(string strName, string strDisplayProperty)
    {
      m_strName = strName;
      m_strDisplayProperty = strDisplayProperty;
      // m_boolEditable keeps its default false here, so this form is never editable.
      m_boolKeepType = false;
    }

    //-----------------------------------------------------------------------
    //	[public] PropertyJetTypeListAttribute  
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="strName">Display list of the Control property</param>
    /// <param name="boolKeepType">Same type</param>
    //-----------------------------------------------------------------------
    public PropertyJetTypeListAttribute(string strName, bool boolKeepType)
    {
      m_strName = strName;
      // DisplayProperty is null with this constructor. GetList then treats it like "ToString".
      m_strDisplayProperty = null;
      m_boolKeepType = boolKeepType;

    }

    //-----------------------------------------------------------------------
    //	[public] PropertyJetTypeListAttribute  
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="strName">Display list of the Control property</param>
    /// <param name="boolKeepType">Same type</param>
    /// <param name="boolEditable">Is this editable</param>
    //-----------------------------------------------------------------------
    public PropertyJetTypeListAttribute(string strName, bool boolKeepType, bool boolEditable)
    {
      m_strName = strName;
      m_strDisplayProperty = null;
      m_boolKeepType = boolKeepType;
      m_boolEditable = boolEditable;

    }
    #endregion

    #region Read Access
    //-----------------------------------------------------------------------
    //	[public] Name  
    /// <summary>
    /// display list read access
    /// </summary>
    //-----------------------------------------------------------------------
    public string Name
    {
      get { return (m_strName); }
    }

    //-----------------------------------------------------------------------
    //	[public] DisplayProperty  
    /// <summary>
    /// Property name read acccess
    /// </summary>
    //-----------------------------------------------------------------------
    public string DisplayProperty
    {
      get { return (m_strDisplayProperty); }
    }

    //-----------------------------------------------------------------------
    //	[public] KeepType  
    /// <summary>
    /// Same Property read acccess
    /// </summary>
    //-----------------------------------------------------------------------
    public bool KeepType
    {
      get { return (m_boolKeepType); }
    }
    //-----------------------------------------------------------------------
    //	[public] Editable  
    /// <summary>
    /// Is editable read acccess
    /// </summary>
    //-----------------------------------------------------------------------
    public bool Editable
    {
      get { return (m_boolEditable); }
    }
    #endregion
  }

  //-----------------------------------------------------------------------
  //	[public] class JetTypeListConverter  
  /// <summary>
  /// class to give a Property combobox with look up of the propertie type
  /// </summary>
  //-----------------------------------------------------------------------
  public class JetTypeListConverter : PropertySorter
  {
    /// <summary>
    /// Fixed display order for Jet32 type names, compared by rank instead of alphabetically. Names
    /// missing from this table fall back to ordinal comparison.
    /// </summary>
    static Dictionary<string, int> _dictJet32TypesSortOrder = new Dictionary<string, int>()
    {
      { "unknown", 0 },
      { "bool", 1 },
      { "flag", 2 },
      { "output", 3 },
      { "input", 4 },
      { "bit", 5 },
      { "regbit", 6 },
      { "byte", 7 },
      { "integer", 8 },
      { "int", 9 },
      { "int8", 10 },
      { "int16", 11 },
      { "word", 12 },
      { "dword", 13 },
      { "float", 14 },
      { "double", 15 },
      { "string", 16 },
      { "regstring", 17 },
      { "widestring", 18 },
      { "datetime", 19 },
      { "array", 20 },
      { "struct", 21 }
    };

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
    //	[public] CanConvertFrom  
    /// <summary>
    /// Supports CanConvertFrom.
    /// </summary>
    /// <param name="context"></param>
    /// <param name="sourceType"></param>
    /// <returns></returns>
    //-----------------------------------------------------------------------
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      // Get the associated PropertyJetTypeListAttribute object 
      // in the metadata collection for this instance.
      PropertyDescriptor propertyDescriptor = context?.PropertyDescriptor;
      // An editable list accepts conversion from any source type, so typed text is allowed.
      PropertyJetTypeListAttribute attribute = (PropertyJetTypeListAttribute)
          propertyDescriptor?.Attributes[typeof(PropertyJetTypeListAttribute)];
      if (attribute != null && attribute.Editable)
      {
        return true;
      }
      return base.CanConvertFrom(context, sourceType);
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
      //false to allow editing of entries that are not in list
      //true to not allow editing of entries that are not in list
      // to specify the value you want to add to the basic dropdown 
      // list, but still be editable;

      // Get the associated PropertyJetTypeListAttribute object 
      // in the metadata collection for this instance.
      PropertyDescriptor propertyDescriptor = context.PropertyDescriptor;
      PropertyJetTypeListAttribute attribute = (PropertyJetTypeListAttribute)
          propertyDescriptor.Attributes[typeof(PropertyJetTypeListAttribute)];
      // False lets the user type a value that is not in the drop-down. That is allowed only when
      // the attribute is marked Editable.
      if (attribute != null && attribute.Editable)
      {
        return false;
      }
      return true;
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
      if (context == null)
      {
        return (base.GetStandardValues(context));
      }

      // Get the associated PropertyJetTypeListAttribute object 
      // in the metadata collection for this instance.
      List<IJetTypeListConverterConformable> _listConformable = new List<IJetTypeListConverterConformable>();

      // A multi-selection arrives as object[]. Only the elements that implement the interface are
      // gathered, and the others are ignored.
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
      PropertyJetTypeListAttribute attribute = (PropertyJetTypeListAttribute)
      propertyDescriptor.Attributes[typeof(PropertyJetTypeListAttribute)];

      // With no attribute or no conforming object, the base converter's values are used.
      if (attribute != null && _listConformable.Count != 0)
      {
        if (attribute.KeepType)
        {
          // KeepType returns the first object's raw values unchanged, with no intersection across
          // a multi-selection.
          TypeConverter.StandardValuesCollection standardValues = _listConformable[0].GetValuesCollection(attribute.Name);
          return standardValues;
        }
        else
        {
          List<string> list = GetList(_listConformable[0], attribute);
          if (_listConformable.Count == 1)
          {
            return (new TypeConverter.StandardValuesCollection(list));
          }
          else
          {
            List<string> standardValues = new List<string>();
            foreach (string s in list)
            {
              standardValues.Add(s);
            }

            // Keeps only entries that every selected object offers. Intersect drops duplicates and
            // keeps the order of the first list. For example, [int, word, float] and [word, int]
            // give [int, word].
            for (int i = 1; i < _listConformable.Count; i++)
            {
              List<string> myList = GetList(_listConformable[i], attribute);
              List<string> newList = new List<string>();
              foreach (string s in myList)
              {
                newList.Add(s);
              }

              standardValues = new List<string>(standardValues.Intersect(newList));

            }

            TypeConverter.StandardValuesCollection standardCollection = new TypeConverter.StandardValuesCollection(standardValues);
            return standardCollection;
          }
        }
      }
      else
      {
        return (base.GetStandardValues(context));
      }
    }

    //-----------------------------------------------------------------------
    //	[public] GetList  
    /// <summary>
    /// Get List.
    /// </summary>
    /// <param name="converter"></param>
    /// <param name="attribute"></param>
    /// <returns></returns>
    //-----------------------------------------------------------------------
    internal List<string> GetList(IJetTypeListConverterConformable converter, PropertyJetTypeListAttribute attribute)
    {
      TypeConverter.StandardValuesCollection standardValues = converter.GetValuesCollection(attribute.Name);
      List<string> list = new List<string>();
      // A null DisplayProperty is handled like "ToString". "ToString" means enum descriptions for
      // known enums and ToString() for anything else.
      if (attribute.DisplayProperty == null || attribute.DisplayProperty.Equals("ToString"))
      {
        bool isJet32Type = false;
        foreach (object o in standardValues)
        {
          if (o is Jet32DataTypes)
          {
            isJet32Type = true;
            Jet32DataTypes current = (Jet32DataTypes)o;
            string str = JVConvert.GetEnumDescription(current);
            // Enum descriptions are de-duplicated, while other values are added even when
            // repeated.
            if (!list.Contains(str))
              list.Add(str);
          }
          else if (o is NumberType)
          {
            NumberType item = (NumberType)o;
            string str = JVConvert.GetEnumDescription(item);
            if (!list.Contains(str))
              list.Add(str);
          }
          else if (o is DataSourceLocation)
          {
            DataSourceLocation item = (DataSourceLocation)o;
            string str = JVConvert.GetEnumDescription(item);
            if (!list.Contains(str))
              list.Add(str);
          }
          else
          {
            list.Add(o.ToString());
          }
        }


        // Sorting happens only when at least one Jet32 value was seen. Other lists keep the order
        // of the source collection.
        if(isJet32Type)
          list.Sort(Jet32TypeNameComparer);
      }
      else
      {
        foreach (object o in standardValues)
        {
          // Entries whose type lacks the named property are skipped. A null property value throws
          // on ToString.
          PropertyInfo info = o.GetType().GetProperty(attribute.DisplayProperty);
          if (info != null)
          {
            list.Add(info.GetValue(o, null).ToString());
          }
        }
      }

      return (list);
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
      // Turns off the expandable sub-properties inherited from PropertySorter.
      return (false);
    }

    #endregion

    #region Sort for Jet32 Data Types

    /// <summary>
    /// Two known names compare by rank difference; for example, int (9) against word (12) gives -3.
    /// If either name is unknown, both are compared ordinally, so known and unknown names mix
    /// alphabetically.
    /// </summary>
    protected int Jet32TypeNameComparer(string sType1, string sType2)
    {
      int nVal1, nVal2;
      if(_dictJet32TypesSortOrder.TryGetValue(sType1, out nVal1) && _dictJet32TypesSortOrder.TryGetValue(sType2, out nVal2))
      {
        return nVal1 - nVal2;
      }

      return String.Compare(sType1, sType2, StringComparison.Ordinal);
    }

    #endregion
  }

}
