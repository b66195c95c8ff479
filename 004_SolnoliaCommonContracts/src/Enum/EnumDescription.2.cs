using System;

namespace Solnolia.Common.Contracts.Enum
{
    /// <summary>
    /// The attribute may be placed on classes and enums as well as on enum fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Field)]
    public class EnumDescription:Attribute
    {
        public EnumDescription(string enumDescription)
        {
            // The value is set only here, because the property has no setter.
            this.EnumDesription = enumDescription;

        }
        public string EnumDesription { get; }
    }
}
