using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Solnolia.Common.Components;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.TagDB;
using Solnolia.Common.JetViewSystem.TagDbFile;

namespace Solnolia.Common.Components.TagDBDataTypes
{
    [ComVisible(false)]
    public class StxArrayItem : StxCompositeBaseItem
    {
        private IStxBaseItem arrayItemTemplate;

        public StxArrayItem( TagDBFile tagDBFile )
            : base( tagDBFile )
        {
            // With StartIndex 0, this gives Length 0, so a new array is empty until
            // SetArrayIndexes is called.
            EndIndex = -1;
        }

        public int StartIndex
        { get; set; }

        public int EndIndex
        { get; set; }

        public int Length
        {
            get
            {
                // Both indexes are inclusive, so 3..7 gives 5.
                return EndIndex - StartIndex + 1;
            }
        }

        public override string DisplayName
        {
            get
            {
                // An unnamed array shows only its brackets, while a named one shows the name
                // followed by them.
                if( Name.Equals( "[]" ) )
                {
                    return GetArrayString( true );
                }
                return Name + GetArrayString( true );
            }
        }

        public string GetArrayString( bool recursive )
        {
            string recursiveText = null;

            // Monitor locks are reentrant, so the recursive calls and GetArrayItemType can take
            // SyncObject again on the same thread.
            lock( SyncObject )
            {
                // A nested array as the first child adds another pair of brackets, so a two-level
                // array reads "[][]".
                if( recursive && HasChildren() )
                {
                    StxArrayItem child = Children[ 0 ] as StxArrayItem;

                    if( child != null )
                    {
                        recursiveText = child.GetArrayString( true );
                    }
                }
            }

            return "[]" + recursiveText;
        }

        /// <summary>
        /// Returns an item with no indexes or children; it only becomes a copy when combined with
        /// CopyMembersTo.
        /// </summary>
        public override object Clone()
        {
            return new StxArrayItem( TagDBFile );
        }

        public override IStxBaseItem CopyMembersTo( IStxBaseItem other )
        {
            if( other == null )
            {
                return null;
            }

            StxArrayItem otherArrayItem = other as StxArrayItem;
            if( otherArrayItem == null )
            {
                return null;
            }

            // The indexes are copied before the base members. The copy fails with null if the
            // target is not an array or rejects the indexes.
            if( !otherArrayItem.SetArrayIndexes( StartIndex, EndIndex ) )
            {
                return null;
            }

            return base.CopyMembersTo( other );
        }

        public override bool Equals( StxBaseItem other )
        {
            if( !base.Equals( other ) )
            {
                return false;
            }

            StxArrayItem otherArrayItem = other as StxArrayItem;
            if( otherArrayItem == null )
            {
                return false;
            }

            if( Length != otherArrayItem.Length )
            {
                return false;
            }

            StxItemType otherArrayItemType = otherArrayItem.GetArrayItemType();
            StxItemType arrayItemType = GetArrayItemType();

            // Arrays are equal when their lengths and innermost element types match, even if their
            // start indexes differ.
            return otherArrayItemType.Equals( arrayItemType );
        }

        /// <summary>
        /// Descends through nested arrays and returns the first non-array element, or null when
        /// there are no children.
        /// </summary>
        public IStxBaseItem GetFirstArrayItem()
        {
            lock( SyncObject )
            {
                if( !HasChildren() )
                {
                    return null;
                }

                IStxBaseItem firstArrayItem = Children[ 0 ];
                if( firstArrayItem.StxType == StxItemType.ARRAY )
                {
                    StxArrayItem childArrayItem = firstArrayItem as StxArrayItem;
                    if( childArrayItem != null )
                    {
                        return childArrayItem.GetFirstArrayItem();
                    }
                }

                return firstArrayItem;
            }
        }

        public StxItemType GetArrayItemType()
        {
            lock( SyncObject )
            {
                IStxBaseItem firstArrayItem = GetFirstArrayItem();

                // UNDEFINED is reported when the array has no children.
                return (firstArrayItem == null) ? StxItemType.UNDEFINED : firstArrayItem.StxType;
            }
        }

        public int GetArrayItemByteSize()
        {
            lock( SyncObject )
            {
                // This case should never happen since we always compute the children before we call this function.
                if( !HasChildren() )
                {
                    return 0;
                }

                // Get the childs (=array items) bytesize
                return Children[ 0 ].ByteSize;
            }
        }

        public override StxItemType StxType
        {
            get
            {
                return StxItemType.ARRAY;
            }
        }

        public override int Size
        {
            get
            {
                lock( SyncObject )
                {
                    // Index error or empty array
                    if( Children.Count < 1 )
                    {
                        return 0;
                    }

                    // Simply use the first member to compute the size of the whole array since all members are from the same type;
                    return Length * Children[ 0 ].Size;
                }
            }
        }

