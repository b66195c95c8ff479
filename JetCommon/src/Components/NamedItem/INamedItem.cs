/*
 * Read-only Name contract, kept out of COM by ComVisible(false).
 */
using System.Runtime.InteropServices;

namespace Solnolia.Common.Components.NamedItem;

[ComVisible(false)]
public interface INamedItem
{
  string Name { get; }
}
