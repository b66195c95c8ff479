using Solnolia.Common.Contracts.Conversion;

namespace Solnolia.Common.Contracts.Extensions
{
	/// <summary>	A typed extension. </summary>
	public static class TypedExtension
    {
		/// <summary>	A TType extension method that parse value from this value object. </summary>
		///
		/// <param name="en">   	The en to act on.</param>
		/// <param name="value">	The value.</param>
		///
		/// <returns>	A TType.</returns>
		public static TType ParseFrom<TType>(this TType en, object value)
        {
            // Assigning to en only changes the local copy. The caller gets the converted value
            // solely through the return value.
            return en = JVConvert.ConvertTo<TType>(value);
        }
    }
}
