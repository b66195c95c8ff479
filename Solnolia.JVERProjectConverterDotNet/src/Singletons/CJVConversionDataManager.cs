/*
 * Keeps one shared store of resource-file mappings for a conversion run: a map from each new
 * resource path to its old path, a set of resource files to include, and an optional table of
 * duplicate resource IDs. Callers get it through Instance(), or through InstanceReseted() to clear
 * the state of an earlier run; both return the same object. Every key and stored path is
 * upper-cased, so lookups ignore case in effect and the first registration of a path is kept.
 */
using System;
using System.Collections.Generic;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVERProjectConverterDotNet.Utils;

namespace Solnolia.JVERProjectConverterDotNet.Singletons
{
    internal class CJVConversionDataManager
    {
        /// <summary>
        /// The single shared object, created on the first call to either Instance method.
        /// </summary>
        private static CJVConversionDataManager m_instance;
        private Dictionary<string, string> m_mapResPath2OldResPath;
        private Dictionary<string, string> m_mapResourceFileToInclude;
        /// <summary>
        /// Null after every Initialize until the setter assigns it, so readers of the getter must
        /// handle null.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> m_DuplicateResourceID2ResourceFilesMap;

        /// <summary>
        /// Runs Initialize so both maps exist before the object is first used.
        /// </summary>
        protected CJVConversionDataManager()
        {
            Initialize();
        }

        public static CJVConversionDataManager InstanceReseted()
        {
            return Instance(true);
        }

        public static CJVConversionDataManager Instance()
        {
            return Instance(false);
        }

        /// <summary>
        /// On the first call the constructor already initializes, so bReset has no extra effect
        /// then; later calls reset only when bReset is true.
        /// </summary>
        private static CJVConversionDataManager Instance(bool bReset)
        {
            if (null == m_instance)
            {
                m_instance = new CJVConversionDataManager();
            }
            else
                if (bReset == true)
                {
                    m_instance.Initialize();
                }

            return m_instance;
        }

        /// <summary>
        /// Existing maps are cleared in place rather than replaced, so KeyCollection views handed
        /// out earlier by the properties show the emptied maps.
        /// </summary>
        private void Initialize()
        {
            if (m_mapResPath2OldResPath != null)
            {
                m_mapResPath2OldResPath.Clear();
            }
            else
            {
                m_mapResPath2OldResPath = new Dictionary<string, string>();
            }
            if (m_mapResourceFileToInclude != null)
            {
                m_mapResourceFileToInclude.Clear();
            }
            else
            {
                m_mapResourceFileToInclude = new Dictionary<string, string>();
            }
            // The duplicate table is dropped rather than cleared, so after a reset the getter
            // returns null.
            m_DuplicateResourceID2ResourceFilesMap = null;
        }

        /// <summary>
        /// If the upper-cased path is already a key the call is ignored, so registering "a.png" and
        /// then "A.PNG" keeps the first old path.
        /// </summary>
        public void AddResourceFile(string strResourceFile, string strOldResourceFile)
        {
            string strOldResourceFileTemp;
            if (false == m_mapResPath2OldResPath.TryGetValue(strResourceFile.ToUpper(), out strOldResourceFileTemp))
            {
                m_mapResPath2OldResPath.Add(strResourceFile.ToUpper(), strOldResourceFile.ToUpper());
            }
        }

        /// <summary>
        /// The map works as a set: key and value are the same upper-cased path, and repeated adds
        /// are ignored.
        /// </summary>
        public void AddResourceFileToInclude(string strResourceFile)
        {
            string strResourceFileTemp;
            if (false == m_mapResourceFileToInclude.TryGetValue(strResourceFile.ToUpper(), out strResourceFileTemp))
            {
                m_mapResourceFileToInclude.Add(strResourceFile.ToUpper(), strResourceFile.ToUpper());
            }
        }

        /// <summary>
        /// Returns the upper-cased old path that was stored, or an empty string when the path was
        /// never registered.
        /// </summary>
        public string GetOldResourceFile(string strResourceFile)
        {
            string strOldResourceFile;
            if (false == m_mapResPath2OldResPath.TryGetValue(strResourceFile.ToUpper(), out strOldResourceFile))
            {
                strOldResourceFile = string.Empty;
            }
            return strOldResourceFile;
        }

        /// <summary>
        /// Returns whichever key the dictionary enumerates first, or an empty string when no file
        /// was added.
        /// </summary>
        public string GetFirstResourceFileToInclude()
        {
            foreach (string strResourceFile in NewResourceFilesToInclude)
            {
                return strResourceFile;
            }
            return string.Empty;
        }

        public Dictionary<string, string>.KeyCollection NewResourceFiles
        {
            get { return m_mapResPath2OldResPath.Keys; }
        }

        public Dictionary<string, string>.KeyCollection NewResourceFilesToInclude
        {
            get { return m_mapResourceFileToInclude.Keys; }
        }

        public Dictionary<string, Dictionary<string, string>> DuplicateResourceID2ResourceFilesMap
        {
            get
            {
                return m_DuplicateResourceID2ResourceFilesMap;
            }
            set
            {
                // Copies the top-level entries into a new dictionary, but the inner dictionaries
                // are shared with the caller; a null value throws ArgumentNullException.
                m_DuplicateResourceID2ResourceFilesMap = new Dictionary<string, Dictionary<string, string>>(value);
            }
        }
    }
}
