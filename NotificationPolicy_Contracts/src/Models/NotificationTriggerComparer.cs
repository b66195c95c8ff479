/*
 * Trigger comparison operators, shown as text through TriggerComparerToViewConverter.
 */
using NotificationPolicy_Contracts.Converter;
using System.ComponentModel;

namespace NotificationPolicy_Contracts.Models
{
    [TypeConverter(typeof(TriggerComparerToViewConverter))]
    public enum NotificationTriggerComparer
    {
        Unknown,

        EqualTo,

        NotEqualTo,

        LessThan,

        LessOrEqual,

        GreaterThan,

        GreaterOrEqual,

        Between,

        /// <summary>
        /// Aliases share values: Undefined is Unknown (0), Equal is EqualTo (1), and Bitpattern is
        /// set to 8, right after Between (7).
        /// </summary>
        Undefined = Unknown,

        Equal = EqualTo,

        Bitpattern = 8
    }
}
