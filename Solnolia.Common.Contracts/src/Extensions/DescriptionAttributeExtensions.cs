///////////////////////////////////////////////////////////////////////////////////////////////////
// Common/Contracts/Extensions/DescriptionAttributeExtensions.cs
//
// summary:	Implements the description attribute extensions class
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
	/// <summary>	A description attribute extensions. </summary>
	public static class DescriptionAttributeExtensions
    {
		/// <summary>	To description. </summary>
		///
		/// <param name="value">	The value.</param>
		///
		/// <returns>	String.</returns>
        public static string ToDescription(this object value)
        {
            // A MemberInfo is described directly. Any other value is described through its enum
            // field or, failing that, through its runtime type.
            var memberInfo = value as MemberInfo;

            if (memberInfo == null)
            {
                if (value == null)
                {
                    return string.Empty;
                }

                var type = value.GetType();
                if (type.IsEnum)
                {
                    // A combined flags value or an undefined number has no field of that name, so
                    // its ToString text is returned as is.
                    var fieldInfo = type.GetField(value.ToString());
                    if (fieldInfo == null)
                    {
                        return value.ToString();
                    }

                    // Other spellings that share the value carry no description; the name that
                    // has one gives it.
                    memberInfo = type.GetFields(BindingFlags.Public | BindingFlags.Static)
                                     .FirstOrDefault(f => Equals(f.GetValue(null), value) && GetDescriptionValue(f) != null)
                                 ?? fieldInfo;
                }
                else
                {
                    // For a value that is not an enum, the description is taken from the declaring
                    // type, not from the value.
                    memberInfo = type;
                }
            }

            // If there is no description attribute, this falls back to ToString. Null was already
            // handled, so this call cannot throw.
            return GetDescriptionValue(memberInfo) ?? value.ToString();
        }

		/// <summary>	Gets a description value. </summary>
		///
		/// <param name="memberInfo">	Information describing the member.</param>
		///
		/// <returns>	The description value.</returns>
        public static string GetDescriptionValue(MemberInfo memberInfo)
        {
            // A standard Description attribute takes precedence over EnumDescription.
            return GetDescriptionAttribute(memberInfo) ?? GetEnumDescriptionAttribute(memberInfo);
        }

		/// <summary>	Gets a description attribute. </summary>
		///
		/// <param name="memberInfo">	Information describing the member.</param>
		///
		/// <returns>	The description attribute.</returns>
        public static string GetDescriptionAttribute(MemberInfo memberInfo)
        {
            if (memberInfo == null)
            {
                return null;
            }

            // Passing false means attributes are not inherited, so only attributes declared on the
            // member itself count.
            object[] objArray = memberInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (objArray.Length == 0)
            {
                return null;
            }

            // Duplicates are only traced, not rejected. The first attribute that reflection
            // returns is the one used.
            if (objArray.Length > 1)
            {
                var msg = "Description attribute was attached more then one times to Type";
                if (memberInfo.DeclaringType != null)
                {
                    msg += " " + memberInfo.DeclaringType.FullName;
                }
                else
                {
                    msg += " unknown";
                }

                Trace.WriteLine(msg + System.Environment.NewLine + " or one of its inherited types!");
            }

            // The cast is safe because the search was filtered to DescriptionAttribute.
            var objItem = (DescriptionAttribute)objArray[0];

            return objItem.Description;
        }

		/// <summary>	Gets an enum description attribute. </summary>
		///
		/// <param name="memberInfo">	Information describing the member.</param>
		///
		/// <returns>	The enum description attribute.</returns>
        public static string GetEnumDescriptionAttribute(MemberInfo memberInfo)
        {
            if (memberInfo == null)
            {
                return null;
            }
            // This lookup follows the same rules as the Description lookup, but for the suite's
            // own EnumDescription attribute.
            object[] objArray = memberInfo.GetCustomAttributes(typeof(EnumDescription), false);

            if (objArray.Length == 0)
            {
                return null;
            }

            if (objArray.Length > 1)
            {
                var msg = "EnumDescription attribute was attached more then one times to Type";
                if (memberInfo.DeclaringType != null)
                {
                    msg += " " + memberInfo.DeclaringType.FullName;
                }
                else
                {
                    msg += " unknown";
                }

                Trace.WriteLine(msg + System.Environment.NewLine + " or one of its inherited types!");
            }

            var objItem = (EnumDescription)objArray[0];

            return objItem.Text;
        }


		/// <summary>	Creates default Field value from a description. </summary>
		///
		/// <param name="type">			 	The type.</param>
		/// <param name="descrAttributeValue">	The descr attribute value.</param>
		///
		/// <returns>	The new default Field value from a description.</returns>
        public static object CreateDefaultFieldValueFromDescription(this Type type,
                                                      string descrAttributeValue)
        {
            // For an enum this creates the zero value. It is used only to read field values, and
            // for enums those are static constants.
            return CreateFieldValueFromDescription(Activator.CreateInstance(type), descrAttributeValue);
        }

		/// <summary>	Creates default Field value from a description. </summary>
		///
		/// <param name="descrAttributeValue">	The descr attribute value.</param>
		/// <param name="type">			 	The type.</param>
		///
		/// <returns>	The new default Field value from a description.</returns>
        public static object CreateDefaultFieldValueFromDescription(this string descrAttributeValue,
                                                                    Type type)
        {
            return CreateFieldValueFromDescription(Activator.CreateInstance(type), descrAttributeValue);
        }

		/// <summary>	Creates a default field value from a description. </summary>
		///
		/// <typeparam name="TConvertedType">	Type of the converted type.</typeparam>
		/// <param name="descrAttributeValue">	The descr attribute value.</param>
		///
		/// <returns>	A TConvertedType.</returns>
        public static TConvertedType CreateFieldValueFromDescription<TConvertedType>(this string descrAttributeValue)
        {
            // If nothing matches, the result is default(TConvertedType). For enums that default is
            // indistinguishable from a real match on the zero value.
            var value = CreateFieldValueFromDescription(Activator.CreateInstance(Nullable.GetUnderlyingType(typeof(TConvertedType)) ?? typeof(TConvertedType)),
                                                        descrAttributeValue);
            if (value == null)
            {
                return default;
            }

            try
            {
                // The value is an unboxing cast, so only an exact type match succeeds. A mismatch
                // falls to the InvalidCastException handler.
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

		/// <summary>	Creates a field value from a description. </summary>
		///
		/// <param name="obj">				 	The object.</param>
		/// <param name="descrAttributeValue">	The descr attribute value.</param>
		///
		/// <returns>	The new field value from a description.</returns>
        public static object CreateFieldValueFromDescription(object obj, string descrAttributeValue)
        {
            // A null text returns null. An empty text can still match a field whose attribute text
            // is empty.
            if (descrAttributeValue == null)
            {
                return null;
            }

            // GetFields returns public fields only, in the order the runtime chooses. For an enum
            // type this includes the public instance field that holds the underlying value.
            var fieldInfoList = obj.GetType().GetFields();
            foreach (FieldInfo fieldInfo in fieldInfoList)
            {
                // For each field the order is EnumDescription, then Description, then the field
                // name, all compared without regard to case. The first field that matches any of
                // them wins, so an earlier field's name can beat a later field's description.
                if (string.Equals(descrAttributeValue, GetEnumDescriptionAttribute(fieldInfo),
                                  StringComparison.OrdinalIgnoreCase))
                {
                    return fieldInfo.GetValue(obj);
                }
                else if (string.Equals(descrAttributeValue, GetDescriptionAttribute(fieldInfo),
                                       StringComparison.OrdinalIgnoreCase))
                {
                    return fieldInfo.GetValue(obj);
                }
                else if (string.Equals(descrAttributeValue, fieldInfo.Name,
                                       StringComparison.OrdinalIgnoreCase))
                {
                    return fieldInfo.GetValue(obj);
                }
            }

            return null;
        }
    }

}
