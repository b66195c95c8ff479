namespace Solnolia.Common.Components.Generics;

/// <summary>
/// Clone that returns its own type
/// </summary>
public interface ITypedCloneable<T>
{
  T Clone();
}
