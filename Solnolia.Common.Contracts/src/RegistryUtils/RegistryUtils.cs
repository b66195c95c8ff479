/*
 * Maintains keys under HKEY_CURRENT_USER. It renames a key by copying its values and subkeys to a
 * new name and deleting the source, and it deletes keys. It also prunes timestamped temporary keys
 * older than a day, removes stored toolbar keys for the running version and reads the display
 * scaling factor. RenameKey relies on CopyKey, which walks the tree through the recursive
 * RecurseCopyKey. Key paths given as strings are resolved under the current user's hive.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;

using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Environment;
using Solnolia.Common.Contracts.Resources;

namespace Solnolia.Common.Contracts.RegistryUtils
{
    /// <summary>
    /// With ClassInterfaceType.None no class interface is generated, so COM clients reach the
    /// members only through the interfaces the class implements.
    /// </summary>
    [ComVisible(true), Guid("7B7465AC-B3DA-4C4C-B00F-D649018F3F94"), ClassInterface(ClassInterfaceType.None)]
    public class RegistryUtils : IRegistryUtils
    {
        private static RegistryUtils _instance;

        /// <summary>
        /// Konstruktor 
        /// </summary>
        public RegistryUtils() { }

        /// <summary>
        /// Instance
        /// </summary>
        public static RegistryUtils Instance
        {
            get
            {
                // singleton pattern
                if (_instance == null)
                {
                    _instance = new RegistryUtils();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Returns true when the source key is absent, since nothing is done then. Returns false
        /// when both names match ignoring case, when the parent is missing, or on any exception.
        /// </summary>
        public bool RenameKey(string sParentKey, string sSubKeyFrom, string sSubKeyTo)
        {
            try
            {
                if (sSubKeyFrom.Equals(sSubKeyTo, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }

                RegistryKey rkParentKey = Registry.CurrentUser.OpenSubKey(sParentKey, true);
                if (rkParentKey == null)
                {
                    return false;
                }

                RegistryKey rkSubKeyFrom = rkParentKey.OpenSubKey(sSubKeyFrom);
                RegistryKey rkSubKeyTo = rkParentKey.OpenSubKey(sSubKeyTo);
                if (rkSubKeyFrom != null)
                {
                    // The target tree is removed first so the copy does not merge into old
                    // contents, and the source is deleted only after the copy reports success.
                    rkParentKey.DeleteSubKeyTree(sSubKeyTo, false);

                    if (!CopyKey(rkParentKey, sSubKeyFrom, sSubKeyTo))
                    {
                        return false;
                    }

                    rkParentKey.DeleteSubKeyTree(sSubKeyFrom);
                }

            }
            catch
            {
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Deletes only keys whose embedded creation time is at least 24 hours old. Keys that don't
        /// match the name pattern are left alone.
        /// </summary>
        public void ClearTemporaryJVSKeys(string sJetViewSoftKey, string sProductVersion)
        {
            RegistryKey rkJetViewSoft = Registry.CurrentUser.OpenSubKey(sJetViewSoftKey, true);
            if (rkJetViewSoft == null)
            {
                return;
            }

            // *** Delete all Entries where DateTime Difference is > 24 Hours
            foreach (string sSubKey in rkJetViewSoft.GetSubKeyNames())
            {
                // only keys with a date/time suffix
                int index = sSubKey.IndexOf('_');
                if (index >= 0)
                {
                    try
                    {
                        string ddmmyyyyhhmmss_ddmmyyyyhhmmss = sSubKey.Substring(index + 1);
                        if (string.IsNullOrEmpty(ddmmyyyyhhmmss_ddmmyyyyhhmmss.Trim()))
                        {
                            continue;
                        }

                        string[] ddmmyyyyhhmmssParts = ddmmyyyyhhmmss_ddmmyyyyhhmmss.Split('_');
                        // The text after the first underscore must split into exactly two parts,
                        // date then time. A name like Cache_A_ddMMyyyy_HHmmss yields three parts
                        // and is skipped.
                        if (ddmmyyyyhhmmssParts.Length != 2)
                        {
                            continue;
                        }

                        string ddmmyyyy = ddmmyyyyhhmmssParts[0];
                        string hhmmss = ddmmyyyyhhmmssParts[1];
                        // Day comes from characters 0-1, month from 2-3 and year from 4 onward,
                        // and the time fields are two characters each. Too-short text or an
                        // out-of-range field throws inside the try, and that key is skipped.
                        DateTime dtCreationTime = new DateTime(
                            JVConvert.toInt(ddmmyyyy.Substring(4)), JVConvert.toInt(ddmmyyyy.Substring(2, 2)), JVConvert.toInt(ddmmyyyy.Substring(0, 2)),
                            JVConvert.toInt(hhmmss.Substring(0, 2)), JVConvert.toInt(hhmmss.Substring(2, 2)), JVConvert.toInt(hhmmss.Substring(4, 2)));
                        if (DateTime.Now - dtCreationTime < new TimeSpan(1, 0, 0, 0))
                        {
                            continue;
                        }

                        // Deleting inside the loop is fine because GetSubKeyNames returned an
                        // array beforehand.
                        rkJetViewSoft.DeleteSubKeyTree(sSubKey, false);
                    }
                    catch
                    {
                        // ignore exception
                    }
                }
            }
        }

        /// <summary>
        /// Succeeds even when the subkey doesn't exist, because DeleteSubKeyTree is told not to
        /// throw for a missing key.
        /// </summary>
        public bool DeleteKey(string sParentKey, string sSubKey)
        {
            try
            {
                RegistryKey rkParentKey = Registry.CurrentUser.OpenSubKey(sParentKey, true);
                if (rkParentKey == null)
                {
                    return false;
                }

                rkParentKey.DeleteSubKeyTree(sSubKey, false);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates or opens newKeyName under the parent, so the parent must be open for writing,
        /// then fills it from the source. Equal names ignoring case return false, so a key is never
        /// copied onto itself.
        /// </summary>
        public bool CopyKey(RegistryKey parentKey, string keyNameToCopy, string newKeyName)
        {
            if (keyNameToCopy.Equals(newKeyName, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // Create new key
            RegistryKey rkNew = parentKey.CreateSubKey(newKeyName);
            RegistryKey rkSourceKey = parentKey.OpenSubKey(keyNameToCopy);

            // Copy Values and subkeys
            RecurseCopyKey(rkSourceKey, rkNew);

            return true;
        }

        /// <summary>
        /// Copies values with their original kinds so types such as DWORD or binary survive, then
        /// recurses depth-first into each subkey, creating its counterpart under the destination.
        /// </summary>
        private void RecurseCopyKey(RegistryKey sourceKey, RegistryKey destinationKey)
        {
            // copy all values
            foreach (string valueName in sourceKey.GetValueNames())
            {
                object objValue = sourceKey.GetValue(valueName);
                RegistryValueKind valKind = sourceKey.GetValueKind(valueName);
                destinationKey.SetValue(valueName, objValue, valKind);
            }

            // copy all subKeys by recursive call
            foreach (string subSourceKeyName in sourceKey.GetSubKeyNames())
            {
                RegistryKey subSourceKey = sourceKey.OpenSubKey(subSourceKeyName);
                RegistryKey subDestKey = destinationKey.CreateSubKey(subSourceKeyName);
                RecurseCopyKey(subSourceKey, subDestKey);
            }
        }
        
        /// <summary>
        /// base string of registry entry
        /// </summary>
        public static string RegistryEntryBase
        {
            get
            {
                return	"Software" + '\\' + @"Contoso Controls\JetWeb\1.0";

            }
        }

        internal static void DeleteAllMfcToolbarEntriesFromActualVersionEntry()
        {
            // The path is the base, the application name, the current version in registry form,
            // then the workspace key name, so only the running version's entries are touched.
            string sKeyPath = RegistryEntryBase + '\\' + JVEnvironment.AppName + '\\' +
                              JVEnvironment.BuildProductVersionForRegistry(ProductVersionInfo.ProductInfo.Current.Version) + '\\' +
                              ResRegistry.REGISTRY_KEYNAME_MFCWorkspace;
            RegistryKey mfcWorkspaceKey = Registry.CurrentUser.OpenSubKey(sKeyPath, true);
            if (mfcWorkspaceKey == null)
            {
                return;
            }

            // alle MFCTollbarEinträge löschen -> Die MFC schreibt diese beim Schließen nach der Registry zurück an diese Stelle 
            //                                    Die Registryeinträge stammen von den Toolbar-Ausführungen unter MFC /Windows
            foreach (string subKey in mfcWorkspaceKey.GetSubKeyNames())
            {
                // The match is case-sensitive, so only subkey names that begin with exactly this
                // prefix are removed.
                if (subKey.StartsWith("MFCToolBar-"))
                {
                    mfcWorkspaceKey.DeleteSubKeyTree(subKey, false);
                }
            }

            mfcWorkspaceKey.Close();
        }

        /// <summary>
        /// A value of -1 means not yet read, and any positive value is the cached factor.
        /// </summary>
        private static double _appliedDpi = -1;

        /// <summary>
        /// Reads the HKCU AppliedDPI value as a factor of 96 DPI, e.g. 144 -&gt; 1.5, and caches it
        /// for the life of the process. If the key or value is missing the result is 1.0.
        /// </summary>
        public double AppliedDpiFactor()
        {
            if (_appliedDpi > 0) return _appliedDpi;

            // Set to 1.0 before reading so every early return below leaves 1.0 cached and later
            // calls skip the registry.
            _appliedDpi = 1;

            var key = $@"Control Panel\Desktop\WindowMetrics";
            var rkDwmKey = Registry.CurrentUser.OpenSubKey(key);
            if (rkDwmKey == null) return _appliedDpi;

            object val = rkDwmKey.GetValue("AppliedDPI", 96.0);
            if (val == null) return _appliedDpi;

            // The division is in floating point, so 120 gives 1.25. A result of 0 fails the
            // positive check, so the next call reads the registry again.
            _appliedDpi = JVConvert.toDWord(val, 1) / 96.0;

            return _appliedDpi;
        }
    }
}
