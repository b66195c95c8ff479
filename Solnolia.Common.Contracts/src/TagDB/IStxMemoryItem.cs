using System.Collections.Generic;

namespace Solnolia.Common.Contracts.TagDB
{
    /// <summary>
    /// Diese Schnittstelle bezieht sich auf das StxItem im TagDB vom Typ StxMemoryItem. Sie stellt Funktionalität aus VBNet Klasse CStxMemoryItem zur Verfügung
    /// </summary>
    public interface IStxMemoryItem
    {
        List<IStxBaseItem> Children { get; }
        /// <summary>
        /// Returns false when no address can be computed; read address only after a true result.
        /// </summary>
        bool CalcAbsoluteMemoryToRegisterAddress(IStxBaseItem stxBaseItem, out int address);
        IStxBaseItem GetItemsResidentItem(IStxBaseItem stxBaseItem);
    }
}
