using System;
using System.Collections.Generic;
using System.Globalization;
using DevExpress.XtraTreeList;

namespace Solnolia.Controls.Dialogs.DlgSelectDynVariable.SelectSTXVariable
{
    /// <summary>
    /// Natural order for tree list node texts ("Var2" before "Var10", case ignored). The split
    /// of each text into parts is cached, since a sort compares the same texts many times.
    /// </summary>
    public class TreeNodeCompareHelper
    {
        private readonly Dictionary<string, List<object>> _cache = new Dictionary<string, List<object>>();

        public void CompareCached(CompareNodeValuesEventArgs e)
        {
            e.Result = Compare(GetParts(Convert.ToString(e.NodeValue1, CultureInfo.InvariantCulture)),
                               GetParts(Convert.ToString(e.NodeValue2, CultureInfo.InvariantCulture)));
        }

        private List<object> GetParts(string text)
        {
            text = text ?? string.Empty;
            if (_cache.TryGetValue(text, out List<object> parts))
            {
                return parts;
            }

            // Digit runs become numbers, everything between them stays text.
            parts = new List<object>();
            int start = 0;
            while (start < text.Length)
            {
                bool digits = char.IsDigit(text[start]);
                int end = start;
                while (end < text.Length && char.IsDigit(text[end]) == digits)
                {
                    end++;
                }
                string part = text.Substring(start, end - start);
                parts.Add(digits && decimal.TryParse(part, NumberStyles.None, CultureInfo.InvariantCulture, out decimal number) ? (object)number : part);
                start = end;
            }
            _cache[text] = parts;
            return parts;
        }

        private static int Compare(List<object> parts1, List<object> parts2)
        {
            for (int i = 0; i < Math.Min(parts1.Count, parts2.Count); i++)
            {
                int result;
                if (parts1[i] is decimal number1 && parts2[i] is decimal number2)
                {
                    result = number1.CompareTo(number2);
                }
                else
                {
                    result = string.Compare(Convert.ToString(parts1[i], CultureInfo.InvariantCulture),
                                            Convert.ToString(parts2[i], CultureInfo.InvariantCulture),
                                            StringComparison.OrdinalIgnoreCase);
                }
                if (result != 0)
                {
                    return result;
                }
            }
            return parts1.Count.CompareTo(parts2.Count);
        }
    }
}
