using System;
using System.Collections.Generic;
using System.Linq;
using Solnolia.Common.Contracts.Enum;

namespace Solnolia.Controls.UserControls.MacroEditor
{
    /// <summary>
    /// Macro lines on the clipboard: the result and command text of each copied grid row, in row
    /// order, with the platform and editor version they were copied from. A row selected in both
    /// columns is held once.
    /// </summary>
    [Serializable]
    public class MacroEditorClipboardData
    {
        private readonly SortedDictionary<int, string[]> _rows = new SortedDictionary<int, string[]>();

        public MacroEditorClipboardData(PlatformType platform, string version)
        {
            Platform = platform;
            Version = version;
        }

        public PlatformType Platform { get; private set; }

        public string Version { get; private set; }

        public int RowCount
        {
            get { return _rows.Count; }
        }

        public void AddRow(int rowHandle, string result, string command)
        {
            _rows[rowHandle] = new[] { result, command };
        }

        /// <summary>
        /// False when index is past the last row.
        /// </summary>
        public bool GetRowValue(int index, ref string result, ref string command)
        {
            if (index < 0 || index >= _rows.Count)
            {
                return false;
            }
            string[] row = _rows.Values.ElementAt(index);
            result = row[0];
            command = row[1];
            return true;
        }
    }
}
