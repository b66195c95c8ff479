/*
 * Builds a fixed 256-entry palette of JetColor values on first use, then answers lookups by index,
 * by color, and as a 256-, 16- or 2-color subset. The palette is a static list filled by
 * CreateISOColorTable, which calls GetISO_Color once for each index from 0 to 255. GetColor,
 * GetColorIndex and GetISOColorTable each build the list if it is still null, so no setup call is
 * needed before them. GetISO_Color gives fixed values to indices 0, 1, 7, 8 and 15. Indices 2–6
 * and 9–14 are bit patterns at 153 and 255, 16–231 form a 6×6×6 color cube, and 232–255 form a
 * grey ramp.
 */
using Solnolia.Common.Contracts.Color;
using System;
using System.Collections.Generic;

namespace Solnolia.Common.DataTypes.JetViewSystem
{
    public class ISOColorTable
	{
        /// <summary>
        /// GetColor accepts indices from 0 to _maxColors - 1, that is 0 to 255. This matches the
        /// 256 entries that CreateISOColorTable adds with its own 0..255 loop.
        /// </summary>
        private static int _maxColors = 256;

        /// <summary>
        /// Shared palette that stays null until the first lookup builds it. The position of an
        /// entry in the list equals its color index.
        /// </summary>
        private static List<JetColor> _ISOColorTable;

        /// <summary>
        /// Constructor
        /// </summary>
        public ISOColorTable()
		{
        }

        /// <summary>
        /// Returns the max color index.
        /// </summary>
        public static int MaxColors
        {
            get { return _maxColors; }
        }

        /// <summary>
        /// Returns the color for the given color index.
        /// </summary>
        /// <param name="colorIndex"></param>
        /// <returns></returns>
        public static JetColor GetColor(int colorIndex)
        {
            // The range check runs before the table is built, so an index of -1 or 256 throws
            // without creating the table.
            if (colorIndex < 0 || colorIndex >= _maxColors)
                throw new ArgumentOutOfRangeException("colorIndex", colorIndex,
                    string.Format("Color index out of range (min 0, max {0})", _maxColors - 1));

            if (_ISOColorTable == null)
                CreateISOColorTable();

            return _ISOColorTable[colorIndex];
        }

        /// <summary>
        /// Returns the color index for the given color.
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public static int GetColorIndex(JetColor color)
        {
            if (_ISOColorTable == null)
                CreateISOColorTable();

            // Contains and IndexOf compare entries with JetColor's Equals. IndexOf returns the
            // lowest matching index, so a color found at two positions maps to the first one.
            if (!_ISOColorTable.Contains(color))
                throw new ArgumentException(string.Format("Color {0} not in colormap", color), "color");

            return _ISOColorTable.IndexOf(color);
        }

        /// <summary>
        /// Returns the complete ISO color table.
        /// </summary>
        /// <param name="colorType"></param>
        /// <returns></returns>
        public static List<JetColor> GetISOColorTable(ColorType colorType)
		{
            // Any other value falls through to the exception below. The aliases Color256, Color16
            // and MonoChrome carry the same values, so they pass too.
            if (colorType == ColorType.ISOColors256 || colorType == ColorType.ISOColors16 || colorType == ColorType.ISOColorsMono)
            {
                if (_ISOColorTable == null)
                    CreateISOColorTable();

                List<JetColor> result = new List<JetColor>();

                switch (colorType)
                {
                    case ColorType.ISOColors256:
                        // Returns the cached list itself rather than a copy, so a caller's changes
                        // to it alter what GetColor and GetColorIndex see afterwards. The empty
                        // list created above is dropped.
                        result = _ISOColorTable;
                        break;
                    case ColorType.ISOColors16:
                        // The 16-color set is indices 0 to 15 in table order; for example, entry 4
                        // is (153, 0, 0).
                        for (int i = 0; i < 16; i++)
                            result.Add(_ISOColorTable[i]);
                        break;
                    case ColorType.ISOColorsMono:
                        // The monochrome set is black at index 0 and white at index 1.
                        result.Add(_ISOColorTable[0]);
                        result.Add(_ISOColorTable[1]);
                        break;
                }
                return result;
            }
            throw new ArgumentOutOfRangeException("Invalid color type!");
        }

        private static void CreateISOColorTable()
        {
            // Entry i of the list holds the color that GetISO_Color computes for index i.
            _ISOColorTable = new List<JetColor>();
            // Automatically generate SYS100 color table. This table matches the CANopen color table.
            // How this color table is generated can be found here (availabe 29.11.2007):
            // http://www.farb-tabelle.de/en/table-of-color.htm?getcolor=FF0000&sel1=256&action=getcolor
            for (int i = 0; i <= 255; i++)
                _ISOColorTable.Add(GetISO_Color(i));
        }

