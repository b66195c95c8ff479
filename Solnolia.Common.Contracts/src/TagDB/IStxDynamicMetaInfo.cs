/*
 * Layout of a dynamic block: tag id, start address, row and column counts, total size, row offset
 * and per-column info.
 */
using System.Collections.Generic;

namespace Solnolia.Common.Contracts.TagDB
{
    public interface IStxDynamicMetaInfo
    {
        int TagID { get; set; }
        int StartAddress { get; set; }
        int RowCount { get; set; }
        int ColCount { get; set; }
        int WholeBlockSize { get; set; }
        int RowOffset { get; set; }
        bool IsValid { get; }
        List<IStxColumnDynMetaInfo> ColTypes { get; }
    }
}
