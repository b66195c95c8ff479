/*
 * Holds the layout of one column in a dynamic block: its index, view index, item type, register
 * offset, data size and string length, all as plain settable properties.
 */
namespace Solnolia.Common.Components.TagDBDataTypes
{
    using Solnolia.Common.Contracts.Enum;
    using Solnolia.Common.Contracts.TagDB;

    public class StxColumnDynMetaInfo : IStxColumnDynMetaInfo
    {
        public int Index
        {
            get;
            set;
        }

        public int ViewIndex
        {
            get;
            set;
        }

        public StxItemType StxItemType
        {
            get;
            set;
        }

        public int RegisterOffset
        {
            get;
            set;
        }

        public int DataSize
        {
            get;
            set;
        }

        public int StringLength
        {
            get;
            set;
        }

        /// <summary>
        /// A default instance marks an unset column, with both indexes at -1 and the type UNKNOWN;
        /// StxDynamicMetaInfo.ColTypes returns one for each column slot that was never added.
        /// </summary>
        public StxColumnDynMetaInfo()
        {
            Index = -1;
            ViewIndex = -1;
            StxItemType = StxItemType.UNKNOWN;
            RegisterOffset = 0;
            DataSize = 0;
            StringLength = 0;
        }

        /// <summary>
        /// nStringLength defaults to 0, so callers can leave it out for non-string columns.
        /// </summary>
        public StxColumnDynMetaInfo(int nIndex, int nViewIndex, StxItemType type, int nRegisterOffset, int nDataSize, int nStringLength = 0)
        {
            Index = nIndex;
            ViewIndex = nViewIndex;
            StxItemType = type;
            RegisterOffset = nRegisterOffset;
            DataSize = nDataSize;
            StringLength = nStringLength;
        }
    }
}
