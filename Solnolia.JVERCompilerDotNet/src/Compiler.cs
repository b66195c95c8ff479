/*
 * Runs one full build of a JVER project and writes its binary object pool, and separately compiles
 * only the macros of an XML document to report their extern variable names. StartCompiling resets
 * static logger and manager state, loads the project and platform, compiles variables, alarms and
 * objects, and verifies them. It then writes the pool file as a header of placeholder slots that
 * SaveStreamPointer fills with section offsets as each section is appended. After the pool it
 * writes alarm, communication, settings and STX interface output, then reopens the pool to store
 * the final error count. StopOnAbortionRequest is called between steps so that a cancelled token
 * ends the build with an exception.
 */
using System;
using System.Xml;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.DataTypes.JetViewSystem;

using Solnolia.JVERCompilerDotNet.Utils;
using Solnolia.JVERCompilerDotNet.Items;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Items.Objects.Macros;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.JetUserManagementDotNet;
using Solnolia.Jet32DotNet;
using Solnolia.JVERCompilerDotNet.Items.Objects.Variables;
using System.Threading;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVERCompilerDotNet.Items.AlarmServiceCompiler;
using Solnolia.JVERCompilerDotNet.NotificationPolicy;

namespace Solnolia.JVERCompilerDotNet
{
    public class Compiler
    {
        private Guid m_guidProject;
        public Guid ProjectGuid
        {
            get { return m_guidProject; }
        }
        private ProjectMgr m_projectMgr = null;
        private ObjectCompiler m_objectCompiler;

        /// <summary>
        /// Static and set by every constructor, so it points to the most recently created Compiler;
        /// StopOnAbortionRequest returns early while it is null.
        /// </summary>
        public static Compiler     m_This;

        private JetUserManagement       m_jetUserManagement=null;
        public JetUserManagement        JetUserManagement { get { return m_jetUserManagement; } }
        /// <summary>
        /// Set by JverCompiler.DoExecute for full builds and left null for extern-variable
        /// compiles, which makes StopOnAbortionRequest do nothing.
        /// </summary>
        public CancellationTokenSource CancelToken { get; set; }

        public static Compiler This { get { return m_This; } }

        /// <summary>
        /// Static flag that is true only while GetMacroExternVars runs; while it is set,
        /// WriteBuildInfo drops every build message so macro-only compiles stay silent.
        /// </summary>
        public static bool IsMacroCompiling { get; private set; }
        public Compiler( Guid guidProject )
        {
            m_This = this;
            m_guidProject = guidProject;
        }
        /// <summary>
        /// Source of the workspace callback. Most wrappers below check it for null, but
        /// StartCompiling and GetMacroExternVars use it directly, so it must be set before either
        /// runs.
        /// </summary>
        public JverCompiler JverCompiler
        {
            get;
            internal set;
        }
        /// <summary>
        /// Full qualified path of the JVER-Project this compiler's instance is compiling, e.g. "C:\foo\bar.jver"
        /// </summary>
        public string ProjectFilePath
        {
            get;
            internal set;
        }
        public ProjectMgr ProjectMgr { get { return m_projectMgr; } }

        /// <summary>
        /// Reads from the ProjectMgr that StartCompiling or GetMacroExternVars creates, so it only
        /// has a value after one of them has run.
        /// </summary>
        public int ErrorCount
        {
            get
            {
                return m_projectMgr.BuildResultLogger.ErrorCount;
            }
        }
        protected Dictionary< Type, long > m_dictMessageBase = new Dictionary<Type, long>();

