using System.Globalization;
using System.IO;

namespace Solnolia.Common.Components.CommunicationService
{
    /// <summary>
    /// Bit filter of a tag ("3", "0-7", "1,4"): the bits of the value that the tag reads and writes.
    /// </summary>
    public class BitFilter
    {
        /// <summary>Mask written when a tag has no bit filter.</summary>
        public const uint BitMaskNone = 0;

        public BitFilter(string bits)
        {
            Set(bits);
        }

        /// <summary>The filter text as given.</summary>
        public string RawValue { get; private set; }

        public uint BitMask { get; set; }

        /// <summary>Parses the filter text; bits outside 0..31 and unreadable parts are ignored.</summary>
        public void Set(string bits)
        {
            RawValue = bits ?? string.Empty;
            BitMask = BitMaskNone;
            foreach (var part in RawValue.Split(','))
            {
                var range = part.Split('-');
                if (!int.TryParse(range[0].Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out var from))
                    continue;
                int to = from;
                if (range.Length > 1 && !int.TryParse(range[1].Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out to))
                    continue;
                for (int bit = from; bit <= to && bit < 32; bit++)
                    BitMask |= 1u << bit;
            }
        }

        public void Save(BinaryWriter writer)
        {
            writer.Write(BitMask);
        }
    }
}
