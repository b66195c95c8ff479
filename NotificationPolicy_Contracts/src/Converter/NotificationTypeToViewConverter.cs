/*
 * Turns NotificationType values into localized display text. ConvertTo reads the
 * NotificationTypeToViewAttribute on the edited property and fetches the named IJVProjectItem from
 * the instance by reflection. It then calls GetTypeDisplayValue, which builds a namespaced
 * resource key and trims the text to the resource's maximum length. If any step yields null or
 * empty, the value falls through to the base EnumConverter.
 */
using Solnolia.Common.Contracts.Workspace;
using NotificationPolicy_Contracts.Models;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace NotificationPolicy_Contracts.Converter
{
    public class NotificationTypeToViewConverter : EnumConverter
    {
        public NotificationTypeToViewConverter(Type type)
            : base(type)
        {
        }

        /// <summary>
        /// Refuses every source type, so this converter only produces display values.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return false;
        }

        /// <summary>
        /// Claims every destination type, but ConvertTo returns localized text only when the
        /// resource path succeeds.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return true;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value is NotificationType type)
            {
                PropertyDescriptor propDesc = context?.PropertyDescriptor;
                if (propDesc != null)
                {
                    // The indexer gives null when the property lacks this attribute; the
                    // reflection step below then stays skipped.
                    NotificationTypeToViewAttribute attrib = (NotificationTypeToViewAttribute)propDesc.Attributes[typeof(NotificationTypeToViewAttribute)];

                    IJVProjectItem projectItem = null;
                    // Looks up the named property on the runtime type of the edited instance; a
                    // misspelled name gives null and skips localization.
                    PropertyInfo propInfo = attrib != null ? context.Instance.GetType().GetProperty(attrib.PropertyIJVProjectItem) : null;
                    if (propInfo != null)
                    {
                        projectItem = (IJVProjectItem)propInfo.GetValue(context.Instance, null);
                    }

                    if (projectItem != null)
                    {
                        string result = GetTypeDisplayValue(type, projectItem);
                        // Empty resource text is not shown; the base enum name is used instead.
                        if (!string.IsNullOrEmpty(result))
                        {
                            return result;
                        }
                    }
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public string GetTypeDisplayValue(NotificationType type, IJVProjectItem projectItem)
        {
            // The key is the resource namespace plus "::" plus a fixed id; with namespace "NS",
            // Warning gives "NS::ID_NOTIFICATIONPOLICY_TYPE_WARNING".
            string metaMap = projectItem.SystemResourceInterface.ResourceNamespace + "::";
            switch (type)
            {
                case NotificationType.Information:
                    metaMap += "ID_NOTIFICATIONPOLICY_TYPE_INFORMATION";

                    break;
                case NotificationType.Warning:
                    metaMap += "ID_NOTIFICATIONPOLICY_TYPE_WARNING";

                    break;
                case NotificationType.Alarm:
                    metaMap += "ID_NOTIFICATIONPOLICY_TYPE_ALARM";

                    break;
                // Error shares Alarm's value, so only integers cast outside the three declared
                // values can throw here.
                default: throw new ArgumentOutOfRangeException();
            }

            if (projectItem.ResourceManagerInterface.GetResourceValueForActiveLanguage(metaMap,
                                                                                       out string text,
                                                                                       out _,
                                                                                       out int maxTextLength))
            {
                // Trims only when the limit is positive: "Warning" with limit 4 becomes "Warn",
                // while limit 0 keeps the full text.
                string trimmedValue = maxTextLength > 0 && text != null && text.Length > maxTextLength ? text.Substring(0, maxTextLength) : text;

                return trimmedValue;
            }

            return type.ToString(); // fallback, if nothing was found in the resources
        }
    }
}
