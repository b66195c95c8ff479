/*
 * UI model carrying the items plus context: the project item, the policy callback, a
 * variable-changed action and a hook that sets a modified flag.
 */
using NotificationPolicy_Contracts.Callback;
using System;
using System.Collections.Generic;
using Solnolia.Common.Contracts.Workspace;

namespace NotificationPolicy_Contracts.UiModels
{
    public interface IUiNotificationModel
    {
        IEnumerable<IUiNotificationItem> Items { get; set; }

        IJVProjectItem ProjectItem { get; } 
        
        INotificationPolicyCallback Callback { get; } 

        Action<string, string> VariableChanged { get; }

        void SetModifiedTrue();
    }
}
