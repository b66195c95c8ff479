namespace Solnolia.Common.Components.TagDBDataTypes
{
    using Solnolia.Common.Contracts.TagDB;
    using Solnolia.Common.JetViewSystem.TagDbFile;

    using StxItemType = Solnolia.Common.Contracts.Enum.StxItemType;

    /// <summary>
    ///   Class for Tagdb items with type "bit"
    /// </summary>
    public class StxBitItem : StxBoolItem
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="StxBitItem"/> class.
        /// </summary>
        /// <param name="tagDBFile">The tag db file.</param>
        public StxBitItem(TagDBFile tagDBFile)
            : base(tagDBFile)
        {
        }

        #endregion Constructor

        #region IStxBaseItem Members

        /// <summary>
        ///   Deeply clone an IStxBaseItem with all its members, children and descendants.
        /// </summary>
        /// <returns> The cloned deep copy of the IStxBaseItem. </returns>
        public override object Clone()
        {
            // Creates an empty bit item on the same tag file. Members such as the register bit are
            // filled in afterwards by CopyMembersTo, which is how CopyChildrenUnsorted builds its
            // copies.
            return new StxBitItem(this.TagDBFile);
        }

        /// <summary>
        /// Gets the Item TYPE from json format.
        /// </summary>
        /// <value> The type. </value>
        public override StxItemType StxType
        {
            // A bit item reports BIT, not the BOOL of its base class, so callers can tell the two
            // apart even though they share the bit-address parsing.
            get
            {
                return StxItemType.BIT;
            }
        }

        /// <summary>
        /// Gets the number of bytes in data...
        /// </summary>
        /// <value> The bytes. </value>
        public override int ByteSize
        {
            // A bit is counted as one whole byte here, the same as its BOOL base.
            get
            {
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
            // One register, because a bit lives inside a single 32-bit register. The bit position
            // is kept separately in RegisterBit.
            get
            {
                return 1;
            }
        }

        #endregion IStxBaseItem Members
    }
}
