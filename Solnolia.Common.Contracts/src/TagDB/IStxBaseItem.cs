using Solnolia.Common.Contracts.Enum;
using System;
using System.Collections.Generic;

namespace Solnolia.Common.Contracts.TagDB
{
    /// <summary>
    /// Diese Schnittstelle bezieht sich auf das Schnittstelle StxBaseItem im TagDB. Sie stellt  sich Funktionaleät aus den VBNet Klassen CStxBaseItem CStxArray CStxScalar
    /// CStxStruct CStxSimpleArray CStxSimpleScalar den StxItemTypen  Array  Scalar Struct StxSimpleArray und StxSimpleScalar  bereit
    /// </summary>
    public interface IStxBaseItem : ICloneable
    {
        string Name { get; set; }
        string DisplayName { get; }
        string GetDisplayName();

        IStxCompositeBaseItem Parent { get; set; }
        bool ComputeItem();
        IStxScopeItem Scope { get; }
        string GetTagDBLink(bool addScopeName);
        string RegisterAddressString { get; }

        StxItemType StxType { get; set; }

        StxAccessType StxAccessType { get; set; }
        bool IsPointer { get; }
        bool IsScalarType { get; }
        bool IsCustomResidentItem { get; }
        /// <summary>
        /// The absolute and relative register addresses are two writable properties. Nothing here
        /// ties one to the other, so an update to one is not implied to reach the other.
        /// </summary>
        int AbsoluteRegisterAddress { get; set; }
        int ResidentByteOffset { get; }
        /// <summary>
        /// Size, ByteSize and RegisterSize are three separate values, two of them named by unit, so
        /// do not use one in place of another in address sums.
        /// </summary>
        int Size { get; }
        int ByteSize { get; }
        int RelativeRegisterAddress { get; set; }
        int RegisterSize { get; }

        string Description { get; set; }
        object[] ObjectPath { get; set; }

        string GetSearchString();
        string GetStructureItemAccessPath(string sEndpoint);
        IStxDynamicMetaInfo GetDynamicMetaInfo(string endpoint);
        IStxBaseItem CopyMembersTo(IStxBaseItem source);
        Jet32DataTypes toJet32Type();
        bool IsJet32BasicType();
        List<IStxBaseItem> GetChildren();
        /// <summary>
        /// The item holds no ITagDBFile reference of its own, so the file must be passed in.
        /// ITagDBFile.StxMemoryItem offers a similar lookup.
        /// </summary>
        IStxBaseItem GetResidentItem(ITagDBFile tagDbFile);
    }
}
