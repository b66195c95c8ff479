namespace Solnolia.Common.Components.Generics;

/// <summary>
/// A type with one instance that stands for "no element"
/// </summary>
public interface IEmptyElement<T>
{
  T EmptyElement { get; }

  bool IsEmptyElement();
}
