using System;
using System.Runtime.InteropServices;

namespace Solnolia.Common.Contracts.TagDB
{
    [Guid("B4BB86B9-7CAB-45B6-A7EE-9C3ED149A5FF")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IJVTagDBCompilerHelper
    {
        /// <summary>
        /// Benötigt, um hernach beim GetTagSource nur die Projekt-GUID, nicht aber zweites Argument angeben zu müssen
        /// </summary>
        void SetActiveProject(System.Guid projectGuid);

        Guid GetActiveProject();

        /// <summary>OpenTagDB String oder leer</summary>
        string GetTagSource(string tagDescr);
        /// <summary>
        /// Names the project explicitly, while the one-argument overload relies on
        /// SetActiveProject. COM interop exports this overload as GetTagSource_2.
        /// </summary>
        string GetTagSource(string tagDescr, Guid guidProject);
    }
}
