/*
 * Names the dynamic values an active event can supply, each with DisplayValue text; the enum
 * itself also carries a display name and a Description. It adds EventPath and TriggerPath, so a
 * number cast to or from EventColumnType can change meaning: CategoryName is 1 here but 2 there,
 * and EventPriority is 6 here but 5 there.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Solnolia.Common.Contracts.Extensions;

namespace Solnolia.JVWorkspaceModel.Workspace.AlarmService.ValueItems
{
    /// <summary>
    /// Types for Dynamic-Values in a ActiveEvent-Class.
    /// </summary>
    [DisplayValue("Active Event"), Description("ActiveEvent")]
    public enum ActiveEventDynamic : byte
    {
        [DisplayValue("No description")]
        None = 0,

        /// <summary>
        /// NotSet is an alias of None; both are 0 and compare equal.
        /// </summary>
        [DisplayValue("No description")]
        NotSet = None,

        [DisplayValue("Category")]
        CategoryName = 1,

        [DisplayValue("EventName")]
        EventName = 2,

        [DisplayValue("EventPath")]
        EventPath = 3,

        [DisplayValue("TriggerName")]
        TriggerName = 4,

        [DisplayValue("TriggerPath")]
        TriggerPath = 5,

        [DisplayValue("Event priority")]
        EventPriority = 6,

        [DisplayValue("Time")]
        Time = 7,

        [DisplayValue("Date")]
        Date = 8,

        [DisplayValue("Date-Time")]
        DateTime = 9,

        [DisplayValue("Sourcevalue")]
        SourceValue = 10,

        [DisplayValue("Triggervalue")]
        TriggerValue = 11,

        [DisplayValue("Resetvalue")]
        ResetValue = 12,

        [DisplayValue("Comparer")]
        Comparer = 13,

        [DisplayValue("Active user")]
        User = 14,

        [DisplayValue("Ack.-info")]
        AckInfo = 15,
    }
}
