/*
 * Describes a dynamic block by its tag, start address, row and column counts, block size and row
 * offset, plus one layout per column. AddColType stores columns by index in a dictionary, and
 * ColTypes rebuilds an ordered list from it on each read. IsValid starts false and is only changed
 * by callers.
 */
namespace Solnolia.Common.Components.TagDBDataTypes
{
    using System.Collections.Generic;

    using Solnolia.Common.Contracts.Enum;
    using Solnolia.Common.Contracts.TagDB;

    public class StxDynamicMetaInfo : IStxDynamicMetaInfo
    {
        public int TagID
        {
            get;
            set;
        }

        public int StartAddress
        {
            get;
            set;
        }

        public int RowCount
        {
            get;
            set;
        }

        public int ColCount
        {
            get;
            set;
        }

        public int WholeBlockSize
        {
            get;
            set;
        }

        public int RowOffset
        {
            get;
            set;
        }

        public List<IStxColumnDynMetaInfo> ColTypes
        {
            // Returns exactly ColCount entries in index order, filling gaps with default columns
            // and dropping added indexes at or above ColCount. Example: ColCount 3 with columns
            // added at 0 and 2 gives [col0, default, col2].
            get
            {
                List<IStxColumnDynMetaInfo> sortedList = new List<IStxColumnDynMetaInfo>();
                for (int i = 0; i < ColCount; i++)
                {
                    if (_dictColTypes.TryGetValue(i, out IStxColumnDynMetaInfo temp))
                    {
                        sortedList.Add(temp);
                    }
                    else
                    {
                        sortedList.Add(new StxColumnDynMetaInfo());
                    }
                }
                return sortedList;
            }
        }

        public bool IsValid
        {
            get;
            set;
        }

        /// <summary>
        /// Keyed by column index, so one entry exists per index.
        /// </summary>
        protected Dictionary<int, IStxColumnDynMetaInfo> _dictColTypes = new Dictionary<int, IStxColumnDynMetaInfo>();

        public StxDynamicMetaInfo()
        {
            TagID = 0;
            StartAddress = 0;
            WholeBlockSize = 0;
            RowCount = 0;
            ColCount = 0;
            RowOffset = 0;
            IsValid = false;
        }

        public void AddColType(int nIndex, int nViewIndex, StxItemType type, int nRegisterOffset, int nDataSize, int nStringLenght)
        {
            // Adding an index that already exists replaces the earlier entry instead of adding a
            // duplicate.
            _dictColTypes[nIndex] = new StxColumnDynMetaInfo(nIndex, nViewIndex, type, nRegisterOffset, nDataSize, nStringLenght);
        }
    }
}
