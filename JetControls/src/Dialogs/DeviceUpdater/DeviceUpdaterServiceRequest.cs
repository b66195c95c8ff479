/*
 * Pairs a DeviceUpdaterServiceType with its arguments in an AsyncServiceRequest, both fixed at
 * construction and read back through two getters.
 */
using System.Runtime.InteropServices;
using Solnolia.Common.Components.AsyncService;

namespace Solnolia.Controls.Dialogs.DeviceUpdater 
{
    [ComVisible(false)]
    internal class DeviceUpdaterServiceRequest : AsyncServiceRequest
    {
        private readonly DeviceUpdaterServiceType _type;
        private readonly object[] _args;

        /// <summary>
        /// With no extra arguments, args is an empty array; a single explicit null is passed as a
        /// null array.
        /// </summary>
        internal DeviceUpdaterServiceRequest(DeviceUpdaterServiceType type, params object[] args)
        {
            _type = type;
            _args = args;
        }

        internal DeviceUpdaterServiceType GetServiceType
        {
            get { return _type; }
        }

        internal object[] Args
        {
            get { return _args; }
        }
    }
}
