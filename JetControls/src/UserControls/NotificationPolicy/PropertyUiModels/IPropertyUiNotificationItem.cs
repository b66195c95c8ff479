/*
 * Describes one notification entry as read-write properties for editing. Name, description and
 * module each appear as a resource ID plus text, followed by picture, active flag, delay,
 * acknowledge level and log flag. The trigger is split into a set group and a reset group, each
 * with a source variable, a comparer and two threshold strings. ProjectGuid is read-only, and Item
 * holds an IUiNotificationItem.
 */
using System;
using System.Collections.Generic;
using Solnolia.Common.Contracts.ObjectPoolItems;
using Solnolia.JetUserManagementDotNet;
using NotificationPolicy_Contracts.Callback;
using NotificationPolicy_Contracts.Models;
using NotificationPolicy_Contracts.UiModels;

namespace Solnolia.Controls.UserControls.NotificationPolicy.PropertyUiModels
{
    public interface IPropertyUiNotificationItem
    {
        string NameResourceId { get; set; }
        string Name { get; set; }
        NotificationType Type { get; set; }
        string DescriptionResourceId { get; set; }
        string Description { get; set; }

        string ModuleResourceId { get; set; }
        string Module { get; set; }

        IObjectPoolItem? Picture { get; set; }
        bool Active { get; set; }
        uint Delay { get; set; }
        JetLevel AcknowledgeUserLevel { get; set; }
        string TriggerSourceVarSet { get; set; }
        NotificationTriggerComparer TriggerComparerSet { get; set; }
        string TriggerThresholdSet { get; set; }
        string TriggerThreshold2Set { get; set; }
        string TriggerSourceVarReset { get; set; }
        NotificationTriggerComparer TriggerComparerReset { get; set; }
        string TriggerThresholdReset { get; set; }
        string TriggerThreshold2Reset { get; set; }
        bool EnableLogEntry { get; set; }

        Guid ProjectGuid { get; }
        IntPtr ObjectPoolPtr { get; set; }
        string SelectVariableParamXml { get; set; }

        IUiNotificationItem Item { get; set; }

        IEnumerable<string> Modules { get; set; }

        /// <summary>
        /// Three of Init's arguments share names with SelectVariableParamXml, ObjectPoolPtr and
        /// Modules, which also have public setters.
        /// </summary>
        void Init(
            string selectVariableParamXml,
            IntPtr objectPoolPtr,
            IEnumerable<string> modules,
            JetLevelList userManagementLevelList
        );
    }
}
