/*
 * Internal contract pairing an Operator with a match test against an IComponent.
 */
namespace Solnolia.Common.Components.Keywords;

internal interface IExpression
{
  Operator Operator { get; }
  bool Match(IComponent component);
}
