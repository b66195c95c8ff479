/*
 * Tree node contract giving its next sibling, its parent and a leaf test; the parent type must
 * derive from the leaf type.
 */
namespace Solnolia.Common.Components.Iterator;

public interface ITreeViewBaseTypeEnumerable<out TLeafType, out TCompositeType>
  where TLeafType : class
  where TCompositeType : TLeafType
{
  TLeafType GetNextSibling();
  TCompositeType Parent { get; }
  bool IsLeaf();
}
