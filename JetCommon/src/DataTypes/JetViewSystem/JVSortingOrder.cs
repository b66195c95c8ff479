using System;

namespace Solnolia.Common.DataTypes.JetViewSystem
{
    /// <summary>
    /// Sorting options of the library client views (kept in the client state).
    /// </summary>
    [Serializable]
    [System.Runtime.InteropServices.ComVisible(false)]
    public sealed class JVSortingOrder
    {
        public JVSortingOrder()
        {
        }

        public JVSortingOrder(bool caseSensitiveSorting, bool descendingOrder, bool controlsInFrontOfFolders)
        {
            CaseSensitiveSorting = caseSensitiveSorting;
            DescendingOrder = descendingOrder;
            ControlsInFrontOfFolders = controlsInFrontOfFolders;
        }

        public bool CaseSensitiveSorting { get; set; }

        public bool DescendingOrder { get; set; }

        public bool ControlsInFrontOfFolders { get; set; }
    }
}
