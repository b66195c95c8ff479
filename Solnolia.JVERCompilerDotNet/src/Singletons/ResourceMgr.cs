using System;
using System.Data;
using System.IO;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVWorkspaceModel.ResourceManagement;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Solnolia.JVERCompilerDotNet.Utils;
using System.Collections.Generic;
using System.Diagnostics;

namespace Solnolia.JVERCompilerDotNet.Singletons
{
    // ReSharper disable once InconsistentNaming
    internal class ResourceMgr
    {
        private static JVProjectItem _projectItem;

        private static ResourceManager _resourceManager;

        /// <summary>
        /// Must run before any other member here; the rest dereference _projectItem and
        /// _resourceManager without checks.
        /// </summary>
        internal static void Initialize(System.Guid guidProject)
        {
            _projectItem = JVWorkspaceModel.Model.Instance.GetProjectFromGuid(guidProject);
            _resourceManager = _projectItem.ResourceManager;
        }

        private static string FormattedOutputFile(uint localeId)
        {
            // One file per locale, e.g. locale 1031 gives resource_1031 plus the ResFile
            // extension.
            return $@"{ProjectMgr.Instance.OutputPath}/resource_{localeId}{ResFile.EXT_JRT}";
        }

        internal static bool IsEmptyOrNullId(string sResId)
        {
            // Whitespace-only IDs and the none marker count as empty.
            return sResId == null || string.IsNullOrEmpty(sResId.Trim()) || sResId == ResXML.RESOURCE_NULL_NONE;
        }

        /// <summary>
        /// Returns the runtime ID matching the given resource ID.
        /// </summary>
        /// <param name="resourceId"></param>
        /// <returns>The runtime ID of the resource if found, -1 otherwise.</returns>
        internal static int GetRuntimeId(string resourceId)
        {
            if (IsEmptyOrNullId(resourceId))
            {
                return -1;
            }
            return _resourceManager.GetRuntimeId(resourceId, true);
        }

        /// <summary>
        /// Writes the resources of every project language to its output file.
        /// </summary>
        internal static void Save()
        {
            var resourceLanguages = _projectItem.ProjectLanguages;

            foreach (ResourceLanguage resourceLanguage in resourceLanguages)
            {
                // prepare the file path
                var sourceFile = FormattedOutputFile(resourceLanguage.LocaleId);

                // The same ID table is fetched for every language, so all files list the same IDs
                // in the same order.
                var jverIdsDataTable = _resourceManager.GetJverIdsDataTable(true);
                try
                {
                    // create directory if needed
                    var parent = Path.GetDirectoryName(sourceFile);
                    if (!string.IsNullOrEmpty(parent) && !Directory.Exists(parent))
                    {
                        Directory.CreateDirectory(parent);
                    }

                    // Any old file is removed first because CreateNew throws if the file exists.
                    if (File.Exists(sourceFile))
                    {
                        File.Delete(sourceFile);
                    }

                    using (var stream = new FileStream(sourceFile, FileMode.CreateNew))
                    {
                        using (var writerOutput = new CompilerStreamWriter(stream))
                        {
                            //recreate the solnolia resource header
                            writerOutput.WriteText("Solnolia.JVER.Resource");
                            // Header order must stay text, 1, locale, default flag, row count.
                            writerOutput.Write(1);
                            writerOutput.Write(resourceLanguage.LocaleId);
                            writerOutput.Write(resourceLanguage.IsDefault ? 1 : 0);

                            // The count covers only rows that WriteResourceId stores; rows whose ID
                            // cannot be split or whose value is missing write nothing. Its place is
                            // kept here and filled in once the rows are written.
                            long countPosition = writerOutput.BaseStream.Position;
                            writerOutput.Write(0);

                            // we only need the JverIdsDataTable because it includes references to all resources

                            int writtenCount = 0;
                            foreach (DataRow row in jverIdsDataTable.Rows)
                            {
                                if (WriteResourceId(resourceLanguage.Name, row, writerOutput))
                                    writtenCount++;
                            }

                            writerOutput.Seek((int)countPosition, SeekOrigin.Begin);
                            writerOutput.Write(writtenCount);

                            writerOutput.Flush();
                            stream.Flush();
                        }
                    }
                }
                catch (Exception e)
                {
                    Trace.WriteLine(e);
                    ErrorLogger.Log(3202, 0, new object[] { sourceFile });
                    // The first failure stops the loop; later languages get no file.
                    return;
                }
            }


        }