        public override int ByteSize
        {
            get
            {
                // Index error or empty array
                if( Children.Count < 1 )
                {
                    return 0;
                }

                // Simply use the first member to compute the size of the whole array since all members are from the same type;
                int length = EndIndex - StartIndex + 1;
                return length * Children[ 0 ].ByteSize;
            }
        }

        /// <summary>
        /// Builds one element per index from the single template child, then swaps the template out
        /// for the elements. After this runs, Children[0] is the first element, not the template.
        /// Once ChildrenComputed is set, later calls return at once, so SetArrayIndexes must clear
        /// the flag before a rebuild.
        /// </summary>
        protected override bool ComputeChildren()
        {
            lock( SyncObject )
            {
                if( ChildrenComputed )
                {
                    return true;
                }

                // Compute our relative register address.
                if( !ComputeRegisterAddress() )
                {
                    return false;
                }

                // Sanity check for the needed (exactly!) 1 child item. Each array item only has ONE child which denotes its type.
                // If this check fails we can not compute the size of this item.
                if( ChildrenCount() != 1 )
                {
                    return false;
                }

                // Fetch the one and only child
                IStxBaseItem arrayItemType = Children[ 0 ];
                if( arrayItemType == null )
                {
                    return false;
                }

                // Fetch the byte size of the array item (which is equal to the byte size of the fetched array item type)
                int arrayItemByteSize = arrayItemType.ByteSize;

                // If I'm dealing with an user defined type, take I have to take special care because for those the ByteSize does not work correctly.
                if( arrayItemType.StxAccessType == StxAccessType.USER_DEFINED_TYPE )
                {
                    arrayItemByteSize = arrayItemType.Size;
                }

                // Negative size?
                if( arrayItemByteSize < 0 )
                {
                    // Set it to zero instead then.
                    arrayItemByteSize = 0;
                }

                // Compute the length of the array
                int arrayLength = EndIndex - StartIndex + 1;

                // Negative array length
                if( arrayLength < 0 )
                {
                    return false;
                }

                // An empty array?
                if( arrayLength == 0 )
                {
                    // Done computing, children will remain undefined (but we don't have to set Children to null).
                    ChildrenComputed = true;
                    return true;
                }

                // Preallocate the list with the size of the array, this is much faster!
                List<IStxBaseItem> tmpChildren = new List<IStxBaseItem>( arrayLength );

                int currentArrayItemAbsoluteRegisterAddress = AbsoluteRegisterAddress;

                for( int i = 0; i < arrayLength; i++ )
                {
                    // Create a copy of the type we fetched above
                    IStxBaseItem copy = arrayItemType.CopyMembersTo( arrayItemType.Clone() as IStxBaseItem );

                    // Set the name of the array item copy to a text denoting its index, counting from the start index.
                    copy.Name = string.Format( "[{0:D}]", StartIndex + i );

                    // Set ourselves as the parent of this array item.
                    copy.Parent = this;

                    // Compute the array items relative position (just a running index)
                    copy.RelativeRegisterAddress = i;

                    // If we know our absolute position, then we can compute the array items absolute position as well.
                    if( currentArrayItemAbsoluteRegisterAddress >= 0 )
                    {
                        // Compute the array items absolute position.
                        int absolute = currentArrayItemAbsoluteRegisterAddress + (arrayItemByteSize * i);
                        copy.AbsoluteRegisterAddress = absolute;

                        // If we could not compute the children we won't add this array item.
                        if( !copy.ComputeItem() )
                        {
                            continue;
                        }
                    }

                    tmpChildren.Add( copy );
                }

                // We finished computing all the children, so set them.
                arrayItemTemplate = arrayItemType;
                Children = tmpChildren;
                ChildrenComputed = true;

                return true;
            }
        }

        /// <summary>
        /// Rejects a negative start or an end below start; start == end is a one-element array.
        /// Clearing both computed flags makes the next computation rebuild the elements and the
        /// address.
        /// </summary>
        public bool SetArrayIndexes( int start, int end )
        {
            if( start < 0 || end < start )
            {
                return false;
            }

            if( (end - start) < 0 )
            {
                return false;
            }

            EndIndex = end;
            StartIndex = start;

            lock( SyncObject )
            {
                if( ChildrenComputed && arrayItemTemplate != null )
                {
                    Children = new List<IStxBaseItem> { arrayItemTemplate };
                }
            }

            ChildrenComputed = false;
            AbsoluteRegisterAddressComputed = false;

            return true;
        }

        /// <summary>
        /// True only when the first child is a struct whose own first child has RESIDENT access;
        /// otherwise false, including when there are no children.
        /// </summary>
        public bool IsResidentUserDefinedStruct
        {
            get
            {
                if( FirstChild is StxStructBaseItem )
                {
                    IStxBaseItem firstChildOfStruct = ( FirstChild as StxStructBaseItem ).FirstChild;
                    if( firstChildOfStruct != null )
                    {
                        return firstChildOfStruct.StxAccessType == StxAccessType.RESIDENT;
                    }
                }
                return false;
            }
        }
    }
}
