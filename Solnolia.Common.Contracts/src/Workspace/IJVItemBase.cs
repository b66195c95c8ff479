using System.Runtime.InteropServices;

namespace Solnolia.Common.Contracts.Workspace
{
    /// <summary>Die von CJVItemBase abgeleiteten Klassen / Interfaces implementieren die Methode OnItemSelected</summary>
    [ComVisible(false)]
    public interface IJVItemBase
    {
        /// <summary>
        /// On false there is no search name or ID, and the out value is then not meaningful.
        /// </summary>
        bool TryGetSearchName(out string searchName);
        bool TryGetSearchID(out uint searchID);
    }
}
