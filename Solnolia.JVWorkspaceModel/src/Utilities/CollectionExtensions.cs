using System.Collections.Generic;

namespace Solnolia.JVWorkspaceModel
{
    /// <summary>
    /// A collection extension RootItem calls that no part declares; it would sit with JetCommon's
    /// Components.Extensions, which RootItem imports.
    /// </summary>
    internal static class CollectionExtensions
    {
        /// <summary>
        /// Adds the items of the second collection to the first, after clearing the first when
        /// asked; items already in the first are skipped when identicals are ignored.
        /// </summary>
        public static void CopySecondCollectionIntoFirst<T>(this ICollection<T> first, IEnumerable<T> second, bool clearFirst, bool ignoreIdenticals)
        {
            if (clearFirst)
                first.Clear();
            foreach (var item in second)
            {
                if (!ignoreIdenticals || !first.Contains(item))
                    first.Add(item);
            }
        }
    }
}
