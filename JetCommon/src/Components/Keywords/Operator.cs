/*
 * Expression operators; None is 0, so it is the default value.
 */
namespace Solnolia.Common.Components.Keywords;

public enum Operator
{
  None,
  And,
  Not,
  Or
}
