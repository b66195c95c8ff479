///////////////////////////////////////////////////////////////////////////////////////////////////
// Common/Contracts/Environment/JVEnvironment.cs
//
// summary:	Implements the jv environment class
///////////////////////////////////////////////////////////////////////////////////////////////////
using Solnolia.Common.Contracts.Enum;
using System;

namespace Solnolia.Common.Contracts.Environment
{
	/// <summary>	A jv environment. </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class JVEnvironment
    {
		/// <summary>	Configuration of the application. </summary>
		private static EnumAppConfig _appConfig = EnumAppConfig.unknown;

		/// <summary>	True if this object is demo. </summary>
		private static bool _isDemo = true;

		/// <summary>	The maximum number objects in demo mode constant. </summary>
		private const int MaxNumberOfObjectsInDemoModeConst = 40;

		/// <summary>	True if this object layout was reseted. </summary>
		public static bool LayoutWasReseted = false;

		#region AppInfo

		/// <summary>	Gets or sets the configuration of the application. </summary>
		///
		/// <value>	The application configuration.</value>
		public static EnumAppConfig AppConfig
        {
            get { return _appConfig; }
            set { _appConfig = value; }
        }

		/// <summary>	Gets a value indicating whether this object is jet view soft. </summary>
		///
		/// <value>	True if this object is jet view soft, false if not.</value>
		public static bool IsJetViewSoft
        {
            // Each edition check accepts both its debug and its release configuration. Before
            // AppConfig is set, it is unknown and all of these return false.
            get { return _appConfig == EnumAppConfig.JVSDebug || _appConfig == EnumAppConfig.JVSRelease; }
        }

		/// <summary>	Gets a value indicating whether this object is ISO designer. </summary>
		///
		/// <value>	True if this object is ISO designer, false if not.</value>
		public static bool IsISODesigner
        {
            get { return _appConfig == EnumAppConfig.ISODebug || _appConfig == EnumAppConfig.ISORelease; }
        }

		/// <summary>	Gets a value indicating whether this object is bview. </summary>
		///
		/// <value>	True if this object is bview, false if not.</value>
		public static bool IsBview
        {
            get { return _appConfig == EnumAppConfig.BviewDebug || _appConfig == EnumAppConfig.BviewRelease; }
        }

		/// <summary>	Gets a value indicating whether this object is veltanix. </summary>
		///
		/// <value>	True if this object is veltanix, false if not.</value>
		public static bool IsVeltanix
        {
            get { return _appConfig == EnumAppConfig.VeltanixDebug || _appConfig == EnumAppConfig.VeltanixRelease; }
        }

		/// <summary>	Gets a value indicating whether this object is unit test. </summary>
		///
		/// <value>	True if this object is unit test, false if not.</value>
		public static bool IsUnitTest
        {
            get { return _appConfig == EnumAppConfig.UnitTest; }
        }

		/// <summary>	Gets the name of the application. </summary>
		///
		/// <value>	The name of the application.</value>
		public static string AppName
        {
            get { return "JetViewSoft"; }
        }

		/// <summary>	Gets the full pathname of the registry file. </summary>
		///
		/// <value>	The full pathname of the registry file.</value>
		public static string RegistryPath
        {
            get
            {
                return @"Obdenor Automation\JetWeb\1.0" + '\\' +
                       @"JetViewSoft" + '\\' +
                       ProductVersionForRegistry;
            }
        }

		/// <summary>	Registry path with section. </summary>
		///
		/// <param name="registrySection">	The registry section.</param>
		///
		/// <returns>	The required path (if section not empty the suffix). </returns>
		public static string RegistryPathWithSection(string registrySection)
        {
            // An empty section gives the relative path. A non-empty section is also prefixed with
            // SOFTWARE, so the two results have different roots.
            if (string.IsNullOrEmpty(registrySection))
            {
                return RegistryPath;
            }

            return @"SOFTWARE" + '\\' +
                   RegistryPath + '\\' +
                   @"" + registrySection;
        }

		/// <summary>	Gets a version information for registries. </summary>
		///
		/// <value>	Information describing the product version for the registry.</value>
		public static string ProductVersionForRegistry
        {
            get { return Solnolia.Common.Contracts.ProductVersionInfo.ProductInfo.Current.Version.ToString(3); }
        }

		/// <summary>	Builds product version for registry. </summary>
		///
		/// <param name="version">	The version.</param>
		///
		/// <returns>	A string representation of the registry product version.</returns>
		public static string BuildProductVersionForRegistry(Version version)
        {
            return version.ToString(3);
        }

		/// <summary>	Gets the user application data directory. </summary>
		///
		/// <value>	The user application data directory.</value>
		public static System.IO.DirectoryInfo UserAppDataDirectory
        {
            get { return GetUserAppDataDirectory(Solnolia.Common.Contracts.ProductVersionInfo.ProductInfo.Current, true); }
        }

		/// <summary>	Gets the user application data directory. </summary>
		///
		/// <param name="version">			 	The version.</param>
		/// <param name="createIfNotExist">	True to create if not exist.</param>
		///
		/// <returns>	The user application data directory.</returns>
		private static System.IO.DirectoryInfo GetUserAppDataDirectory(Solnolia.Common.Contracts.ProductVersionInfo.ProductInfo version, bool createIfNotExist)
        {
            if (version == null)
            {
                return null;
            }

            string appData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);

            // For example, version 5.2.1 of a product gives "%APPDATA%\<Name>\5.2.1".
            var dirName = appData +
                          System.IO.Path.DirectorySeparatorChar +
                          version.Name +
                          System.IO.Path.DirectorySeparatorChar +
                          version.VersionString(3);

            System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(dirName);
            // The non-short-circuit & has the same result here, since both sides are plain
            // booleans.
            if (!di.Exists & createIfNotExist)
            {
                di.Create();
            }

            return di;
        }

