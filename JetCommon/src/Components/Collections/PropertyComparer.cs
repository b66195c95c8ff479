/*
 * Compares two objects of type T by the value of one public instance property, looked up by name
 * once at construction. It uses the non-generic default comparer, and for descending order the two
 * values are swapped.
 */
namespace Solnolia.Common.Components.Collections
{
   using System;
   using System.Reflection;
   using System.ComponentModel;
   using System.Collections;
   using System.Collections.Generic;


   /// <summary>
   /// This class is an implementation of the 'IComparer' interface.
   /// </summary>
   /// <typeparam name="T"></typeparam>
   public class PropertyComparer<T> : IComparer<T>
   {
      private readonly PropertyInfo m_PropertyInfo;
      private readonly ListSortDirection m_ListSortDirection;

      public PropertyComparer(PropertyDescriptor propertyDescriptor, ListSortDirection listSortDirection)
      {
         this.m_ListSortDirection = listSortDirection;
         // The name is matched ignoring case and includes inherited properties; GetProperty yields
         // null when nothing matches.
         this.m_PropertyInfo = typeof(T).GetProperty(propertyDescriptor.Name, (BindingFlags.FlattenHierarchy | BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase));
      }

      #region IComparer<T> Members

      public int Compare(T x, T y)
      {
         object firstObj = m_PropertyInfo.GetValue(x, null);
         object secondObj = m_PropertyInfo.GetValue(y, null);

         if (this.m_ListSortDirection.Equals(ListSortDirection.Ascending))
         {
            return Comparer.Default.Compare(firstObj, secondObj);
         }

         // Descending order swaps the arguments instead of negating the result.
         return Comparer.Default.Compare(secondObj, firstObj);
      }

      #endregion
   }

}
