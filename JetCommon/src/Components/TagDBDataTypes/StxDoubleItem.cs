namespace Solnolia.Common.Components.TagDBDataTypes
{
    using Solnolia.Common.Contracts.TagDB;
    using Solnolia.Common.JetViewSystem.TagDbFile;

    using StxItemType = Solnolia.Common.Contracts.Enum.StxItemType;

    /// <summary>
    /// Class for Tagdb items with type "double"
    /// </summary>
    public class StxDoubleItem : StxBaseItem
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="StxDoubleItem"/> class.
        /// </summary>
        /// <param name="tagDBFile">The file.</param>
        public StxDoubleItem(TagDBFile tagDBFile)
            : base(tagDBFile)
        {
        }
        #endregion

        #region IStxBaseItem Members
        /// <summary>
        /// Deeply clone an IStxBaseItem with all its members, children and descendants.
        /// </summary>
        /// <returns> The cloned deep copy of the IStxBaseItem.</returns>
        public override object Clone()
        {
            // Creates an empty double item on the same tag file; its members are copied separately
            // by CopyMembersTo.
            return new StxDoubleItem(this.TagDBFile);
        }
        /// <summary>
        /// Gets the Item TYPE from json format.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public override StxItemType StxType
        {
            get
            {
                // This getter reports the DOUBLE item type.
                return StxItemType.DOUBLE;
            }
        }

        /// <summary>
        /// Gets the number of bytes in data...
        /// </summary>
        /// <value>
        /// The bytes.
        /// </value>
        public override int ByteSize
        {
            get
            {
                // A double takes eight bytes of data.
                return 8;
            }
        }

        /// <summary>
        /// Gets an indication of the number of of memory addresses in term of registers, 32 bits, that the value of the tag
        /// occupies.
        /// </summary>
        /// <value>
        /// The item size.
        /// </value>
        public override int Size
        {
            get
            {
                // Eight registers are counted here, matching the byte count rather than 8 bytes
                // divided by 4 bytes per register.
                return 8;
            }
        }
        #endregion
    }
}
