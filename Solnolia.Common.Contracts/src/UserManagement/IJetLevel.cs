namespace Solnolia.Common.Contracts.UserManagement
{
    /// <summary>
    /// This .NET-interface represents an exact COM interface called JetLevel (in class CJetLevel),
    /// TypeLib Revision 2.7. As class CJetLevel describes one single solnolia.tid/jetlevelmapping
    /// access level all members of this interface apply to just one access level described
    /// by the value of an existing 'Level'.
    /// 
    /// In the tid-file all guest levels have a 'Level' assigned by default (only exception yet:
    /// mapping of level "none configured" with letter "I" as of start of 2006 (hopefully))
    /// 
    /// If an administrator level should be represented a constant value has to be used (currently
    /// 0x20000000 for Low humans-machine interface (VirtualSPSAdministratorLevel), 
    /// </summary>
    public interface IJetLevel
    {
        bool IsAdministrator();
        bool IsGuest();
        /// <summary>
        /// An administrator is marked by a fixed constant rather than a configured entry:
        /// 0x20000000, which is 536870912 or bit 29, for VirtualSPSAdministratorLevel.
        /// </summary>
        uint Level { get; set; }
        string Description { get; set; }
        string ComboDescription { get; }

        string ToString();
    }
}
