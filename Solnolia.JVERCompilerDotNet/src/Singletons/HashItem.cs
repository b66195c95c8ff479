/*
 * Wraps one object ID and its position for the object hash table and writes both to the compiled
 * stream. The held object is used only for the debugger display.
 */
using System;
using System.Runtime.InteropServices;
using Solnolia.Common.Contracts.Enum;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Singletons
{
	[ComVisible(false)]
	[System.Diagnostics.DebuggerDisplay("RID={m_nObjectID}, Type={OT}")]
	public class HashItem : ISerialize
	{
		protected object m_Object;
		protected int m_nObjectID = -1;
		protected int m_nPosition = -1;

		public HashItem(int nObjectID, object oObject, int nPosition)
		{
			m_nObjectID = nObjectID;
			m_Object = oObject;
			m_nPosition = nPosition;
		}

		protected Type OT
		{
			get
			{
				if (m_Object == null)
					return Type.EmptyTypes.GetType();
				else
					return m_Object.GetType();
			}
		}

		#region ISerialize Members

		/// <summary>
		/// Each item takes its own RID from ObjectHashTable.NextRID, so items are numbered in the
		/// order the table writes them.
		/// </summary>
		public void Save(CompilerStreamWriter writer)
		{
			ObjectWriter objWriter = new ObjectWriter(writer, ItemType.ObjectHashTableItem,
				ObjectHashTable.NextRID, 1);
			writer.Write(m_nObjectID);
			writer.Write(m_nPosition);
			objWriter.Close();
		}

		#endregion
	}
}
