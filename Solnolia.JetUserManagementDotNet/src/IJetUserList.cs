using System.Collections.Generic;

namespace Solnolia.JetUserManagementDotNet
{
    /// <summary>
    ///     The users of a JetUserManagement, for selecting users.
    /// </summary>
    public interface IJetUserList
    {
        List<JetUser> UserList { get; }
    }
}
