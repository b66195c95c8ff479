/*
 * Flags naming which kinds of value a selection offers. The combined sets let callers enable
 * several kinds at once: All is 1|2|4|8 = 15, and AllSTX swaps Tag for Variable, giving 32|2|4|8 =
 * 46.
 */
using System;
using DevExpress.Utils;
using System.Runtime.InteropServices;
using System.Linq.Expressions;
using System.Windows.Markup;

namespace Solnolia.Controls.Dialogs.AlarmService
{
    [Flags, ComVisible(false)]
    internal enum SelectValueOptions
    {
        None = 0,
        [Solnolia.Common.Contracts.Enum.EnumDescription("Communicationservice Tags")]
        Tag = 1 << 0,
        [Solnolia.Common.Contracts.Enum.EnumDescription("Resource IDs")]
        Resource = 1 << 1,
        [Solnolia.Common.Contracts.Enum.EnumDescription("Numeric Values")]
        Numeric = 1 << 2,
        [Solnolia.Common.Contracts.Enum.EnumDescription("String Values")]
        String = 1 << 3,
        [Solnolia.Common.Contracts.Enum.EnumDescription("Dynamic Values (e.g. \"Active Event\")")]
        AlarmValues = 1 << 4,
        [Solnolia.Common.Contracts.Enum.EnumDescription("Variable")]
        Variable = 1 << 5,

        All = Tag | Resource | Numeric | String, //no hidden AlarmValues
        AllWithoutResource = Tag | Numeric | String, //no hidden AlarmValues
        /// <summary>
        /// The STX sets use Variable instead of Tag and also leave out AlarmValues.
        /// </summary>
        AllSTX = Variable | Resource | Numeric | String,
        AllWithoutResourceSTX = Variable | Numeric | String
    }
}
