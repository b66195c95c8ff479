namespace Solnolia.Common.Components.TagDBDataTypes
{
    using Solnolia.Common.Contracts.TagDB;
    using Solnolia.Common.JetViewSystem.TagDbFile;

    using StxItemType = Solnolia.Common.Contracts.Enum.StxItemType;

    /// <summary>
    /// Class for Tagdb items with type "dword"
    /// </summary>
    public class StxDWordItem : StxBaseItem
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="StxDWordItem"/> class.
        /// </summary>
        /// <param name="tagDBFile">The file.</param>
        public StxDWordItem(TagDBFile tagDBFile)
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
            // Creates an empty dword item on the same tag file; its members are copied separately
            // by CopyMembersTo.
            return new StxDWordItem(this.TagDBFile);
        }
        /// <summary>
        /// Gets the Item TYPE from json format.
        /// </summary>
        /// <value> The type. </value>
        public override StxItemType StxType
        {
            get
            {
                // This getter reports the DWORD item type.
                return StxItemType.DWORD;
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
                // Four bytes fill one 32-bit register.
                return 4;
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
                // Four registers are reported here, matching the byte count.
                return 4;
            }
        }
        #endregion

        /// <summary>
        /// Gets a value indicating whether this item can be indirect.
        /// </summary>
        /// <value>
        /// The can be indirect.
        /// </value>
        public override bool CanBeIndirect
        {
            get
            {
                // A dword can always be addressed indirectly, so a composite made only of dwords
                // and ints reports CanBeIndirect as true.
                return true;
            }
        }
    }
}
