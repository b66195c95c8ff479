///////////////////////////////////////////////////////////////////////////////////////////////////
// Common/Contracts/Extensions/DisplayNameAttributeExtensions.cs
//
// summary:	Implements the display name attribute extensions class
///////////////////////////////////////////////////////////////////////////////////////////////////
using Solnolia.Common.Contracts.Enum;
using System.Diagnostics;
using System.ComponentModel;
using System.Linq;
using System;
using System.Reflection;
using Solnolia.Common.Contracts.Extensions;

namespace Solnolia.Common.Contracts.Extensions
{
	/// <summary>	A display value attribute. </summary>
    public class DisplayValueAttribute : System.Attribute
    {
		/// <summary>	Initializes a new instance of the <see cref="DisplayValueAttribute"/> class. </summary>
		///
		/// <param name="displayValue">	The display value.</param>
		public DisplayValueAttribute(string displayValue)
        {
            // This is the suite's own display text attribute. Display-name parsing checks it
            // before DisplayName.
            DisplayValue = displayValue;
        }

		/// <summary>	Gets or sets the display value. </summary>
		///
		/// <value>	The display value.</value>
		public string DisplayValue { get; set; }

    }

	/// <summary>	A display name attribute extensions. </summary>
	public static class DisplayNameAttributeExtensions
    {
		/// <summary>	To display name. </summary>
		///
		/// <param name="value">	The value.</param>
		///
		/// <returns>	String.</returns>
        public static string ToDisplayName(this object value)
        {
            // This method mirrors ToDescription but reads DisplayName or DisplayValue instead.
            var memberInfo = value as MemberInfo;

            if (memberInfo == null)
            {
                if (value == null)
                {
                    return string.Empty;
                }

                Type type = value.GetType();
                if (type.IsEnum)
                {
                    var fieldInfo = type.GetField(value.ToString());
                    if (fieldInfo == null)
                    {
                        return value.ToString();
                    }

                    memberInfo = fieldInfo;
                }
                else
                {
                    memberInfo = type;
                }
            }

            // When neither attribute is present, the result falls back to ToString.
            return GetDisplayName(memberInfo) ?? value.ToString();
        }

		/// <summary>	Gets a display name. </summary>
		///
		/// <param name="memberInfo">	Information describing the member.</param>
		///
		/// <returns>	The display name.</returns>
        private static string GetDisplayName(MemberInfo memberInfo)
        {
            // Here DisplayName takes precedence over DisplayValue, but when parsing, DisplayValue
            // is compared first.
            return GetDisplayNameAttribute(memberInfo) ?? GetDisplayValueAttribute(memberInfo);
        }

		/// <summary>	Gets a display value attribute. </summary>
		///
		/// <param name="memberInfo">	Information describing the member.</param>
		///
		/// <returns>	The display value attribute.</returns>
        private static string GetDisplayValueAttribute(MemberInfo memberInfo)
        {
            if (memberInfo == null)
            {
                return null;
            }

            object[] objArray = memberInfo.GetCustomAttributes(typeof(DisplayValueAttribute), false);

            if (objArray.Length == 0)
            {
                return null;
            }

            if (objArray.Length > 1)
            {
                // DeclaringType is null for a top-level type, so this trace line throws when
                // duplicates are found on such a type.
                Trace.WriteLine("DisplayValue attribute was attached more then one times to Type " + memberInfo.DeclaringType.FullName + System.Environment.NewLine + " or one of its inherited types!");
            }

            var objItem = (DisplayValueAttribute)objArray[0];

            return objItem.DisplayValue;
        }

