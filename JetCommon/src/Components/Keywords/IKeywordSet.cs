/*
 * Keyword set exposed as one Keyword string, comparable through IEquatable<IKeywordSet>.
 */
using System;

namespace Solnolia.Common.Components.Keywords;

public interface IKeywordSet : IEquatable<IKeywordSet>
{
  string Keyword { get; }
}
