/*
 * StringCollection subclass marked [Serializable] and hidden from COM, adding nothing beyond the
 * base behavior.
 */
using System;
using System.Collections.Specialized;
using System.Runtime.InteropServices;

namespace Solnolia.Common.DataTypes.JetViewSystem
{
	[Serializable]
	[ComVisible(false)]
	public class SerializableStringList : StringCollection
	{
		public SerializableStringList() : base()
		{
		}
	}  
}
