/*
 * Property grid editor for CAN connection data that runs two native scan dialogs in turn when
 * opened. The first picks a CAN device and interface; the second uses that device id with the
 * record's baud rate, port and interrupt to pick a controller node. Results are written straight
 * into the DeploymentData.CANData instance the grid is editing, and the static CANDataChanged
 * event tells listeners to refresh. The edited value itself is returned unchanged on every path.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms.Design;
using Solnolia.Jet32DotNet;

namespace Solnolia.JVDotNetApplications.Dialogs.Properties.Deployment.Jet32ScanCANDevice
{
  public class Jet32ScanCANDeviceUITypeEditor : System.Drawing.Design.UITypeEditor
  {
    #region Events
    public static event EventHandler<EventArgs> CANDataChanged;
    public static void FireCANDataChanged(object sender, EventArgs args)
    {
      // Copying the delegate first means a handler removed between the null check and the call
      // cannot cause a null invocation.
      EventHandler<EventArgs> eventHandler = CANDataChanged;
      if (eventHandler != null)
      {
        eventHandler(sender, args);
      }
    }
    #endregion
    
    #region Methods

    public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return System.Drawing.Design.UITypeEditorEditStyle.Modal;
    }

    public override bool GetPaintValueSupported(ITypeDescriptorContext context)
    {
      return false;
    }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      DeploymentData.CANData data = context.Instance as DeploymentData.CANData;
      if (data != null)
      {
        // The owner window for the native dialogs is taken from the provider only if it is a
        // window; otherwise IntPtr.Zero is passed.
        var hwndOwner = provider is System.Windows.Forms.IWin32Window ? (provider as System.Windows.Forms.IWin32Window).Handle : IntPtr.Zero;
        int deviceIdCount = -1;
        int deviceId = -1;
        int interfaceId = -1;
        if (Solnolia.Jet32DotNet.Jet32.Jet32ScanAndSelectCanDeviceEx(refDeviceIdCount: ref deviceIdCount, refDeviceId: ref deviceId, refInterfaceId: ref interfaceId,
                                                                   ownerWindow:hwndOwner) == 0)
        {
          uint error = Jet32.Jet32GetLastError();
          // One specific error code is skipped; any other failure of the device scan is shown as
          // its text description.
          if (error != 0x20001009u)
          {
            StringBuilder sb = new StringBuilder(1024);
            Jet32.Jet32GetErrorDescriptionW(error, sb);
            System.Windows.Forms.MessageBox.Show(sb.ToString());
          }

          return value;
        }
        else if (deviceId >= 0 && interfaceId >= 0)
        {
          data.DeviceId = (uint)deviceId;
          data.InterfaceID = (uint)interfaceId;
        }
        else
        {
          return value;
        }

        int nodeIdCount = -1;
        int refNodeId = -1;

        // Get enum for string representation
        // (requires that properties of "data" contain valid values!)

        if (!data.BaudrateValuesMapCAN.ContainsKey(data.Baudrate))
        {
          return value;
        }

        // The controller scan needs the numeric baud rate, so the stored value must map to an enum
        // entry; a missing or null entry ends editing with the device and interface ids already
        // saved.
        Common.DataTypes.JetViewSystem.EnumType<Common.DataTypes.Properties.BaudrateTypeCAN> baudrateEnum =
                                        data.BaudrateValuesMapCAN[data.Baudrate];

        if (baudrateEnum == null)
        {
          return value;
        }

        // The device id selected in the first scan is passed as canBoxId.
        if (Solnolia.Jet32DotNet.Jet32.Jet32ScanAndSelectCanControllerEx(
          canBoxId: deviceId, 
          baudrate: (int)baudrateEnum.EnumValue, 
          port: (uint)data.Port, 
          interrupt: data.Interrupt, 
          memAddr:-1,
          refNodeIdCount: ref nodeIdCount, 
          refNodeId: ref refNodeId, 
          ownerWindow: hwndOwner) == 0)
        {
          return value;
        }

        // A node id is stored only when the scan reports non-negative results, and the event fires
        // only after both scans succeed.
        if (nodeIdCount >= 0 && refNodeId >= 0)
          data.NodeId = (uint)refNodeId;
        else
          return value;

        FireCANDataChanged(this, new EventArgs());
      }
      return value;
    }

    #endregion
  }
}
