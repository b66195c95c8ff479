/*
 * Produces a name not yet used by any item in a collection. It tries the name itself, then "Copy
 * of " plus the name, then "Copy(2) of ", "Copy(3) of " and so on, comparing with the caller's
 * StringComparison.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Solnolia.Common.Components.NamedItem
{
    [ComVisible(false)]
    public class ItemNameHandler
    {
        public const string FirstExtension = "Copy of ";
        public const string SecondExtension = "Copy({0}) of ";
        public static string CheckStringInCollection<ItemType>(IEnumerable<ItemType> collection, string name, System.StringComparison stringComparer) where ItemType : INamedItem
        {
            // A null name yields null, and a null collection accepts the name unchanged; neither
            // case scans anything.
            if (name == null)
                return null;
            if (collection == null)
                return name;
            return CheckStringInCollectionInternal(collection, name, stringComparer, 0);
        }

        private static string CheckStringInCollectionInternal<ItemType>(IEnumerable<ItemType> collection, string name, System.StringComparison stringComparer, int counter) where ItemType : INamedItem
        {
            string checkName = null;
            if (counter == 0)
            {
                checkName = name;
            }
            else if (counter == 1)
            {
                checkName = FirstExtension + name;
            }
            else if (counter > 1)
            {
                checkName = string.Format(SecondExtension, counter) + name;
            }
            // Each clash restarts the whole scan with the next counter. With items "A" and "Copy
            // of A", counter 0 fails on "A", counter 1 fails on "Copy of A", and counter 2 returns
            // "Copy(2) of A".
            foreach (ItemType item in collection)
            {
                if (checkName.Equals(item.Name, stringComparer))
                {
                    counter++;
                    return CheckStringInCollectionInternal(collection, name, stringComparer, counter);
                }
            }
            return checkName;
        }
    }
}
