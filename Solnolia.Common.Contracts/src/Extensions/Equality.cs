using System;
using System.Collections.Generic;

namespace Solnolia.Common.Contracts.Extensions
{
	/// <summary>	An equality. </summary>
	public static class Equality
    {
		/// <summary>	An OtherType extension method that query if 'value' is default. </summary>
		///
		/// <param name="value">	The value to act on.</param>
		///
		/// <returns>	True if default, false if not.</returns>
		public static bool IsDefault<TType>(this TType value)
        {
            // For reference types the default is null, for numbers it is 0, and for enums it is
            // the zero value.
            if (value.IsEqual(default))
            {
                return true;
            }

            // Empty or whitespace-only strings also count as default.
            if (value is String && String.IsNullOrWhiteSpace(value as String))
            {
                return true;
            }

            return false;
        }

		/// <summary>	An OtherType extension method that query if 'value' is default. </summary>
		///
		/// <param name="value">		The value to act on.</param>
		/// <param name="defaultTest">	Specifies the default test.</param>
		///
		/// <returns>	True if default, false if not.</returns>
		public static bool IsDefault<TType>(this TType value, Predicate<TType> defaultTest)
        {
            if (value.IsEqual(default))
            {
                return true;
            }

            // With no test given, only the whitespace string rule applies. A given test replaces
            // that rule entirely.
            if (defaultTest == null)
            {
                if (value is String && String.IsNullOrWhiteSpace(value as String))
                {
                    return true;
                }
                return false;
            }
            // The test runs only for values that are not already equal to default.
            return defaultTest(value);
        }

		/// <summary>	An OtherType extension method that query if this object is equal. </summary>
		///
		/// <param name="value">	The value to act on.</param>
		/// <param name="otherValue">	The new value.</param>
		///
		/// <returns>	True if equal, false if not.</returns>
		public static bool IsEqual<TType>(this TType value, TType otherValue)
        {
            // This uses the type's own equality, so for classes without an override it compares
            // references.
            return EqualityComparer<TType>.Default.Equals(value, otherValue);
        }

		/// <summary>	An OtherType extension method that query if this object is equal. </summary>
		///
		/// <param name="value">		  	The value to act on.</param>
		/// <param name="otherValue">		The new value.</param>
		/// <param name="equalityComparer">	The equality comparer.</param>
		///
		/// <returns>	True if equal, false if not.</returns>
		public static bool IsEqual<TType>(this TType value, TType otherValue, Func<TType, TType, bool> equalityComparer)
        {
            // The comparer is called without a null check, so passing null throws.
            return equalityComparer(value, otherValue);
        }
    }
}
