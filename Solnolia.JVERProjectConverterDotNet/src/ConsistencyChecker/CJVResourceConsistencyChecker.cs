/*
 * Finds resource IDs that are defined in more than one resource file of a project, and locale IDs
 * that resource files give different language names. The constructor fixes the project file path.
 * CheckResourceConsistency then reads the project XML for its resource files, follows each file's
 * includes recursively, and parses every collected file again to record IDs and languages. It then
 * hands the duplicate map to the conversion data manager and logs the findings. Paths and IDs are
 * upper-cased so dictionary keys match regardless of case, and the member maps are cleared at the
 * start of each run.
 */
namespace Solnolia.JVERProjectConverterDotNet.ConsistencyChecker
{
    using Solnolia.Common.DataTypes.Resources;
    using Solnolia.JVERProjectConverterDotNet.Resources;
    using Solnolia.JVERProjectConverterDotNet.Singletons;
    using Solnolia.JVERProjectConverterDotNet.XMLConverter;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Xml;
    using System.Xml.XPath;

    internal class CJVResourceConsistencyChecker
    {
        private readonly CJVConversionLogger m_ConversionLogger = null;

        /// <summary>
        /// Set by CheckResourceLanguages on the first locale whose name differs from the one seen
        /// before; once true, CheckResources skips the language check for the remaining files.
        /// </summary>
        private bool m_bLanguageInconsistency;
        /// <summary>
        /// Keyed by upper-cased resource ID; the inner dictionary is used as a set of file paths
        /// (key equals value) holding every file that defines that ID, including the first one.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> m_DuplicateResourceID2ResourceFilesMap = null;
        /// <summary>
        /// Maps each upper-cased resource ID to the first file it was found in, so a later hit can
        /// seed the duplicate entry with that file.
        /// </summary>
        private Dictionary<string, string> m_ResourceIDMap = null;
        /// <summary>
        /// Used as a set of normalised upper-case file paths (key equals value); it holds both the
        /// project's own resource files and every file reached through includes, and guards against
        /// adding or visiting a file twice.
        /// </summary>
        private Dictionary<string, string> m_ResourceFilesMap = null;
        private Dictionary<string, string> m_LocaleID2LanguageNameMap = null;
        /// <summary>
        /// Only the files listed directly in the project; includes go into m_ResourceFilesMap
        /// alone, so this list is not changed while CheckResourceConsistency iterates over it.
        /// </summary>
        private List<string> m_ResourceFilesInitialList = null;

        private string m_strProjectFullPath;

        public CJVResourceConsistencyChecker(SJVConverterInitialData sInitialData)
        {
            m_ConversionLogger = CJVConversionLogger.Instance();

            m_bLanguageInconsistency = false;
            m_DuplicateResourceID2ResourceFilesMap = new Dictionary<string, Dictionary<string, string>>();
            m_ResourceIDMap = new Dictionary<string, string>();
            m_ResourceFilesMap = new Dictionary<string, string>();
            m_LocaleID2LanguageNameMap = new Dictionary<string, string>();
            m_ResourceFilesInitialList = new List<string>();

            // The resolved, upper-cased path is both the project XML file loaded by
            // AddResourceFiles and the text logged at the start of the check.
            m_strProjectFullPath = Path.Combine(sInitialData.NewWorkingDir, sInitialData.Name);
            m_strProjectFullPath = Path.GetFullPath(m_strProjectFullPath).ToUpperInvariant();
        }

        public void CheckResourceConsistency()
        {
            CJVConversionDataManager conversionDataManager = CJVConversionDataManager.Instance();

            m_ConversionLogger.Log(JVConversionItem.ResourceConsistencyCheck, JVMessagetype.StartCheck, m_strProjectFullPath, string.Empty, string.Empty);

            // Only the file collections are reset here; the ID, duplicate and language state is
            // reset inside CheckResources.
            m_ResourceFilesMap.Clear();
            m_ResourceFilesInitialList.Clear();

            // Add Resource Files
            AddResourceFiles(m_strProjectFullPath);

            // Add included resource files
            foreach (string resFullFilename in m_ResourceFilesInitialList)
            {
                // Each call reads one project-level file and recurses into its includes; because
                // the recursion adds only to m_ResourceFilesMap, this loop over the initial list
                // stays valid.
                AddResourceIncludes(resFullFilename);
            }

            // check ResourceIDs and languages of all resource files
            CheckResources();

            // The data manager receives the same dictionary instance, so it reflects this run's
            // result and is emptied again when the check runs next.
            conversionDataManager.DuplicateResourceID2ResourceFilesMap = m_DuplicateResourceID2ResourceFilesMap;

            // log results
            LogResults();

            m_ConversionLogger.Log(JVConversionItem.ResourceConsistencyCheck, JVMessagetype.StopCheck, string.Empty);
        }

