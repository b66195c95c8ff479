/*
 * Runtime model that exposes its runtime items through a list.
 */
using System.Collections.Generic;

namespace NotificationPolicyCompiler_Contracts
{
    public interface INPRuntimeModel
    {
        IList<INPRuntimeItem> Items { get; }
    }
}
