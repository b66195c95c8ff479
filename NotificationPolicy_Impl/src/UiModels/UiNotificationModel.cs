/*
 * Root UI model. It holds the editable item list together with the project item, the policy
 * callback and a (string, string) callback supplied at construction, and it lets edits mark the
 * owner as modified through the stored action.
 */
using System;
using System.Collections.Generic;
using Solnolia.Common.Contracts.Workspace;
using NotificationPolicy_Contracts.Callback;
using NotificationPolicy_Contracts.UiModels;

namespace NotificationPolicy_Impl.UiModels
{
	public class UiNotificationModel : IUiNotificationModel
	{
		/// <summary>
		/// Public and writable, so another action can replace the one given to the constructor.
		/// </summary>
		public Action SetModifiedTrueAction;

		public IEnumerable<IUiNotificationItem> Items { get; set; }

		public IJVProjectItem ProjectItem { get; }

		public INotificationPolicyCallback Callback { get; }

		public Action<string, string> VariableChanged { get; }

		/// <summary>
		/// Invokes whichever action the field holds at the time; if it is null, this throws
		/// NullReferenceException.
		/// </summary>
		public void SetModifiedTrue()
		{
			SetModifiedTrueAction();
		}

		public UiNotificationModel(Action setModifiedTrueAction, IJVProjectItem projectItem, Action<string, string> variableChanged, INotificationPolicyCallback callback)
		{
			// Starts with an empty list, so Items is not null before something assigns it.
			this.Items = new List<IUiNotificationItem>();
			this.SetModifiedTrueAction = setModifiedTrueAction;
			this.ProjectItem = projectItem;
			this.VariableChanged = variableChanged;
			this.Callback = callback;
		}
	}
}
