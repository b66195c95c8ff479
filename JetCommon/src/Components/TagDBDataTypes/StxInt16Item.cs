namespace Solnolia.Common.Components.TagDBDataTypes
{
    using Solnolia.Common.Contracts.TagDB;
    using Solnolia.Common.JetViewSystem.TagDbFile;

    using StxItemType = Solnolia.Common.Contracts.Enum.StxItemType;

    /// <summary>
    /// Class for Tagdb items with type "int16"
    /// </summary>
    public class StxInt16Item : StxBaseItem
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="StxInt16Item"/> class.
        /// </summary>
        /// <param name="tagDBFile">The file.</param>
        public StxInt16Item(TagDBFile tagDBFile)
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
            // Creates an empty int16 item on the same tag file; its members are copied separately
            // by CopyMembersTo.
            return new StxInt16Item(this.TagDBFile);
        }
        /// <summary>
        /// Gets the Item TYPE from json format.
        /// </summary>
        /// <value> The type. </value>
        public override StxItemType StxType
        {
            get
            {
                // This getter reports the INT16 item type.
                return StxItemType.INT16;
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
                // An int16 takes two bytes of data.
                return 2;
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
                // Two registers are reported here, matching the byte count.
                return 2;
            }
        }
        #endregion
    }
}