        /// <summary>
        /// Forwards the platform id to the workspace callback; with no JverCompiler attached, the
        /// call is skipped.
        /// </summary>
        public void SetPlatform( int nPlatform )
        {
            if( JverCompiler == null )
                return;

            JverCompiler.JvsCallback.SetPlatform(nPlatform);
        }
        /// <summary>
        /// Every build message goes through here; nothing is written when no JverCompiler is
        /// attached or a macro-only compile is in progress.
        /// </summary>
        public void WriteBuildInfo( string sText )
        {
            if( JverCompiler == null || IsMacroCompiling )
                return;

            JverCompiler.JvsCallback.LogInfo(LogInfoType.LogInfoType_BuildInfo, sText, -1);
        }
        /// <summary>
        /// Queries the JVWorkspace for information identified by the param.
        /// </summary>
        /// <param name="sQuery">Query string</param>
        public string QueryInfo(string sQuery)
        {
            return JverCompiler == null ? "" : JverCompiler.JvsCallback.QueryInfo(sQuery);
        }
        /// <summary>
        /// Decodes a Base64 encoded string.
        /// </summary>
        /// <returns>Decoded string</returns>
        public string DecodeBase64(string sText)
        {
            return JverCompiler == null ? "" : JverCompiler.JvsCallback.Base64Decode(sText);
        }
        /// <summary>
        /// This and the other callback wrappers here return a neutral value (an empty string, 0 or
        /// false) instead of calling out when no JverCompiler is attached.
        /// </summary>
        public int FindTransparentColor(string sImageFile)
        {
            return JverCompiler == null ? 0 : JverCompiler.JvsCallback.FindTransparentColor(sImageFile);
        }
        public bool ConvertImage(string sourceFilePath, string targetFilePath, double width, double height, bool transparent, int transparentColor)
        {
            return JverCompiler == null ? false : JverCompiler.JvsCallback.ConvertImage(sourceFilePath, targetFilePath, width, height, transparent, transparentColor);
        }
        public bool CopyImage(string sourceFilePath, string targetFilePath,bool checkValidForQt)
        {
            return JverCompiler == null ? false : JverCompiler.JvsCallback.CopyImage(sourceFilePath, targetFilePath, checkValidForQt);
        }

        public string GetCompilerSettings()
        {
            return JverCompiler == null ? "" : JverCompiler.JvsCallback.GetCompilerSettings();
        }

