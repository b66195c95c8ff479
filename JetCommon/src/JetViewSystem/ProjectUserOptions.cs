/*
 * Keeps a project's deployment settings (file system, FTP, CAN, post-deployment command) and
 * compiler settings (STX, ISO, StxS, post-build command) in an XML options file beside the project
 * file. The file has the project's name with a different extension. Load and Save first make sure
 * that file exists. When it is missing, they copy a template and fill it from the platform
 * template. They then read or rewrite PropertySheet nodes through the XmlUtils helpers. Loading
 * adds any missing compiler entries with defaults and sets _saveModifiedFile, so Load ends with a
 * Save that writes those entries out. Save and SetLanguagesNotToDeploy need an earlier successful
 * Load, because only Load creates DeploymentOptions and CompilerOptions.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.Contracts.Tracing;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Properties;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.JetViewSystem.Compiler;
using Solnolia.Common.JetViewSystem.Deployment;
using Solnolia.Common.JetViewSystem.Platforms;

namespace Solnolia.Common.JetViewSystem
{
  /// <summary>
  /// Project related settings that are NOT source-code controlled
  /// </summary>
  public class ProjectUserOptions
  {
    /// <summary>
    /// Set by the compiler load helpers and by SaveCompilerData when they add a missing sheet or
    /// property to an in-memory document. Load clears it on entry, checks it after reading to
    /// decide whether to call Save, and clears it again, so a value set during a standalone Save is
    /// dropped by the next Load.
    /// </summary>
    private bool _saveModifiedFile;

    #region Properties

    /// <summary>
    /// Load and Save overwrite this on every call; the options file location and all relative paths
    /// are derived from it.
    /// </summary>
    public string ProjectPath { get; private set; }

    /// <summary>
    /// The project path with its extension swapped for ResFile.EXT_JPUO, so C:\Proj\demo.prj
    /// becomes C:\Proj\demo with that extension.
    /// </summary>
    private string UserOptionsFile
    {
      get
      {
        // With no project path the name is empty, File.Exists reports false and the template copy
        // in CreateProjectUserOptionsFile fails, so Load returns false.
        if (string.IsNullOrEmpty(ProjectPath))
        {
          return string.Empty;
        }

        return Path.ChangeExtension(ProjectPath, ResFile.EXT_JPUO);
      }
    }

    /// <summary>
    /// Picks the platform template for a new file, chooses the STX defaults and is written as the
    /// PlatformID attribute; PlatformType.None makes that attribute step fail.
    /// </summary>
    public PlatformType PlatformType { get; private set; }

    public DeploymentOptions DeploymentOptions { get; private set; }

    public CompilerOptions CompilerOptions { get; private set; }
    #endregion

    #region Public member functions

    /// <summary>
    /// Load dialogs from XML document.
    /// </summary>
    /// <param name="projectPath">Path to project user options file</param>
    /// <param name="platformType">Platform type. Used if user depl. options file need to be created.</param>
    /// <returns>       
    ///					false, if not successful.<b />
    ///					true, otherwise.
    /// </returns>
    public bool Load(string projectPath, PlatformType platformType)
    {
      // Cleared first so that only changes made while reading this file decide whether it is
      // written back below.
      _saveModifiedFile = false;

      ProjectPath = projectPath;
      PlatformType = platformType;

      // Creates the file from the template when it is missing; if that cannot be done there is
      // nothing to read.
      if (CheckProjectUserOptionsFile() == false)
      {
        return false;
      }

      var xmlDoc = new XmlDocument();
      try
      {
        // A missing or malformed file ends in false here, with DeploymentOptions and
        // CompilerOptions left as they were.
        xmlDoc.Load(UserOptionsFile);
      }
      catch (Exception)
      {
        return false;
      }

      // Only the deployment result becomes the return value; the compiler data below is read
      // whatever that result is and reports no failure of its own.
      var bDeployDataSuccessful = LoadDeployOptions(xmlDoc);
      // Reused on a later Load, so a post-build command from an earlier file stays when the new
      // file has none, while every other compiler value is overwritten.
      if (CompilerOptions == null)
      {
        CompilerOptions = new CompilerOptions();
      }
      LoadCompilerData(xmlDoc);

      // The load helpers added defaults only to this in-memory document; Save rereads the file and
      // writes the current option values, which now hold those defaults, so the entries reach the
      // disk.
      if (_saveModifiedFile)
      {
        Save(projectPath, platformType);
      }
      // Save can set the flag again through SaveCompilerData, so it is cleared to leave the object
      // ready for the next call.
      _saveModifiedFile = false;

      return bDeployDataSuccessful;
    }
    #endregion

    #region Private member functions - Deployment

    /// <summary>
    /// Load deployment properties from XML document.
    /// </summary>
    /// <param name="xmlDoc">XML document</param>
    /// <returns>       
    ///					false, if not successful.<b />
    ///					true, otherwise.
    /// </returns>
    private bool LoadDeployOptions(XmlDocument xmlDoc)
    {
      if (xmlDoc == null)
      {
        return false;
      }

      // Searches the whole document for the Deployment sheet; without it the deployment options
      // are not replaced and Load returns false.
      var nodeDeploy = xmlDoc.SelectSingleNode("descendant::PropertySheet[@Name=\"Deployment\"]");
      if (nodeDeploy == null)
      {
        return false;
      }

      // A fresh object on each load, so a property missing from the file keeps the
      // DeploymentOptions constructor default rather than a value from an earlier load.
      DeploymentOptions = new DeploymentOptions();

      //Version
      DeploymentOptions.Version = XmlUtils.GetPropertyValue(nodeDeploy, "Version");

      //AutoDeploy
      if(XmlUtils.PropertyExists(nodeDeploy, "AutoDeploy"))
      {
        DeploymentOptions.AutoDeploy = XmlUtils.GetPropertyValue(nodeDeploy, "AutoDeploy").toBool();
      }
      //SetProjectAsStartupProject
      if (XmlUtils.PropertyExists(nodeDeploy, "SetProjectAsStartupProject"))
      {
        DeploymentOptions.SetProjectAsStartupProject = XmlUtils.GetPropertyValue(nodeDeploy, "SetProjectAsStartupProject").toBool();
      }
      //LanguagesNotToDeploy
      if (XmlUtils.PropertyExists(nodeDeploy, "LanguagesNotToDeploy"))
      {
        DeploymentOptions.LanguagesNotToDeploy = XmlUtils.GetPropertyValue(nodeDeploy, "LanguagesNotToDeploy");
      }

      //TargetType
      if (XmlUtils.PropertyExists(nodeDeploy, "TargetType"))
      {
        // Stored as the enum's integer value, matching the int cast SaveDeployOptions writes.
        DeploymentOptions.TargetType = (DeploymentTargetType)XmlUtils.GetPropertyValue(nodeDeploy, "TargetType").toInt();
      }

      //FileSystemPath
      var nodeFileSystem = nodeDeploy.SelectSingleNode("descendant::PropertySheet[@Name=\"Filesystem\"]");
      if (nodeFileSystem != null)
      {
        if (XmlUtils.PropertyExists(nodeFileSystem, "Path"))
        {
          // The file holds this path relative to the project, as written by SaveDeployOptions with
          // RelativePathToDirectory; here it becomes absolute again, based on ProjectPath.
          DeploymentOptions.FilesystemPath = JetFileUtils.MakeAbsolutePath(ProjectPath, XmlUtils.GetPropertyValue(nodeFileSystem, "Path"));
        }
      }

      //FTP
      var nodeFTP = nodeDeploy.SelectSingleNode("descendant::PropertySheet[@Name=\"FTP\"]");
      if (nodeFTP != null)
      {
        if (XmlUtils.PropertyExists(nodeFTP, "HostName"))
        {
          DeploymentOptions.FTPHostName = XmlUtils.GetPropertyValue(nodeFTP, "HostName");
        }

        if (XmlUtils.PropertyExists(nodeFTP, "UserID"))
        {
          DeploymentOptions.FTPUserID = XmlUtils.GetPropertyValue(nodeFTP, "UserID");
        }

        if (XmlUtils.PropertyExists(nodeFTP, "Password"))
        {
          DeploymentOptions.FTPPassword = XmlUtils.GetPropertyValue(nodeFTP, "Password");
        }

        if (XmlUtils.PropertyExists(nodeFTP, "HostName"))
        {
          DeploymentOptions.FTPHostName = XmlUtils.GetPropertyValue(nodeFTP, "HostName");
        }

        if (XmlUtils.PropertyExists(nodeFTP, "LocalPath"))
        {
          DeploymentOptions.FTPLocalPath = XmlUtils.GetPropertyValue(nodeFTP, "LocalPath");
        }

        // Inside an FTP sheet a missing Anonymous means false, a missing PassiveMode means true
        // and a missing Timeout means 2000 milliseconds; with no FTP sheet at all these keep the
        // constructor defaults.
        if (XmlUtils.PropertyExists(nodeFTP, "Anonymous"))
        {
          DeploymentOptions.FTPAnonymous = XmlUtils.GetPropertyValue(nodeFTP, "Anonymous").toBool();
        }
        else
        {
          DeploymentOptions.FTPAnonymous = false;
        }

        if (XmlUtils.PropertyExists(nodeFTP, "PassiveMode"))
        {
          DeploymentOptions.FTPPassiveMode = XmlUtils.GetPropertyValue(nodeFTP, "PassiveMode").toBool();
        }
        else
        {
          DeploymentOptions.FTPPassiveMode = true;
        }

        if (XmlUtils.PropertyExists(nodeFTP, "Timeout"))
        {
          DeploymentOptions.FTPTimeoutInMilliseconds = XmlUtils.GetPropertyValue(nodeFTP, "Timeout").toInt();
        }
        else
        {
          DeploymentOptions.FTPTimeoutInMilliseconds = 2000;
        }

      }

      //CAN
      var nodeCAN = nodeDeploy.SelectSingleNode("descendant::PropertySheet[@Name=\"CAN\"]");
      if (nodeCAN != null)
      {
        if (XmlUtils.PropertyExists(nodeCAN, ResXML.BAUDRATE))
        {
          // The baud rate is read as an int and cast to BaudrateTypeCAN; the ids, node and timeout
          // become uint, and interrupt and port become ushort.
          DeploymentOptions.CANBaudrate = (BaudrateTypeCAN)XmlUtils.GetPropertyValue(nodeCAN, ResXML.BAUDRATE).toInt();
        }

        if (XmlUtils.PropertyExists(nodeCAN, ResXML.DEVICEID))
        {
          DeploymentOptions.CANDeviceId = XmlUtils.GetPropertyValue(nodeCAN, ResXML.DEVICEID).ToUInt();
        }

        if (XmlUtils.PropertyExists(nodeCAN, ResXML.INTERFACEID))
        {
          DeploymentOptions.CANInterfaceId = XmlUtils.GetPropertyValue(nodeCAN, ResXML.INTERFACEID).ToUInt();
        }

        if (XmlUtils.PropertyExists(nodeCAN, ResXML.INTERRUPT))
        {
          DeploymentOptions.CANInterrupt = XmlUtils.GetPropertyValue(nodeCAN, ResXML.INTERRUPT).ToUShort();
        }

        if (XmlUtils.PropertyExists(nodeCAN, ResXML.LOCALPATH))
        {
          DeploymentOptions.CANLocalPath = XmlUtils.GetPropertyValue(nodeCAN, ResXML.LOCALPATH);
        }
        if (XmlUtils.PropertyExists(nodeCAN, ResXML.NODEID))
        {
          DeploymentOptions.CANNodeId = XmlUtils.GetPropertyValue(nodeCAN, ResXML.NODEID).ToUInt();
        }

        if (XmlUtils.PropertyExists(nodeCAN, ResXML.PORT))
        {
          DeploymentOptions.CANPort = XmlUtils.GetPropertyValue(nodeCAN, ResXML.PORT).ToUShort();
        }

        if (XmlUtils.PropertyExists(nodeCAN, ResXML.TIMEOUT))
        {
          DeploymentOptions.CANTimeoutInMilliseconds = XmlUtils.GetPropertyValue(nodeCAN, ResXML.TIMEOUT).ToUInt();
        }
      }

      //PostDeployment - optional
      var nodePostDeployment = nodeDeploy.SelectSingleNode(string.Format("descendant::PropertySheet[@Name=\"{0}\"]", ResXML.POSTDEPLOYMENT));
      // Optional sheet; when it is absent the post-deployment command keeps its constructor
      // default.
      if (nodePostDeployment != null)
      {
        if (XmlUtils.PropertyExists(nodePostDeployment, ResXML.COMMAND))
        {
          DeploymentOptions.PostDeploymentCommand = XmlUtils.GetPropertyValue(nodePostDeployment, ResXML.COMMAND);
        }
      }

      // True once the Deployment sheet was found, whatever its sub-sheets contained.
      return true;
    }

    /// <summary>
    /// Save dialogs to XML document and to file (UserOptions)
    /// </summary>
    /// <param name="projectPath">Path to project user options file</param>
    /// <param name="platformType">Platform type.</param>
    /// <returns>       
    ///					false, if not successful.<b />
    ///					true, otherwise.
    /// </returns>
    public bool Save(string projectPath, PlatformType platformType)
    {
      // Overwriting these means a save under a new project path also changes where the options
      // file is read and written.
      ProjectPath = projectPath;
      PlatformType = platformType;
      var xmlDoc = new XmlDocument();
      try
      {
        // Its result is ignored; if the file still does not exist, the Load below throws and the
        // outer catch returns false.
        CheckProjectUserOptionsFile();
        xmlDoc.Load(UserOptionsFile);

        // Rebuilds the Deployment sheet from DeploymentOptions and updates the compiler sheets in
        // place; a null DeploymentOptions or CompilerOptions, as before any successful Load,
        // throws and ends in false.
        var bDeployDataSuccessful = SaveDeployOptions(xmlDoc);
        SaveCompilerData(xmlDoc);

        // Result ignored: with PlatformType.None the PlatformID and ProductVersion attributes are
        // not written and the save goes on.
        SetProduktVersionAndPlatformId(xmlDoc);

        //max 10 times
        for (int iCount = 0; iCount < 10; iCount++)
        {
          try
          {
            // A write-protected file is skipped without error and the loop exits as if the save
            // had succeeded.
            if (JetFileUtils.IsFileWriteProtected(UserOptionsFile, true, false) == false)
            {
              xmlDoc.SaveFormatted(UserOptionsFile);
            }
            break;
          }
          catch (Exception exception)
          {
            // Access-denied errors are retried without a trace entry; other errors are traced with
            // the attempt number. Each failure waits 100 ms, for at most ten attempts, and after
            // the last one the deployment result is still returned.
            if (exception is UnauthorizedAccessException == false)
            {
              TraceLoggerListener.Instance.Write("Failed to save project properties: " + UserOptionsFile + " Try: " + iCount.ToString(CultureInfo.InvariantCulture) + " " + exception);
            }
            Thread.Sleep(100);
          }
        }
        return bDeployDataSuccessful;
      }
      catch (Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// Save deployment properties to XML document
    /// </summary>
    /// <param name="xmlDoc">XML document</param>
    /// <returns>       
    ///					false, if not successful.<b />
    ///					true, otherwise.
    /// </returns>
    private bool SaveDeployOptions(XmlDocument xmlDoc)
    {
      if (xmlDoc == null)
      {
        return false;
      }

      // Because the old sheet is removed and a new one built, any entry under Deployment that this
      // method does not write is dropped from the file.
      var nodeDeploy = xmlDoc.SelectSingleNode("descendant::PropertySheet[@Name=\"Deployment\"]");
      if (nodeDeploy != null)
      {
        var nodeDeployParent = nodeDeploy.ParentNode;
        nodeDeployParent?.RemoveChild(nodeDeploy);
      }

      nodeDeploy = xmlDoc.DocumentElement.CreateAndAppendPropertySheet("Deployment");
      if (nodeDeploy == null)
      {
        return false;
      }

      //Version
      nodeDeploy.SetPropertyValue("Version", DeploymentOptions.Version, false);

      //AutoDeploy
      nodeDeploy.SetPropertyValue("AutoDeploy", DeploymentOptions.AutoDeploy ? "true" : "false", false);

      //SetProjectAsStartupProject
      nodeDeploy.SetPropertyValue("SetProjectAsStartupProject", DeploymentOptions.SetProjectAsStartupProject ? "true" : "false", false);

      //LanguagesNotToDeploy
      nodeDeploy.SetPropertyValue("LanguagesNotToDeploy", DeploymentOptions.LanguagesNotToDeploy, false);

      //TargetType
      nodeDeploy.SetPropertyValue("TargetType", ((int)DeploymentOptions.TargetType).toString(), false);

      //FileSystemPath
      var nodeFileSystem = nodeDeploy.CreateAndAppendPropertySheet("Filesystem");
      if (nodeFileSystem != null)
      {
        nodeDeploy.AppendChild(nodeFileSystem);
        // Counterpart of MakeAbsolutePath in LoadDeployOptions: the absolute FilesystemPath is
        // written relative to ProjectPath.
        nodeFileSystem.SetPropertyValue("Path", JetFileUtils.RelativePathToDirectory(ProjectPath, false, DeploymentOptions.FilesystemPath), false);
      }

      //FTP
      var nodeFTP = nodeDeploy.CreateAndAppendPropertySheet("FTP");
      if (nodeFTP != null)
      {
        nodeDeploy.AppendChild(nodeFTP);
        
        nodeFTP.SetPropertyValue("HostName", DeploymentOptions.FTPHostName, false);
        nodeFTP.SetPropertyValue("UserID", DeploymentOptions.FTPUserID, false);
        nodeFTP.SetPropertyValue("Password", DeploymentOptions.FTPPassword, false);
        nodeFTP.SetPropertyValue("LocalPath", DeploymentOptions.FTPLocalPath, false);
        // Booleans in the deployment sheets are written as lowercase true or false, while the ISO
        // and STX sheets use bool.ToString and StxS uses 1 or 0.
        nodeFTP.SetPropertyValue("Anonymous", DeploymentOptions.FTPAnonymous ? "true" : "false", false);
        nodeFTP.SetPropertyValue("PassiveMode", DeploymentOptions.FTPPassiveMode ? "true" : "false", false);
        nodeFTP.SetPropertyValue("Timeout", DeploymentOptions.FTPTimeoutInMilliseconds.toString(), false);
      }

      //CAN
      var nodeCAN = nodeDeploy.CreateAndAppendPropertySheet("CAN");
      if (nodeCAN != null)
      {
        // The CAN numbers use the invariant culture, so the text does not depend on the machine's
        // regional settings.
        nodeCAN.SetPropertyValue(ResXML.BAUDRATE, ((int)DeploymentOptions.CANBaudrate).ToString(CultureInfo.InvariantCulture), false);
        nodeCAN.SetPropertyValue(ResXML.DEVICEID, DeploymentOptions.CANDeviceId.ToString(CultureInfo.InvariantCulture), false);
        nodeCAN.SetPropertyValue(ResXML.INTERFACEID, DeploymentOptions.CANInterfaceId.ToString(CultureInfo.InvariantCulture), false);
        nodeCAN.SetPropertyValue(ResXML.INTERRUPT, DeploymentOptions.CANInterrupt.ToString(CultureInfo.InvariantCulture), false);
        nodeCAN.SetPropertyValue(ResXML.LOCALPATH, DeploymentOptions.CANLocalPath, false);
        nodeCAN.SetPropertyValue(ResXML.NODEID, DeploymentOptions.CANNodeId.ToString(CultureInfo.InvariantCulture), false);
        nodeCAN.SetPropertyValue(ResXML.PORT, DeploymentOptions.CANPort.ToString(CultureInfo.InvariantCulture), false);
        nodeCAN.SetPropertyValue(ResXML.TIMEOUT, DeploymentOptions.CANTimeoutInMilliseconds.ToString(CultureInfo.InvariantCulture), false);
      }

      //PostDeployment
      var nodePostDeployment = nodeDeploy.CreateAndAppendPropertySheet(ResXML.POSTDEPLOYMENT);
      if (nodePostDeployment != null)
      {
        nodePostDeployment.SetPropertyValue(ResXML.COMMAND, DeploymentOptions.PostDeploymentCommand, true);
      }
      
      return true;
    }

    /// <summary>
    /// Set new list of languages that should not be deployed
    /// </summary>
    /// <param name="languageIDsNotToDeploy">List of language integer values</param>
    /// <param name="bSaveFile">True if save file instantly</param>
    /// <returns>       
    ///					false, if not successful.<b />
    ///					true, otherwise.
    /// </returns>
    public bool SetLanguagesNotToDeploy(string languageIDsNotToDeploy, bool bSaveFile)
    {
      // Makes sure the options file exists, creating it from the template if needed, before any
      // value changes.
      if (CheckProjectUserOptionsFile() == false)
      {
        return false;
      }

      //Set new value
      var lastLanguageIDsNotToDeploy = DeploymentOptions.LanguagesNotToDeploy;
      // DeploymentOptions must already exist from a successful Load; the previous value is kept so
      // it can be restored if the file cannot be read.
      DeploymentOptions.LanguagesNotToDeploy = languageIDsNotToDeploy;

      // Without bSaveFile only the in-memory value changes, and the next Save writes it.
      if (bSaveFile == false)
      {
        return true;
      }

      var xmlDoc = new XmlDocument();
      try
      {
        xmlDoc.Load(UserOptionsFile);
      }
      catch (Exception)
      {
        // Restores the old value so memory matches the file after a read failure; the write
        // failure below returns without this restore.
        DeploymentOptions.LanguagesNotToDeploy = lastLanguageIDsNotToDeploy;
        return false;
      }

      // Only the Deployment sheet is rewritten here, in a single attempt, without the compiler
      // data or the PlatformID and ProductVersion attributes.
      var bDeployDataSuccessful = SaveDeployOptions(xmlDoc);
      if (bDeployDataSuccessful)
      {
        try
        {
          xmlDoc.SaveFormatted(UserOptionsFile);
        }
        catch (Exception)
        {
          return false;
        }
      }

      return bDeployDataSuccessful;
    }
    #endregion
    #region Private member functions - Misc

    /// <summary>
    /// Check if project user options files exists
    /// </summary>
    /// <returns>True if an USERFile was found or could be created</returns>
    private bool CheckProjectUserOptionsFile()
    {
      // An existing file is used as it is; only a missing one is created.
      if (File.Exists(UserOptionsFile) == false)
      {
        if (CreateProjectUserOptionsFile())
        {
          //The cloned UserSettings file will be set to ReadOnly
          // - Set back that the settings can be stored...
          var fileInfo = new FileInfo(UserOptionsFile);
          fileInfo.IsReadOnly = false;
          return true;
        }

        return false;
      }

      return true;
    }

    /// <summary>
    /// Create a new project user options file.
    /// </summary>
    /// <returns>true if file was created</returns>
    private bool CreateProjectUserOptionsFile()
    {
      //Copy template settings file to project folder
      var templateUserOptionsFile = JetFileUtils.JVGetPath(FolderID.DataTypesData) + "UserOptions.jpuo";
      try
      {
        // File.Copy fails if the target already exists or the template cannot be copied, and
        // creation then stops with false.
        File.Copy(templateUserOptionsFile, UserOptionsFile);
      }
      catch (Exception)
      {
        return false;
      }

      var xmlDocUserOptions = new XmlDocument();
      try
      {
        xmlDocUserOptions.Load(UserOptionsFile);
      }
      catch (Exception)
      {
        return false;
      }

      // The platform template supplies the starting deployment values written below.
      var platformTemplate = JVPlatformMgr.GetPlatformTemplate(PlatformType);

      //Deployment
      var nodeDeployment = xmlDocUserOptions.SelectSingleNode("descendant::PropertySheet[@Name=\"Deployment\"]");
      // The copied template must contain a Deployment sheet; without it creation fails.
      if (nodeDeployment == null)
      {
        return false;
      }
      string strValue;

      // TargetType is copied as text from the Value attribute of Deployment/TargetType in the
      // platform template.
      platformTemplate.GetAttribute("descendant::Deployment/TargetType", "Value", out strValue);
      nodeDeployment.SetPropertyValue("TargetType", strValue, false);


      //FileSystemPath
      var nodeFileSystem = nodeDeployment.SelectSingleNode("descendant::PropertySheet[@Name=\"Filesystem\"]");
      if (nodeFileSystem != null)
      {
        string strPath;
        platformTemplate.GetAttribute("descendant::Deployment/FilesystemPath", "Value", out strPath);
        // The template uses a %s placeholder, turned into a .NET format item and filled with the
        // current folder: a template value %sDeploy becomes .\Deploy, which LoadDeployOptions
        // later resolves against the project.
        strPath = strPath.Replace("%s", "{0}");
        strValue = string.Format(strPath, @".\");
        nodeFileSystem.SetPropertyValue("Path", strValue, false);
      }

      var lClassParentPath = new FileInfo(ProjectPath);

      //FTP
      var nodeFTP = nodeDeployment.SelectSingleNode("descendant::PropertySheet[@Name=\"FTP\"]");
      if (nodeFTP != null)
      {
        string strFTPPath;
        platformTemplate.GetAttribute("descendant::Deployment/FTPPath", "Value", out strFTPPath);
        strFTPPath = strFTPPath.Replace("%s", "{0}");
        // The FTP local path is filled with the project file's folder instead: for
        // C:\Proj\demo.prj and a template value %s\Out the result is C:\Proj\Out.
        strValue = string.Format(strFTPPath, lClassParentPath.DirectoryName);
        nodeFTP.SetPropertyValue("LocalPath", strValue, false);
      }

      // With PlatformType.None this fails before the save, so nothing filled in above reaches the
      // disk.
      if (!SetProduktVersionAndPlatformId(xmlDocUserOptions))
        return false;
      xmlDocUserOptions.SaveFormatted(UserOptionsFile);
      return true;
    }

    /// <summary>
    /// Set selected platform and product version in given document
    /// </summary>
    /// <param name="xmlDoc">The document to save in</param>
    /// <returns>True if successful</returns>
    private bool SetProduktVersionAndPlatformId(XmlDocument xmlDoc)
    {
      if (PlatformType == PlatformType.None)
      {
        return false;
      }
      // PlatformID is the enum's integer value in invariant culture, and ProductVersion is the
      // same fixed string on every call.
      XmlUtils.AddNodeAttribute(xmlDoc.DocumentElement, "PlatformID", ((int)PlatformType).ToString(CultureInfo.InvariantCulture));
      XmlUtils.AddNodeAttribute(xmlDoc.DocumentElement, "ProductVersion", "5.7.2.7013");

      return true;
    }
    #endregion

    #region Private Member Functions - CompilerData

    /// <summary>
    /// Load user settings related to the compiler
    /// </summary>
    /// <param name="xmlDoc">(out) User settings xml document</param>
    private void LoadCompilerData(XmlDocument xmlDoc)
    {
      // Gets or creates the Compiler sheet in the in-memory document; creating it does not set
      // _saveModifiedFile, but its sub-sheets are then missing and the helpers below set it.
      var nodeCompiler = xmlDoc.DocumentElement.GetPropertySheet("Compiler") ?? xmlDoc.DocumentElement.CreateAndAppendPropertySheet("Compiler");

      // Each helper adds a missing property with its default to the document before reading it, so
      // every read finds a value.
      LoadStxData(nodeCompiler);
      LoadISOData(nodeCompiler);
      LoadStxSData(nodeCompiler);

      var nodePostBuild = nodeCompiler.SelectSingleNode(string.Format("descendant::PropertySheet[@Name=\"{0}\"]", ResXML.POSTBUILD));
      if (nodePostBuild != null)
      {
        if (XmlUtils.PropertyExists(nodePostBuild, ResXML.COMMAND))
        {
          CompilerOptions.PostBuildCommand = XmlUtils.GetPropertyValue(nodePostBuild, ResXML.COMMAND);
        }
      }
    }

    /// <summary>
    /// Save user settings related to the compiler
    /// </summary>
    /// <param name="xmlDoc">(out) User settings xml document</param>
    private void SaveCompilerData(XmlDocument xmlDoc)
    {
      var nodeCompiler = xmlDoc.DocumentElement.GetPropertySheet("Compiler");
      if (nodeCompiler == null)
      {
        nodeCompiler = xmlDoc.DocumentElement.CreateAndAppendPropertySheet("Compiler");
        // The flag only matters when this Save runs inside Load, because Load clears it afterwards
        // and again on entry.
        _saveModifiedFile = true;
      }

      SaveStxData(nodeCompiler);
      SaveISOData(nodeCompiler);
      SaveStxSData(nodeCompiler);

      // Sub-sheets are reused when present and created otherwise, so properties in them that this
      // class does not write stay in the file.
      var nodePostBuild = nodeCompiler.GetPropertySheet(ResXML.POSTBUILD) ??  nodeCompiler.CreateAndAppendPropertySheet(ResXML.POSTBUILD);

      if (nodePostBuild != null)
      {
        nodePostBuild.SetPropertyValue(ResXML.COMMAND, CompilerOptions.PostBuildCommand, true);
      }
    }

    /// <summary>
    /// Load user settings related to ISO compiler
    /// </summary>
    /// <param name="nodeCompiler">Xml node of compiler settings</param>
    private void LoadISOData(XmlNode nodeCompiler)
    {
      if (nodeCompiler == null) return;

      var nodeISO = nodeCompiler.GetPropertySheet("ISO");
      if (nodeISO == null)
      {
        nodeISO = nodeCompiler.CreateAndAppendPropertySheet("ISO");
        _saveModifiedFile = true;
      }

      if (nodeISO.PropertyExists(ResXML.COMPILEUNICODESTRINGS) == false)
      {
        // A missing entry defaults to off.
        nodeISO.CreateAndAppendProperty(ResXML.COMPILEUNICODESTRINGS, "0", false);
        _saveModifiedFile = true;
      }
      CompilerOptions.ISO.CompileUnicodeStrings = nodeISO.GetPropertyValue(ResXML.COMPILEUNICODESTRINGS).toBool();

      // Defaults to on; adding it does not set _saveModifiedFile, so a file missing only this
      // entry is not rewritten by Load.
      if (nodeISO.PropertyExists(ResXML.COMPILERADDCOMMAND17) == false)
      {
        nodeISO.CreateAndAppendProperty(ResXML.COMPILERADDCOMMAND17, "1", false);
      }
      CompilerOptions.ISO.AddCommand17ToObjectPool = nodeISO.GetPropertyValue(ResXML.COMPILERADDCOMMAND17).toBool();

    }

    /// <summary>
    /// Save user settings related to the ISO compiler
    /// </summary>
    /// <param name="nodeCompiler">Parent node of ISO settings</param>
    private void SaveISOData(XmlNode nodeCompiler)
    {
      if (nodeCompiler == null) return;

      var nodeISO = nodeCompiler.GetPropertySheet("ISO") ?? nodeCompiler.CreateAndAppendPropertySheet("ISO");

      // Written with bool.ToString, giving True or False, while the defaults added on load use 0
      // and 1.
      nodeISO.SetPropertyValue(ResXML.COMPILEUNICODESTRINGS, CompilerOptions.ISO.CompileUnicodeStrings.ToString(), false);
      nodeISO.SetPropertyValue(ResXML.COMPILERADDCOMMAND17, CompilerOptions.ISO.AddCommand17ToObjectPool.ToString(), false);
    }

    /// <summary>
    /// Load user settings related to the HMI interface (stx DLL) compiler
    /// </summary>
    /// <param name="nodeCompiler">Xml node of compiler settings</param>
    private void LoadStxData(XmlNode nodeCompiler)
    {
      if (nodeCompiler == null) return;

      var nodeSTX = nodeCompiler.GetPropertySheet("STX");
      if (nodeSTX == null)
      {
        nodeSTX = nodeCompiler.CreateAndAppendPropertySheet("STX");
        _saveModifiedFile = true;
      }

      if (nodeSTX == null) return;

      //VisualInterface
      if (nodeSTX.PropertyExists(ResXML.VISUAL_INTERFACE) == false)
      {
        // The default points to the STX folder below the project folder.
        nodeSTX.CreateAndAppendProperty(ResXML.VISUAL_INTERFACE, @".\STX\", true);
        _saveModifiedFile = true;
      }
      
      // GetDirectoryName returns null for a root or null path, and the empty fallback keeps
      // Path.Combine from throwing.
      var directory = Path.GetDirectoryName(ProjectPath) ?? string.Empty;
      // Resolved against the project's folder: C:\Proj\demo.prj with the default .\STX\ gives
      // C:\Proj\.\STX\, since Path.Combine keeps the dot segment.
      CompilerOptions.Stx.VisualInterfacePath = Path.Combine(directory, nodeSTX.GetPropertyValue(ResXML.VISUAL_INTERFACE));

      //FileName
      if (nodeSTX.PropertyExists(ResXML.VISUALINTERFACE_FILE_NAME) == false)
      {
        nodeSTX.CreateAndAppendProperty(ResXML.VISUALINTERFACE_FILE_NAME, ResFile.STX_INTERFACE_FILE, true);
        _saveModifiedFile = true;
      }
      CompilerOptions.Stx.VisualInterfaceFileName = nodeSTX.GetPropertyValue(ResXML.VISUALINTERFACE_FILE_NAME);

      //HideSoftKeyMasksInRuntime
      if (nodeSTX.PropertyExists("HideSoftKeyMasksInRuntime") == false)
      {
        // The initial value comes from the platform check on PlatformType, so projects on
        // different platforms start differently; once written, the stored value is used.
        var hideSoftKeyMasksInRuntime = Solnolia.Common.JetViewSystem.Platforms.PlatformIdentification.IsJVERPlatform(PlatformType, true);
        nodeSTX.CreateAndAppendProperty("HideSoftKeyMasksInRuntime", hideSoftKeyMasksInRuntime.ToString(), false);
        _saveModifiedFile = true;
      }
      CompilerOptions.Stx.HideSoftKeyMasksInRuntime = nodeSTX.GetPropertyValue("HideSoftKeyMasksInRuntime").toBool();

      //PreCompileImages
      if (nodeSTX.PropertyExists("PreCompileImages") == false)
      {
        var preCompileImages = Solnolia.Common.JetViewSystem.Platforms.PlatformIdentification.IsSTXJVERPlatform(PlatformType, false);
        nodeSTX.CreateAndAppendProperty("PreCompileImages", preCompileImages.ToString(), true);
        _saveModifiedFile = true;
      }
      // Once the property exists, the stored value is used rather than the platform-based default.
      CompilerOptions.Stx.PreCompileImages = nodeSTX.GetPropertyValue("PreCompileImages").toBool(true);
    }

    /// <summary>
    /// Save user settings related to the HMI interface (stx DLL) compiler
    /// </summary>
    /// <param name="nodeCompiler">Parent node of HMI interface settings</param>
    private void SaveStxData(XmlNode nodeCompiler)
    {
      if (nodeCompiler == null) return;

      var nodeSTX = nodeCompiler.GetPropertySheet("STX") ?? nodeCompiler.CreateAndAppendPropertySheet("STX");
      if (nodeSTX == null) return;

      // Counterpart of the Combine in LoadStxData: the absolute interface path is stored relative
      // to the project's folder.
      var visualInterfacePath = JetFileUtils.RelativePathTo(Path.GetDirectoryName(ProjectPath), CompilerOptions.Stx.VisualInterfacePath);
      nodeSTX.SetPropertyValue(ResXML.VISUAL_INTERFACE, visualInterfacePath, true);
      nodeSTX.SetPropertyValue(ResXML.VISUALINTERFACE_FILE_NAME, CompilerOptions.Stx.VisualInterfaceFileName, true);
      nodeSTX.SetPropertyValue("HideSoftKeyMasksInRuntime", CompilerOptions.Stx.HideSoftKeyMasksInRuntime.ToString(), false);
      nodeSTX.SetPropertyValue("PreCompileImages", CompilerOptions.Stx.PreCompileImages.ToString(), false);
    }

    /// <summary>
    /// Load user settings related to the HMI simulation (stxS DLL) compiler
    /// </summary>
    /// <param name="nodeCompiler">Xml node of compiler settings</param>
    private void LoadStxSData(XmlNode nodeCompiler)
    {
      if (nodeCompiler == null) return;

      // Creating this sheet does not set _saveModifiedFile, but the missing property below then
      // does.
      var nodeStxS = nodeCompiler.GetPropertySheet("StxS") ?? nodeCompiler.CreateAndAppendPropertySheet("StxS");
      if (nodeStxS == null) return;

      var name = ResXML.STX_S_USE_DEJA_VV_SANS_MONO;
      if (nodeStxS.PropertyExists(name) == false)
      {
        nodeStxS.CreateAndAppendProperty(name, "0", false);
        _saveModifiedFile = true;
      }
      // The default 0 reads as false, and SaveStxSData writes 1 or 0 to match.
      CompilerOptions.StxS.UseDejaVuSansMono = nodeStxS.GetPropertyValue(name).toBool(false);
    }

    /// <summary>
    /// Save user settings related to the simulation (stxS DLL) compiler
    /// </summary>
    /// <param name="nodeCompiler">Parent node of HMI interface settings</param>
    private void SaveStxSData(XmlNode nodeCompiler)
    {
      if (nodeCompiler == null) return;

      var nodeStxS = nodeCompiler.GetPropertySheet("StxS") ?? nodeCompiler.CreateAndAppendPropertySheet("StxS");
      if (nodeStxS == null) return;

      nodeStxS.SetPropertyValue(ResXML.STX_S_USE_DEJA_VV_SANS_MONO, CompilerOptions.StxS.UseDejaVuSansMono ? "1" : "0", false);
    }
    #endregion
  }


}
