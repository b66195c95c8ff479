///////////////////////////////////////////////////////////////////////////////////////////////////
// Common/Contracts/Extensions/AllDisplayValueAttributesExtensions.cs
//
// summary:	Implements the value extract display value.
///////////////////////////////////////////////////////////////////////////////////////////////////
using Solnolia.Common.Contracts.Extensions;
using System;

namespace Solnolia.Common.Contracts.Extensions
{
	/// <summary>	An all display value attributes extensions. </summary>
	public static class AllDisplayValueAttributesExtensions
    {
		/// <summary>	From display value. </summary>
		///
		/// <param name="type"> 	The type.</param>
		/// <param name="value">	The value.</param>
		///
		/// <returns>	An object.</returns>
        public static object FromDisplayValue(Type type, string value)
        {
            // The display name or display value is tried first and the description second, so a
            // display match wins when both exist. The type needs a public parameterless
            // constructor, or must be a value type.
            return type.CreateDefaultFieldValueFromDisplayName(value) ?? type.CreateDefaultFieldValueFromDescription(value);
        }
    }
}