        /// <summary>
        /// Returns a JetColor structure for the given color index.
        /// </summary>
        /// <param name="nISOColorIndex">0-255</param>
        private static JetColor GetISO_Color(int nISOColorIndex)
        {
            //    0, 0, 0           // 0 - Black
            //   255,255,255          // 1 - White
            //    204,204,204          // 7 - Alto
            //    153,153,153          // 8 - Dusty Grey
            //    0,0,153          // 15 - Reflex Blue
            if (nISOColorIndex == 0)
                return new JetColor(0, 0, 0);
            else if (nISOColorIndex == 1)
                return new JetColor(255, 255, 255);
            else if (nISOColorIndex == 7)
                return new JetColor(204, 204, 204);
            else if (nISOColorIndex == 8)
                return new JetColor(153, 153, 153);
            else if (nISOColorIndex == 15)
                return new JetColor(0, 0, 153);
            // 2 <= nISOColorIndex <= 6
            // 9 <= nISOColorIndex <= 14
            // Color grade with predefined colors (r_mul, g_mul, b_mul, r, g, b)
            else if (nISOColorIndex >= 2 && nISOColorIndex <= 6)
            {
                // Bits 0, 1 and 2 of the index turn on blue, green and red at 153. For example, 5
                // (binary 101) gives (153, 0, 153) and 6 (binary 110) gives (153, 153, 0).
                byte b = (byte)((nISOColorIndex & 1) * 153);
                byte g = (byte)((nISOColorIndex & 2) / 2 * 153);
                byte r = (byte)((nISOColorIndex & 4) / 4 * 153);
                return new JetColor(r, g, b);
            }
            else if (nISOColorIndex >= 9 && nISOColorIndex <= 14)
            {
                // Shifts 9–14 down to 1–6 and uses the same bit layout at full intensity 255. For
                // example, 12 becomes 4 and gives (255, 0, 0); 14 becomes 6 and gives (255, 255,
                // 0).
                int i = nISOColorIndex - 8;
                byte b = (byte)((i & 1) * 255);
                byte g = (byte)((i & 2) / 2 * 255);
                byte r = (byte)((i & 4) / 4 * 255);
                return new JetColor(r, g, b);
            }
            // 16 <= nISOColorIndex <= 231
            // 36 * r + 6 * g + b + 16
            else if (nISOColorIndex >= 16 && nISOColorIndex <= 231)
            {
                // i runs from 0 to 215 and is split into base-6 digits: r = i / 36, g = (i mod 36)
                // / 6, b = i mod 6, each multiplied by 51 to span 0..255. For example, index 100
                // gives i = 84, so r = 2, g = 2, b = 0, and the color is (102, 102, 0).
                int i = nISOColorIndex - 16;
                byte r = 0, g = 0, b;
                // When i is below 6, only blue is non-zero, which is the same result the general
                // branch would give.
                if (i < 6)
                    b = (byte)(i * 51);
                else
                {
                    b = (byte)(i % 6 * 51);
                    int j = i;
                    while (j >= 36) j -= 36;
                    g = (byte)(j / 6 * 51);
                    r = (byte)(i / 36 * 51);
                }
                return new JetColor(r, g, b);
            }
            // 232 <= nISOColorIndex <= 255
            else if (nISOColorIndex >= 232 && nISOColorIndex <= 255)
            {
                // gr runs from 1 to 24 and is scaled with integer division to 10..255. For
                // example, index 240 gives gr = 9, and 9 × 255 / 24 = 95, so the color is (95, 95,
                // 95).
                int gr = nISOColorIndex - 231;
                byte temp = (byte)(gr * 255 / 24);
                // The listed values are the grey levels that already occur in the cube (multiples
                // of 51), and 255 is white, so a match is moved by one. At index 255, gr = 24
                // gives exactly 255, which becomes 254.
                if (temp == 0 || temp == 51 || temp == 102 || temp == 153 || temp == 204)
                    temp++;
                else if (temp == 255)
                    temp--;
                return new JetColor(temp, temp, temp);
            }
            else
                return null;
        }

        #region ColorType
        /// <summary>
        /// Color table representation.
        /// </summary>
        public enum ColorType
        {
#pragma warning disable 1591
            ISOColors256,
            ISOColors16,
            ISOColorsMono,
            /// <summary>
            /// Each alias shares the value of its ISO name, so code that switches on the value
            /// treats both names alike; for example, ColorType.Color16 takes the ISOColors16 case.
            /// </summary>
            Color256 = ISOColors256,
            Color16 = ISOColors16,
            MonoChrome = ISOColorsMono,
#pragma warning restore 1591
        }
        #endregion
    }
}