        /// <summary>
        /// Runs the whole build on the task started by JverCompiler.DoExecute. The early returns
        /// below print "Build aborted" and skip reporting the error count and saving the result
        /// log.
        /// </summary>
        internal void StartCompiling()
        {
            StopOnAbortionRequest();

            // Start tick for the elapsed-time lines at the end; Environment.TickCount counts
            // milliseconds.
            int nTimeSinceCompilerStart = Environment.TickCount;

            // Static logger state is reset before anything can log for this build.
            WarningLogger.ResetHistory();
            ErrorLogger.ResetHistory();

            // A fresh ProjectMgr and user management are built from the project file path for each
            // build, and the platform id the ProjectMgr reads is passed on before the platform XML
            // is loaded.
            m_projectMgr = new ProjectMgr(this, ProjectFilePath, m_guidProject);
            m_jetUserManagement = new JetUserManagement(ProjectFilePath);
            m_jetUserManagement.LoadData();

            StopOnAbortionRequest();

            SetPlatform( m_projectMgr.PlatformID );
            // The platform description arrives from the workspace callback as one XML stream,
            // fetched through JverCompiler directly rather than the null-tolerant QueryInfo
            // wrapper.
            PlatformMgr.Load(JverCompiler.JvsCallback.QueryInfo("WholePlatformXMLStream"));

            StopOnAbortionRequest();

            WriteBuildInfo("-------- Build started, Project: " + ProjectMgr.ProjectBaseFileName + ", Platform: " + PlatformMgr.PlatformName + " -----------\n\n");
            bool hadMessages = false;
            if (ProjectMgr.Instance.PreCompileImages)
            {
                WriteBuildInfo("PreCompile Images is enabled.\n");
                hadMessages = true;
            }

            if (ProjectMgr.Instance.HideSoftKeyMasksInRuntime)
            {
                WriteBuildInfo("Hide SoftKeyMasks in Runtime is enabled.\n");
                hadMessages = true;
            }

            if (hadMessages)
                WriteBuildInfo("\n");

            GetCompilerSettings();

            // These static managers hold state shared across compile steps; they are emptied
            // before the project is initialized, so nothing from an earlier build or macro compile
            // remains.
            ObjectHashTable.Clear();
            HotKeyMgr.Clear();
            StringMgr.Clear();
            VarOpcUaSourceMgr.Clear();

            m_projectMgr.Init();

            StopOnAbortionRequest();

            // The object compiler reads the project file's companion with a .jop extension, e.g.
            // C:\foo\bar.jver gives C:\foo\bar.jop.
            m_objectCompiler = new ObjectCompiler(this, JetFileUtils.ReplaceFileExtension(ProjectFilePath, "jop"));

            StopOnAbortionRequest();

            string sError;
            // An existing output directory is emptied except for
            // JetFileUtils.ProtectedFilesAndFolders; a failure aborts the build before anything is
            // compiled.
            if( Directory.Exists( m_projectMgr.OutputPath ) )
            {
                if ( !JetFileUtils.CleanDirectory(m_projectMgr.OutputPath, JetFileUtils.ProtectedFilesAndFolders, out sError))
                {
                    WriteBuildInfo( "Error: Cannot clean output directory\n" );
                    WriteBuildInfo( sError );   
                    WriteBuildInfo( "\nBuild aborted.\n" );     
                    return;
                }
            }

            try
            {
                // The pool file is later opened with FileMode.CreateNew, which fails if the file
                // exists, so an old file must be deleted first; a failed delete aborts the build.
                if ( File.Exists( ProjectMgr.ObjectPoolTargetFile ) )
                    File.Delete( ProjectMgr.ObjectPoolTargetFile );
            }
            catch
            {
                WriteBuildInfo( "Error: Cannot create output file '" + ProjectMgr.ObjectPoolTargetFile + "'\n" );   
                WriteBuildInfo( "Build aborted.\n" );     
                return;
            }

            // The index file is the pool file's full name with ".idx" appended, and it is removed
            // the same way.
            var strIndex = ProjectMgr.ObjectPoolTargetFile + ".idx";
            try
            {
                if ( File.Exists( strIndex ) )
                    File.Delete( strIndex );
            }
            catch
            {
                WriteBuildInfo( "Error: Cannot create index file '" + strIndex + "'\n" );   
                WriteBuildInfo( "Build aborted.\n" );     
                return;
            }

            StopOnAbortionRequest();

            // Multi-display projects need a JVER.xml in the project folder whose root has an
            // ExtendedDisplaySettings child; a parse failure or a missing node aborts the build.
            if (ProjectMgr.IsJVERMultiDisplay)
            {
                var jver = new XmlDocument();
                try
                {
                    jver.Load(ProjectMgr.ProjectPath + "/JVER.xml");
                }
                catch (Exception e)
                {
                    WriteBuildInfo("Error: Cannot parse system file JVER.xml\n" + e);
                    WriteBuildInfo("Build aborted.\n");
                    return;
                }
                // DocumentElement is null for a document without a root; the null-conditional
                // turns that case into the same missing-node error.
                var eDsNode = jver.DocumentElement?.SelectSingleNode("ExtendedDisplaySettings");
                if (eDsNode == null)
                {
                    WriteBuildInfo("Error: An Multidisplay Project must define an Extended Display.\n");
                    WriteBuildInfo("Build aborted.\n");
                    return;
                }
            }

            WriteBuildInfo("Creating objects...\n");

            // Variables, alarm events and objects are compiled first, and the verifiers that
            // follow work on the ObjectCompiler these calls fill.
            m_objectCompiler.DoCompileVariables();
            AlarmEventXmlParser.Compile(m_projectMgr.Platform);
            m_objectCompiler.DoExecute();

            StopOnAbortionRequest();

            MacroCommandVerifier macroCommandVerifier = new MacroCommandVerifier(this.m_objectCompiler);
            macroCommandVerifier.VerifyMacros();

            StopOnAbortionRequest();

            this.m_projectMgr.ISODeviceMgr.Validate();

            StopOnAbortionRequest();

            m_objectCompiler.VerifyTagAndVarIDRanges();

            StopOnAbortionRequest();

            // Does work only for Linux projects whose platform enables the NotificationPolicy
            // feature.
            CompileNotificationPolicy();

            WriteBuildInfo("Creating resource files...\n");

            ResourceMgr.Save();

            StopOnAbortionRequest();

            WriteBuildInfo("Creating output...\n");

            long nResultListPos;
            // The pool starts with the text "Solnolia.JVER.Project", the version and the start
            // page. One 32-bit slot per section follows, written as 0 with its position recorded
            // so that the section's offset can be patched in later.
            using( FileStream fileStream = new FileStream( ProjectMgr.ObjectPoolTargetFile, FileMode.CreateNew) )
            using( CompilerStreamWriter streamWriter = new CompilerStreamWriter(fileStream) )
            {
                streamWriter.WriteText("Solnolia.JVER.Project");
                    
                // Version 8 goes to the listed QT, vector and simulation platforms and 5 to all
                // others. Because only 8 passes the ">= 7" checks below, only these platforms get
                // the OPC UA slot and section.
                switch( m_projectMgr.Platform )
                {
                    case PlatformType.QT_ER:
                    case PlatformType.QT_ER_V2: 
                    case PlatformType.ER_Vector_V2:
                    case PlatformType.HydSimWithQTER:
                    case PlatformType.HydSim:
                        JverCompiler.Instance.ObjectPoolVersion = 8;
                        break;
                    default:
                        JverCompiler.Instance.ObjectPoolVersion = 5;
                        break;
                }

                streamWriter.Write( JverCompiler.Instance.ObjectPoolVersion );

                long nPosStartpage=streamWriter.BaseStream.Position;
                streamWriter.Write( ProjectMgr.Instance.StartPage );
                long nPosObjectIdPos = streamWriter.BaseStream.Position;
                streamWriter.Write( 0 );
                // Two zeros follow the text pool slot, and only the first is patched in this
                // method.
                long nPosTextPoolPos = streamWriter.BaseStream.Position;
                streamWriter.Write( 0 );
                streamWriter.Write( 0 );
                long nPosTagIdsPos = streamWriter.BaseStream.Position;
                streamWriter.Write( 0 );
                long nPosImagesPos = streamWriter.BaseStream.Position;
                streamWriter.Write( 0 );
                long nPosOtherFilesPos = streamWriter.BaseStream.Position;
                streamWriter.Write( 0 );
                long nPosHotKeysPos = streamWriter.BaseStream.Position;
                streamWriter.Write( 0 );
                long nPosObjectsPos = streamWriter.BaseStream.Position;
                streamWriter.Write( 0 );
                long nPosMasksPos = streamWriter.BaseStream.Position;
                streamWriter.Write( 0 );
                long nPosISODevicePos = streamWriter.BaseStream.Position;
                streamWriter.Write( 0 );
                nResultListPos = streamWriter.BaseStream.Position;
                streamWriter.Write( 0 );
                long nPosSvgFilesPos = streamWriter.BaseStream.Position;
                streamWriter.Write( 0 );
                // Stays 0 when the version has no OPC UA slot; it is then never used.
                long nPosOpcUaIdPos = 0;
                if ( JverCompiler.Instance.ObjectPoolVersion >= 7)
                {
                    nPosOpcUaIdPos = streamWriter.BaseStream.Position;
                    streamWriter.Write(0);
                }

                StopOnAbortionRequest();

                // Stays null in this method, so the save methods receive null and the closing
                // checks at the end skip it.
                CompilerStreamWriter strmXmlMasks = null;

                // Each SaveStreamPointer call stores the current end of the stream as the start of
                // the next section. For example, if the objects begin at byte 120, then 120 is
                // written into the objects slot and the writer returns to byte 120 before
                // SaveObjects appends them. Sections are written in this order, which differs from
                // the order of their slots.
                SaveStreamPointer(streamWriter, nPosObjectsPos);
                m_objectCompiler.SaveObjects(streamWriter, strmXmlMasks);

                StopOnAbortionRequest();

                SaveStreamPointer( streamWriter, nPosMasksPos);
                m_objectCompiler.SaveMasks( streamWriter, strmXmlMasks);
                
                StopOnAbortionRequest();

                SaveStreamPointer( streamWriter, nPosImagesPos);
                m_projectMgr.ImageMgr.Save(streamWriter);

                StopOnAbortionRequest();

                SaveStreamPointer(streamWriter, nPosSvgFilesPos);
                m_projectMgr.SVGMgr.Save(streamWriter);

                StopOnAbortionRequest();

                SaveStreamPointer( streamWriter, nPosOtherFilesPos);
                m_projectMgr.OtherFileMgr.Save(streamWriter);

                StopOnAbortionRequest();

                SaveStreamPointer( streamWriter, nPosHotKeysPos);
                HotKeyMgr.Save(streamWriter);

                StopOnAbortionRequest();

                SaveStreamPointer( streamWriter, nPosTagIdsPos);
                VarTagSourceMgr.Save(streamWriter);

                StopOnAbortionRequest();

                SaveStreamPointer(streamWriter, nPosObjectIdPos);
                ObjectHashTable.Save(streamWriter);

                StopOnAbortionRequest();

                SaveStreamPointer(streamWriter, nPosTextPoolPos);
                StringMgr.Save(streamWriter);

                StopOnAbortionRequest();

                SaveStreamPointer(streamWriter, nPosISODevicePos);
                m_projectMgr.ISODeviceMgr.Save(streamWriter);

                StopOnAbortionRequest();

                if (JverCompiler.Instance.ObjectPoolVersion >= 7)
                {
                    SaveStreamPointer(streamWriter, nPosOpcUaIdPos);
                    VarOpcUaSourceMgr.Save(streamWriter);
                }

                StopOnAbortionRequest();

                // A start page of -1 means none was chosen; the first mask's RID is then patched
                // into the start-page slot, and the writer returns to the end of the stream.
                if ( ProjectMgr.Instance.StartPage == -1 && m_objectCompiler.FirstMask != null )
                {
                    long nStreamPosEnd = streamWriter.BaseStream.Position;
                    streamWriter.Seek((int) nPosStartpage, SeekOrigin.Begin );
                    streamWriter.Write( m_objectCompiler.FirstMask.RID ); 

                    streamWriter.Seek((int) nStreamPosEnd, SeekOrigin.Begin );
                }

                streamWriter.Flush();
                streamWriter.Close();

                if( strmXmlMasks != null )
                {
                    strmXmlMasks.Flush();
                    strmXmlMasks.Close();
                }
            }
            
            // Alarm tag references are validated only after the pool is written, and the alarm
            // data is saved afterwards as separate output.
            AlarmEventXmlParser.ValidateReferencedTags();

            StopOnAbortionRequest();

            AlarmEventXmlParser.Save();

            StopOnAbortionRequest();

            // Returns at once for projects that are not Linux.
            SaveLinuxCommunication();

            // The copy step and its message run only when the project has at least one file of
            // type Other.
            List<FileItem> files = ProjectMgr.Instance.GetFiles( FileType.Other );
            if (files.Count > 0)
            {
                WriteBuildInfo("Copy other files...\n");
                ProjectMgr.Instance.CopyOtherFiles( files );
            }

            StopOnAbortionRequest();

            WriteBuildInfo( "Copy settings...\n" );
            m_projectMgr.CopySettingFiles();
            m_projectMgr.CopyHardwareFile();
            // Runs after CopyHardwareFile and passes the hardware data sources that
            // VarTagSourceMgr gathered while compiling.
            m_projectMgr.WriteControllerToHardwareFile(VarTagSourceMgr.DictVarSourceHardware);
            // Linux projects get a generated user management file for Qt; all others get a copy.
            if ( m_projectMgr.IsJVERLinux )
            {
                m_projectMgr.SaveUserManagementFileForQt();
            }
            else
            {
                m_projectMgr.CopyUserManagementFile();
            }

            StopOnAbortionRequest();

            // Only logs warning 1005 and lets the build continue.
            if( m_projectMgr.IsUseThisControllerEnabled() )
                WarningLogger.Log( 1005 );


            WriteBuildInfo( "Copy system resources...\n" );
            m_projectMgr.CopySystemResources();


            if ( !m_projectMgr.IsJVER_STX_Vector)
            {
                m_projectMgr.CopyDummyProjectForOlderCompilerVersions();
            }

            StopOnAbortionRequest();

            WriteBuildInfo( "Creating STX-Interface...\n" );

            var stxInterfaceCompiler=new StxInterfaceCompiler();
            stxInterfaceCompiler.CreateSTXInterface();

            StopOnAbortionRequest();

            // The pool is reopened to fill the result slot with the error count as it stands after
            // every later step, including alarm validation, copying and the STX interface, so
            // errors logged after the pool was written are included.
            if ( File.Exists( ProjectMgr.ObjectPoolTargetFile ) )
            {
                using( FileStream fileStream = new FileStream( ProjectMgr.ObjectPoolTargetFile, FileMode.Open) )
                using( CompilerStreamWriter streamWriter = new CompilerStreamWriter( fileStream) )
                {
                    streamWriter.Seek((int) nResultListPos, SeekOrigin.Begin );
                    streamWriter.Write( m_projectMgr.BuildResultLogger.ErrorCount );

                    streamWriter.Flush();
                    streamWriter.Close();

                }
            }

            // The elapsed milliseconds are also sent to Trace, and the error count is reported to
            // the workspace before the result log is saved.
            WriteBuildInfo( "\nTime for compiling: " + (Environment.TickCount - nTimeSinceCompilerStart).ToString() + "ms\n");    
            WriteBuildInfo( "\nBuild finished. " + m_projectMgr.BuildResultLogger.ErrorCount.ToString() + " Error(s), " + m_projectMgr.BuildResultLogger.WarningCount.ToString() + " Warning(s)\n\n" );    
            Trace.TraceInformation( "Time for compiling: " + (Environment.TickCount - nTimeSinceCompilerStart).ToString() + "ms" );    
            JverCompiler.JvsCallback.SetErrorCount(m_projectMgr.BuildResultLogger.ErrorCount);
            m_projectMgr.BuildResultLogger.Save();
        }

