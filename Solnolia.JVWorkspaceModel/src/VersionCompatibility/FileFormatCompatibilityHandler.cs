/*
 * Scans a project's XML files for compatibility markers and groups what it finds by file.
 * ScanAllFiles picks the files and passes each one to ScanFile. ScanFile first reads the file's
 * ProductVersion through a short scan and compares it with the project's version. If the file
 * needs a full scan, ScanFile walks every element and records each attribute whose name starts
 * with "__" through AddKey. AddKey creates at most one CompatibilityItem per normalized path and
 * keeps Items in the order each file was first seen.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.ProductVersionInfo;
using System.Diagnostics;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.JVWorkspaceModel.VersionCompatibility
{
    public class FileFormatCompatibilityHandler
    {
        readonly JVProjectItem _project;
        /// <summary>
        /// Keyed by CompatibilityItem.FormatKey of the path. It holds the same objects as Items.
        /// </summary>
        readonly Dictionary<string, CompatibilityItem> _dictItems;

        public List<CompatibilityItem> Items { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="project">Project</param>
        public FileFormatCompatibilityHandler(JVProjectItem project)
        {
            _project = project;
            Items = new List<CompatibilityItem>();
            _dictItems = new Dictionary<string, CompatibilityItem>();
        }


        /// <summary>
        /// An empty path is ignored. Paths that differ only in case or slash direction are added to
        /// the same item.
        /// </summary>
        public void AddKey(string sFilePath, int nKey, int nRelevance, string sXPath)
        {
            if (string.IsNullOrEmpty(sFilePath)) return;

            string strFilepathAsKey = CompatibilityItem.FormatKey(sFilePath);
            CompatibilityItem item;
            if (_dictItems.ContainsKey(strFilepathAsKey))
            {
                item = _dictItems[strFilepathAsKey];
            }
            else
            {
                item = new CompatibilityItem(sFilePath);
                _dictItems[strFilepathAsKey] = item;
                Items.Add(item);
            }

            item.Add(nKey, nRelevance, sXPath);
        }

        public bool HasItems
        {
            get { return Items.Count > 0; }
        }

        public void ScanAllFiles()
        {
            // In debug builds the assert reports a missing project. In release builds the method
            // simply returns.
            System.Diagnostics.Debug.Assert(_project != null, "FileFormatCompatibilityHandler.ScanAllFiles(): No project is set");
            if (_project == null) return;

            int nTickCountStarted = Environment.TickCount;

            // scan project files incl. resources
            List<string> extJvFile = new List<string>() { "jvi", "jrc", "jcs", "jas" };

            // Collects the project's file items, with the flag passed as true, into the list that
            // is filtered next.
            List<JVFileItem> items = new List<JVFileItem>();
            _project.GetFileItems(true, items);
            foreach (JVFileItem item in items)
            {
                // Files whose extension is not in extJvFile are skipped. If Path.GetExtension
                // returns null, the filter is bypassed and the file is scanned.
                string extFile = Path.GetExtension(item.ItemPath);
                if (extFile != null)
                    {
                        string strExt = extFile.ToLower();
                    strExt = strExt.TrimStart(new char[] { '.' });
                    if (!extJvFile.Contains(strExt)) continue;
                }

                    ScanFile(item.ItemPath);
                }

            // scan other important project files
            List<string> validExtensions = new List<string> { "jfi", "jod", "jvd", "jot", "jsr", "jhw" };
            // Also picks up files in the project folder that share the project's name. For a
            // project named "Plant", these would be files such as "Plant.jfi" or "Plant.jod",
            // limited to the extensions in validExtensions.
            DirectoryInfo directoryInfo = new DirectoryInfo(Path.GetDirectoryName(_project.ItemPath));
            foreach (FileInfo file in directoryInfo.GetFiles(_project.Name + ".*"))
            {
                string extFile = Path.GetExtension(file.FullName);
                if(extFile != null)
                {
                    string strExt = extFile.ToLower();
                    strExt = strExt.TrimStart(new char[] { '.' });
                    if (!validExtensions.Contains(strExt))
                        continue;
                }

                ScanFile(file.FullName);
            }

            int nTickCountFinished = Environment.TickCount;
            // Logs the elapsed milliseconds measured with Environment.TickCount.
            Model.Instance.TraceSource.TraceEvent(TraceEventType.Information, 0, string.Format("CompatibilityScan: Needs '{0}' ms.", nTickCountFinished - nTickCountStarted));
        }

        protected void ScanFile(string sFilePath)
        {
            // Missing files and files without a ProductVersion are left out of Items entirely.
            if (!File.Exists(sFilePath)) return;

            string strProductVersion = GetProductVersionFromXML(sFilePath);
            if (string.IsNullOrEmpty(strProductVersion)) return;

            // When the comparison result is zero or more, the file is recorded with only a
            // placeholder key: 0, relevance 0, and an empty XPath. The file still appears in
            // Items, but no document walk is done.
            if (VersionMgr.CompareVersionString(_project.ProductVersion, strProductVersion) >= 0)
            {
                // no difference
                AddKey(sFilePath, 0, 0, "");
                return;
            }

            // just to indicate that we really store something
            bool bIsDifference = false;

            // The stack holds one path segment per open element, with "/" at the bottom as the
            // root.
            Stack<string> stack = new Stack<string>();
            stack.Push("/");

            StreamReader sr = new StreamReader(sFilePath);
            XmlTextReader reader = new XmlTextReader(sr);
            // No external resources are resolved while reading.
            reader.XmlResolver = null;

            int nCounter = 0;
            string currentNodeName = "";

            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        // found an element
                        if (reader.Name.Equals(currentNodeName, StringComparison.OrdinalIgnoreCase))
                        {
                            nCounter++;
                        }
                        else
                        {
                            nCounter = 0;
                        }
                        currentNodeName = reader.Name;

                        string strNode =  currentNodeName + "[" + nCounter.ToString() + "]";
                        stack.Push(strNode);
                        bool bIsEmptyElement = reader.IsEmptyElement;

                        // add the XPath
                        strNode = "";
                        // Stack.ToArray returns the top segment first, so each segment is
                        // prepended to build the path from the root down. With the stack B[1],
                        // A[0], "/", the result is "//A[0]/B[1]/", which is then trimmed to
                        // "//A[0]/B[1]".
                        foreach (string item in stack.ToArray())
                        {
                            strNode = item + "/" + strNode;
                        }
                        strNode = strNode.TrimEnd(new[] { '/' });

                        while (reader.MoveToNextAttribute())
                        {
                            string strAttribute = reader.Name;
                            // Only attributes whose names start with "__" are markers. Their value
                            // is "key|relevance". For example, __Color="12|3" on that element adds
                            // key 12, relevance 3, and path "//A[0]/B[1].Color". A value with no
                            // "|" gives relevance 0, and an attribute named "__B" on element B
                            // adds no suffix to the path.
                            if (reader.Name.IndexOf("__", StringComparison.Ordinal) == 0)
                            {
                                int key = -1;
                                int relevance = 0;
                                string[] values = reader.Value.Split(new[] { '|' });
                                if (values.Length >= 1)
                                {
                                    key = JVConvert.toInt(values[0]);
                                }
                                if (values.Length >= 2)
                                {
                                    relevance = JVConvert.toInt(values[1]);
                                }

                                strAttribute = strAttribute.Substring(2);
                                string strPath = strNode;
                                if (!strAttribute.Equals(currentNodeName, StringComparison.OrdinalIgnoreCase))
                                {
                                    strPath = strNode + "." + strAttribute;
                                }

                                AddKey(sFilePath, key, relevance, strPath);

                                bIsDifference = true;
                            }
                        }
                        if (bIsEmptyElement)
                        {
                            stack.Pop();
                        }
                        break;

                    // Self-closing elements raise no EndElement, so their segment is popped right
                    // after their attributes are read.
                    case XmlNodeType.EndElement:
                        // found a closing element
                        stack.Pop();
                        break;

                    case XmlNodeType.Text:
                        break;
                }
            }

            // we are done! clean up all open classes
            reader.Close();
            sr.Close();
            sr.Dispose();

            // A file that needed a full scan but had no markers still gets the placeholder key, so
            // it is listed in Items.
            if (!bIsDifference)
            {
                AddKey(sFilePath, 0, 0, "");
            }
        }

        /// <summary>
        /// IMPORTANT! This has to be a fast method!!!
        /// </summary>
        protected string GetProductVersionFromXML(string sFile)
        {
            // Reads only as far as the first ProductVersion attribute. It returns an empty string
            // if none appears before the second closing tag.
            StreamReader sr = new StreamReader(sFile);
            XmlTextReader reader = new XmlTextReader(sr);
            reader.XmlResolver = null;

            // fast scan for version info only
            string strRet = "";
            bool bFound = false;
            int nCountClosingNodes = 0;
            while (!bFound && reader.Read() && nCountClosingNodes < 2)
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:

                        // The attribute name is matched without regard to case on any element
                        // reached. The first match ends both loops.
                        while (!bFound && reader.MoveToNextAttribute())
                        {
                            // check if this is the right element
                            if (reader.Name.Equals(@"ProductVersion", StringComparison.OrdinalIgnoreCase))
                            {
                                strRet = reader.Value;
                                bFound = true;
                            }
                        }
                        break;

                    case XmlNodeType.EndElement:
                        // found a closing element
                        nCountClosingNodes++;
                        break;
                }
            }

            // we are done! clean up all open classes
            reader.Close();
            sr.Close();
            sr.Dispose();

            return strRet;
        }
    }
}