        /// <summary>
        /// Reads ITEM elements that carry both a PATH and a RESOURCEPATH attribute, resolves them
        /// against the project's folder and records each distinct file once; no exception is caught
        /// here, so a missing or unreadable project file aborts the whole check.
        /// </summary>
        private void AddResourceFiles(string strProjectPath)
        {
            string rootFolder = Path.GetDirectoryName(strProjectPath);

            // get all resource files of the project and the included resources
            XPathDocument xpathProject = new XPathDocument(strProjectPath);
            if (xpathProject != null)
            {
                XPathNavigator projectXPathNavigator = xpathProject.CreateNavigator();
                if (projectXPathNavigator != null)
                {
                    XmlNamespaceManager projectNamespaceManager = new XmlNamespaceManager(projectXPathNavigator.NameTable);

                    // get all resource files of the project
                    string xPath = string.Format("descendant::{0}[@{1}][@{2}]", ResXML.ITEM, ResXML.PATH, ResXML.RESOURCEPATH);
                    XPathNodeIterator itResources = projectXPathNavigator.Select(xPath);

                    if (itResources != null)
                    {
                        while (itResources.MoveNext())
                        {
                            // PATH is used only for the folder test below, while the file that is
                            // recorded comes from RESOURCEPATH; both are taken relative to the
                            // project's folder.
                            string resFilename = itResources.Current.GetAttribute(ResXML.PATH, projectNamespaceManager.DefaultNamespace);
                            // Tests only the Directory flag, so any folder entry is skipped
                            // whatever other attributes it has. GetAttributes
                            // throws if the path does not exist, and nothing here catches that.
                            if ((File.GetAttributes(Path.Combine(rootFolder, resFilename)) & FileAttributes.Directory) != FileAttributes.Directory)
                            {
                                string resRelativePath = itResources.Current.GetAttribute(ResXML.RESOURCEPATH, projectNamespaceManager.DefaultNamespace);

                                string resFullFilename = Path.Combine(rootFolder, resRelativePath);
                                // Normalising to a full upper-case path makes two different
                                // relative spellings of the same file produce one key.
                                resFullFilename = Path.GetFullPath(resFullFilename).ToUpperInvariant();

                                if (!m_ResourceFilesMap.ContainsKey(resFullFilename))
                                {
                                    m_ResourceFilesMap.Add(resFullFilename, resFullFilename);
                                    m_ResourceFilesInitialList.Add(resFullFilename);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds every file named in this file's INCLUDES/INCLUDE/PATH elements, resolved against
        /// this file's own folder, and recurses into each newly added one. Each nested call has its
        /// own try/catch, so a broken include only affects that branch.
        /// </summary>
        private void AddResourceIncludes(string strResourceFile)
        {
            XPathDocument xPDResourceFile = null;
            try
            {
                xPDResourceFile = new XPathDocument(strResourceFile);

                XPathNavigator resourceFileNavigator = xPDResourceFile.CreateNavigator();
                if (resourceFileNavigator != null)
                {
                    // get all INCLUDES of the resource file
                    string strXPath = string.Format("descendant::{0}/{1}/{2}", ResXML.INCLUDES, ResXML.INCLUDE, ResXML.PATH);
                    XPathNodeIterator itIncludes = resourceFileNavigator.Select(strXPath);

                    if (itIncludes != null)
                    {
                        string curDirectory = Path.GetDirectoryName(strResourceFile);

                        while (itIncludes.MoveNext())
                        {
                            string strInclude = itIncludes.Current.Value;

                            string strFullFilename = Path.Combine(curDirectory, strInclude);
                            strFullFilename = Path.GetFullPath(strFullFilename).ToUpperInvariant();

                            // Adding to the map before recursing stops include cycles: if A
                            // includes B and B includes A, the second visit to A finds it already
                            // present and stops.
                            if (!m_ResourceFilesMap.ContainsKey(strFullFilename))
                            {
                                m_ResourceFilesMap.Add(strFullFilename, strFullFilename);

                                // recursive ...
                                AddResourceIncludes(strFullFilename);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_ConversionLogger.Log(JVConversionItem.ResourceConsistencyCheck, JVMessagetype.Exception, e.ToString());
                Trace.WriteLine(e.ToString());

                // A null document means the file itself could not be loaded, so it is dropped from
                // the map and CheckResources will not try to parse it. If instead a later step
                // throws, for example resolving an invalid include path, the file stays and its
                // remaining includes are skipped.
                if (xPDResourceFile == null)
                {
                    m_ResourceFilesMap.Remove(strResourceFile);
                }
            }
        }

        /// <summary>
        /// Loads every collected file again; unlike AddResourceIncludes, nothing here catches a
        /// load failure, so one unreadable file ends the check with an exception.
        /// </summary>
        private void CheckResources()
        {
            m_DuplicateResourceID2ResourceFilesMap.Clear();
            m_ResourceIDMap.Clear();
            m_LocaleID2LanguageNameMap.Clear();
            m_bLanguageInconsistency = false;

            foreach (string strResourceFile in m_ResourceFilesMap.Keys)
            {
                // check resource file
                XPathDocument docXPathResourceFile = new XPathDocument(strResourceFile);
                if (docXPathResourceFile != null)
                {
                    XPathNavigator resourceXPathNavigator = docXPathResourceFile.CreateNavigator();
                    if (resourceXPathNavigator != null)
                    {
                        XmlNamespaceManager resourceNamespaceManager = new XmlNamespaceManager(resourceXPathNavigator.NameTable);

                        // check all resources
                        string strXPath = string.Format("descendant::{0}/{1}", ResXML.RESOURCES, ResXML.RESOURCE);
                        XPathNodeIterator itResourceIDs = resourceXPathNavigator.Select(strXPath);
                        CheckResourceIDs(strResourceFile, itResourceIDs, resourceNamespaceManager);

                        if (!m_bLanguageInconsistency)
                        {
                            // check language of all resources only if we don't have an inconsistency by now
                            strXPath = string.Format("descendant::{0}/{1}", ResXML.LANGUAGES, ResXML.LANGUAGE);
                            XPathNodeIterator itResourceLanguages = resourceXPathNavigator.Select(strXPath);
                            CheckResourceLanguages(itResourceLanguages, resourceNamespaceManager);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the duplicate map from resource IDs. For example, if ID X appears in A, then in
        /// B, then again in B, the second hit creates X -&gt; {A, B} and the third finds B already
        /// present. The same ID twice within A alone yields X -&gt; {A}.
        /// </summary>
        private void CheckResourceIDs(string strResourceFile, XPathNodeIterator nodeIteratorResourceIDs, XmlNamespaceManager namespaceManager)
        {
            if (nodeIteratorResourceIDs != null)
            {
                while (nodeIteratorResourceIDs.MoveNext())
                {
                    // Upper-casing the ID makes "Ok" and "OK" count as the same resource ID.
                    string strResourceID = nodeIteratorResourceIDs.Current.GetAttribute(ResXML.ID, namespaceManager.DefaultNamespace).ToUpperInvariant();

                    if (!m_ResourceIDMap.ContainsKey(strResourceID))
                    {
                        // this is the first time this resource id occurs
                        m_ResourceIDMap.Add(strResourceID, strResourceFile);
                    }
                    else
                    {
                        // we have a new ambigous resource id
                        Dictionary<string, string> dicResourceFiles;

                        if (m_DuplicateResourceID2ResourceFilesMap.ContainsKey(strResourceID))
                        {
                            dicResourceFiles = m_DuplicateResourceID2ResourceFilesMap[strResourceID];
                        }
                        else
                        {
                            dicResourceFiles = new Dictionary<string, string>();
                            // The new entry is seeded with the file of the first occurrence, which
                            // would otherwise never be listed because that occurrence was not yet
                            // known to be a duplicate.
                            dicResourceFiles.Add(m_ResourceIDMap[strResourceID], m_ResourceIDMap[strResourceID]);

                            m_DuplicateResourceID2ResourceFilesMap.Add(strResourceID, dicResourceFiles);
                        }

                        if (!dicResourceFiles.ContainsKey(strResourceFile))
                        {
                            dicResourceFiles.Add(strResourceFile, strResourceFile);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The first name seen for a locale ID, across all files, is the reference; a later name
        /// for that ID that differs, with a case-sensitive comparison, marks an inconsistency.
        /// </summary>
        private void CheckResourceLanguages(XPathNodeIterator nodeIteratorResourceLanguages, XmlNamespaceManager namespaceManager)
        {
            if (nodeIteratorResourceLanguages != null)
            {
                while (nodeIteratorResourceLanguages.MoveNext())
                {
                    string strLanguageName = nodeIteratorResourceLanguages.Current.GetAttribute(ResXML.NAME, namespaceManager.DefaultNamespace);
                    string strLocaleID = nodeIteratorResourceLanguages.Current.GetAttribute(ResXML.LOCALEID, namespaceManager.DefaultNamespace);

                    if (m_LocaleID2LanguageNameMap.ContainsKey(strLocaleID))
                    {
                        // the localeID is already in the dictionary
                        if (!m_LocaleID2LanguageNameMap[strLocaleID].Equals(strLanguageName))
                        {
                            // we have an language name inconsistency -> stop checking languages
                            m_bLanguageInconsistency = true;

                            // Ends the loop for this file; together with the flag test in
                            // CheckResources, no further languages are checked in any later file.
                            break;
                        }
                    }
                    else
                    {
                        // add language name and localeID
                        m_LocaleID2LanguageNameMap.Add(strLocaleID, strLanguageName);
                    }
                }
            }
        }

        /// <summary>
        /// Logs the language error first, then one block per ambiguous ID: an error naming the ID,
        /// the files defining it, a blank line and the suggested solution.
        /// </summary>
        private void LogResults()
        {
            if (m_bLanguageInconsistency)
            {
                m_ConversionLogger.Log(JVConversionItem.ResourceConsistencyCheck, JVMessagetype.Error, ResErrMsg.LANGUAGE_INCONSISTENCY);
                // The files involved in the mismatch are not recorded, so every collected resource
                // file is listed.
                foreach (string strFullFilename in m_ResourceFilesMap.Keys)
                {
                    m_ConversionLogger.Log(JVConversionItem.ResourceConsistencyCheck, JVMessagetype.Enumerate, strFullFilename);
                }

                m_ConversionLogger.Log(JVConversionItem.ResourceConsistencyCheck, JVMessagetype.ErrorSolution, ResErrMsg.SOLUTION_LANGUAGE_INCONSISTENCY);
            }

            foreach (string strResourceID in m_DuplicateResourceID2ResourceFilesMap.Keys)
            {
                string strMsg = string.Format(ResErrMsg.AMBIGOUS_RESOURCE_ID, strResourceID);
                m_ConversionLogger.Log(JVConversionItem.ResourceConsistencyCheck, JVMessagetype.Error, strMsg);

                Dictionary<string, string> dicResourceFiles = m_DuplicateResourceID2ResourceFilesMap[strResourceID];

                foreach (string strResourceFilename in dicResourceFiles.Keys)
                {
                    m_ConversionLogger.Log(JVConversionItem.ResourceConsistencyCheck, JVMessagetype.Enumerate, strResourceFilename);
                }

                m_ConversionLogger.Log(JVConversionItem.ResourceConsistencyCheck, JVMessagetype.NewLine, string.Empty);

                strMsg = string.Format(ResErrMsg.SOLUTION_AMBIGOUS_RESOURCE_ID, strResourceID);
                m_ConversionLogger.Log(JVConversionItem.ResourceConsistencyCheck, JVMessagetype.ErrorSolution, strMsg);
            }
        }

        /// <summary>
        /// Returns the live dictionary, which CheckResources clears and refills on each run.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> DuplicateResourceID2ResourceFilesMap { get => m_DuplicateResourceID2ResourceFilesMap; }
    }
}
