/*
 * Loads display templates on first use from XML files in the device folders and caches them in two
 * static collections: a map keyed by full file path and a list sorted by name. Every lookup
 * triggers loading first, and the cache is never refreshed afterwards. Files that fail to load are
 * skipped without notice. Templates can be found by relative service ID or by platform, optionally
 * including templates of compatible platforms.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.JetViewSystem.Platforms;

namespace Solnolia.Common.JetViewSystem.Display
{
	public class JVDisplayTemplates
	{
		private static Dictionary<string, JVDisplayTemplate> _dictDisplayTemplateFullFileName2Display;
		private static List<JVDisplayTemplate> _listDisplays;

		private static void EnsureTemplatesLoaded()
		{
			// Both collections are created before scanning starts. Once any call has begun
			// loading, later calls skip the scan even if it threw.
			if (_dictDisplayTemplateFullFileName2Display != null && _listDisplays != null)
			{
				return;
			}
			_dictDisplayTemplateFullFileName2Display = new Dictionary<string, JVDisplayTemplate>();
			_listDisplays = new List<JVDisplayTemplate>();
			string devicesPath = JVSpecialFolder.DevicesPath;
			DirectoryInfo directoryInfo = new DirectoryInfo(devicesPath);
			// Only direct subfolders of the devices folder are searched. XML files in the devices
			// folder itself or in deeper levels are not read.
			List<DirectoryInfo> deviceDirectories = new List<DirectoryInfo>(directoryInfo.GetDirectories());
			foreach (DirectoryInfo deviceDirectory in deviceDirectories)
			{
				List<FileInfo> templateFiles = new List<FileInfo>(deviceDirectory.GetFiles("*.xml"));
				foreach (FileInfo templateFile in templateFiles)
				{
					// Load runs before either Add, so a file that fails to load ends up in neither
					// collection.
					try
					{
						JVDisplayTemplate jVDisplayTemplate = new JVDisplayTemplate();
						jVDisplayTemplate.Load(templateFile.FullName);
						_dictDisplayTemplateFullFileName2Display.Add(templateFile.FullName, jVDisplayTemplate);
						_listDisplays.Add(jVDisplayTemplate);
					}
					catch (Exception)
					{
					}
				}
			}
			// This ordinal name sort sets the order of Items and which template the service ID
			// lookup finds first.
			_listDisplays.Sort(new DisplayComparer());
		}

		public static List<JVDisplayTemplate> Items
		{
			get
			{
				EnsureTemplatesLoaded();
				// Returns the cached list itself, so changes made by callers affect all later
				// lookups.
				return _listDisplays;
			}
		}

		public static bool TryGetTemplateByServiceID_RelativePath(string serviceID_RelativePath, out JVDisplayTemplate displayTemplate)
		{
			EnsureTemplatesLoaded();
			displayTemplate = null;
			// The first match in name order wins. If nothing matches, the method returns false
			// with a null template.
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

		public static List<JVDisplayTemplate> GetAvailableDisplays(PlatformType platform, bool bAddCompatiblePlatformDisplay)
		{
			EnsureTemplatesLoaded();
			List<JVDisplayTemplate> displays = new List<JVDisplayTemplate>();
			// Iterates the map rather than the sorted list, so the result is not in name order.
			// Templates for the requested platform come before those of compatible platforms.
			foreach (JVDisplayTemplate displayTemplate in _dictDisplayTemplateFullFileName2Display.Values)
			{
				if (displayTemplate.SupportedPlatformTypes.Contains(platform) && !displays.Contains(displayTemplate))
				{
					displays.Add(displayTemplate);
				}
			}
			if (bAddCompatiblePlatformDisplay)
			{
				List<PlatformType> compatiblePlatforms = JVPlatformMgr.CompatiblePlatforms(platform);
				foreach (PlatformType compatiblePlatform in compatiblePlatforms)
				{
					foreach (JVDisplayTemplate compatibleDisplayTemplate in _dictDisplayTemplateFullFileName2Display.Values)
					{
						// The Contains check means a template that supports several compatible
						// platforms is added only once.
						if (compatibleDisplayTemplate.SupportedPlatformTypes.Contains(compatiblePlatform) && !displays.Contains(compatibleDisplayTemplate))
						{
							displays.Add(compatibleDisplayTemplate);
						}
					}
				}
			}
			return displays;
		}

		/// <summary>
		/// Matches by exact full path, with case-sensitive string keys.
		/// </summary>
		private static bool TryGetDisplayTemplate(string FullFileName, out JVDisplayTemplate template)
		{
			EnsureTemplatesLoaded();
			return _dictDisplayTemplateFullFileName2Display.TryGetValue(FullFileName, out template);
		}

	}
}
