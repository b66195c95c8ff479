using Solnolia.Common.Contracts.Enum;

namespace Solnolia.Common.Contracts.TagDB
{
    /// <summary>
    /// One column of a dynamic block, as listed by IStxDynamicMetaInfo.ColTypes.
    /// </summary>
    public interface IStxColumnDynMetaInfo
    {
        int Index { get; set; }
        int ViewIndex { get; set; }
        StxItemType StxItemType { get; set; }
        int RegisterOffset { get; set; }
        int DataSize { get; set; }
        int StringLength { get; set; }
    }
}
