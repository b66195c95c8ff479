/*
 * Holds a grid position as a signed 16-bit row and column. It is parsed from "column,row" text and
 * written to the compiler stream as one packed 32-bit value, and -1 in either coordinate marks the
 * cell as unset.
 */
using System.Diagnostics;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.JVERCompilerDotNet.Items.Objects;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Items.Dynamics
{
    [DebuggerDisplay("Row={Row}, Col={Col}")]
    public class Cell
    {
        public Cell()
        {
            Row = -1;
            Col = -1;
        }

        /// <summary>
        /// Parsing reads the column first, so "3,2" gives Col 3 and Row 2. On a missing parent,
        /// empty text or fewer than two parts it logs an error and keeps -1,-1, so IsValid stays
        /// false.
        /// </summary>
        public Cell(string sCell, ObjectsBase parent) : this()
        {
            if (parent == null)
            {
                ErrorLogger.Log((int)ECompilerError.CMPLR_INTERNAL_ERR, -1);
                return;
            }

            if (string.IsNullOrEmpty(sCell))
            {
                ErrorLogger.Log(1010, parent.RID);
                return;
            }
            
            string[] parts = sCell.Split(',');
            if (parts.Length < 2)
            {
                ErrorLogger.Log(1010, parent.RID);
                return;
            }

            Col = JVConvert.toInt16(parts[0], 0);
            Row = JVConvert.toInt16(parts[1], 0);
        }

        public void SetCell(short nRow, short nCol)
        {
            Row = nRow;
            Col = nCol;
        }

        public bool IsValid
        {
            get
            {
                return (Row > -1 && Col > -1);
            }
        }

        public short Row { get; set; }

        public short Col { get; set; }

        /// <summary>
        /// Row goes in the upper 16 bits and Col in the lower 16, so Row 2, Col 3 is written as
        /// 0x00020003 (131075).
        /// </summary>
        public void Save(CompilerStreamWriter writer)
        {
            int nCell = Row;
            nCell <<= 16;
            nCell |= (ushort)Col;

            writer.Write(nCell);
        }
    }
}
