namespace Solnolia.Common.Components.TagDBDataTypes
{
    using System;
    using System.Runtime.InteropServices;

    using Solnolia.Common.Contracts.Conversion;
    using Solnolia.Common.Contracts.TagDB;
    using Solnolia.Common.JetViewSystem.TagDbFile;

    using StxAccessType = Solnolia.Common.Contracts.Enum.StxAccessType;
    using StxItemType = Solnolia.Common.Contracts.Enum.StxItemType;

    /// <summary>
    /// Class for Tagdb items with type "int"
    /// </summary>
    [ComVisible(false)]
    public class StxIntItem : StxBaseItem
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="StxIntItem"/> class.
        /// </summary>
        /// <param name="tagDBFile">The file.</param>
        /// <param name="isPointer">if set to 'true' than this value is considered to be a pointer
        /// otherwise the value is considered to be a int value</param>
        public StxIntItem(TagDBFile tagDBFile, bool isPointer)
            : base(tagDBFile)
        {
            // The pointer flag changes only TypeName here. It is carried over by Clone and
            // CopyMembersTo.
            this.IsPointer = isPointer;
        }
        #endregion

        #region IStxBaseItem Members
        /// <summary>
        /// Deeply clone an IStxBaseItem with all its members, children and descendants.
        /// </summary>
        /// <returns> The cloned deep copy of the IStxBaseItem.</returns>
        public override object Clone()
        {
            // The pointer flag is passed to the new item, so the empty copy keeps its TypeName.
            return new StxIntItem(this.TagDBFile, this.IsPointer);
        }

        /// <summary>
        /// Copies the members to the specified other.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns>IStxBaseItem.</returns>
        public override IStxBaseItem CopyMembersTo(IStxBaseItem other)
        {
            if (other == null)
            {
                return null;
            }

            // Only int targets accept the flag. Other targets return null and get no base members
            // either.
            var otherConverted = other as StxIntItem;
            if (otherConverted == null)
            {
                return null;
            }

            otherConverted.IsPointer = this.IsPointer;
            return base.CopyMembersTo(other);
        }

        /// <summary>
        /// Gets the item type name as it is defined in TagDB/Item item.
        /// </summary>
        /// <value>
        /// The name of the type.
        /// </value>
        public override string TypeName
        {
            get
            {
                // A pointer gets a "p" prefix on the enum's description, which distinguishes it
                // from a plain int.
                if (this.IsPointer)
                {
                    return "p" + JVConvert.ToEnumDescription(this.StxType);
                }

                return JVConvert.ToEnumDescription(this.StxType);
            }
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
                return StxItemType.INT;
            }
        }

        /// <summary>
        /// Gets the number of memory addresses in term of registers of the access address if the operator is used with a pointer
        /// </summary>
        /// <value>
        /// The size of the pointer.
        /// </value>
        public override int RegisterSize
        {
            get
            {
                // A pointer access address is one register.
                return 1;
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
                // An int takes four bytes of data.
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
                // Indirect access counts four registers and every other access type counts one.
                if (this.StxAccessType == StxAccessType.INDIRECT)
                {
                    return 4;
                }

                return 1;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can be indirect.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can be indirect; otherwise, <c>false</c>.
        /// </value>
        public override bool CanBeIndirect
        {
            get
            {
                // Ints can always be addressed indirectly, the same as dwords.
                return true;
            }
        }
        #endregion
    }
}