        /// <summary>
        /// Writes into ProjectPath plus "/output/" and uses the compiled objects, so it runs after
        /// all verification steps.
        /// </summary>
        private void CompileNotificationPolicy()
        {
            if (!m_projectMgr.IsJVERLinux) return;
            if (!PlatformMgr.IsEnabled("NotificationPolicy", false)) return;
            var notificationPolicyCompiler = new NotificationPolicyCompiler(this.m_objectCompiler, ProjectMgr.ProjectFile, ProjectMgr.ProjectPath + "/output/");
            notificationPolicyCompiler.Compile();
        }
        /// <summary>
        /// Saves the communication settings.
        /// </summary>
        private void SaveLinuxCommunication()
        {
            // Builds an ER-Communication document whose CommunicationLayers element is filled by
            // the controller, field and terminal layers, adds a Jet32ControllerInfo element, and
            // saves it over any existing config file.
            if( !m_projectMgr.IsJVERLinux )
                return;

            WriteBuildInfo( "Create communication settings file...\n");
            XmlDocument xmldoc=new XmlDocument();
            xmldoc.LoadXml( "<?xml version=\"1.0\" encoding=\"utf-8\"?><ER-Communication></ER-Communication>" );
            XmlElement xmlRootElement=xmldoc.DocumentElement;
            if ( xmlRootElement != null )
            {
                XmlElement xmlCommunicationLayersElement=xmldoc.CreateElement( "CommunicationLayers" );
                xmlRootElement.AppendChild( xmlCommunicationLayersElement );
                // CAN
                var comCan = m_projectMgr.LinuxComFactory.GetOrCreateCommunicationLayer(Solnolia.Common.Contracts.Enum.DataSourceLocation.Location_Controller);
                comCan.Save(xmlCommunicationLayersElement);
                // ET
                var comEt = m_projectMgr.LinuxComFactory.GetOrCreateCommunicationLayer(Solnolia.Common.Contracts.Enum.DataSourceLocation.Location_Field);
                comEt.Save(xmlCommunicationLayersElement);
                // Remote
                var comRemote = m_projectMgr.LinuxComFactory.GetOrCreateCommunicationLayer(Solnolia.Common.Contracts.Enum.DataSourceLocation.Location_Terminal);
                comRemote.Save(xmlCommunicationLayersElement);

                XmlElement xmlBigEndianElement = xmldoc.CreateElement("Jet32ControllerInfo");
                xmlRootElement.AppendChild(xmlBigEndianElement);

                string attrVal = "";
                // Controller ids 1 to 99 are probed. Each id for which Jet32GetControllerName
                // returns more than 0 is listed as "id:flag", joined by commas, with flag 1 for
                // big endian. For example, controllers 1 (little endian) and 3 (big endian) give
                // BigEndian="1:0,3:1".
                for (int nCtrlId = 1; nCtrlId < 100; ++nCtrlId)
                {
                    var buffer = new StringBuilder();
                    if ( Jet32.Jet32GetControllerName(nCtrlId, buffer) > 0 )
                    {
                        int nIsBigEndian = Jet32.Jet32IsBigEndian(nCtrlId);
                        if( attrVal != "" )
                            attrVal += ",";
                        attrVal +=  nCtrlId + ":" + (nIsBigEndian != 0 ? "1" : "0");
                    }
                }
                xmlBigEndianElement.SetAttribute("BigEndian", attrVal);
                
                // A failed delete or save only logs an error; the build continues and the local
                // data file is still created.
                try
                {
                    if ( File.Exists( m_projectMgr.LinuxCommunicationConfigFile  ) )
                        File.Delete( m_projectMgr.LinuxCommunicationConfigFile  );

                    xmldoc.Save( m_projectMgr.LinuxCommunicationConfigFile );
                }
                catch
                {
                    WriteBuildInfo( "Error: Cannot create communication settings file!\n");
                }

                if ( comCan != null )
                {
                    comCan.CreateLocalDataValueFile(m_projectMgr.LinuxCommunicationLocalDataFile);
                }
            }
        }

