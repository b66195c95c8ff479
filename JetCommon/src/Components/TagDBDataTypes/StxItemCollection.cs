namespace Solnolia.Common.Components.TagDBDataTypes
{
    using System.Runtime.InteropServices;

    using Solnolia.Common.Contracts.TagDB;
    using Solnolia.Common.JetViewSystem.TagDbFile;

    /// <summary>
    /// A special holding collection for <see cref="StxBoolItem"/>'s
    /// </summary>
    [ComVisible(false)]
    public class StxItemCollection : StxCompositeBaseItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StxItemCollection"/> class.
        /// </summary>
        /// <param name="tagDBFile">The file.</param>
        public StxItemCollection(TagDBFile tagDBFile)
            : base(tagDBFile)
        {
            // A collection never has a parent. This calls the base setter directly, because the
            // override below only acts on non-null values.
            base.Parent = null;
        }

        /// <summary>
        /// Gets the parent of this instance.
        /// </summary>
        /// <value>
        /// The parent.
        /// </value>
        public override IStxCompositeBaseItem Parent
        {
            get
            {
                // A collection always reports no parent, whatever the base class stores.
                return null;
            }

            set
            {
                // Any assigned parent is replaced by null. This matters because Add and Insert set
                // Parent on the children they take in.
                if (value != null)
                {
                    base.Parent = null;
                }
            }
        }

        /// <summary>
        /// Deeply clone an IStxBaseItem with all its members, children and descendants.
        /// </summary>
        /// <returns> The cloned deep copy of the IStxBaseItem.</returns>
        public override object Clone()
        {
            // Clone returns null for a collection. CopyChildrenUnsorted would then pass null into
            // CopyMembersTo for a nested collection.
            return null;
        }

        /// <summary>
        /// Copies the members.
        /// Does not copy anything here.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns>Always 'null'</returns>
        public override IStxBaseItem CopyMembersTo(IStxBaseItem other)
        {
            // Nothing is copied, and null is returned, so a containing composite's copy of this
            // item is null.
            return null;
        }

        /// <summary>
        /// Gets an indication of the number of memory addresses the value of the tag occupies.
        /// </summary>
        /// <value>
        ///   Always -1.
        ///   Size of a collection has no meaning.
        /// </value>
        public override int Size
        {
            get
            {
                // The value -1 makes a parent composite's Size skip this collection, because only
                // positive sizes are summed.
                return -1;
            }
        }

        /// <summary>
        /// Gets the display name of the item. This is the name that is displayed in/must be used by
        /// GUI packages. This display name does not have to be equal with the <see cref="StxBaseItem.Name"/> property
        /// </summary>
        /// <value>
        /// The display name of the item.
        /// </value>
        public override string DisplayName
        {
            get
            {
                // A collection shows an empty name in the GUI.
                return string.Empty;
            }
        }
    }
}
