using Solnolia.Common.Contracts.Workspace;
using System;

namespace Solnolia.Common.JetViewSystem
{
    public class JVWorkspaceItemDelegates
    {
        /// <summary>
        /// Null until assigned; invoking before then throws NullReferenceException.
        /// </summary>
        public static Func<Guid, IJVProjectItem> GetJVProjectItem;
    }
}
