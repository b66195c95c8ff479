/*
 * Keeps the page ID table for a project. It loads the object pool file and the JFI file beside the
 * project and drops each JFI page whose path matches no data-mask object in the pool. Each
 * remaining page's numeric ID is mapped to a wrapper that exposes its object ID and page ID. The
 * property page binds a grid to those wrappers, and the grid control calls the InUse and Change
 * methods while validating edits. LoadData fills the maps without clearing them and must run
 * before SaveData, which writes the JFI XML back to the path it loaded from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Linq;

using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Controls.UserControls.PropertyPageTree;

namespace Solnolia.JVDotNetApplications.Dialogs.Properties.PageIDs
{
	[ComVisible(false)]
	internal class PageIDsData
	{
		public PageIDsData()
		{
			_IPageID2ElementMap = new Dictionary<UInt32, IPageIDsSource>();
			_ObjectIDMap = new Dictionary<UInt32, UInt32>();
			_ObjectIDReleasedMap = new Dictionary<UInt32, UInt32>();
		}

		/// <summary>
		/// Order matters: synchronization reads both the pool pages and the JFI page elements that
		/// the two calls before it set up.
		/// </summary>
		public void LoadData(String strProjectPath)
		{
			LoadDataFromObjectPool(strProjectPath);
			LoadDataFromJFI(strProjectPath);
			SynchronizeJFIandObjectPoolData();
		}

		private void LoadDataFromObjectPool(String strProjectPath)
		{
			// Reads the pool file with the project's name and the EXT_JOP extension, keeping
			// objects whose CLASS attribute is CDataMask. The query stays lazy and is evaluated
			// during synchronization.
			XDocument XDocument = XDocument.Load(Path.ChangeExtension(strProjectPath, ResFile.EXT_JOP));

			if (XDocument != null)
			{
				_ObjectPoolPages = XDocument.Root.Elements(ResXML.OBJECTS)
					.Elements(ResXML.OBJECT)
					.Where(p => p.Attribute(ResXML.CLASS).Value == "CDataMask");
			}
		}

		private void LoadDataFromJFI(String strProjectPath)
		{
			_strPageIDsPath = Path.ChangeExtension(strProjectPath, ResFile.EXT_JFI);

			// Without an existing JFI file, a built-in template is parsed instead, so SaveData
			// later creates the file at _strPageIDsPath.
			if (File.Exists(_strPageIDsPath))
			{
				_XDocument = XDocument.Load(_strPageIDsPath);
			}
			else
			{
				TextReader textReader = new StringReader(PageIDs.JFI_TEMPLATE);
				_XDocument = XDocument.Load(textReader);
			}

			if (_XDocument != null)
			{
				XElement XElement = _XDocument.Root.Element(ResXML.PAGES);

				// Ensures a PAGES container exists so the save always has one; a newly added
				// container simply yields no pages.
				if (XElement == null)
				{
					XElement = new XElement(ResXML.PAGES);

					if (XElement != null)
					{
						_XDocument.Root.Add(XElement);
					}
				}

				_PageIDElements = _XDocument.Root.Elements(ResXML.PAGES)
					.Elements(ResXML.PAGE)
					.Select(p => p);
			}
		}

		private void SynchronizeJFIandObjectPoolData()
		{
			// Copied to a list because Remove below detaches elements, which would disturb the
			// live query while it is being enumerated.
			List<XElement> listJFIElements = _PageIDElements.ToList();
			
			foreach (XElement XElement in listJFIElements)
			{
				// The element's text is treated as a page path whose extension is swapped for
				// EXT_JVI before comparing, e.g. "Pages\Main.abc" is matched as "Pages\Main" with
				// EXT_JVI.
				String strPath = Path.ChangeExtension(XElement.Value, ResFile.EXT_JVI);

				// Keeps the page when any pool mask has a PROPERTY whose NAME is PATH and whose
				// VALUE equals that path, ignoring case. Unmatched pages are removed from the JFI
				// document and so are gone after a save.
				if (_ObjectPoolPages.Where(p => p.Descendants(ResXML.PROPERTY)
					.Where(e => e.Attribute(ResXML.NAME).Value.Equals(ResXML.PATH) && String.Compare(e.Element(ResXML.VALUE).Value, strPath, StringComparison.OrdinalIgnoreCase) == 0)
					.Count() > 0)
					.Count() > 0)
				{
					// The ID attribute becomes the map key: a duplicate ID makes Add throw, and a
					// non-numeric one makes the conversion throw.
					UInt32 nPageID = Convert.ToUInt32(XElement.Attribute(ResXML.ID).Value);
					PageIDElementData PageIDsData = new PageIDElementData(XElement);

					if (PageIDsData != null)
					{
						// Each wrapper keeps the notifier that is current at load time, which is
						// why the page sets it before calling LoadData.
						PageIDsData.PropertyChangedNotifier = PropertyChangedNotifier;
						_IPageID2ElementMap.Add(nPageID, PageIDsData);
					}
				}
				else
				{
					XElement.Remove();
				}
			}
		}

		public void SaveData()
		{
			if (_XDocument != null)
			{
				// Writes the possibly pruned JFI XML first. It then makes each changed object ID
				// its new baseline by copying JVSID into JVSIDOrg, so later edits compare against
				// the saved value.
				XmlUtils.SaveFormatted(_XDocument, _strPageIDsPath);

				List<UInt32> listObjectIDsOrg = new List<UInt32>();
				List<UInt32> listObjectIDsNew = new List<UInt32>();

				foreach (var dataElement in _IPageID2ElementMap.Values)
				{
					if (!dataElement.JVSID.Equals(dataElement.JVSIDOrg))
					{
						listObjectIDsOrg.Add(dataElement.JVSIDOrg);
						listObjectIDsNew.Add(dataElement.JVSID);
						dataElement.JVSIDOrg = dataElement.JVSID;
					}
				}
				// Clearing the released IDs makes them count as in use again after a save.
				_ObjectIDReleasedMap.Clear();
			}
		}

		/// <summary>
		/// Rekeys the wrapper from nOldID to nNewID. An unknown nOldID throws KeyNotFoundException
		/// from the indexer, and a taken nNewID returns false with nothing changed.
		/// </summary>
		public Boolean ChangePageID(UInt32 nOldID, UInt32 nNewID)
		{
			IPageIDsSource IPageIDsSource = _IPageID2ElementMap[nOldID];

			if (IPageIDsSource != null && !IsPageIDInUse(nNewID))
			{
				_IPageID2ElementMap.Remove(nOldID);
				_IPageID2ElementMap.Add(nNewID, IPageIDsSource);
				return true;
			}
			
			return false;
		}

		public Boolean ChangeObjectID(UInt32 nPageID, UInt32 nOldID, UInt32 nNewID)
		{
			// Succeeds only for an ID that IsObjectIDInUse reports free. nOldID is then recorded
			// as released, and nNewID leaves the released set.
			if (_IPageID2ElementMap[nPageID] != null && !IsObjectIDInUse(nNewID))
			{
				_IPageID2ElementMap[nPageID].JVSID = nNewID;
				_ObjectIDMap.Remove(nOldID);
				_ObjectIDMap.Add(nNewID, nNewID);
				_ObjectIDReleasedMap.Add(nOldID, nOldID);

				if (_ObjectIDReleasedMap.ContainsKey(nNewID))
				{
					_ObjectIDReleasedMap.Remove(nNewID);
				}
				
				return true;
			}

			return false;
		}

		public Boolean IsPageIDInUse(UInt32 nID)
		{
			return _IPageID2ElementMap.ContainsKey(nID);
		}

		/// <summary>
		/// An ID counts as free only when it was released and not taken again; every other ID,
		/// including one never seen, is reported as in use.
		/// </summary>
		public Boolean IsObjectIDInUse(UInt32 nID)
		{
			if (!_ObjectIDMap.ContainsKey(nID) &&
				_ObjectIDReleasedMap.ContainsKey(nID))
			{
				return false;
			}

			return true;
		}

		public Dictionary<UInt32, IPageIDsSource> IPageID2ElementMap
		{
			get { return _IPageID2ElementMap; }
		}

		public PropertyChangedNotifier PropertyChangedNotifier
		{
			get { return _PropertyChangedNotifier; }
			set { _PropertyChangedNotifier = value; }
		}
		private class PageIDElementData : IPageIDsSource
		{
			public PageIDElementData(XElement element)
			{
				XElement = element;
			}

			public String ObjectName { get; set; }

			public UInt32 JVSID
			{
				get
				{
					return _nJVSID;
				}
				set
				{
					_nJVSID = value;

					// Notifies only when the value differs from the original object ID, so setting
					// it back to JVSIDOrg raises nothing.
					if (!_nJVSID.Equals(JVSIDOrg) && PropertyChangedNotifier != null)
					{
						PropertyChangedNotifier.OnPropertyChanged("PageIDsData.PageIDElementData.JVSID");
					}
				}
			}

			public UInt32 JVSIDOrg { get; set; }

			public UInt32 PageID
			{
				get { return Convert.ToUInt32(_XElement.Attribute(ResXML.ID).Value); }
				set 
				{
					// Compares as text, so writing the same number leaves the XML and the notifier
					// untouched.
					if (!_XElement.Attribute(ResXML.ID).Value.Equals(value.ToString()))
					{
						_XElement.Attribute(ResXML.ID).Value = value.ToString();

						if (PropertyChangedNotifier != null)
						{
							PropertyChangedNotifier.OnPropertyChanged("PageIDsData.PageIDElementData.JVSID");
						}
					}
				}
			}      
			
			public Boolean STXReady
			{
				get
				{
					// True when the object ID equals the page ID.
					return JVSID.Equals(PageID);
				}
			}

			public String PagePath
			{
				get { return _XElement.Value; }
				set { _XElement.Value = value; }
			}

			public XElement XElement
			{
				get { return _XElement; }
				set { _XElement = value; }
			}

			public PropertyChangedNotifier PropertyChangedNotifier
			{
				get { return _PropertyChangedNotifier; }
				set { _PropertyChangedNotifier = value; }
			}

			private UInt32 _nJVSID;
			private XElement _XElement;
			private PropertyChangedNotifier _PropertyChangedNotifier;
		}

		private XDocument _XDocument;
		private IEnumerable<XElement> _PageIDElements;
		private IEnumerable<XElement> _ObjectPoolPages;
		private Dictionary<UInt32, IPageIDsSource> _IPageID2ElementMap;
		private Dictionary<UInt32, UInt32> _ObjectIDMap;
		private Dictionary<UInt32, UInt32> _ObjectIDReleasedMap;
		private String _strPageIDsPath;
		private PropertyChangedNotifier _PropertyChangedNotifier;
	}
}
