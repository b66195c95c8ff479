/*
 * Describes a rectangular block of grid cells by inclusive minimum and maximum row and column,
 * with -1 meaning unset. A range can be built from numbers or from text of the form "row,col" or
 * "row,col|row,col". Row, column and cell counts are derived from the four bounds on every read.
 */
using Solnolia.Common.Contracts.Conversion;
using System.Diagnostics;

namespace Solnolia.Common.DataTypes.JetViewSystem
{
    [DebuggerDisplay("MinRow={MinRow}, MinCol={MinCol},MaxRow={MaxRow},MaxCol={MaxCol}, RowCount={RowCount}, ColCount={ColCount}")]
    public class JVGridRange
    {
        public int MinRow { get; set; }
        public int MaxRow { get; set; }
        public int MinCol { get; set; }
        public int MaxCol { get; set; }
        /// <summary>
        /// With no arguments every bound is -1, so the range starts out invalid.
        /// </summary>
        public JVGridRange(int nMinRow = -1, int nMinCol = -1, int nMaxRow = -1, int nMaxCol = -1)
        {
            MinRow = nMinRow;
            MaxRow = nMaxRow;
            MinCol = nMinCol;
            MaxCol = nMaxCol;
        }

        /// <summary>
        /// Builds a one-cell range with minimum and maximum equal.
        /// </summary>
        public JVGridRange(int nRow, int nCol)
        {
            MinRow = nRow;
            MaxRow = nRow;
            MinCol = nCol;
            MaxCol = nCol;
        }

        public JVGridRange(string range)
        {
            FromString(range);
        }

        public bool IsValid
        {
            get
            {
                // Valid only needs every bound to be 0 or more; it does not check that minimum is
                // at most maximum.
                return ((MinRow > -1) && (MinCol > -1) && (MaxRow > -1) && (MaxCol > -1));
            }
        }

        public int ColCount
        {
            get
            {
                // An unset MinCol gives a count of 0, whatever MaxCol holds.
                if (MinCol < 0) { return 0; }
                var cols = MaxCol - MinCol + 1;
                // The bounds are inclusive, so columns 2 to 5 give 4. A negative result is forced
                // to 1, e.g. MinCol 5 and MaxCol 3 give -1 and so 1.
                return cols < 0 ? 1 : cols;
            }
        }

        public int RowCount
        {
            get
            {
                if (MinRow < 0) { return 0; }
                var rows = MaxRow - MinRow + 1;
                // Same rule as ColCount: rows 1 to 4 give 4, an unset MinRow gives 0, and a
                // negative difference gives 1.
                return rows < 0 ? 1 : rows;
            }
        }

        public int CellCount
        {
            // E.g. "1,2|4,5" gives 4 rows times 4 columns, which is 16 cells.
            get { return RowCount * ColCount; }
        }

        /// <summary>
        /// Convert the string into a cell range. 
        /// E.g. 1,2|4,5 -> MinRow = 1, MinCol = 2, MaxRow = 4, MaxCol = 5
        /// E.g. 2,0 -> MinRow = 2, MinCol = 0, MaxRow = 2, MaxCol = 0
        /// </summary>
        /// <param name="range"></param>
        public void FromString(string range)
        {
            // All bounds are reset first, so text without a proper "row,col" part leaves the range
            // invalid.
            MinRow = -1;
            MaxRow = -1;
            MinCol = -1;
            MaxCol = -1;

            string[] fromTo = range.Split('|');
            if (fromTo.Length > 0)
            {
                string[] values = fromTo[0].Split(',');
                // The first part needs exactly two comma-separated numbers; any other count leaves
                // all bounds at -1.
                if (values.Length == 2)
                {
                    MinRow = JVConvert.toInt(values[0]);
                    MinCol = JVConvert.toInt(values[1]);
                    // Default from, to are the same, so set Max to default
                    MaxRow = MinRow;
                    MaxCol = MinCol;
                }
            }

            // Without a '|' the range is the single cell set above.
            if (fromTo.Length <= 1) { return; }

            string[] rangeString = fromTo[1].Split(',');
            // A malformed second part is ignored, and the range stays the single start cell.
            if (rangeString.Length == 2)
            {
                MaxRow = JVConvert.toInt(rangeString[0]);
                MaxCol = JVConvert.toInt(rangeString[1]);

            }
        }
    }
}
