/*
 * Holds one HashItem per object ID in a static sorted table and writes the items as a collection
 * in ascending ID order. NextRID numbers the items during the write.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Solnolia.Common.Contracts.Enum;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Singletons
{
	[ComVisible(false)]
	public class ObjectHashTable
	{
		public static void Clear()
		{
			m_dictObjects.Clear();
		}

		public static void Add(int nObjectID, int nPosition, object oObject)
		{
			// The first position registered for an ID is kept, and later adds with the same ID are
			// ignored.
			if (!m_dictObjects.ContainsKey(nObjectID))
			{
				m_dictObjects[nObjectID] = new HashItem(nObjectID, oObject, nPosition);
			}
		}

		protected static List<ISerialize> SerializeItems
		{
			get
			{
				List<ISerialize> items = new List<ISerialize>();
				foreach (int nRID in m_dictObjects.Keys)
					items.Add(m_dictObjects[nRID]);
				return items;
			}
		}

        public static int NextRID
		{
			get { return m_nRID++; }
		}

		public static void Save(CompilerStreamWriter writer)
		{
			// Resetting the counter here makes each save number its items from 1.
			m_nRID = 1;

			CollectionWriter collection = new CollectionWriter(writer);
			collection.WriteItems(SerializeItems, CollectionType.ObjectHashTableItems);
		}

		protected static int m_nRID = 1;
		private static SortedDictionary<int, HashItem> m_dictObjects = new SortedDictionary<int, HashItem>();
	}
}
