using System;
using System.Diagnostics;
using Solnolia.JVERProjectConverterDotNet.ConsistencyChecker;
using Solnolia.JVERProjectConverterDotNet.Singletons;

namespace Solnolia.JVERProjectConverterDotNet.XMLConverter
{
    internal partial class CJVProjectConverter
    {
        /// <summary>
        /// Old (none object oriented) project to the object oriented format, in the two steps that
        /// the workspace converter runs, with the conversion of the registered resource files in
        /// between. Step 1 copies the linked items into the new working directory, moves the
        /// deployment settings into the user options file, converts the device files and writes
        /// the main resource file. Step 2 reads the saved project again, checks its resources for
        /// ambiguous IDs, converts the masks into the object pool and removes the obsolete
        /// directories. The project file is saved after each step.
        /// </summary>
        private bool NoneOoProjectsToOoProjectsConversion()
        {
            var bResult = false;

            try
            {
                if (InitialData.ConversionStep.Equals(1))
                {
                    ResolveLinkedItems();
                    ConvertDeploymentSettings();
                    ConvertISODevicesFile();
                    ConvertJVERDeviceFiles();
                    ReorderResourceNodes();
                }
                else
                {
                    new CJVResourceConsistencyChecker(InitialData).CheckResourceConsistency();
                    ConvertMasks();
                    RemoveObsoleteDirectories();
                }

                bResult = true;
            }
            catch (Exception ex)
            {
                Log(JVMessagetype.Exception, ex.ToString());
                Trace.WriteLine(ex.ToString());
            }
            finally
            {
                SaveDocument();
            }

            return bResult;
        }
    }
}
