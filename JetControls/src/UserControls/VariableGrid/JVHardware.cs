/*
 * Builds a flat description of a controller: its Guid and Name are copied, and its interface type
 * and address come from one of two sets of controller fields. The UseTagDBLink flag picks the set.
 * Within each set, the interface type ID picks either the COM port or the IP address as the
 * address.
 */
using System;
using Solnolia.JVWorkspaceModel.Hardware;

namespace Solnolia.Controls.UserControls.VariableGrid
{
  public class JVHardware
  { 
    public Guid Guid
    {
      get;
      set;
    }

    public string Name
    {
      get;
      set;
    }
    
    public string InterfaceType
    {
      get;
      set;
    }
    
    public string Address
    {
      get;
      set;
    }

    public JVHardware(JVControllerItem controller)
    {
      this.Guid = controller.Guid;
      this.Name = controller.Name;

      // The TagDB_ fields are read only when the link flag is set. A serial interface ID yields
      // the COM port as Address, and any other ID yields the IP address.
      if (controller.ControllerData.UseTagDBLink)
      {
        this.InterfaceType = controller.ControllerData.TagDB_Interface;

        if(controller.ControllerData.TagDB_InterfaceTypeID == Jet32DotNet.Jet32.JET32INTERFACEDotNet.INTF_SERIAL)
        {
          this.Address = controller.ControllerData.TagDB_COMPort;
        }
        else
        {
          this.Address = controller.ControllerData.TagDB_IP_Address;
        }
      }
      else
      {
        this.InterfaceType = controller.ControllerData.Interface;

        if(controller.ControllerData.InterfaceTypeID == Jet32DotNet.Jet32.JET32INTERFACEDotNet.INTF_SERIAL)
        {
          this.Address = controller.ControllerData.COMPort;
        }
        else
        {
          this.Address = controller.ControllerData.IP_Address;
        }
      }
      
      
    }
  }
}
