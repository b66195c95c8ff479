///////////////////////////////////////////////////////////////////////////////////////////////////
// Common/Contracts/Extensions/EnumExtensionsGeneric.cs
//
// summary:	Implements the enum extensions generic class
///////////////////////////////////////////////////////////////////////////////////////////////////
using Solnolia.Common.Contracts.Enum;
using System.Linq;

namespace Solnolia.Common.Contracts.Extensions
{
	/// <summary>	An enum extensions generic. </summary>
	public static class EnumExtensionsGeneric<T> where T : struct
    {
		/// <summary>	To description. </summary>
		///
		/// <param name="enumeration">	The enumeration.</param>
		///
		/// <returns>	String.</returns>
        public static string ToDescription(T enumeration)
        {
            var type = enumeration.GetType();
            // For a type that is not an enum, GetMember on its ToString text usually finds
            // nothing, and the plain text is returned.
            var info = type.GetMember(enumeration.ToString());
            // Other spellings that share the value carry no description; the name that has one
            // gives it.
            if (type.IsEnum)
            {
                var described = type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
                                    .Where(f => Equals(f.GetValue(null), enumeration) && f.IsDefined(typeof(EnumDescription), false))
                                    .ToArray();
                if (described.Length > 0)
                {
                    info = described;
                }
            }

            if (info != null && info.Length > 0)
            {
                // Only EnumDescription is read here. A Description attribute is ignored, unlike in
                // the object ToDescription.
                var attributes = info[0].GetCustomAttributes(typeof(EnumDescription), false);
                if (attributes != null && attributes.Length > 0)
                {
                    return ((EnumDescription)attributes[0]).Text;
                }
            }

            return enumeration.ToString();
        }
    }
}
