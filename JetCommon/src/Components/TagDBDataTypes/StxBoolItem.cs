namespace Solnolia.Common.Components.TagDBDataTypes
{
    using System;
    using System.Runtime.InteropServices;

    using Solnolia.Common.Contracts.TagDB;
    using Solnolia.Common.JetViewSystem.TagDbFile;

    using StxItemType = Solnolia.Common.Contracts.Enum.StxItemType;

    /// <summary>
    /// Class for Tagdb items with type "BOOL"
    /// </summary>
    [ComVisible(false)]
    public class StxBoolItem : StxBaseItem
    {
        #region Fields

        /// <summary>
        ///   Wdt_stat_stDef.0 bit 0
        /// </summary>
        private static readonly char[] RegisterAddressSplitter = new[] { '.' };

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="StxBoolItem"/> class.
        /// </summary>
        /// <param name="tagDBFile">The project.</param>
        public StxBoolItem(TagDBFile tagDBFile)
            : base(tagDBFile)
        {
            // The value -1 marks "no bit position", so RegisterAddressString prints the plain
            // register address until a dotted address sets a bit.
            this.RegisterBit = -1;
        }

        #endregion Constructor

        #region IStxBaseItem Members

        /// <summary>
        ///   Deeply clone an IStxBaseItem with all its members, children and descendants.
        /// </summary>
        /// <returns> The cloned deep copy of the IStxBaseItem. </returns>
        public override object Clone()
        {
            // Creates an empty copy on the same tag file. RegisterBit starts at -1 and is only
            // carried over by CopyMembersTo.
            return new StxBoolItem(this.TagDBFile);
        }

        /// <summary>
        /// Gets the Item TYPE from json format.
        /// </summary>
        /// <value> The type. </value>
        public override StxItemType StxType
        {
            get
            {
                // The type is BOOL here; the derived StxBitItem overrides it to BIT.
                return StxItemType.BOOL;
            }
        }

        /// <summary>
        /// Gets the number of bytes in data...
        /// </summary>
        /// <value> The bytes. </value>
        public override int ByteSize
        {
            get
            {
                // A bool occupies one byte of data.
                return 1;
            }
        }

        /// <summary>
        /// Gets an indication of the number of of memory addresses in term of registers, 32 bits, that the value of the tag
        /// occupies.
        /// </summary>
        /// <value> The item size. </value>
        public override int Size
        {
            get
            {
                // A bool occupies one register; the bit within that register is held in
                // RegisterBit.
                return 1;
            }
        }

        /// <summary>
        /// Deeply copies the members to the specified other.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns>System.Nullable`1[System.Int32]</returns>
        public override IStxBaseItem CopyMembersTo(IStxBaseItem other)
        {
            // A null target yields null without touching the base members.
            if (other == null)
            {
                return null;
            }

            // Only bool-derived targets accept the bit. Any other type returns null before the
            // base members are copied, so nothing is copied at all.
            var otherConverted = other as StxBoolItem;
            if (otherConverted == null)
            {
                return null;
            }

            // The bit is set first, then the base members. The result is null whenever the base
            // copy reports failure.
            otherConverted.RegisterBit = this.RegisterBit;
            return base.CopyMembersTo(other);
        }

        /// <summary>
        /// Sets the address string.
        /// </summary>
        /// <param name="registerAddressString">The register address string.</param>
        /// <param name="address">The address.</param>
        /// <returns>'true' if the address is successfully converted otherwise 'false'</returns>
        protected override bool SetAddressString(string registerAddressString, out int address)
        {
            // The address is -1 on every failure path that returns before the base parser runs.
            address = -1;
            if (string.IsNullOrEmpty(registerAddressString))
            {
                return false;
            }

            // Empty parts are dropped, so "12." and ".12" both split into one part and are treated
            // as a plain register address.
            var splitAddress = registerAddressString.Split(RegisterAddressSplitter, StringSplitOptions.RemoveEmptyEntries);
            // A single part means no bit was given. The whole string goes to the base parser and
            // RegisterBit keeps its current value.
            if (splitAddress.Length == 1)
            {
                if (!base.SetAddressString(registerAddressString, out address))
                {
                    return false;
                }

                return true;
            }

            // Three or more parts, for example "1.2.3", are rejected.
            if (splitAddress.Length != 2)
            {
                return false;
            }

            // Example: "12.3" parses register "12" in the base class and then bit 3.
            if (!base.SetAddressString(splitAddress[0], out address))
            {
                return false;
            }

            // The bit is not range-checked; any int that parses is accepted.
            if (!int.TryParse(splitAddress[1], out var nBit))
            {
                return false;
            }

            // RegisterBit changes only after both the register and the bit have parsed, so a
            // failed parse keeps the old bit. The address itself may already have been set by the
            // base parser.
            this.RegisterBit = nBit;
            return true;
        }

        /// <summary>
        ///   Gets or sets the register bit.
        /// </summary>
        public int RegisterBit
        {
            get;
            set;
        }

        /// <summary>
        ///   Gets the register address as string representation like found in the TagDB.
        /// </summary>
        public override string RegisterAddressString
        {
            get
            {
                // The bit is appended only when it is 0 or more. Example: a register address "12"
                // with bit 3 gives "12.3", and with bit -1 gives "12".
                if (this.RegisterBit > -1)
                {
                    return base.RegisterAddressString + "." + this.RegisterBit;
                }

                return base.RegisterAddressString;
            }
        }

        /// <summary>
        /// Compares the specified first.
        /// </summary>
        /// <param name="first">The first.</param>
        /// <param name="second">The second.</param>
        /// <returns>System.Int32.</returns>
        public static int Compare(StxBoolItem first, StxBoolItem second)
        {
            // Nulls sort first here, with null before non-null. This is the opposite of
            // StxItemComparer.Compare, which puts nulls last.
            if (first == null && second == null)
            {
                return 0;
            }

            if (first == null)
            {
                return -1;
            }

            if (second == null)
            {
                return 1;
            }

            // Only the bit positions are compared, so two distinct items with the same bit compare
            // equal. The address comparer calls this only after the addresses tie.
            if (!ReferenceEquals(first, second))
            {
                return first.RegisterBit.CompareTo(second.RegisterBit);
            }

            return 0;
        }

        #endregion IStxBaseItem Members
    }
}
