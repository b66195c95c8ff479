/*
 * Settable static hooks that return a project item for a Guid and return the workspace model; both
 * are null until assigned, so invoking one before that throws.
 */
using System;

namespace Solnolia.Common.Contracts.Workspace
{
	public class JVWorkspaceItemDelegates
	{
		public static Func<Guid, IJVProjectItem> GetJVProjectItem;
		public static Func<IJVWorkspaceModel> GetJVWorkspaceModel;
	}
}
