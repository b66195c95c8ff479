/*
 * Read-only Name contract in the TreePath namespace, with no other members.
 */
namespace Solnolia.Common.Components.TreePath;

public interface INameable
{
  string Name { get; }
}
