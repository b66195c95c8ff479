namespace Solnolia.Common.Components.Generics;

/// <summary>
/// A searchable item whose children of type T are searched as well
/// </summary>
public interface IJvTextFragmentComposite<T> : IJvTextFragmentSearchable
{
}
