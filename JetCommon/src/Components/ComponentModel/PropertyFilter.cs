/*
 * Base class for objects that hide some of their own properties from consumers that use
 * TypeDescriptor. Derived classes call HideProperty and ShowProperty to keep a set of excluded
 * names. GetProperties with an attribute filter then drops those names. Every other
 * ICustomTypeDescriptor member forwards to TypeDescriptor with the custom-descriptor lookup turned
 * off.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Solnolia.Common.Components.ComponentModel
{
  public abstract class PropertyFilter : ICustomTypeDescriptor
  {
    #region Field

    /// <summary>
    /// Used as a set keyed by exact, case-sensitive property name; key and value are always the
    /// same string.
    /// </summary>
    private Dictionary<string, string> m_PropertiesToExcludeDictionary;

    #endregion

    #region Construction

    protected PropertyFilter()
    {
      m_PropertiesToExcludeDictionary = new Dictionary<string, string>();
    }

    /// <summary>
    /// Returns false when the name is already hidden and leaves the set unchanged; a null name
    /// makes the dictionary throw.
    /// </summary>
    protected bool AddPropertyToFilter(string strPropertyName)
    {
      if (m_PropertiesToExcludeDictionary.ContainsKey(strPropertyName))
        return false;

      m_PropertiesToExcludeDictionary.Add(strPropertyName, strPropertyName);
      return true;
    }

    /// <summary>
    /// Returns false when the name was not hidden, and true only after it has been removed.
    /// </summary>
    protected bool RemovePropertyFromFilter(string strPropertyName)
    {
      if (m_PropertiesToExcludeDictionary.ContainsKey(strPropertyName))
        m_PropertiesToExcludeDictionary.Remove(strPropertyName);
      else
        return false;

      return true;
    }

    protected bool ShowProperty(string strPropertyName)
    {
      return RemovePropertyFromFilter(strPropertyName);
    }

    protected bool HideProperty(string strPropertyName)
    {
      return AddPropertyToFilter(strPropertyName);
    }

    protected bool IsPropertyUnfiltered(string strPropertyName)
    {
      if (m_PropertiesToExcludeDictionary.ContainsKey(strPropertyName))
        return false;

      return true;
    }

    #endregion

    #region Member of ICustomTypeDescriptor

    public AttributeCollection GetAttributes()
    {
      // Passing true for noCustomTypeDesc reads the type's own metadata instead of calling back
      // into this descriptor, which would otherwise recurse.
      return TypeDescriptor.GetAttributes(this, true);
    }

    public string GetClassName()
    {
      return TypeDescriptor.GetClassName(this, true);
    }

    public string GetComponentName()
    {
      return TypeDescriptor.GetComponentName(this, true);
    }

    public TypeConverter GetConverter()
    {
      return TypeDescriptor.GetConverter(this, true);
    }

    public EventDescriptor GetDefaultEvent()
    {
      return TypeDescriptor.GetDefaultEvent(this, true);
    }

    public PropertyDescriptor GetDefaultProperty()
    {
      return TypeDescriptor.GetDefaultProperty(this, true);
    }

    public object GetEditor(System.Type editorBaseType)
    {
      return TypeDescriptor.GetEditor(this, editorBaseType, true);
    }

    public EventDescriptorCollection GetEvents(Attribute[] attributes)
    {
      return TypeDescriptor.GetEvents(this, attributes, true);
    }

    public EventDescriptorCollection GetEvents()
    {
      return TypeDescriptor.GetEvents(this, true);
    }

    public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
    {
      PropertyDescriptorCollection collecAllProperties = TypeDescriptor.GetProperties(this, attributes, true);
      PropertyDescriptorCollection collecFinalProperties = new PropertyDescriptorCollection(null);

      // Keeps the descriptors in their original order and leaves out any whose Name is in the
      // excluded set.
      foreach (PropertyDescriptor descriptorProperty in collecAllProperties)
      {
        if (!m_PropertiesToExcludeDictionary.ContainsKey(descriptorProperty.Name))
          collecFinalProperties.Add(descriptorProperty);
      }

      return collecFinalProperties;
    }

    public PropertyDescriptorCollection GetProperties()
    {
      // This overload applies no filter and returns every property of the type, hidden names
      // included.
      PropertyDescriptorCollection collecAllProperties = TypeDescriptor.GetProperties(this, true);
      return collecAllProperties;
    }

    public object GetPropertyOwner(PropertyDescriptor pd)
    {
      return this;
    }

    #endregion

    /// <summary>
    /// Releases what a derived item holds; the filter itself holds nothing.
    /// </summary>
    public virtual void Dispose()
    {
    }

  }
}
