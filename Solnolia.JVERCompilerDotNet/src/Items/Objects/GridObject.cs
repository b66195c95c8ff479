/*
 * Reads a grid object's "ERTGrid" property sheet from XML and writes it to the compiled stream.
 * The constructor does all parsing: general settings, then lists of cell range formats, real
 * values, strings, resources, fonts, input dialog items and dynamics, each kept in document order.
 * Strings that are live tags become DynValue property items, with RIDs taken from a separate
 * range. OnSave then writes the general values and these lists in a fixed order, and
 * OnSaveNewerProperties adds the disabled and read-only flags. If the Data or General node is
 * missing, the lists stay empty and the defaults are written.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.Components.CommunicationService;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Items.Dynamics;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Items.Objects
{
	public class GridObject : ObjectsBase
	{
		/// <summary>
		/// Offset that keeps dynamic property RIDs apart from the 1-based dynamic RIDs; the first
		/// dynamic property gets 100001.
		/// </summary>
		protected int BASE_DYNPROPERTY_ID = 100000;

		/// <summary>
		/// Looks up a value read from RealValues/RealValue by its position; with three values, a
		/// link of 3 or -1 returns 0.0 instead of throwing.
		/// </summary>
		public double GetRealValueFromLink(int nValueLink)
		{
			if (nValueLink > -1 && nValueLink < m_listRealValues.Count)
			{
				return m_listRealValues[nValueLink];
			}

			return 0.0;
		}

		/// <summary>
		/// Read as an integer from the GridLines attribute and written back as an int in OnSave.
		/// </summary>
		public enum GridLines
		{
			glUnknown = -1,
			glNone = 0,
			glHorizontal = 1,
			glVertical = 2,
			glBoth = 3
		};

		public enum GridBorder
		{
			gbUnknown = -1,
			gbNone = 0,
			gbFlat = 1,
			gb3D = 2
		};

		/// <summary>
		/// Stays Color.Empty when the General node is absent.
		/// </summary>
		protected Color m_backColor = Color.Empty;
		protected GridLines m_nGridLines = GridLines.glUnknown;
		protected GridBorder m_nBorder = GridBorder.gbUnknown;
		/// <summary>
		/// True only survives when General is missing; otherwise the attribute value replaces it.
		/// </summary>
		protected bool m_bRowHeaderVisible = true;
		protected bool m_bColHeaderVisible = true;

		/// <summary>
		/// One RID per Strings/String node in document order: either a dynamic property RID above
		/// BASE_DYNPROPERTY_ID or one from StringMgr.
		/// </summary>
		protected List<int> m_listStringRID = new List<int>(); // no need to use the list of StringItems

		protected List<int> m_listResourceRID = new List<int>(); // no need to use the list of ResourceItems

		/// <summary>
		/// Entry 0 is returned by DefaultFont.
		/// </summary>
		protected List<GridFont> m_listFont = new List<GridFont>();

		// caches the row/colum selectors of the grid with corresponding format item id's
		protected List<GridCellRangeItem> m_listCellItems = new List<GridCellRangeItem>();

		// caches the input dialog item list
		protected List<GridInputDlgItem> m_listInputDlgItems = new List<GridInputDlgItem>();

		protected List<DynTextIO> m_listDynTextIO = new List<DynTextIO>();
		protected List<DynVisible> m_listDynVisible = new List<DynVisible>();
		protected List<DynColorChange> m_listDynColorChange = new List<DynColorChange>();
		/// <summary>
		/// All TextIO, ColorChange and Visible dynamics together in document order; this combined
		/// list is the one OnSave writes.
		/// </summary>
		protected List<ISerialize> m_listAllDynamics = new List<ISerialize>();

		protected List<DynValue> m_listDynProperties = new List<DynValue>(); // property values for named grid cells
		/// <summary>
		/// Written in OnSave only on vector platforms.
		/// </summary>
		protected List<double> m_listRealValues = new List<double>(); // real values for grid cells

		#region SolnoliaGrid specific

		protected int m_nCols;
		protected int m_nRows;
		#endregion

		public GridObject(XmlNode xmlNode)
			: base(xmlNode)
		{
			// Set before any return so the sheet name is known even without XML.
			m_strXmlPropSheetName = "ERTGrid";

			Version = 4;

			if (m_xmlNode == null)
			{
				return;
			}

			XmlNode xmlDataNode = m_xmlNode.SelectSingleNode("PropertySheet[@Name='ERTGrid']/Data");
			if (xmlDataNode == null)
			{
				return;
			}

			XmlNode xmlGeneralNode = xmlDataNode.SelectSingleNode("General");
			if (xmlGeneralNode == null)
			{
				return;
			}

			m_nRows = JVConvert.toInt(XmlUtils.GetXmlNodeAttribute(xmlGeneralNode, "Rows"));
			m_nCols = JVConvert.toInt(XmlUtils.GetXmlNodeAttribute(xmlGeneralNode, "Cols"));

			m_backColor = JVConvert.toColor(XmlUtils.GetXmlNodeAttribute(xmlGeneralNode, "BackColor"));

			// Any exception while converting the attribute falls back to glUnknown.
			try
			{
				m_nGridLines = (GridLines)JVConvert.toInt(XmlUtils.GetXmlNodeAttribute(xmlGeneralNode, "GridLines"));
			}
			catch
			{
				m_nGridLines = GridLines.glUnknown;
			}

			try
			{
				m_nBorder = (GridBorder)JVConvert.toInt(XmlUtils.GetXmlNodeAttribute(xmlGeneralNode, "GridBorder"));
			}
			catch
			{
				m_nBorder = GridBorder.gbUnknown;
			}

			m_bRowHeaderVisible = JVConvert.toBool(XmlUtils.GetXmlNodeAttribute(xmlGeneralNode, "RowHeaderVisible"));
			m_bColHeaderVisible = JVConvert.toBool(XmlUtils.GetXmlNodeAttribute(xmlGeneralNode, "ColHeaderVisible"));

			// Format items are numbered from 0 in document order, and each number goes to its
			// GridCellRangeItem.
			int nFormatItem = 0;
			XmlNodeList xmlNodeList = xmlDataNode.SelectNodes("CellRangeItems/CellRangeItem");
			// read and create the list of cell formats within the grid
			foreach (XmlNode xmlCellRangeItemNode in xmlNodeList)
			{
				GridCellRangeItem item = new GridCellRangeItem(nFormatItem++, xmlCellRangeItemNode, this);
				m_listCellItems.Add(item);
			}

			xmlNodeList = xmlDataNode.SelectNodes("RealValues/RealValue");
			if (xmlNodeList != null)
			{
				foreach (XmlNode xmlRealValueNode in xmlNodeList)
				{
					double nRealValue = JVConvert.toDouble(xmlRealValueNode.InnerText);
					m_listRealValues.Add(nRealValue);
				}
			}

			xmlNodeList = xmlDataNode.SelectNodes("Strings/String");
			foreach (XmlNode xmlStringNode in xmlNodeList)
			{
				string strValue = xmlStringNode.InnerText;

				// A string that starts with '@' and whose tag resolves to a non-null object ID
				// becomes a dynamic property; every other string gets a plain string RID.
				if (strValue.IndexOf('@') == 0 && !CommunicationServiceUtils.IsNullID(CommunicationServiceUtils.Instance.GetObjectIDFromTagString(strValue)))
				{
					DynValue dynValueCfg = new DynValue(strValue, this, true);
					// 1-based, so the first dynamic property gets RID 100001 and the second
					// 100002; the same RID goes into the string list so that string slot points to
					// the property.
					int nIndex = m_listDynProperties.Count + 1;
					dynValueCfg.RID = nIndex + BASE_DYNPROPERTY_ID;
					m_listDynProperties.Add(dynValueCfg);

					m_listStringRID.Add(dynValueCfg.RID);

					// Registers the tag's variables with this object's active variable sources.
					dynValueCfg.AddToActiveVarSourceItems(m_listActiveVarSourceItems);
				}
				else
				{
					// Resolves the text to a string RID, passing this object's RID.
					int nRetRID = StringMgr.GetRID(strValue, m_nRID);
					m_listStringRID.Add(nRetRID);
				}
			}

			xmlNodeList = xmlDataNode.SelectNodes("Resources/Resource");

			foreach (XmlNode xmlResourceNode in xmlNodeList)
			{
				int nRetRID = ResourceMgr.GetRuntimeId(xmlResourceNode.InnerText);
				m_listResourceRID.Add(nRetRID);
			}

			int nFontItem = 0;
			xmlNodeList = xmlDataNode.SelectNodes("Fonts/Font");
			// read and create the list of fonts used in the grid
			foreach (XmlNode xmlFontNode in xmlNodeList)
			{
				m_listFont.Add(new GridFont(nFontItem++, xmlFontNode, this));
			}

			int nInpDlgItem = 0;
			xmlNodeList = xmlDataNode.SelectNodes("IDPItems/IDPItem");
			foreach (XmlNode xmlIDPItemNode in xmlNodeList)
			{
				GridInputDlgItem item = new GridInputDlgItem(nInpDlgItem++, xmlIDPItemNode, this);
				m_listInputDlgItems.Add(item);
			}

			// One counter for all three dynamic kinds, so RIDs are unique across them; for TextIO,
			// Visible, TextIO the RIDs are 1, 2, 3. Unknown types are skipped and use no ID.
			int nID = 1;
			xmlNodeList = xmlDataNode.SelectNodes("Dynamics/Dynamic");
			foreach (XmlNode xmlDynamicNode in xmlNodeList)
			{
				DynamicType nDynamicType = (DynamicType)JVConvert.toInt(XmlUtils.GetXmlNodeAttribute(xmlDynamicNode, "Type"));
				switch (nDynamicType)
				{
					case DynamicType.TextIO:
						// TextIO reads its DynIOItems child, while the other kinds receive the
						// Dynamic node itself.
						DynTextIO textIODyn = new DynTextIO(xmlDynamicNode.SelectSingleNode("DynIOItems"), this)
						{
							RID = nID++
						};
						m_listDynTextIO.Add(textIODyn);
						m_listAllDynamics.Add(textIODyn);
						textIODyn.AddToActiveVarSourceItems(m_listActiveVarSourceItems);
						break;

					case DynamicType.ColorChange:
						DynColorChange colorDyn = new DynColorChange(xmlDynamicNode, this)
						{
							RID = nID++
						};
						m_listDynColorChange.Add(colorDyn);
						m_listAllDynamics.Add(colorDyn);
						colorDyn.AddToActiveVarSourceItems(m_listActiveVarSourceItems);
						break;

					case DynamicType.Visible:
						DynVisible visibleDyn = new DynVisible(xmlDynamicNode, this)
						{
							RID = nID++
						};
						m_listDynVisible.Add(visibleDyn);
						m_listAllDynamics.Add(visibleDyn);
						visibleDyn.AddToActiveVarSourceItems(m_listActiveVarSourceItems);
						break;
				}
			}
		}

		public GridFont DefaultFont
		{
			get
			{
				// Null when the grid defines no fonts.
				return m_listFont.Count > 0 ? m_listFont[0] : null;
			}
		}

		/// <summary>
		/// Builds a new List&lt;ISerialize&gt; holding the same font objects in order, for
		/// CollectionWriter.WriteItems; this and the three properties below follow the same
		/// pattern.
		/// </summary>
		protected List<ISerialize> SerializeFontItems
		{
			get
			{
				List<ISerialize> list = new List<ISerialize>();
				foreach (GridFont fontItem in m_listFont)
				{
					list.Add(fontItem);
				}

				return list;
			}
		}

		protected List<ISerialize> SerializeCellItems
		{
			get
			{
				List<ISerialize> list = new List<ISerialize>();
				foreach (GridCellRangeItem cellItem in m_listCellItems)
				{
					list.Add(cellItem);
				}

				return list;
			}
		}

		protected List<ISerialize> SerializeInputDlgItems
		{
			get
			{
				List<ISerialize> list = new List<ISerialize>();
				foreach (GridInputDlgItem inputDlgItem in m_listInputDlgItems)
				{
					list.Add(inputDlgItem);
				}

				return list;
			}
		}

		protected List<ISerialize> SerializeDynProperties
		{
			get
			{
				List<ISerialize> list = new List<ISerialize>();
				foreach (DynValue itemDynValue in m_listDynProperties)
				{
					list.Add(itemDynValue);
				}

				return list;
			}
		}

		/// <summary>
		/// The write order sets the record layout: width, height, rows, cols, color ref, grid
		/// lines, border, two header flags as 1/0, then the collections.
		/// </summary>
		public override void OnSave(CompilerStreamWriter writer)
		{
			WriteNumericValue(GetPropertyString("Width"), writer);
			WriteNumericValue(GetPropertyString("Height"), writer);

			writer.Write(m_nRows);
			writer.Write(m_nCols);

			writer.Write(m_backColor.toColorRef());
			writer.Write((int)m_nGridLines);
			writer.Write((int)m_nBorder);

			writer.Write(m_bRowHeaderVisible ? 1 : 0);
			writer.Write(m_bColHeaderVisible ? 1 : 0);

			CollectionWriter w = new CollectionWriter(writer);

			// Writes the string RIDs before the resource RIDs, and list positions are kept.
			w.WriteRIDList(m_listStringRID, CollectionType.Strings, false);
			w.WriteRIDList(m_listResourceRID, CollectionType.Resources, false);

			w.WriteItems(SerializeFontItems, CollectionType.Fonts);
			w.WriteItems(SerializeCellItems, CollectionType.GridCellRanges);
			w.WriteItems(SerializeInputDlgItems, CollectionType.GridInputDlgItems);

			// Dynamics are written from the combined list, not from the per-kind lists.
			w.WriteItems(m_listAllDynamics, CollectionType.Dynamics);

			w.WriteItems(SerializeDynProperties, CollectionType.PropertyItems);

			// Real values go into the stream only on vector platforms.
			if (IsVectorPlatform)
			{
				w.WriteItems(m_listRealValues, CollectionType.RealValues);
			}
		}

		/// <summary>
		/// Always writes two ints, Disabled then ReadOnly, with 0 in place of a flag whose platform
		/// feature is off, so the record keeps the same size.
		/// </summary>
		public override void OnSaveNewerProperties(CompilerStreamWriter writer)
		{
			if (PlatformMgr.IsEnabled("DisableOrEnableComponents", false))
			{
				writer.Write(GetPropertyInt("Disabled"));
			}
			else
			{
				writer.Write(0);
			}

			if (PlatformMgr.IsReadOnlyEnabled(this, false))
			{
				writer.Write(GetPropertyInt("ReadOnly"));
			}
			else
			{
				writer.Write(0);
			}
		}
	}
}
