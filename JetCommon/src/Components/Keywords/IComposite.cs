/*
 * Extends IComponent with child and descendant enumeration; the out parameter lets
 * IComposite<Derived> stand in for IComposite<IComponent>.
 */
using System.Collections.Generic;

namespace Solnolia.Common.Components.Keywords;

public interface IComposite<out TComponent> : IComponent where TComponent : IComponent
{
  IEnumerable<TComponent> GetEnumerableChildren();
  IEnumerable<TComponent> GetEnumerableDescendants();
}
