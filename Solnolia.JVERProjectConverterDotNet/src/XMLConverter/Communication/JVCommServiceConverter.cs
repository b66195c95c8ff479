/*
 * Converts a communication service document by following its include paths recursively. Each
 * include path is rewritten relative to the new mask directory, and a child converter runs on the
 * included file with both mask directories moved to that file's folders. A dictionary shared by
 * the whole recursion records every resolved file, so repeated or cyclic includes are converted
 * only once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;
using Solnolia.Common;
using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVERProjectConverterDotNet.Singletons;
using Solnolia.JVERProjectConverterDotNet.Utils;
using Solnolia.JVERProjectConverterDotNet.XMLConverter;

namespace Solnolia.JVERProjectConverterDotNet.XMLConverter.Communication
{
    class JVCommServiceConverter : CJVBaseConverter
    {
        /// <summary>
        /// Shared by every converter in one recursion. Keys are the lowercased full paths of the
        /// old include files; each Add here stores 0, so only the keys are used.
        /// </summary>
        private readonly Dictionary<string, int> _resolvedIncludes;

        internal JVCommServiceConverter(SJVConverterInitialData initialData, 
            Dictionary<string, int> resolvedIncludes)
            :base(initialData, JVConversionItem.CommService, PlatformType.None)
        {
            _resolvedIncludes = resolvedIncludes;
        }


        internal override bool Convert()
        {
            bool bRet = false;
            Log(JVMessagetype.Start);
            try
            {
                ResolveIncludes();
                bRet = true;
            }
            catch (Exception ex)
            {
                Log(JVMessagetype.Exception, ex.ToString());
                Trace.WriteLine(ex.ToString());
            }
            finally
            {
                // The document is saved even when include resolution throws; in that case the
                // exception is logged and Convert returns false.
                SaveDocument();
            }
            Log(JVMessagetype.Stop);
            return bRet;
        }

        protected override void ResolveLinkedItems()
        {
            System.Windows.MessageBox.Show("The method or operation is not implemented.");
        }

        private void ResolveIncludes()
        {
            // The descendant axis finds Path elements under Includes nodes at any depth in the
            // document.
            string sXPath =
                string.Format("descendant::{0}/{1}", ResXML.INCLUDES, ResXML.PATH);

            if (Document.DocumentElement == null)
                return;

            XmlNodeList includeNodes = Document.DocumentElement.SelectNodes(sXPath);
            if (includeNodes == null)
                return;

            foreach (XmlNode node in includeNodes)
            {
                ResolveInclude(node);
            }
        }

        private void ResolveInclude(XmlNode includeNode)
        {
            // The include is resolved against the old mask directory and lowercased for the
            // lookup, so paths that differ only in case count as the same file; for example
            // "..\lib\a.xml" from "C:\M\sub" gives "c:\m\lib\a.xml".
            string sOldIncludeAbsPath = Path.GetFullPath(Path.Combine(InitialData.OldMaskDir, includeNode.InnerText));
            if (_resolvedIncludes.ContainsKey(sOldIncludeAbsPath.ToLower()))
                return;

            // The file is registered before recursing, so a file that includes itself, directly or
            // through a cycle, stops at the check above.
            _resolvedIncludes.Add(Path.GetFullPath(sOldIncludeAbsPath.ToLower()), 0);

            string sNewIncludeAbsPath = Path.Combine(InitialData.NewMaskDir, includeNode.InnerText);
            includeNode.InnerText = JetFileUtils.RelativePathTo(InitialData.NewMaskDir, sNewIncludeAbsPath);
            
            // The child converter is named after the include file and uses the include's folders
            // as its mask directories, so its own includes resolve relative to that file. The
            // result of sub.Convert is not checked, so a failed include does not change this
            // converter's result.
            SJVConverterInitialData subInitialData = InitialData;
            subInitialData.Name = Path.GetFileName(includeNode.InnerText);
            subInitialData.OldMaskDir = Path.GetDirectoryName(sOldIncludeAbsPath);
            subInitialData.NewMaskDir = Path.GetDirectoryName(sNewIncludeAbsPath);
            JVCommServiceConverter sub = new JVCommServiceConverter(subInitialData, _resolvedIncludes);
            sub.Convert();
        }
    }
}
