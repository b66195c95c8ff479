/*
 * Keyword-bearing component: a Gate object, user and default keyword lists, and a test for one
 * keyword.
 */
using System.Collections.Generic;

namespace Solnolia.Common.Components.Keywords;

public interface IComponent
{
  object Gate { get; }
  bool ContainsKeyword(string keyword);
  IEnumerable<string> UserKeywords { get; }
  IEnumerable<string> DefaultKeywords { get; }
}
