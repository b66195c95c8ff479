using System;
using Solnolia.Common.JetViewSystem.Library.DataClasses;

namespace Solnolia.Common.DataTypes.JetViewSystem
{
    /// <summary>
    /// The state of a library client view that is stored in the user settings: path delimiter,
    /// sorting order, the selected tree component and the last keyword.
    /// </summary>
    [Serializable]
    [System.Runtime.InteropServices.ComVisible(false)]
    public sealed class JvClientState
    {
        public JvClientState()
        {
            PathDelimiter = LibraryFileInfo.DefaultComponentPathDelimiter;
            SortingOrder = new JVSortingOrder();
            SelectedTreeComponent = string.Empty;
            Keyword = string.Empty;
        }

        public string PathDelimiter { get; set; }

        public JVSortingOrder SortingOrder { get; set; }

        public bool CreateSelection { get; set; }

        public string SelectedTreeComponent { get; set; }

        public string Keyword { get; set; }

        public void SetTreeComponent(JVLibComposite composite)
        {
            SelectedTreeComponent = composite == null ? string.Empty : composite.Path.GetFullPath();
        }
    }
}
