namespace Solnolia.Common.Components.Generics;

/// <summary>
/// An item whose name can be matched against a text fragment (see JvTextFragmentSupportedQuantifiers)
/// </summary>
public interface IJvTextFragmentSearchable
{
}