		/// <summary>	Gets or sets the actual folder. </summary>
		///
		/// <value>	The actual folder.</value>
		public static string ActualFolder { get; set; }

		/// <summary>	Gets or sets a value indicating whether this object is actual folder restricted to project folder. </summary>
		///
		/// <value>	True if this object is actual folder restricted to project folder, false if not.</value>
		public static bool IsActualFolderRestrictedToProjectFolder { get; set; }

        /// <summary>	Application layout full file name. </summary>
		///
		/// <value>	Filename of the application layout full.</value>
		public static string ApplikationLayoutFullFileName
        {
            get
            {
                return System.IO.Path.Combine(UserAppDataDirectory.FullName, AppName + Solnolia.Common.Contracts.Resources.ResFile.EXT_LAY);
            }
        }

        #endregion AppInfo

		/// <summary>	Check and copy best registry version. </summary>
		///
		/// <returns>	<c>true</c> if and copy best registry version succeeded, <c>false</c> if not.</returns>
		public static bool CheckAndCopyBestRegistryVersion()
        {
            Version beatestVersion;
            // The best version is the nearest older one whose settings exist. When nothing is
            // found, it is the current version.
            if (!TryGetBestProductVersion(out beatestVersion))
            {
                return false;
            }

            // When the best version is the current one, there is nothing to carry over.
            if (BuildProductVersionForRegistry(beatestVersion) == ProductVersionForRegistry)
            {
                return false;
            }

            string keyName = string.Concat(Solnolia.Common.Contracts.RegistryUtils.RegistryUtils.RegistryEntryBase,
                System.IO.Path.DirectorySeparatorChar, AppName);
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(keyName, true);
            if (key == null)
            {
                return false;
            }

            Solnolia.Common.Contracts.RegistryUtils.RegistryUtils registryUtils = new Solnolia.Common.Contracts.RegistryUtils.RegistryUtils();
            // The older key is copied into the key for the current version before incompatible
            // entries are removed from that copy.
            var retVal = registryUtils.CopyKey(key, BuildProductVersionForRegistry(beatestVersion),
                                               BuildProductVersionForRegistry(Solnolia.Common.Contracts.ProductVersionInfo.ProductInfo.Current.Version));

            // This step must follow the copy, because it deletes entries from the current
            // version's key.
            RemoveVersionIncompatibleRegistryKeys(beatestVersion);

            var beatestUserDir = GetUserAppDataDirectory(new Solnolia.Common.Contracts.ProductVersionInfo.ProductInfo(beatestVersion, AppName), false);
            // User files are copied only if the old folder exists and the new one did not already
            // exist.
            if (!beatestUserDir.Exists)
            {
                return retVal;
            }

            // Passing false does not create the folder, so the check below finds it existing only
            // if it was already there.
            var actualUserDir = GetUserAppDataDirectory(Solnolia.Common.Contracts.ProductVersionInfo.ProductInfo.Current, false);
            if (actualUserDir.Exists)
            {
                return retVal;
            }

            try
            {
                Solnolia.Common.Contracts.FileUtils.JetFileUtils.CopyDirectoryRecursive(beatestUserDir.FullName, actualUserDir.FullName, true);
            }
            catch (Exception)
            {
            }

            return retVal;
        }

