using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.JetViewSystem.Platforms;

namespace Solnolia.Common.JetViewSystem.Display
{
	/// <summary>
	/// Static cache of display templates from each subfolder of the devices path, filled once on
	/// first use and shared for the process lifetime.
	/// </summary>
	public class JVDisplayTemplates
	{
		private static Dictionary<string, JVDisplayTemplate> _dictDisplayTemplateFullFileName2Display;
		private static List<JVDisplayTemplate> _listDisplays;

		/// <summary>
		/// Both collections are rebuilt together, so either being null triggers a full rescan; no
		/// lock guards this against concurrent first calls.
		/// </summary>
		private static void EnsureTemplatesLoaded()
		{
			if (_dictDisplayTemplateFullFileName2Display != null && _listDisplays != null)
			{
				return;
			}
			_dictDisplayTemplateFullFileName2Display = new Dictionary<string, JVDisplayTemplate>();
			_listDisplays = new List<JVDisplayTemplate>();
			string devicesPath = JVSpecialFolder.DevicesPath;
			DirectoryInfo directoryInfo = new DirectoryInfo(devicesPath);
			List<DirectoryInfo> list = new List<DirectoryInfo>(directoryInfo.GetDirectories());
			foreach (DirectoryInfo item in list)
			{
				List<FileInfo> list2 = new List<FileInfo>(item.GetFiles("*.xml"));
				foreach (FileInfo item2 in list2)
				{
					// Any file that fails to load, including a second add under the same full
					// name, is skipped silently, so the list may be shorter than the file count.
					try
					{
						JVDisplayTemplate jVDisplayTemplate = new JVDisplayTemplate();
						jVDisplayTemplate.Load(item2.FullName);
						// The dictionary add runs before the list add, so a template that throws
						// here never reaches the list and the two stay in step.
						_dictDisplayTemplateFullFileName2Display.Add(item2.FullName, jVDisplayTemplate);
						_listDisplays.Add(jVDisplayTemplate);
					}
					catch (Exception)
					{
					}
				}
			}
			// Sorted by name so Items and the first-match lookup below see a stable order.
			_listDisplays.Sort(new DisplayComparer());
		}

		public static List<JVDisplayTemplate> Items
		{
			get
			{
				EnsureTemplatesLoaded();
				return _listDisplays;
			}
		}

		/// <summary>
		/// Returns the first match in name order; with duplicate IDs later templates are never
		/// returned.
		/// </summary>
		public static bool TryGetTemplateByServiceID_RelativePath(string serviceID_RelativePath, out JVDisplayTemplate displayTemplate)
		{
			EnsureTemplatesLoaded();
			displayTemplate = null;
			foreach (JVDisplayTemplate list_Display in _listDisplays)
			{
				if (list_Display.ServiceID_RelativePath == serviceID_RelativePath)
				{
					displayTemplate = list_Display;
					break;
				}
			}
			return displayTemplate != null;
		}

		/// <summary>
		/// Direct matches come first, then templates of compatible platforms in the order
		/// CompatiblePlatforms returns, each template once. Result follows dictionary order, not
		/// the sorted name order.
		/// </summary>
		public static List<JVDisplayTemplate> GetAvailableDisplays(PlatformType platform, bool bAddCompatiblePlatformDisplay)
		{
			EnsureTemplatesLoaded();
			List<JVDisplayTemplate> list = new List<JVDisplayTemplate>();
			foreach (JVDisplayTemplate value in _dictDisplayTemplateFullFileName2Display.Values)
			{
				if (value.SupportedPlatformTypes.Contains(platform) && !list.Contains(value))
				{
					list.Add(value);
				}
			}
			if (bAddCompatiblePlatformDisplay)
			{
				List<PlatformType> list2 = JVPlatformMgr.CompatiblePlatforms(platform);
				foreach (PlatformType item in list2)
				{
					foreach (JVDisplayTemplate value2 in _dictDisplayTemplateFullFileName2Display.Values)
					{
						if (value2.SupportedPlatformTypes.Contains(item) && !list.Contains(value2))
						{
							list.Add(value2);
						}
					}
				}
			}
			return list;
		}

		private static bool TryGetDisplayTemplate(string FullFileName, out JVDisplayTemplate template)
		{
			EnsureTemplatesLoaded();
			return _dictDisplayTemplateFullFileName2Display.TryGetValue(FullFileName, out template);
		}

	}
}
