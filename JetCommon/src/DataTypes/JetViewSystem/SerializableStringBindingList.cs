/*
 * String list that raises BindingList change notifications, can cap its length when items come
 * through AddNew, and writes itself as custom XML. The XML is an ItemList element whose Value
 * attribute carries SerializableClassName, with one Item element per non-empty string. ReadXml
 * reverses this and stops at the closing ItemList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Solnolia.Common.DataTypes.JetViewSystem
{
	[Serializable]
	[ComVisible(false)]
	public class SerializableStringBindingList : BindingList<string>, IXmlSerializable
	{
		private const string DefaultSerializableClassName = "ItemList";
		private const string DefaultItemElementName = "Item";
		private const string DefaultAttributeName = "Value";

		uint m_MaxItems;
		string m_SerializableClassName;

		public SerializableStringBindingList()
			: base()
		{
		}

		public SerializableStringBindingList(IList<string> list)
			: base(list)
		{
		}

		public SerializableStringBindingList(IEnumerable<string> coll)
		{
			if (coll == null)
			{
				return;
			}

			foreach (string info in coll)
			{
				this.Add(info);
			}
		}

		/// <summary>
		/// The foreach casts each element to string, so the collection must contain strings, and a
		/// null collection leaves the list empty.
		/// </summary>
		public SerializableStringBindingList(IEnumerable coll)
		{
			if (coll == null)
			{
				return;
			}

			foreach (string info in coll)
			{
				this.Add(info.ToString());
			}
		}


		public uint MaxItems
		{
			get
			{
				return m_MaxItems;
			}

			set
			{
				m_MaxItems = value;
			}
		}

		public string SerializableClassName
		{
			get
			{
				return m_SerializableClassName;
			}

			set
			{
				m_SerializableClassName = value;
			}
		}

		/// <summary>
		/// BindingList raises AddingNew from AddNew, not from Add or Insert, so the MaxItems cap
		/// applies only on that path. With MaxItems left at 0 the condition always holds, and the
		/// whole list is cleared before each new item.
		/// </summary>
		protected override void OnAddingNew(AddingNewEventArgs e)
		{
			if (this.Count >= m_MaxItems)
			{
				// Removes from the front until Count is below MaxItems, stopping once the list is
				// empty. For example, with Count 5 and MaxItems 3, three items are removed.
				while (this.Count > 0 && this.Count >= m_MaxItems)
				{
					this.RemoveAt(0);
				}
			}

			base.OnAddingNew(e);
		}

		[SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Appends to whatever the list already holds rather than replacing it. An Item element
		/// without a Value attribute adds null.
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			while (reader.Read())
			{
				if (reader.IsStartElement(DefaultSerializableClassName))
				{
					m_SerializableClassName = reader.GetAttribute(DefaultAttributeName);
				}
				else if (reader.IsStartElement(DefaultItemElementName))
				{
					this.Add(reader.GetAttribute(DefaultAttributeName));
				}
				else if (reader.NodeType == XmlNodeType.EndElement
					&& reader.Name.Equals(DefaultSerializableClassName))
				{
					break;
				}
			}
		}

		public void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement(DefaultSerializableClassName);
			// An empty class name is written as "ItemList", so it reads back as that string rather
			// than as empty or null.
			if (!string.IsNullOrEmpty(m_SerializableClassName))
			{
				writer.WriteAttributeString(DefaultAttributeName, m_SerializableClassName);
			}
			else
			{
				writer.WriteAttributeString(DefaultAttributeName, DefaultSerializableClassName);
			}

			foreach (string info in this.Items)
			{
				// Null and empty strings are skipped here, so they are lost after a write/read
				// cycle.
				if (!string.IsNullOrEmpty(info))
				{
					writer.WriteStartElement(DefaultItemElementName);
					writer.WriteAttributeString(DefaultAttributeName, info);
					writer.WriteEndElement();
				}
			}

			writer.WriteEndElement();
		}
	}
}