		/// <summary>	Attempts to get a product version. </summary>
		///
		/// <param name="bestVersion">	[out] The best version.</param>
		///
		/// <returns>	True if it succeeds, false if it fails.</returns>
        private static bool TryGetBestProductVersion(out Version bestVersion)
        {
            if (string.IsNullOrEmpty(AppName))
            {
                bestVersion = null;
                return false;
            }

            Microsoft.Win32.RegistryKey oRoot = Microsoft.Win32.Registry.CurrentUser;
            var strBaseKeyName = Solnolia.Common.Contracts.RegistryUtils.RegistryUtils.RegistryEntryBase +
                System.IO.Path.DirectorySeparatorChar + AppName;

            Microsoft.Win32.RegistryKey baseKey = oRoot.OpenSubKey(strBaseKeyName);
            if (baseKey == null)
            {
                // When there is no base key, the current version is reported as success, and the
                // caller then stops because the versions match.
                bestVersion = Solnolia.Common.Contracts.ProductVersionInfo.ProductInfo.Current.Version;
                return true;
            }

            var actVersion = Solnolia.Common.Contracts.ProductVersionInfo.ProductInfo.Current.Version;

            int majorStart = actVersion.Major;
            int minorStart = actVersion.Minor;
            int buildStart = actVersion.Build;

            // The search runs downward from the current major.minor.build and includes the current
            // version itself. Major 0 is never tried.
            for (int major = majorStart; major > 0; major--)
            {
                for (int minor = minorStart; minor >= 0; minor--)
                {
                    for (int build = buildStart; build >= 0; build--)
                    {
                        Version version = new Version(major, minor, build);
                        string strEntryName = BuildProductVersionForRegistry(version);
                        if (baseKey.OpenSubKey(strEntryName) != null)
                        {
                            bestVersion = version;
                            return true;
                        }
                    }
                    // After the first pass, lower builds and minors are searched only from 19 down
                    // to 0. For example, 5.2.3 tries 5.2.3 to 5.2.0, then 5.1.19 to 5.1.0, and so
                    // on.
                    buildStart = 19;
                }
                minorStart = 19;
            }

            bestVersion = Solnolia.Common.Contracts.ProductVersionInfo.ProductInfo.Current.Version;

            return true;
        }

		/// <summary>	Removes the version incompatible registry keys described by copiedVersion. </summary>
		///
		/// <param name="copiedVersion">	The version.</param>
		private static void RemoveVersionIncompatibleRegistryKeys(Version copiedVersion)
        {
            // This only applies in the ISO designer edition when settings were copied from a
            // version below 5.2.0.
            if (IsISODesigner && copiedVersion < Version.Parse("5.2.0"))
            {
                // Versions before 5.2.0 hold incompatible entries for the MFC toolbar buttons.
                Solnolia.Common.Contracts.RegistryUtils.RegistryUtils.DeleteAllMfcToolbarEntriesFromActualVersionEntry();
            }
        }

		/// <summary>	Event queue for all listeners interested in ShuttingDownSet events. </summary>
		public static event EventHandler<EventArgs> ShuttingDownSet;

		/// <summary>	Gets a value indicating whether this object is shutting down. </summary>
		///
		/// <value>	True if this object is shutting down, false if not.</value>
		public static bool IsShuttingDown { get; private set; }

		/// <summary>	Sets whether the object is shutting down. </summary>
		public static void SetIsShuttingDown()
        {
            // The flag is set before the handlers run, so they already see IsShuttingDown as true.
            // It can never be reset.
            IsShuttingDown = true;
            if (ShuttingDownSet != null)
            {
                // The sender is null because this is a static event.
                ShuttingDownSet(null, new EventArgs());
            }
        }

		/// <summary>	Event queue for all listeners interested in DemoStateChanged events. </summary>
		public static event EventHandler<EventArgs> DemoStateChanged;

		/// <summary>	Gets or sets a value indicating whether this object is demo. </summary>
		///
		/// <value>	True if this object is demo, false if not.</value>
		public static bool IsDemo
        {
            get { return _isDemo; }
            internal set
            {
                // Setting the same value again does not raise DemoStateChanged.
                if (_isDemo == value)
                {
                    return;
                }
                _isDemo = value;
                if (DemoStateChanged != null)
                {
                    DemoStateChanged(null, new EventArgs());
                }
            }
        }

		/// <summary>	Gets the maximum number of objects in demo mode. </summary>
		///
		/// <value>	The maximum number of objects in demo mode.</value>
		public static int MaxNumberOfObjectsInDemoMode
        {
            get
            {
                return MaxNumberOfObjectsInDemoModeConst;
            }
        }

		/// <summary>	Resets the layout. </summary>
		public static void ResetLayout()
        {
            try
            {
                // The flag is set even if the delete fails later. A failed delete is swallowed.
                LayoutWasReseted = true;
                if (System.IO.File.Exists((ApplikationLayoutFullFileName)))
                {
                    System.IO.File.Delete(ApplikationLayoutFullFileName);
                }
            }
            catch (Exception)
            {
            }
        }

		/// <summary>	Gets or sets a value indicating whether this object is compiling invisible. </summary>
		///
		/// <value>	True if this object is compiling invisible, false if not.</value>
		public static bool IsCompilingInvisible { get; internal set; } = false;
	}
}
