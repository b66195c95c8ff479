namespace Solnolia.Common.Components.TagDBDataTypes
{
    using System.Runtime.InteropServices;

    using Solnolia.Common.Contracts.TagDB;
    using Solnolia.Common.JetViewSystem.TagDbFile;

    using StxItemType = Solnolia.Common.Contracts.Enum.StxItemType;


    /// <summary>
    /// Class for Tagdb items with type "bits"
    /// </summary>
    [ComVisible(false)]
    public class StxBitsList : StxCompositeBaseItem
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="StxBitsList"/> class.
        /// </summary>
        /// <param name="tagDBFile">The file.</param>
        public StxBitsList(TagDBFile tagDBFile)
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
            // Creates an empty bits list on the same tag file. Its children are added by
            // CopyMembersTo through CopyChildrenUnsorted.
            return new StxBitsList(this.TagDBFile);
        }
        /// <summary>
        /// Gets the Item TYPE from json format.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public override StxItemType StxType
        {
            // This getter reports BITS, the only type in these files that is a composite with its
            // own fixed type.
            get
            {
                return StxItemType.BITS;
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
            // A fixed one byte, independent of how many children the list holds.
            get
            {
                return 1;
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
            // This fixed value of one register replaces the composite sum of the children's sizes,
            // so a bits list always counts as one register whatever it contains.
            get
            {
                return 1;
            }
        }
        #endregion
    }
}
