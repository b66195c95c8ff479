using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.JetViewSystem.ObjectPool.ISOMacro;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Solnolia.Common.JetViewSystem.Platforms
{
	/// <summary>
	/// <para xml:lang="en">Platform template</para>
	/// </summary>
	public class JVPlatformTemplate
	{
		#region Members
		private readonly PlatformType _platformType;
		private readonly XmlDocument _xmlDoc;
		private readonly XmlElement _xmlRoot;

		private List<JVERTCommandTemplate> _listJVERCommandTemplates;
		private Dictionary<string, ISOCommandTemplate> _dicISOCommandID2CmdTemplate;

		private List<MaskInfo> _maskInfoList;
		#endregion Members

		#region Properties
		public PlatformType PlatformType { get { return _platformType; } }
        public XmlElement XmlRoot { get => _xmlRoot; }
        #endregion Properties

        #region Construction

        private readonly Dictionary<string, bool> _platformCache = new();

		/// <summary>
		/// Initializes a new instance of the <see cref="JVPlatformTemplate"/> class.
		/// </summary>
		/// <param name="platformType">JetView-System platform type.</param>
		/// <param name="xmlDoc">The XML document.</param>
		public JVPlatformTemplate(PlatformType platformType, XmlDocument xmlDoc)
		{
			_platformType = platformType;

			_xmlDoc = xmlDoc;
            _xmlRoot = _xmlDoc.DocumentElement;
		}

      #endregion Construction

      #region DateBase - General

      public string Name
		{
			get
			{
				if (_xmlRoot == null)
					return "<unknown>";

				return _xmlRoot.GetAttribute("Name");
			}
		}

		public string JVIName
		{
			get
			{
				if (PlatformIdentification.IsJVERSTXVectorPlatform(PlatformType))
					return "Mask";
				else
					return "Page";
			}
		}

		public string ManagedFormatStringSize
		{
			get
			{
				if (PlatformIdentification.IsJVERSTXVectorPlatform(PlatformType))
					return "{0,3:F0} x {1,3:F0}";
				else
					return "{0} x {1}";
			}
		}

		public string ManagedFormatStringPosition
		{
			get
			{
				if (PlatformIdentification.IsJVERSTXVectorPlatform(PlatformType))
					return "{0,3:F0}, {1,3:F0}";
				else
					return "{0}, {1}";
			}
		}

		public string NativeFormatStringSize
		{
			get
			{
				if (PlatformIdentification.IsJVERSTXVectorPlatform(PlatformType))
					return "%3.f x %3.f";
				else
					return "%0.f x %0.f";
			}
		}

		public string NativeFormatStringPosition
		{
			get
			{
				if (PlatformIdentification.IsISOPlatform(PlatformType, true))
					return "%3.f, %3.f";
				else
					return "%0.f, %0.f";
			}
		}

      /// <summary>
      /// Checks, if a feature of component is enabled.
      /// </summary>
      /// <param name="xpath">The XPath of the XML node, to get the information, if the feature is enabled.</param>
      /// <returns><c>true</c>, if feature is enabled, otherwise <c>false</c>.</returns>
      public bool IsEnabled(string xpath)
      {
         //XPath mit child/parent funktioniert nicht und führt zu Ausnahme im nächsten
         //SelectSignleNode-Aufruf
         if (_platformCache.TryGetValue(xpath, out var bEnabled))
         {
            return bEnabled;
         }
         else
         {
            XmlElement node;
            try
            {
               // An invalid XPath throws here. It is cached as disabled rather than passed on to
               // the caller.
               node = _xmlRoot.SelectSingleNode(xpath) as XmlElement;
            }
            catch (System.Exception)
            {
               _platformCache.Add(xpath, false);
               return false;
            }

            if (node == null)
            {
               _platformCache.Add(xpath, false);
               return false;
            }

            string strEnabled = node.GetAttribute("Enabled");

            // A node that exists but has no Enabled attribute counts as disabled.
            if (string.IsNullOrEmpty(strEnabled))
            {
               bEnabled = false;
            }
            else
            {
               bEnabled = JVConvert.toBool(strEnabled);
            }

            _platformCache.Add(xpath, bEnabled);
            return bEnabled;
         }
      }

      /// <summary>
      /// Determines if the feature "User management" is enabled.
      /// </summary>
      /// <returns>Status</returns>
      public bool IsUserManagementEnabled()
      {
         return IsEnabled("General/Feature[@Name='UserManagement']");
      }

      public bool IsNotificationPolicyEnabled()
      {
         return IsEnabled("General/Feature[@Name='NotificationPolicy']");
      }

      public bool IsCommServiceEnabled(string commServiceType)
      {
         // The name is put into the XPath without escaping, so a name containing an apostrophe
         // gives an invalid expression. IsEnabled then reports it as disabled.
         string xpath = $"CommServices/CommService[@Name='{commServiceType}']";
         return IsEnabled(xpath);
      }

      public bool TagDBSupportsMemoryItems()
      {
         return IsEnabled("CommServices/Feature[@Name='Support STX Memory Items']");
      }

      #endregion DataBase - General

      #region DataBase - SoftwareKeyboard

      #region Ertec - Software-Keyboard

      public List<JVERTCommandTemplate> JVERTCommandTemplates
		{
			get
			{
				EnsureJVERTCommandTemplatesCreateAndLoaded();
				return _listJVERCommandTemplates;
			}
		}

		private void EnsureJVERTCommandTemplatesCreateAndLoaded()
		{
			if (_listJVERCommandTemplates == null)
				_listJVERCommandTemplates = new List<JVERTCommandTemplate>();

			// A non-empty list is treated as already loaded. If the document has no commands, the
			// query runs again on every access.
			if (_listJVERCommandTemplates.Count > 0)
				return;

			//Gibt's in diesem Dokument gar nicht.
			XmlNodeList nodes = _xmlDoc.SelectNodes("//Commands/Command");
			if (nodes == null)
				return;

			//JVERTCommandTemplates laden
			foreach (XmlNode node in nodes)
			{
				JVERTCommandTemplate cmdTemplate = new JVERTCommandTemplate(_platformType);
				cmdTemplate.Load(node);
				_listJVERCommandTemplates.Add(cmdTemplate);
			}
		}
		#endregion

		#region ISO
		#region Soft-Keyboard

		/// <summary>
		/// Get key definition by command id and sub command id.
		/// </summary>
		/// <param name="commandID">Command ID (PGN)</param>
		/// <param name="commandSubID">Sub command id (index in PGN)</param>
		/// <param name="cmdTemplate">Resulting command template if found.</param>
		/// <returns>true if template found</returns>
		public bool GetISOCommandTemplate(int commandID, int commandSubID, out ISOCommandTemplate cmdTemplate)
		{
			EnsureISOCommandTemplatesCreateAndLoaded();

			string id = GetISOCommandKey(commandID, commandSubID);

			// If the key is missing, TryGetValue sets the out value to null, and the return value
			// is based on that null.
			_dicISOCommandID2CmdTemplate.TryGetValue(id, out cmdTemplate);
			return cmdTemplate != null;
		}

		/// <summary>
		/// Liefert die Vorlage zum ISO-Kommando.
		/// </summary>
		public bool GetISOCommandTemplate(string templateNameDotSubName, out ISOCommandTemplate cmdTemplate)
		{
			EnsureISOCommandTemplatesCreateAndLoaded();
			cmdTemplate = null;

			// All entries are searched and the last match is kept, so when display names repeat,
			// the entry that comes last in dictionary order wins.
			foreach (var cmd in _dicISOCommandID2CmdTemplate.Values)
			{
				if (cmd.ToString() == templateNameDotSubName)
				{
					cmdTemplate = cmd;
				}
			}

			return cmdTemplate != null;
		}

		private void EnsureISOCommandTemplatesCreateAndLoaded()
		{
			if (_dicISOCommandID2CmdTemplate == null)
				_dicISOCommandID2CmdTemplate = new Dictionary<string, ISOCommandTemplate>();

			if (_dicISOCommandID2CmdTemplate.Count > 0)
				return;

			//Gibt's in diesem Dokument gar nicht.
			XmlNodeList nodes = _xmlDoc.SelectNodes("//Commands/Command");
			if (nodes == null)
				return;

			//ISOCommandTemplates laden
			foreach (XmlNode node in nodes)
			{
				ISOCommandTemplate cmdTemplate = new ISOCommandTemplate(_platformType);
				cmdTemplate.Load(node);

				// Templates are keyed as "id.subid", for example ID 65280 with SubID 3 gives
				// "65280.3".
				string id = GetISOCommandKey(cmdTemplate.ID, cmdTemplate.SubID);

				//Ggfs. haben wir dieses Kommando bereits geladen.
				//  Ursache: Bei Ertec kann eine Kommandoanweisung (<name><subname>)
				//           zu mehreren Kommandoanweisungen führen, die sich lediglich darin unterscheiden,
				//           dass bei jeder die Commandbyte-Position veschoben ist.
				//           Mit CommandTemplate, die die PGN enthalten, wird das Problem kleiner, da hier eine
				//           pro PGN-Byte-Position gibt. Bei den UT90- und JC-Plattformen ist das im 
				//           CommandTemplate von ErtecSPSCmdName gelöst...)
				if (!_dicISOCommandID2CmdTemplate.ContainsKey(id))
					_dicISOCommandID2CmdTemplate.Add(id, cmdTemplate);
			}
		}

		public static void ParseISOCommandKey(string key, out int id, out int subID)
		{
			//<id>.<subid>
			string[] cmdIDSplits = key.Split('.');

			//Es muss mindestens eine Command-ID geben...
			id = JVConvert.toInt(cmdIDSplits[0], -1);
			subID = JVConvert.toInt(cmdIDSplits[1], 1);
		}

		static string GetISOCommandKey(int id, int subID)
		{
			return $"{id}.{subID}";
		}

		public Dictionary<string, ISOCommandTemplate> ISOCommandTemplates
		{
			get
			{
				EnsureISOCommandTemplatesCreateAndLoaded();
				return _dicISOCommandID2CmdTemplate;
			}
		}
		#endregion
		#endregion ISO

		#endregion DataBase - SoftwareKeyboard

		#region DataBase - Components

      private readonly Dictionary<string, DynamicTargetProperty> _dictDefaultTargetProperties = new Dictionary<string, DynamicTargetProperty>();

      /// <summary>
      /// Returns the default target property of a dynamic.
      /// </summary>
      /// <param name="typeName">Type name of component.</param>
      /// <returns>Default target property of a dynamic. <see cref="DynamicTargetProperty.Default"/>, if not found.</returns>
      public DynamicTargetProperty GetDefaultDynIOTargetProp(string typeName)
      {
         // The cache key joins the component name and the dynamic, for example "Button|IO". Only
         // hits are cached, so a missing node is looked up again each time.
         string key = typeName + "|IO";
         if (_dictDefaultTargetProperties.ContainsKey(key))
            return _dictDefaultTargetProperties[key];

         XmlNode nodeTargetProperty = _xmlRoot.SelectSingleNode("Components/Component[@Name='" + typeName + "']/Dynamics/Dynamic[@Name='IO']/TargetProperty");
         if (nodeTargetProperty != null)
         {
            DynamicTargetProperty dynamicTargetPropertyValue = (DynamicTargetProperty)JVConvert.toInt(XmlUtils.GetXmlNodeAttribute(nodeTargetProperty, "Default"));
            _dictDefaultTargetProperties[key] = dynamicTargetPropertyValue;
            return dynamicTargetPropertyValue;
         }

         return DynamicTargetProperty.Default;
      }

      /// <summary>
      /// Returns the default target property of a dynamic.
      /// </summary>
      /// <param name="typeName">Type name of component.</param>
      /// <returns>Default target property of a dynamic. <see cref="DynamicTargetProperty.Default"/>, if not found.</returns>
      public DynamicTargetProperty GetDefaultDynVisibleTargetProp(string typeName)
      {
         string key = typeName + "|Visible";
         if (_dictDefaultTargetProperties.ContainsKey(key))
            return _dictDefaultTargetProperties[key];

         XmlNode nodeTargetProperty = _xmlRoot.SelectSingleNode("Components/Component[@Name='" + typeName + "']/Dynamics/Dynamic[@Name='Visible']/TargetProperty");
         if (nodeTargetProperty != null)
         {
            DynamicTargetProperty dynamicTargetPropertyValue = (DynamicTargetProperty)JVConvert.toInt(XmlUtils.GetXmlNodeAttribute(nodeTargetProperty, "Default"));
            _dictDefaultTargetProperties[key] = dynamicTargetPropertyValue;
            return dynamicTargetPropertyValue;
         }

         return DynamicTargetProperty.Default;
      }

      private readonly Dictionary<(string, DynamicTargetProperty), string> _dictDynIOTargetProperty2Name = new Dictionary<(string, DynamicTargetProperty), string>();

		/// <summary>
		/// Returns the name of the dynamic's target poperty (see property "Value")
		/// </summary>
		/// <param name="typeName">Type name of component.</param>
		/// <param name="targetProperty">Requested target property</param>
		/// <returns>Requested target property. NULL if not found.</returns>
		public string GetDynIOTargetProp(string typeName, DynamicTargetProperty targetProperty)
		{
         // The cache is keyed by type name and target property, so each component gets its own
         // name.
         var key = (typeName, targetProperty);
         if (_dictDynIOTargetProperty2Name.TryGetValue(key, out var result))
            return result;

         XmlNode nodeTargetProperty = _xmlRoot.SelectSingleNode(string.Format("Components/Component[@Name='{0}']/Dynamics/Dynamic[@Name='IO']/TargetProperty/Property[@Value='{1}']", typeName, targetProperty));
			if (nodeTargetProperty != null)
            result = XmlUtils.GetXmlNodeAttribute(nodeTargetProperty, "Name");

         // A missing result is also cached, as null. Add would throw if the key were present, but
         // the check above rules that out.
         _dictDynIOTargetProperty2Name.Add(key, result);
         return result;
		   }

      private readonly Dictionary<string, bool> _dictTypeNameSupportsDynScale = new Dictionary<string, bool>();
      /// <summary>
      /// Determines wether an object type supports the dynamic units 'Scale'.
      /// </summary>
      /// <param name="typeName">Type name of component.</param>
      /// <returns></returns>
      public bool ObjectTypeSupportsDynamicScale(string typeName)
      {
         if (_dictTypeNameSupportsDynScale.TryGetValue(typeName, out var result))
            return result;

         // Only a Scale dynamic with Enabled exactly equal to '1' counts as supported. The answer
         // is cached for each type name, including negative answers.
         XmlNode nodeDynamicDefintions = _xmlRoot.SelectSingleNode(string.Format("Components/Component[@Name='{0}']/Dynamics/Dynamic[@Name='Scale' and @Enabled='1']", typeName));
         if (nodeDynamicDefintions == null)
         {
            _dictTypeNameSupportsDynScale[typeName] = false;
            return false;
         }

         _dictTypeNameSupportsDynScale[typeName] = true;
         return true;
      }
      #endregion DataBase - Components

      #region DataBase - MaskInfo
      /// <summary>
      /// Describes types of documents (VGA, STX), that are specified by this <see cref="JVPlatformTemplate"/>-object.
      /// </summary>
      public List<MaskInfo> MaskInfoList
		{
			get
			{
				if (_maskInfoList == null)
				{
					// The list is created before it is filled, so an empty result stays cached and
					// the XML is never read again.
					_maskInfoList = new List<MaskInfo>();
					XmlNodeList maskInfoNodes = _xmlRoot.SelectNodes("Components/Component[@Name='Document']/MayContains");
					if (maskInfoNodes == null)
						return _maskInfoList;

					foreach (XmlNode mi in maskInfoNodes)
					{
						string maskTypeName = XmlUtils.ReadAttribute(mi, "Type");
						string maskName = XmlUtils.ReadAttribute(mi, "VisuName");
						// Value gives the numeric MaskType, and TryGetMaskInfo returns the first
						// entry with that type.
						MaskType maskType = (MaskType)XmlUtils.ReadAttributeAsInt(mi, "Value");
						bool isMandatory = XmlUtils.ReadAttributeAsBool(mi, "MustExist", false);
						bool isUnique = XmlUtils.ReadAttributeAsBool(mi, "IsUnique", false);
						bool isStartDoc = XmlUtils.ReadAttributeAsBool(mi, "Default", false);
						bool isAllowedAsStartfile = XmlUtils.ReadAttributeAsBool(mi, "AllowedAsStartPage", false);
						MaskInfo maskInfo = new MaskInfo(maskTypeName, maskName, maskType, isMandatory, isUnique, isStartDoc, isAllowedAsStartfile);
						_maskInfoList.Add(maskInfo);
					}
				}

				return _maskInfoList;
			}
		}

		public bool TryGetMaskInfo(MaskType maskType, out MaskInfo maskInfo)
		{
			foreach(var mi in MaskInfoList)
			{
				if (mi.MaskType == maskType)
				{
					maskInfo = mi;
					return true;
				}
			}

			maskInfo = null;
			return false;
		}
		#endregion DataBase - MaskInfo

		#region DataBase - Events
		/// <summary>
		/// Returns a specifice event parameter
		/// </summary>
		/// <returns>Event parameter</returns>
		public string GetEventParameter(int nID)
		{
			string sXpath = string.Format("EventTemplates/EventTemplate[@ID='{0}']", nID);
			XmlNode nodeEvent = _xmlRoot.SelectSingleNode(sXpath);
			// A missing template or parameter gives an empty string, not null.
			if (nodeEvent == null || nodeEvent.Attributes == null)
				return string.Empty;

			XmlNode nodeParameter = nodeEvent.Attributes.GetNamedItem(ResXML.PARAMETER);

			if (nodeParameter == null)
				return string.Empty;

			return nodeParameter.Value;
		}

		/// <summary>
		/// Return a specific event ID by name
		/// </summary>
		/// <param name="sEventName"></param>
		/// <returns></returns>
		public int GetEventIDFromName(string sEventName)
		{
			string sXpath = string.Format("EventTemplates/EventTemplate[@Name='{0}']", sEventName);
			XmlNode nodeEvent = _xmlRoot.SelectSingleNode(sXpath);
			// Zero means "not found", so an event whose ID is really 0 cannot be told apart from a
			// missing one.
			if (nodeEvent == null || nodeEvent.Attributes == null)
				return 0;

			XmlNode nodeID = nodeEvent.Attributes.GetNamedItem(ResXML.ID);

			if (nodeID == null)
				return 0;

			return JVConvert.toInt(nodeID.Value);
		}

		/// <summary>
		/// Get all events for current platform
		/// </summary>
		/// <returns>List with events</returns>
		public List<JVEventTemplate> GetEvents()
		{
			List<JVEventTemplate> listEvents = new List<JVEventTemplate>();

			string sXpath = "EventTemplates/EventTemplate";
			XmlNodeList nodes = _xmlRoot.SelectNodes(sXpath);
			if (nodes == null || nodes.Count < 1)
				return listEvents;

			foreach (XmlNode node in nodes)
			{
				listEvents.Add(new JVEventTemplate(node));
			}

			return listEvents;
		}

		/// <summary>
		/// Get all events for current object type
		/// </summary>
		/// <param name="sObjectTypeName">Objet type name (not display name)</param>
		/// <returns>List with XmlElement objects</returns>
		public List<XmlElement> GetEventsForObject(string sObjectTypeName)
		{
			List<XmlElement> listEvents = new List<XmlElement>();

			if (string.IsNullOrEmpty(sObjectTypeName))
				return listEvents;

			string sXpath = string.Format("Components/Component[@Name='" + sObjectTypeName + "']/Events/Event");
			XmlNodeList nodes = _xmlRoot.SelectNodes(sXpath);
			if (nodes == null || nodes.Count < 1)
				return listEvents;

			foreach (XmlNode node in nodes)
			{
				string sID = ((XmlElement)node).GetAttribute("ID");
				if (!string.IsNullOrEmpty(sID))
				{
					// Each event ID of the component is looked up in the shared EventTemplates.
					// IDs with no template are skipped silently.
					string sXpathID = string.Format("EventTemplates/EventTemplate[@ID='" + sID + "']");
					XmlElement nodeEvent = _xmlRoot.SelectSingleNode(sXpathID) as XmlElement;
					if (nodeEvent != null)
						listEvents.Add(nodeEvent);
				}
			}

			return listEvents;
		}
		#endregion DataBase - Events

		public bool GetAttribute(string szXPath, string szName, out string value)
		{
			value = string.Empty;

			if (_xmlDoc == null || _xmlRoot == null)
				return false;

			if (string.IsNullOrEmpty(szName))
				return false;

			// An empty path means the attribute is read from the root element. A missing attribute
			// still returns true.
			if (string.IsNullOrEmpty(szXPath))
			{
				value = XmlUtils.GetXmlNodeAttribute(_xmlRoot, szName);
				return true;
			}

			// This query runs on the document, not the root, so relative paths start at the
			// document node. The callers below use descendant:: for that reason.
			XmlNode xmlNode = _xmlDoc.SelectSingleNode(szXPath);
			if (xmlNode == null)
				return false;

			//XPath that don't exists will run into exception!
			value = XmlUtils.GetXmlNodeAttribute(xmlNode, szName);
			return true;
		}

		#region DataBase - KeyCodes

		#region Members
		/// <summary>
		/// These caches belong to each instance, so every platform template fills its own lists on
		/// the first call to GetKeyCodes or GetKeyFlags.
		/// </summary>
		private List<JVKeyCode> _keyCodes = null;
		private List<JVKeyFlag> _keyFlags = null;
		#endregion Members

		#region KeyCodes and Flags
		/// <summary>
		/// Returns all supported KeyCodes of current platform template
		/// </summary>
		/// <returns>List with key codes</returns>
		public List<JVKeyCode> GetKeyCodes()
		{
			if (_keyCodes != null)
				return _keyCodes;

			// The list is assigned before it is filled, so a later call returns the cached list
			// even if this fill stopped early.
			_keyCodes = new List<JVKeyCode>();

			XmlNodeList nodes = _xmlRoot.SelectNodes("KeyCodes/Table1/KeyCode");
			if (nodes == null)
				return _keyCodes;
			foreach (XmlNode node in nodes)
			{
				// Table1 entries are plain keys (false) and Table2 entries are Fn keys (true). The
				// order matters because the lookups take the first match.
				JVKeyCode keyCode = new JVKeyCode(false, node as XmlElement);
				_keyCodes.Add(keyCode);
			}

			nodes = _xmlRoot.SelectNodes("KeyCodes/Table2/KeyCode");
			if (nodes == null)
				return _keyCodes;
			foreach (XmlNode node in nodes)
			{
				JVKeyCode keyCode = new JVKeyCode(true, node as XmlElement);
				_keyCodes.Add(keyCode);
			}

			return _keyCodes;
		}

		/// <summary>
		/// Returns all supported KeyFlags of current platform
		/// </summary>
		/// <returns>List with key flags</returns>
		public List<JVKeyFlag> GetKeyFlags()
		{
			if (_keyFlags != null)
				return _keyFlags;

			_keyFlags = new List<JVKeyFlag>();

			XmlNodeList nodes = _xmlRoot.SelectNodes("KeyCodes/KeyFlags/KeyFlag");
			if (nodes == null)
				return _keyFlags;
			foreach (XmlNode node in nodes)
			{
				JVKeyFlag flag = new JVKeyFlag(node as XmlElement);
				_keyFlags.Add(flag);
			}

			return _keyFlags;
		}

		/// <summary>
		/// Find key code by key name
		/// </summary>
		/// <param name="sKeyCodeName">Key code name</param>
		/// <param name="nKeyFlags">Key flag</param>
		/// <returns>JVKeyCode object or NULL</returns>
		public JVKeyCode FindKeyCodeByKeyName(string sKeyCodeName, int nKeyFlag)
		{
			List<JVKeyCode> keyCodes = this.GetKeyCodes();
			if (keyCodes == null || keyCodes.Count < 1)
				return null;

			if (IsFnFlag(nKeyFlag))
			{
				foreach (JVKeyCode keyCode in keyCodes)
				{
					if (keyCode.IsFnFlag && keyCode.Name.Equals(sKeyCodeName, StringComparison.OrdinalIgnoreCase))
						return keyCode;
				}
			}
			else
			{
				foreach (JVKeyCode keyCode in keyCodes)
				{
					if (!keyCode.IsFnFlag && keyCode.Name.Equals(sKeyCodeName, StringComparison.OrdinalIgnoreCase))
						return keyCode;
				}
			}

			return null;
		}

		/// <summary>
		/// Find key flag by key name
		/// </summary>
		/// <param name="sKeyFlagName">Key flag name</param>
		/// <returns>JVKeyFlag object or NULL</returns>
		public JVKeyFlag FindKeyFlagByName(string sKeyFlagName)
		{
			List<JVKeyFlag> keyFlags = this.GetKeyFlags();
			if (keyFlags == null || keyFlags.Count < 1)
				return null;

			foreach (JVKeyFlag keyFlag in keyFlags)
			{
				if (keyFlag.Name.Equals(sKeyFlagName, StringComparison.OrdinalIgnoreCase))
					return keyFlag;
			}

			return null;
		}

		/// <summary>
		/// Determine if key is FN key
		/// </summary>
		/// <param name="nFlags">Key flag value</param>
		/// <returns>True, if key is FN key, otherwise false.</returns>
		public static bool IsFnFlag(int nFlags)
		{
			// Bit 3 (value 8) of the flag word marks the Fn modifier; other bits are ignored, so a
			// flag of 9 (Fn and Shift) still counts as Fn.
			return ((nFlags & 8) == 8);
		}

		/// <summary>
		/// Determine if key is SHIFT key
		/// </summary>
		/// <param name="nFlags">Key flag value</param>
		/// <returns>True, if key is SHIFT key, otherwise false.</returns>
		public static bool IsShiftFlag(int nFlags)
		{
			// Bit 0 (value 1) marks Shift. Callers test Fn first, so a flag of 9 is shown as Fn,
			// never as Shift.
			return ((nFlags & 1) == 1);
		}
		#endregion KeyCodes and Flags

		#region Helpers
		/// <summary>
		/// Convert key code to string
		/// </summary>
		/// <param name="platform"></param>
		/// <param name="nHotKey">Key value</param>
		/// <returns>Key name</returns>
		public static string FromKeyCodeToName(PlatformType platform, int nHotKey)
		{
			JVPlatformTemplate platformTemplate = JVPlatformMgr.GetPlatformTemplate(platform);
			if (platformTemplate == null)
				return string.Empty;

			// A hotkey packs the key code in the low half and the flags in the high half. For
			// example, flag 8 with code 0x7B gives 0x0008007B, which splits to High = 8 and Low =
			// 0x7B.
			InHiLoUnion hiLo = new InHiLoUnion();
			hiLo.Number = (uint)nHotKey;

			int nValue = hiLo.Low;
			int nFlag = hiLo.High;

			List<JVKeyCode> keyCodes = platformTemplate.GetKeyCodes();
			List<JVKeyFlag> keyFlags = platformTemplate.GetKeyFlags();
			if (keyCodes == null || keyFlags == null)
				return "Error!";

			string sFlag = string.Empty;
			string sCode = string.Empty;

			// Only one modifier name is shown, and Fn wins over Shift, so other flag bits never
			// reach the text.
			if (IsFnFlag(nFlag))
				sFlag = "Fn";
			else if (IsShiftFlag(nFlag))
				sFlag = "Shift";

			//Find Code
			if (IsFnFlag(nFlag))
			{
				foreach (JVKeyCode code in keyCodes)
				{
					if (code.IsFnFlag && code.Value == nValue)
					{
						sCode = code.Name;
						break;
					}
				}
			}
			else
			{
				foreach (JVKeyCode code in keyCodes)
				{
					if (!code.IsFnFlag && code.Value == nValue)
					{
						sCode = code.Name;
						break;
					}
				}
			}

			if (!string.IsNullOrEmpty(sCode))
			{
				if (string.IsNullOrEmpty(sFlag))
					return sCode;
				else
					return sFlag + " + " + sCode;
			}

			// If no key matches the low half, the result is "None" even when a flag bit was set.
			return "None";
		}

		/// <summary>
		/// Split full hotkey like [Fn+F12] to key name [F12] and key flags [Fn]
		/// </summary>
		/// <param name="sHotkey">A hotkey like [Fn+F12]</param>
		/// <param name="sKeyCodeName">Return key name</param>
		/// <param name="sKeyFlagName">Return key flags</param>
		/// <returns>True = ok, otherwise false</returns>
		public static bool SplitHotkey(string sHotkey, out string sKeyCodeName, out string sKeyFlagName)
		{
			sKeyCodeName = "None";
			sKeyFlagName = "None";

			if (string.IsNullOrEmpty(sHotkey))
				return false;

			// This strips the optional brackets, so "[Fn+F12]" and "Fn+F12" give the same parts.
			sHotkey = sHotkey.TrimStart(new Char[] { '[' });
			sHotkey = sHotkey.TrimEnd(new Char[] { ']' });

			// Empty pieces are dropped, so "Fn++F12" still splits into two parts. Any part after
			// the second is ignored.
			string[] parts = sHotkey.Split(new Char[] { '+' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length < 1)
				return false;

			if (parts.Length == 1)
				sKeyCodeName = parts[0].Trim();
			else if (parts.Length > 1)
			{
				// With two or more parts, the first part is the modifier and the second is the
				// key. For example, "Fn + F12" gives flag "Fn" and key "F12".
				sKeyFlagName = parts[0].Trim();
				sKeyCodeName = parts[1].Trim();
			}

			if (string.IsNullOrEmpty(sKeyFlagName))
				sKeyFlagName = "None";

			if (string.IsNullOrEmpty(sKeyCodeName))
				sKeyCodeName = "None";

			return true;
		}

		/// <summary>
		/// Create a full hotkey string format
		/// </summary>
		/// <param name="sKeyCodeName">Key code name e.g F12</param>
		/// <param name="sKeyFlagName">Key flag name e.g Fn</param>
		/// <returns>Hotkey string like Fn + F12</returns>
		public static string CreateHotkeyString(string sKeyCodeName, string sKeyFlagName)
		{
			//Hotkey specified?
			if (string.IsNullOrEmpty(sKeyCodeName) || sKeyCodeName.Equals("None", StringComparison.OrdinalIgnoreCase))
				return "None";

			if (!string.IsNullOrEmpty(sKeyFlagName) && !sKeyFlagName.Equals("None", StringComparison.OrdinalIgnoreCase))
				return sKeyFlagName + " + " + sKeyCodeName;

			return sKeyCodeName;
		}

		/// <summary>
		/// Convert key name to value
		/// </summary>
		/// <param name="platform"></param>
		/// <param name="sHotkey">Full hotkey name like [Fn+F12]</param>
		/// <returns>Key value</returns>
		public static int FromNameToKeyCode(PlatformType platform, string sHotkey)
		{
			JVPlatformTemplate platformTemplate = JVPlatformMgr.GetPlatformTemplate(platform);
			if (platformTemplate == null)
				return 0;

			string sKeyCodeName, sKeyFlagName;
			if (!SplitHotkey(sHotkey, out sKeyCodeName, out sKeyFlagName))
				return 0;

			// SplitHotkey turns a missing modifier into "None", so the template must define a
			// KeyFlag named "None" for plain keys to convert. Without it, the result is 0.
			JVKeyFlag keyflag = platformTemplate.FindKeyFlagByName(sKeyFlagName);
			if (keyflag == null || !keyflag.IsValid)
				return 0;

			// The Fn bit of the chosen flag decides whether an Fn key or a plain key is matched.
			JVKeyCode keyCode = platformTemplate.FindKeyCodeByKeyName(sKeyCodeName, keyflag.Value);
			if (keyCode == null || !keyCode.IsValid)
				return 0;

			// This is the reverse of the split done in FromKeyCodeToName: the code goes in the low
			// 16 bits and the flag in the high 16 bits. The cast to UInt16 keeps only the low 16
			// bits of each value.
			InHiLoUnion hiLo = new InHiLoUnion();
			hiLo.Low = (UInt16)keyCode.Value;
			hiLo.High = (UInt16)keyflag.Value;
			// The key's own extra flag bits are OR-ed into the flag half. A code read back from
			// this value can therefore carry bits that the flag name alone did not give.
			hiLo.High |= (UInt16)keyCode.AdditionalFlags;

			return (int)hiLo.Number;
		}

		/// <summary>
		/// Determine if a full hotkey string is valid
		/// </summary>
		/// <param name="sHotkey">A hotkey like [Fn+F12]</param>
		/// <returns>True, if key name and flag name is valid in current platform template.</returns>
		public static bool IsValidHotkeyName(PlatformType platform, string sHotkey)
		{
			JVPlatformTemplate platformTemplate = JVPlatformMgr.GetPlatformTemplate(platform);
			if (platformTemplate == null)
				return false;

			string sKeyCodeName, sKeyFlagName;
			if (!SplitHotkey(sHotkey, out sKeyCodeName, out sKeyFlagName))
				return false;

			JVKeyFlag keyflag = platformTemplate.FindKeyFlagByName(sKeyFlagName);
			if (keyflag == null || !keyflag.IsValid)
				return false;

			JVKeyCode keyCode = platformTemplate.FindKeyCodeByKeyName(sKeyCodeName, keyflag.Value);
			if (keyCode == null || !keyCode.IsValid)
				return false;

			return true;
		}


		/// <summary>
		/// To determine is key code value is valid
		/// </summary>
		/// <param name="platform"></param>
		/// <param name="nHotKey">Key code with key flags</param>
		/// <returns>True, if keycode and key flags are valid in current platform. Otherwise false.</returns>
		public static bool IsValidKeyCode(PlatformType platform, int nHotKey)
		{
			JVPlatformTemplate platformTemplate = JVPlatformMgr.GetPlatformTemplate(platform);
			if (platformTemplate == null)
				return false;

			InHiLoUnion hiLo = new InHiLoUnion();
			hiLo.Number = (uint)nHotKey;

			int nValue = hiLo.Low;
			int nFlag = hiLo.High;

			List<JVKeyCode> keyCodes = platformTemplate.GetKeyCodes();
			List<JVKeyFlag> keyFlags = platformTemplate.GetKeyFlags();
			if (keyCodes == null || keyFlags == null)
				return false;

			//Find Code
			if (IsFnFlag(nFlag))
			{
				foreach (JVKeyCode code in keyCodes)
				{
					if (code.IsFnFlag && code.Value == nValue)
						return true;
				}
			}
			else
			{
				foreach (JVKeyCode code in keyCodes)
				{
					if (!code.IsFnFlag && code.Value == nValue)
						return true;
				}
			}

			return false;
		}
		#endregion Helpers
		#endregion DataBase - KeyCodes

		#region DataBase - ObjectTemplates
		/// <summary>
		/// Returns Starting ID for object types
		/// </summary>
		/// <param name="type">Object type</param>
		/// <returns>Object ID</returns>
		public uint GetObjectStartID(ObjectType type)
		{
			string sXPath = string.Format("{0}/{1}/{2}[@{3}='{4}']",
				 ResXML.OBJECTTEMPLATES,
				 ResXML.ORDEROFAPPEARANCE,
				 ResXML.TEMPLATE,
				 ResXML.TYPENAME,
				 JVPlatformMgr.GetObjectTemplateTypeName(type)
				 );

			// Any missing document element or template gives 0, so 0 cannot be told apart from a
			// real start ID of 0.
			if (_xmlDoc.DocumentElement == null)
				return 0;

			XmlNode nodeObjOfAppearance = _xmlDoc.DocumentElement.SelectSingleNode(sXPath);
			if (nodeObjOfAppearance == null)
				return 0;

			//Get ID
			return JVConvert.ToUInt(XmlUtils.GetXmlNodeAttribute(nodeObjOfAppearance, ResXML.STARTID));
		}
		#endregion DataBase - ObjectTemplates

		#region DataBase - ExternMacroVars

		/// <summary>
		/// Returns the default value to a specific extern macro variable
		/// </summary>
		/// <param name="sName">Extern variable name</param>
		/// <returns>Default value as string</returns>
		public string GetExternVarDefaultValue(string sName)
		{
			try
			{
				// Any failure, such as a name with an apostrophe or a missing root, gives an empty
				// string, the same as an undefined variable.
				XmlNode nodeExtern = _xmlDoc.DocumentElement.SelectSingleNode("ExternMacroVars/Var[@Name='" + sName + "']");
				if (nodeExtern == null)
					return string.Empty;

				return nodeExtern.InnerText;
			}
			catch (Exception)
			{
			}

			return string.Empty;
		}

		#endregion DataBase - ExternMacroVars

		#region DataBase - EventTemplates
		private JVEventTemplates _eventTemplates = null;
		/// <summary>
		/// Get widget-set related event templates.
		/// </summary>
		public JVEventTemplates EventTemplates
		{
			get
			{
				if (_eventTemplates != null)
					return _eventTemplates;

				XmlNode etemplatesNode = XmlRoot.SelectSingleNode(ResXML.EVENTTEMPLATES);
				if (etemplatesNode != null)
				{
					// UseParameters is taken only if the attribute is present. Otherwise the
					// default (false) below applies.
					XmlAttribute attUseParams = etemplatesNode.Attributes[ResXML.USEPARAMETERS];
					if (attUseParams != null)
						_eventTemplates = new JVEventTemplates(JVConvert.toBool(attUseParams.Value, false));
				}

				if (_eventTemplates == null)
					_eventTemplates = new JVEventTemplates(false);

				XmlNodeList nodes = XmlRoot.SelectNodes(ResXML.EVENTTEMPLATES + "/" + ResXML.EVENTTEMPLATE);
				if (nodes == null)
					return _eventTemplates;

				foreach (XmlNode node in nodes)
				{
					JVEventTemplate eventTemplate = new JVEventTemplate();
					eventTemplate.Parse(node);

					//Note: Some platform have overlapping template events!
					//The first takes place, do not care for more...
					if (!_eventTemplates.EventTemplates.ContainsKey(eventTemplate.ID))
						_eventTemplates.EventTemplates.Add(eventTemplate.ID, eventTemplate);
				}

				return _eventTemplates;
			}
		}
		#endregion

		/// <summary>
		/// Number of decimals places for object positions.
		/// </summary>
		public int NumberOfDecimalplaceForPositions
		{
			get
			{
				if (GetAttribute("descendant::General/Feature[@Name=\"NumberOfDecimalplaceForPositions\"]", "Value", out var szValue))
					return JVConvert.toInt(szValue);

				// -1 means the feature is not defined, which is different from a defined value of
				// 0.
				return -1;
			}
		}

		public bool IsOpcUaClientEnabled
		{
			get
			{
            if (GetAttribute("descendant::General/Feature[@Name=\"OpcUaClient\"]", "Enabled", out var szValue))
               return JVConvert.toBool(szValue);

            return false;
         }
		}

   }
}
