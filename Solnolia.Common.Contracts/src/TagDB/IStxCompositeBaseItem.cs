using System;
using System.Collections.Generic;

namespace Solnolia.Common.Contracts.TagDB
{
    /// <summary>
    /// Dieses Interface bezieht sich auf die Schitttstelle StxCompositeBasItem aus dem TagDB. Es stellt nochmals gewauer die gleiche Funktionalität, wie IStxBaseItem zur 
    /// Verfügung, allerdings guerüstet um die Zusammensetzung von gröseren Items aus kleineren - beispielsweise das CompositeStruct, CompositeArray, ...
    /// </summary>
    public interface IStxCompositeBaseItem : IStxBaseItem, ICloneable
    {
        bool HasChildren();
        int ChildrenCount();
        /// <summary>
        /// Returned as List&lt;IStxBaseItem&gt;, so callers can change it unless the implementation
        /// hands out a copy. Remove children through RemoveChild. GetSortedChildren gives the
        /// ordered view.
        /// </summary>
        List<IStxBaseItem> Children { get; }
        List<IStxBaseItem> GetSortedChildren();
        int GetIndexOfChild(IStxBaseItem child);
        IStxBaseItem GetChildWithIndex(int index);

        void RemoveChild(IStxBaseItem item);
    }
}
