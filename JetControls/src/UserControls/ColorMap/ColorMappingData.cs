/*
 * Holds one pairing of a color-table entry with the color it is mapped to, and both colors can be
 * replaced after construction.
 */
using Solnolia.Common.Contracts.Color;

namespace Solnolia.Controls.UserControls.ColorMap
{
    public class ColorMappingData
    {
        private JetColor _colorColorTable;
        private JetColor _colorMapped;

        public JetColor ColorColorTable
        {
            get { return _colorColorTable; }
            set { _colorColorTable = value; }
        }

        public JetColor ColorMapped
        {
            get { return _colorMapped; }
            set { _colorMapped = value; }
        }

        /// <summary>
        /// Stores both colors exactly as given, with no null or range check.
        /// </summary>
        public ColorMappingData(JetColor colorColorTable, JetColor colorMapped)
        {
            _colorColorTable = colorColorTable;
            _colorMapped = colorMapped;
        }
    }
}
