/*
 * Lists the column kinds an alarm list configuration can show, each with its header text in an
 * EnumDescription attribute. The values run without gaps from 0 (None) to 20 (Prio) in a byte, so
 * every number in that range has exactly one name.
 */
using System;
using System.Collections.Generic;
using Solnolia.Common.Contracts.Enum;

namespace Solnolia.JVWorkspaceModel.Workspace.AlarmService
{
    /// <summary>
    /// Typ der Alarm-Liste-Spalte (konfigurationsbezogen; NICHT runtimebezogen)
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum EventColumnType : byte
    {
        /// <summary>
        /// None is 0, the value a field of this type holds until it is set.
        /// </summary>
        [EnumDescription("No description")]
        None = 0,
        [EnumDescription("No")]
        Number = 1,
        [EnumDescription("Category")]
        CategoryName = 2,
        [EnumDescription("Event")]
        EventName = 3,
        [EnumDescription("Trigger")]
        TriggerName = 4,
        [EnumDescription("Event priority")]
        EventPriority = 5,
        [EnumDescription("Time")]
        Time = 6,
        [EnumDescription("Date")]
        Date = 7,
        /// <summary>
        /// DateTime is a column of its own, separate from the Time and Date columns.
        /// </summary>
        [EnumDescription("Date-Time")]
        DateTime = 8,
        [EnumDescription("Sourcevalue")]
        SourceValue = 9,
        [EnumDescription("Triggervalue")]
        TriggerValue = 10,
        [EnumDescription("Resetvalue")]
        ResetValue = 11,
        [EnumDescription("Comparer")]
        Comparer = 12,
        [EnumDescription("Description")]
        Description = 13,
        [EnumDescription("Active user")]
        User = 14,
        [EnumDescription("Ack.-info")]
        AckInfo = 15, 
        [EnumDescription("State")]
        State = 16,
        [EnumDescription("Err")]
        Err = 17,
        [EnumDescription("Ack")]
        Ack = 18,
        [EnumDescription("DelACK")]
        DelACK = 19,
        [EnumDescription("Prio")]
        Prio = 20,
    }
}
