/*
 * Lists the two alarm list views shown at runtime, History and State, each with an alias sharing
 * its byte value and display text.
 */
using Solnolia.Common.Contracts.Extensions;

namespace Solnolia.JVWorkspaceModel.Workspace.AlarmService
{
    /// <summary>
    /// Typ der Alarmliste (runtimebezogene Darstellung; nicht konfigurationsbezogen)
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum AlarmControlType : byte
    {
        [DisplayValue("History list")]
        History = 0,
        [DisplayValue("State list")]
        State = 1,
        /// <summary>
        /// EventList equals History (both 0), so the two compare equal.
        /// </summary>
        [DisplayValue("History list")]
        EventList = History,
        [DisplayValue("State list")]
        StateList = State,
    };
}
