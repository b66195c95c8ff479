/*
 * Sets up and runs one conversion. The constructor stores the initial data and resets the logger,
 * data manager and template manager singletons, starting the log in the new workspace directory.
 * Convert may first copy the old workspace into the new one, then hands the work to a workspace
 * converter for either a whole workspace or a single project. Exceptions are logged and traced
 * rather than thrown, so failure shows only as a false result. The properties derive paths from
 * the stored initial data.
 */
using System;
using System.IO;
using System.Diagnostics;

using Solnolia.Common.DataTypes.JetViewSystem;

using Solnolia.JVERProjectConverterDotNet.Resources;
using Solnolia.JVERProjectConverterDotNet.Utils;
using Solnolia.JVERProjectConverterDotNet.Singletons;
using Solnolia.JVERProjectConverterDotNet.XMLConverter;

namespace Solnolia.JVERProjectConverterDotNet
{
    // Internal Class; serves as the basis of the CJVERProjectConverter class (the API).
    // All additional data-management structures are internal classes (in other cs-files).
    class CJVERProjectConverterInternal
    {
        internal CJVERProjectConverterInternal( SJVConverterInitialData initialData )
        {
            // Must be assigned before InitializeSingletons, which reads NewWorkspaceDirectory from
            // this data.
            ConverterInitialData = initialData;
            InitializeSingletons();
        }

        internal bool Convert( bool bIsWorkspace )
        {
            // Stays false if any step throws.
            bool bSuccess = false;
            CJVConversionLogger pLogger = CJVConversionLogger.Instance();

            try
            {
                // HasFlag means the working-copy flag can be set together with other conversion
                // types.
                if ( ConverterInitialData.ConversionType.HasFlag( ConversionType.WORKING_COPY ) )
                {
                    pLogger.Log( JVConversionItem.Utility, JVMessagetype.Start, OldWorkspaceDirectory, NewWorkspaceDirectory, string.Empty );
                    // The copy runs before the workspace converter is created.
                    CJVFileUtils.CreateWorkingCopy( OldWorkspaceDirectory, NewWorkspaceDirectory, true );
                    pLogger.Log( JVConversionItem.Utility, JVMessagetype.Stop, OldWorkspaceDirectory, NewWorkspaceDirectory, string.Empty );
                }

                CJVWorkspaceConverter pWSConv = new CJVWorkspaceConverter( ConverterInitialData );
                if ( bIsWorkspace )
                {
                    bSuccess = pWSConv.Convert();
                }
                else
                {
                    bSuccess = pWSConv.ConvertSingleProject();
                }
            }
            catch ( Exception ex )
            {
                pLogger.Log( JVConversionItem.Converter, JVMessagetype.Exception, ex.ToString() );
                Trace.WriteLine( ex.ToString() );
            }
            finally
            {
                // In finally, so logging is stopped after both success and an exception.
                pLogger.StopLogging( false );
            }

            return bSuccess;
        }

        private void InitializeSingletons()
        {
            // log-file first, in case anything goes wrong (IO-Exception, LifecycleError)
            CJVConversionLogger pLogger = CJVConversionLogger.InstanceReseted();
            // A null logger aborts construction with an IOException, because nothing else can be
            // logged without it.
            if ( pLogger == null )
            {
                throw new IOException( ResExcept.CANNOT_INITIALIZE_LOGFILE );
            }
            pLogger.StartLogging( NewWorkspaceDirectory );

            // Resetting these shared managers here means each new converter instance starts from
            // fresh state.
            CJVConversionDataManager pDataManager = CJVConversionDataManager.InstanceReseted();
            CJVObjectTemplateManager pTemplateManager = CJVObjectTemplateManager.InstanceReseted();
        }

        internal string NewFileName
        {
            get { return ConverterInitialData.Name; }
        }
        internal string NewFullFileName
        {
            // With NewWorkingDirectory "C:\ws\a" and Name "p.xml", this gives "C:\ws\a\p.xml".
            get { return Path.Combine( NewWorkingDirectory, NewFileName ); }
        }
        internal string NewFullFilePath
        {
            // If Name is "sub\p.xml", this gives "C:\ws\a\sub" rather than the working directory.
            get { return new FileInfo( NewFullFileName ).DirectoryName; }
        }
        internal string OldWorkspaceDirectory
        {
            get { return ConverterInitialData.OldWorkspaceDir; }
        }
        internal string OldWorkingDirectory
        {
            get { return ConverterInitialData.OldWorkingDir; }
        }
        internal string NewWorkspaceDirectory
        {
            get { return ConverterInitialData.NewWorkspaceDir; }
        }
        internal string NewWorkingDirectory
        {
            get { return ConverterInitialData.NewWorkingDir; }
        }
        internal string ProductVersion
        {
            get { return ConverterInitialData.JVSProductVersion; }
        }

        private SJVConverterInitialData ConverterInitialData { get; set; }
    } // end class
} // end namespace
