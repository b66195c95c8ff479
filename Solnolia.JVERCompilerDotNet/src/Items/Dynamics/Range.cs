/*
 * Holds a cell range as a start cell and an end cell and writes both to the compiler stream. The
 * parsing constructor reads text in the form "startRow,startCol,endRow,endCol". On a null parent,
 * empty text or fewer than four parts, it logs an error and keeps the default cells.
 */
using System.Diagnostics;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.JVERCompilerDotNet.Items.Objects;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Items.Dynamics
{
    [DebuggerDisplay("StartRow={StartRow}, StartCol={StartCol}, EndRow={EndRow}, EndCol={EndCol}")]
    public class Range
    {
        readonly Cell _cellStart = new Cell();
        readonly Cell _cellEnd = new Cell();

        public Range()
        {
        }

        /// <summary>
        /// Example: "2,3,5,7" gives start (2,3) and end (5,7); any parts after the fourth are
        /// ignored.
        /// </summary>
        public Range(string sRange, ObjectsBase parent)
        {
            if (parent == null)
            {
                ErrorLogger.Log((int)ECompilerError.CMPLR_INTERNAL_ERR, -1);
                return;
            }

            if (string.IsNullOrEmpty(sRange))
            {
                ErrorLogger.Log((int)ECompilerError.CMP_ERR_PROP_RANGE_INVALID, parent.RID);
                return;
            }

            var tok = sRange.Split(',');
            if (tok.Length < 4)
            {
                // ->Invalid Range Property: <{0}>
                ErrorLogger.Log((int)ECompilerError.CMP_ERR_PROP_RANGE_INVALID, parent.RID);
                return;
            }

            // Each part is converted to a 16-bit integer through JVConvert.
            var nStartRow = JVConvert.toInt16(tok[0]);
            var nStartCol = JVConvert.toInt16(tok[1]);
            var nEndRow = JVConvert.toInt16(tok[2]);
            var nEndCol = JVConvert.toInt16(tok[3]);

            _cellStart.SetCell(nStartRow, nStartCol);
            _cellEnd.SetCell(nEndRow, nEndCol);
        }

        public bool IsValid => _cellStart.IsValid && _cellEnd.IsValid;

        /// <summary>
        /// The start cell is written first, then the end cell, and readers rely on this order.
        /// </summary>
        public void Save(CompilerStreamWriter writer)
        {
            _cellStart.Save(writer);
            _cellEnd.Save(writer);
        }

        public int StartRow
        {
            get => _cellStart.Row;
            // Setters narrow the int to 16 bits through JVConvert, and getters widen it back to
            // int.
            set => _cellStart.Row = JVConvert.toInt16(value);
        }

        public int StartCol
        {
            get => _cellStart.Col;
            set => _cellStart.Col = JVConvert.toInt16(value);
        }

        public int EndRow
        {
            get => _cellEnd.Row;
            set => _cellEnd.Row = JVConvert.toInt16(value);
        }

        public int EndCol
        {
            get => _cellEnd.Col;
            set => _cellEnd.Col = JVConvert.toInt16(value);
        }
    }
}
