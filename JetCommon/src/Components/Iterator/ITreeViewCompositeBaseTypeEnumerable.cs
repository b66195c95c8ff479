/*
 * Child access for a composite tree node: lookup by index and a test for any children.
 */
namespace Solnolia.Common.Components.Iterator;

public interface ITreeViewCompositeBaseTypeEnumerable<out TLeafType> where TLeafType : class
{
  TLeafType GetChildWithIndex(int index);
  bool HasChildren();
}