        internal static bool WriteResourceId(string projectLanguageName, DataRow dataRowJverIds, CompilerStreamWriter streamWriterOutput)
        {
            //Writes internal id of the resource, the namespace and resource id and longer resource id in an exact format
            string resourceFullId = dataRowJverIds[ResXML.RESOURCEID].ToString();

            string resNamespace = string.Empty;
            string resId = string.Empty;
            if (!_resourceManager.SplitNamespaceIdString(resourceFullId, ref resNamespace, ref resId))
            {
                ErrorLogger.Log(3604, new object[] { resourceFullId });
                return false;
            }

            Resource resource = _resourceManager.GetResource(resNamespace, true);

            // this shall ensure that only resources with different resource IDs are written into the jrt file,
            // but that resources with different IDs but the same JVER-Id are saved with the ID from dataRowJverIds, 
            // e.g. IMG_EXAMPLE1;IMG_EXAMPLE;
            uint jverId = JVConvert.ConvertTo<uint>(dataRowJverIds[ResXML.JVERID].ToString());

            if (_resourceManager.GetResourceValue(resourceFullId, projectLanguageName, out string resourceValue, out var resourceType, out int resourceLength, true))
            {
                // -1 means no length limit; overlong values are only warned about and still
                // written.
                if (resourceLength < resourceValue.Length && resourceLength != -1)
                {
                    WarningLogger.Log(1070, new object[] { resourceFullId, resourceLength, projectLanguageName });
                }

                ResourceItem resourceItem = new ResourceItem(resource.FullFilePath, jverId, resourceFullId, resourceType, resourceValue);
                resourceItem.Save(streamWriterOutput);
                return true;
            }
            else
            {
                ErrorLogger.Log(3603, new object[] { resourceFullId, resourceValue });
                return false;
            }
        }

        /// <summary>
        /// Returns the resource value based on the given resource ID and the language name.
        /// </summary>
        /// <param name="projectLanguageName"></param>
        /// <param name="resourceId"></param>
        /// <param name="resourceValue"></param>
        /// <returns>True if it could find the resource value, false otherwise.</returns>
        public static bool GetResourceValue(string projectLanguageName, int resourceId,
            out string resourceValue)
        {
            var jverIdsDataTable = _resourceManager.GetJverIdsDataTable(true);
            
            foreach (DataRow row in jverIdsDataTable.Rows)
            {
                // JVER ID could be for example 5 from string ID RESOURCE_2;RESOURCE, where
                // RESOURCE_2 is a valid resource item but there is no RESOURCE_1 of type text

                var jverId = JVConvert.ConvertTo<uint>(row[ResXML.JVERID].ToString());
                // Comparison is done as unsigned, so negative IDs never match.
                if (jverId != resourceId)
                    continue;
                
                var resourceFullId = row[ResXML.RESOURCEID].ToString();

                if (_resourceManager.GetResourceValue(resourceFullId, projectLanguageName,
                        out resourceValue, out _, out _, true))
                {
                    return true;
                }
            }

            resourceValue = string.Empty;
            return false;
        }

        /// <summary>
        /// Returns the resource values of all project languages based on a resource ID.
        /// </summary>
        /// <param name="resourceId"></param>
        /// <param name="resourceValueList">A list with all resource values of all configured project languages.</param>
        /// <returns>True if it found resource values for all languages, false otherwise.</returns>
        public static bool GetResourceValuesForAllLanguages(int resourceId, out List<string> resourceValueList)
        {
            resourceValueList = null;

            // get the resource string ID based on the runtime resource ID
            string resourceFullId = string.Empty;
            var jverIdsDataTable = _resourceManager.GetJverIdsDataTable(true);
            foreach (DataRow row in jverIdsDataTable.Rows)
            {
                // No break: when several rows share the ID, the last row's resource ID is used.
                if (JVConvert.ConvertTo<uint>(row[ResXML.JVERID].ToString()) == resourceId)
                {
                    resourceFullId = row[ResXML.RESOURCEID].ToString();
                }
            }

            if (resourceFullId == string.Empty) return false;

            // get the resource value for each language
            foreach (var projectLanguage in _projectItem.GetProjectLanguages())
            {
                var projectLanguageName = projectLanguage.Name;

                if (_resourceManager.GetResourceValue(resourceFullId, projectLanguageName,
                        out string resourceValue, out _, out _, true))
                {
                    if (resourceValueList == null)
                    {
                        // only instantiate the list if we actually have data
                        resourceValueList = new List<string>();
                    }

                    resourceValueList.Add(resourceValue);
                }
                else
                {
                    // One missing language fails the whole request.
                    return false;
                }
            }

            // Null list (no languages) also gives false.
            return resourceValueList != null;
        }
    }
}
