///////////////////////////////////////////////////////////////////////////////////////////////////
// Common/Contracts/Extensions/EnumExtensions.cs
//
// summary:	Implements the enum extensions class
///////////////////////////////////////////////////////////////////////////////////////////////////
using Solnolia.Common.Contracts.Enum;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Solnolia.Common.Contracts.Extensions
{
	/// <summary>	An enum extensions. </summary>
	public static class EnumExtensions
    {
		/// <summary>	A System.Enum extension method that converts the en to a value string. </summary>
		///
		/// <param name="en">	The en to act on.</param>
		///
		/// <returns>	en as a string.</returns>
        public static string ToValueString(this System.Enum en)
        {
            // The cast gives the numeric value in the enum's own width. For example, an enum with
            // underlying type byte and value 3 gives "3".
            System.Type underlyingType = en.GetType().GetEnumUnderlyingType();
            return System.Convert.ChangeType(en, underlyingType).ToString();
        }


		/// <summary>	A System.Enum extension method that gets description values. </summary>
		///
		/// <param name="en">	The en to act on.</param>
		///
		/// <returns>	The description values.</returns>
        public static ICollection GetDescriptionValues(this System.Enum en)
        {
            var strCollection = new StringCollection();
            // The strings keep the order of GetEnumValues, which sorts by unsigned magnitude.
            // Values sharing a number appear once for each entry in that array.
            foreach (string st in GetEnumerableDescriptionValues(en))
            {
                strCollection.Add(st);
            }
            return strCollection;
        }

		/// <summary>	A System.Enum extension method that gets enumerable description values. </summary>
		///
		/// <param name="en">	The en to act on.</param>
		///
		/// <returns>	The enumerable description values.</returns>
        public static IEnumerable<string> GetEnumerableDescriptionValues(this System.Enum en)
        {
            return en.GetType()
                     .GetEnumValues()
                     .OfType<System.Enum>()
                     .Select(enumValue => enumValue.ToDescription());
        }
    }
}
