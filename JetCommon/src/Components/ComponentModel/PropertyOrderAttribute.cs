using System;

namespace Solnolia.Common.Components.ComponentModel
{
  #region PropertyOrderAttribute class

  //-----------------------------------------------------------------------
  //	Public Class PropertyOrderAttribute
  /// <summary>
  /// class to save the property order
  /// </summary>
  //-----------------------------------------------------------------------
  [AttributeUsageAttribute(AttributeTargets.Property)]
  public class PropertyOrderAttribute : Attribute
  {
    #region Fied

    /// <summary>
    /// Any int is allowed. Lower values are listed first, and 0 is the same rank as a property with
    /// no attribute.
    /// </summary>
    private int m_nOrder;

    #endregion

    #region Construction

    //-----------------------------------------------------------------------
    //	[public] PropertyOrderAttribute  
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="nOrder"></param>
    //-----------------------------------------------------------------------
    public PropertyOrderAttribute(int nOrder)
    {
      m_nOrder = nOrder;
    }

    #endregion
    #region Read Access

    //-----------------------------------------------------------------------
    //	[public] Order  
    /// <summary>
    /// property order read access.
    /// </summary>
    //-----------------------------------------------------------------------
    public int Order
    {
      get { return (m_nOrder); }
    }

    #endregion
  }
  #endregion

  #region PropertyOrderPair class

  //-----------------------------------------------------------------------
  //	Public Class PropertyOrderPair
  /// <summary>
  /// class to help sorting properties by order and name
  /// </summary>
  //-----------------------------------------------------------------------
  public class PropertyOrderPair : IComparable
  {
    #region Fields

    private int m_nOrder;

    private string m_strName;

    #endregion

    #region Read Access

    //-----------------------------------------------------------------------
    //	[public] Name  
    /// <summary>
    /// name property read access
    /// </summary>
    //-----------------------------------------------------------------------
    public string Name
    {
      get { return (m_strName); }
    }

    #endregion
    #region Construction

    //-----------------------------------------------------------------------
    //	[public] PropertyOrderPair  
    /// <summary>
    /// constructor
    /// </summary>
    //-----------------------------------------------------------------------
    public PropertyOrderPair(string strName, int nOrder)
    {
      m_nOrder = nOrder;
      m_strName = strName;
    }

    #endregion

    //-----------------------------------------------------------------------
    //	[public] CompareTo  
    /// <summary>
    /// compares by order first, then by name
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    //-----------------------------------------------------------------------
    public int CompareTo(object obj)
    {
      // obj must be a PropertyOrderPair, or the cast throws. Names are compared with
      // String.Compare, which is culture-sensitive.
      int nCompareOrder = ((PropertyOrderPair)obj).m_nOrder;
      if (nCompareOrder.Equals(m_nOrder))
      {
        string sCompareName = ((PropertyOrderPair)obj).m_strName;
        return (String.Compare (m_strName, sCompareName));
      }
      else if (nCompareOrder > m_nOrder)
      {
        return (-1);
      }
      else
      {
        return (1);
      }
    }
  }
  #endregion
}
