/*
 * Property attribute that names another property on the same instance;
 * NotificationTypeToViewConverter reads that property by reflection to get the IJVProjectItem.
 */
using System;

namespace NotificationPolicy_Contracts.Converter
{
    [AttributeUsage(AttributeTargets.Property)]
    public class NotificationTypeToViewAttribute : Attribute
    {
        private readonly string m_propertyIJVProjectItem;

        public NotificationTypeToViewAttribute(string propertyIJVProjectItem)
        {
            m_propertyIJVProjectItem = propertyIJVProjectItem;
        }

        public string PropertyIJVProjectItem => m_propertyIJVProjectItem;
    }
}