		/// <summary>	Gets a display name attribute. </summary>
		///
		/// <param name="memberInfo">	Information describing the member.</param>
		///
		/// <returns>	The display name attribute.</returns>
        private static string GetDisplayNameAttribute(MemberInfo memberInfo)
        {
            if (memberInfo == null)
            {
                return null;
            }

            object[] objArray = memberInfo.GetCustomAttributes(typeof(DisplayNameAttribute), false);

            if (objArray.Length == 0)
            {
                return null;
            }

            if (objArray.Length > 1)
            {
                // This has the same null DeclaringType hazard as the DisplayValue trace.
                Trace.WriteLine("DisplayName attribute was attached more then one times to Type " + memberInfo.DeclaringType.FullName + System.Environment.NewLine + " or one of its inherited types!");
            }

            var objItem = (DisplayNameAttribute)objArray[0];

            return objItem.DisplayName;
        }


		/// <summary>	Creates a default Field value from a display name. </summary>
		///
		/// <param name="displayAttributeValue">	The display attribute value.</param>
		/// <param name="type">				   	The type.</param>
		///
		/// <returns>	The new default Field value from a display name.</returns>
        public static object CreateDefaultFieldValueFromDisplayName(this string displayAttributeValue,
                                                                    Type type)
        {
            // The type must be creatable with Activator.CreateInstance, which means an enum, a
            // struct or a class with a public parameterless constructor.
            return CreateFieldValueFromDisplayName(Activator.CreateInstance(type), displayAttributeValue);
        }

		/// <summary>	Creates a default Field value from a display name. </summary>
		///
		/// <typeparam name="TConvertedType">	Type of the converted type.</typeparam>
		/// <param name="displayAttributeValue">	The display attribute value.</param>
		///
		/// <returns>	A TConvertedType.</returns>
        public static TConvertedType CreateDefaultFieldValueFromDisplayName<TConvertedType>(this string displayAttributeValue)
        {
            // If nothing matches, or the cast fails, the result is default(TConvertedType).
            var value = CreateFieldValueFromDisplayName(Activator.CreateInstance(typeof(TConvertedType)),
                                                        displayAttributeValue);
            if (value == null)
            {
                return default;
            }

            try
            {
                return (TConvertedType)value;
            }
            catch (InvalidCastException)
            {
                return default;
            }
            catch (FormatException)
            {
                return default;
            }
            catch (OverflowException)
            {
                return default;
            }
        }

		/// <summary>	Creates a default Field value from a display name. </summary>
		///
		/// <param name="type">				  	The type.</param>
		/// <param name="displayAttributeValue">	The display attribute value.</param>
		///
		/// <returns>	The new default Field value from a display name.</returns>
        public static object CreateDefaultFieldValueFromDisplayName(this Type type,
                                                        string displayAttributeValue)
        {
            return CreateFieldValueFromDisplayName(Activator.CreateInstance(type), displayAttributeValue);
        }

		/// <summary>	Creates a field value from a display name. </summary>
		///
		/// <param name="obj">				  	The object.</param>
		/// <param name="displayAttributeValue">	The display attribute value.</param>
		///
		/// <returns>	The new field value from a display name.</returns>
        public static object CreateFieldValueFromDisplayName(object obj, string displayAttributeValue)
        {
            if (displayAttributeValue == null)
            {
                return null;
            }

            var fieldInfoList = obj.GetType().GetFields();
            foreach (FieldInfo fieldInfo in fieldInfoList)
            {
                // For each field the order is DisplayValue, then DisplayName, then the field name,
                // all compared without regard to case. The first field that matches wins.
                if (string.Equals(displayAttributeValue, GetDisplayValueAttribute(fieldInfo), StringComparison.OrdinalIgnoreCase))
                {
                    return fieldInfo.GetValue(obj);
                }
                else if (string.Equals(displayAttributeValue, GetDisplayNameAttribute(fieldInfo), StringComparison.OrdinalIgnoreCase))
                {
                    return fieldInfo.GetValue(obj);
                }
                else if (string.Equals(displayAttributeValue, fieldInfo.Name, StringComparison.OrdinalIgnoreCase))
                {
                    return fieldInfo.GetValue(obj);
                }
            }

            return null;
        }

    }

}
