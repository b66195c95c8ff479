/*
 * Lists trigger comparison kinds as nine byte values, 0 through 8, each with a description giving
 * its operator or range text; later members are aliases that reuse those values under other names
 * and carry matching descriptions.
 */
using System;
using System.Collections.Generic;
using Solnolia.Common.Contracts.Enum;

namespace Solnolia.JVWorkspaceModel.Workspace.AlarmService.TreeNodeItems
{
    /// <summary>
    /// Comparer type
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum TriggerComparerType : byte
    {
        /// <summary>
        /// None means no explicit comparison; its description reads "DefaultValue".
        /// </summary>
        [EnumDescription("DefaultValue")]
        None = 0,

        [EnumDescription("==")]
        Equals = 1,

        [EnumDescription("!=")]
        NotEquals = 2,

        [EnumDescription("<")]
        Smaller = 3,

        [EnumDescription("<=")]
        SmallerOrEquals = 4,

        [EnumDescription(">")]
        Greater = 5,

        [EnumDescription(">=")]
        GreaterOrEquals = 6,

        /// <summary>
        /// Range kinds compare against two bounds, unlike the single-value comparisons above.
        /// </summary>
        [EnumDescription("Enter Range")]
        EnterRange = 7,

        [EnumDescription("Leave Range")]
        LeaveRange = 8,

        /// <summary>
        /// From here on each member shares its value with one above, so an alias and its base
        /// compare equal, and Enum.ToString on such a value may return any of the names.
        /// </summary>
        [EnumDescription("==")]
        Equal = Equals,

        [EnumDescription("!=")]
        NotEqual = NotEquals,

        [EnumDescription("<")]
        Less = Smaller,

        [EnumDescription("<=")]
        LessEqual = SmallerOrEquals,

        /// <summary>
        /// GreaterEqual is 6; Greater, 5, is the only comparison with no alias.
        /// </summary>
        [EnumDescription(">=")]
        GreaterEqual = GreaterOrEquals,

        /// <summary>
        /// RangeBetweenExclusive and Rangeinside both resolve to 7, EnterRange.
        /// </summary>
        [EnumDescription("Enter Range")]
        RangeBetweenExclusive = EnterRange,

        [EnumDescription("Enter Range")]
        Rangeinside = EnterRange,

        [EnumDescription("Leave Range")]
        RangeOutside = LeaveRange,

        [EnumDescription("Leave Range")]
        Rangeoutside = LeaveRange,
    }
}
