/*
 * Internal, COM-hidden enum with the None, Jvs and LibMgrClient source types.
 */
using System.Runtime.InteropServices;

namespace Solnolia.Controls.Utilities.Library
{
    [ComVisible(false)]
    enum SupportedDndSourceTypes
    {
        None,
        Jvs,
        LibMgrClient
    }
}
