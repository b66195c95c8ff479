/*
 * Defines the device updater operation kinds and a callback that receives a thread ID, the
 * operation kind and an object array of result data.
 */
using System;


using System.Runtime.InteropServices;

namespace Solnolia.Controls.Dialogs.DeviceUpdater
{
    [ComVisible(false)]
    public enum DeviceUpdaterServiceType
    {
        TestIPAdressOverTelNet = 0,
        TestIPAdressOverFTP = 1,
        StartProzessOverTelNet = 2,
        CopyFiles = 3,
        CopyFilesOverIP = 4
    }

    [ComVisible(false)]
    public delegate void DeviceUpdaterServiceDoneListener(Int32 threadId,
                                         DeviceUpdaterServiceType sType,
                                         object[] data);
}
