/*
 * Collects the hotkeys of a compile in a static registry keyed by HotKey.GetKey, so a repeated
 * object, event and value combination is added once, and writes them as one collection. Clear
 * empties the registry and restarts numbering at 1.
 */
using System.Collections.Generic;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Items.Objects.Events;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Singletons
{
	public class HotKeyMgr
	{
		public static void Clear()
		{
			m_nNextRID = 1;
			m_dictHotKeys.Clear();
			m_listHotKeys.Clear();
		}

		public static void Add(int nObjectRID, Event ev, string sValue)
		{
			if (string.IsNullOrEmpty(sValue))
				return;

			string sKey = HotKey.GetKey(nObjectRID, ev, sValue);

			if (!m_dictHotKeys.ContainsKey(sKey))
			{
				HotKey hotkey = new HotKey(m_nNextRID, nObjectRID, ev, sValue);

				// Invalid hotkeys are dropped without using up a RID, so stored hotkeys are
				// numbered 1, 2, 3 without gaps.
				if (hotkey.IsValid)
				{
					m_dictHotKeys[sKey] = hotkey;
					m_listHotKeys.Add(hotkey);
					++m_nNextRID;
				}
			}
		}

		public static void Add(int nObjectRID, Event ev, int nKeyCode)
		{
			if (nKeyCode == 0)
				return;

			// The numeric code is keyed by its decimal text, so 65 gives a key ending in ".65".
			string sKey = HotKey.GetKey(nObjectRID, ev, nKeyCode.ToString());

			if (!m_dictHotKeys.ContainsKey(sKey))
			{
				HotKey hotkey = new HotKey(m_nNextRID, nObjectRID, ev, nKeyCode);

				if (hotkey.IsValid)
				{
					m_dictHotKeys[sKey] = hotkey;
					m_listHotKeys.Add(hotkey);
					++m_nNextRID;
				}
			}
		}

		public static void Save(CompilerStreamWriter writer)
		{
			CollectionWriter collection = new CollectionWriter(writer);
			collection.WriteItems(m_listHotKeys, CollectionType.HotKeys);
		}

		protected static int m_nNextRID = 1;
		protected static Dictionary<string, HotKey> m_dictHotKeys = new Dictionary<string, HotKey>();
		protected static List<ISerialize> m_listHotKeys = new List<ISerialize>();
	}
}