        /// <summary>
        /// ThrowIfCancellationRequested throws an OperationCanceledException carrying the build's
        /// token, which ends a task started with that token as cancelled. Without a CancelToken, as
        /// in macro compiles, nothing happens.
        /// </summary>
        public void StopOnAbortionRequest()
        {
            if (This == null)
            {
                return; //called by macro compiler
            }
            if (CancelToken != null && CancelToken.IsCancellationRequested)
            {
                WriteBuildInfo("\nCanceled by user.\n\n");
                CancelToken.Token.ThrowIfCancellationRequested();
            }
        }
        /// <summary>
        /// Writes the current stream position as a 32-bit int into the slot at nPosOfPointer, then
        /// seeks back so the caller continues appending where it left off. Both positions are cast
        /// to int for Seek and for the stored value.
        /// </summary>
        private static void SaveStreamPointer( CompilerStreamWriter sw, long nPosOfPointer )
        {
            long nPos = sw.BaseStream.Position;
            sw.Seek( (int)nPosOfPointer, SeekOrigin.Begin );
            sw.Write( (int)nPos );
            sw.Seek( (int)nPos, SeekOrigin.Begin );
        }

        /// <summary>
        /// Compiles only the macros of the given XML and returns their extern variable names: the
        /// names alone for one macro, "RID:names" pairs joined by "|" for several, and an empty
        /// string for none. Any exception is traced, and the result built so far is returned.
        /// </summary>
        public string GetMacroExternVars(string sXmlMacroDocContent)
        {
            IsMacroCompiling = true;
            string result = "";
            
            try
            {
                XmlDocument document = new XmlDocument();
                document.LoadXml(sXmlMacroDocContent);

                bool bNewlyCreated = false;

                // The ProjectMgr is kept between calls and rebuilt only when there is none or
                // NeedNewInstance asks for it; only a newly built one is initialized.
                if ( m_projectMgr == null || m_projectMgr.NeedNewInstance(this, ProjectFilePath, m_guidProject) )
                {
                    m_projectMgr = new ProjectMgr( this, ProjectFilePath, m_guidProject );
                    bNewlyCreated = true;
                }
                SetPlatform( m_projectMgr.PlatformID );
                if (!PlatformMgr.IsValid || m_projectMgr.PlatformID != PlatformMgr.PlatformID)
                {
                    // Avoid initialization of new empty projects lead to access to null data
                    PlatformMgr.Load(JverCompiler.JvsCallback.QueryInfo("WholePlatformXMLStream"));
                }

                ObjectHashTable.Clear();
                HotKeyMgr.Clear();
                StringMgr.Clear();

                if (bNewlyCreated)
                    m_projectMgr.Init();

                // Built from the XML document itself rather than from the .jop file that
                // StartCompiling uses.
                m_objectCompiler = new ObjectCompiler(this, document);

                List<Macro> listMacros = m_objectCompiler.DoCompileMacrosOnly();

                if (listMacros.Count == 1)
                {
                    result = listMacros[0].ExternVarNames;
                }
                else if (listMacros.Count > 1)
                {
                    foreach(Macro macro in listMacros)
                    {
                        if (!string.IsNullOrEmpty(result))
                            result += "|";
                        result += macro.RID + ":" + macro.ExternVarNames;
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
            }
            finally
            {
                // Reset in finally so that build messages are not left suppressed after a failed
                // macro compile.
                IsMacroCompiling = false;
            }

            return result;
        }
    }
}   
