/*
 * Runtime item with settable resource ids for name, description and module, read-only name and
 * description text, and a list of triggers.
 */
using System.Collections.Generic;

namespace NotificationPolicyCompiler_Contracts
{
    public interface INPRuntimeItem
    {
        int NameResourceId { get; set; }

        string Name { get; }

        int DescriptionResourceId { get; set; }

        string Description { get; }

        int ModuleResourceId { get; set; }

        IList<INPRuntimeItemTrigger> TriggerItems { get; }
    }
}
