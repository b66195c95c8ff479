/*
 * Holds one resource file in memory as a DataSet with language, resource, resource-id and display
 * tables, and keeps a shared JverIds registry in step with it. Resource loads and saves through
 * ResourceReader and ResourceWriter. Each edit is bracketed by AddUndoCommand before it and
 * AddRedoCommand after it. These write snapshot files into a temp directory for the project item
 * and record their paths in a ResourceUndoRedoCommand, which is kept on one of two stacks. Undo
 * and Redo rebuild DataSetResources from those snapshots. ResourceHandlingConstants gives fixed
 * column counts per file type, and ResourceLanguage wraps an IsoLanguage with a locale id and an
 * image font.
 */
namespace Solnolia.JVWorkspaceModel.ResourceManagement
{
    #region Using Statements

    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using Solnolia.Common.Components.Imaging;
    using Solnolia.Common.Contracts.Enum;
    using Solnolia.Common.DataTypes.Resources;
    using Solnolia.JVWorkspaceModel.Hardware;
    using Solnolia.JVWorkspaceModel.IsoLanguageManagement;
    using Solnolia.JVWorkspaceModel.Workspace.Project;
    using ContractsConvert = Solnolia.Common.Contracts.Conversion.JVConvert;
    #endregion 

    /// <summary>
    /// Records the temp file paths for one edit: a scheme file and a data file for the state before
    /// the edit (undo) and after it (redo), for both the resource DataSet and JverIds.
    /// ResourceWriter and JverIds fill these paths in; any of them may stay null.
    /// </summary>
    public class ResourceUndoRedoCommand
    {
        #region Properties

        public string ResourceRedoScheme { get; set; }
        public string ResourceUndoScheme { get; set; }
        public string ResourceRedoData { get; set; }
        public string ResourceUndoData { get; set; }

        public string JverIdsRedoScheme { get; set; }
        public string JverIdsUndoScheme { get; set; }
        public string JverIdsRedoData { get; set; }
        public string JverIdsUndoData { get; set; }

        public bool IsPreallocateresourceIds { get; set; }

        /// <summary>
        /// Fixed at construction. Undo and Redo read it to decide whether resource ids must be
        /// preallocated again.
        /// </summary>
        public ResourceAction ResourceAction { get; private set; }

        #endregion

        #region Constructor

        public ResourceUndoRedoCommand(ResourceAction resourceAction)
        {
            ResourceAction = resourceAction;
        }
        #endregion

        /// <summary>
        /// Deletes each of the eight snapshot files that is set and still on disk. Null paths and
        /// files already removed are skipped, so a second call does nothing. CleanStack calls it
        /// once a command leaves its stack for good.
        /// </summary>
        public void CleanupTemporaryData()
        {
            if (ResourceRedoScheme != null && File.Exists(ResourceRedoScheme))
            {
                File.Delete(ResourceRedoScheme);
            }

            if (ResourceUndoScheme != null && File.Exists(ResourceUndoScheme))
            {
                File.Delete(ResourceUndoScheme);
            }

            if (ResourceRedoData != null && File.Exists(ResourceRedoData))
            {
                File.Delete(ResourceRedoData);
            }

            if (ResourceUndoData != null && File.Exists(ResourceUndoData))
            {
                File.Delete(ResourceUndoData);
            }

            if (JverIdsRedoScheme != null && File.Exists(JverIdsRedoScheme))
            {
                File.Delete(JverIdsRedoScheme);
            }

            if (JverIdsUndoScheme != null && File.Exists(JverIdsUndoScheme))
            {
                File.Delete(JverIdsUndoScheme);
            }

            if (JverIdsRedoData != null && File.Exists(JverIdsRedoData))
            {
                File.Delete(JverIdsRedoData);
            }

            if (JverIdsUndoData != null && File.Exists(JverIdsUndoData))
            {
                File.Delete(JverIdsUndoData);
            }
        }
    }


    public class Resource : ICloneable, IDisposable
    {
        #region Private Variables
        /// <summary>
        /// The system temp path combined with the project item's Guid, so every Resource built for
        /// the same project item writes its snapshots into the same directory.
        /// </summary>
        private readonly string _tempUndoRedoDirectory;
        /// <summary>
        /// Set on the first Dispose so that later calls return without cleaning again.
        /// </summary>
        private bool _disposded;
        #endregion

        #region Public Properties

        /// <summary>
        /// The display methods set this. Write skips saving while it is false. A normal save clears
        /// it, but an autosave leaves it set.
        /// </summary>
        public bool IsModified { get; set; }

        /// <summary>
        /// Replaced as a whole by Read, Undo and Redo. The table properties below look up the
        /// current DataSet on every access, so they follow the replacement, but a DataTable
        /// reference held from before is stale afterwards.
        /// </summary>
        public DataSet DataSetResources { get; private set; }

        public ResourceFileType ResourceFileType { get; private set; }

        public DataTable DataTableLanguages
        {
            get
            {
                return DataSetResources.Tables[ResXML.LANGUAGES];
            }
        }
        public DataTable DataTableResources
        {
            get
            {
                return DataSetResources.Tables[ResXML.RESOURCES];
            }
        }
        public DataTable DataTableResourceIds
        {
            get
            {
                return DataSetResources.Tables[ResResourceManagement.TABLE_RESOURCEIDS];
            }
        }
        public DataTable DataTableDisplays
        {
            get
            {
                return DataSetResources.Tables[ResResourceManagement.DISPLAYS];
            }
        }

        /// <summary>
        /// Qualifies a plain id with the namespace. For example, namespace "Main" gives
        /// "Main::{0}", so id "Title" becomes "Main::Title". This qualified form is the key used
        /// with JverIds.
        /// </summary>
        public string ResourceIdFormatString
        {
            get
            {
                return ResourceNamespace + "::{0}";
            }
        }

        public JverIds JverIds
        {
            get;
            private set;
        }

        public string ResourceNamespace { get; internal set; }

        /// <summary>
        /// Languages rows store the default flag as the text that string.Format produces for a bool
        /// ("True"/"False"), so the filters compare against that text.
        /// </summary>
        public string DefaultLanguage
        {
            get
            {
                // Takes the first language marked default, or returns null when no language is
                // marked.
                DataRow[] dataRows = DataTableLanguages.Select(string.Format("{0} = '{1}'", ResXML.DEFAULT, true));
                if (dataRows.Length == 0) return null;
                return dataRows[0][ResXML.NAME].ToString();
            }

            set
            {
                // The setter clears the old default first. If no language has the given name, it
                // returns with no language marked default at all.
                DataRow[] dataRows = DataTableLanguages.Select(string.Format("{0} = '{1}'", ResXML.DEFAULT, true));

                if (dataRows.Length != 0)
                    dataRows[0][ResXML.DEFAULT] = false.ToString();

                dataRows = DataTableLanguages.Select(string.Format("{0} = '{1}'", ResXML.NAME, value));

                if (dataRows.Length == 0)
                    return;

                dataRows[0][ResXML.DEFAULT] = true.ToString();
                dataRows[0][ResXML.NAME] = value;
            }
        }

        public string FullFilePath { get; private set; }

        /// <summary>
        /// Supplies the Guid for the temp directory, the language map for writing, and the
        /// ResourceManager used when an Add is undone or redone.
        /// </summary>
        internal JVProjectItem ProjectItem { get; set; }

        #region Advanced Undo / Redo

        /// <summary>
        /// AddRedoCommand pushes finished edits here. Undo moves the top command to RedoStack, and
        /// Redo moves it back.
        /// </summary>
        private Stack<ResourceUndoRedoCommand> UndoStack { get; set; }

        private Stack<ResourceUndoRedoCommand> RedoStack { get; set; }

        #endregion

        #endregion

        #region Internal Properties

        /// <summary>
        /// For example, a FullFilePath of "C:\p\Strings.xml" gives "Strings".
        /// </summary>
        internal string Name
        {
            get
            {
                return Path.GetFileNameWithoutExtension(FullFilePath);
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// ProjectItem must not be null, because its Guid names the temp directory.
        /// DataSetResources stays null until Read runs or Clone assigns it, so the table properties
        /// cannot be used before then.
        /// </summary>
        internal Resource(string fullFilePath, JVProjectItem projectItem, JverIds jverIds, string resourceNamespace)
        {
            FullFilePath = fullFilePath;
            ProjectItem = projectItem;
            JverIds = jverIds;
            ResourceNamespace = resourceNamespace;

            UndoStack = new Stack<ResourceUndoRedoCommand>();
            RedoStack = new Stack<ResourceUndoRedoCommand>();
            _tempUndoRedoDirectory = Path.Combine(Path.GetTempPath(), ProjectItem.Guid.ToString());
            if (!Directory.Exists(_tempUndoRedoDirectory))
            {
                Directory.CreateDirectory(_tempUndoRedoDirectory);
            }
        }

        #endregion

        #region Dispose
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the managed path does any work: it deletes the snapshot files of every command
        /// still on either stack.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposded)
            {
                return;
            }

            _disposded = true;
            if (disposing)
            {
                CleanStacks();
            }
        }
        #endregion Dispose

        #region Internal Functions

        /// <summary>
        /// Reads the resource XML files
        /// </summary>
        internal void Read()
        {
            // The reader builds the DataSet, using JverIds and ResourceIdFormatString to resolve
            // qualified ids. When it reports that it changed JverIds, the registry is saved right
            // away.
            ResourceReader resourceReader = new ResourceReader(FullFilePath, ProjectItem);
            DataSetResources = resourceReader.ReadResourceFile(JverIds, ResourceIdFormatString);
            ResourceFileType = resourceReader.ResourceFileType;

            if (JverIds != null && resourceReader.SaveJverIds)
            {
                JverIds.Write();
            }
        }

        /// <summary>
        /// Method to write the resource file 
        /// </summary>
        internal void Write(bool isAutoSave)
        {
            if (!IsModified) return;

            //When calling the Write function from AutoSave, do not clear isReseourceModified.
            //It should be only on Save or Save All.
            if (isAutoSave == false)
            {
                IsModified = false;
            }
            // Commits pending row states before the writer serializes the tables. For example,
            // rows marked deleted by RemoveDisplay are dropped from the table at this point.
            DataSetResources.AcceptChanges();

            ResourceWriter resourceWriter = new ResourceWriter(FullFilePath, this, ResourceFileType, ProjectItem.LanguageName2ResourceLanguage, ProjectItem);
            resourceWriter.WriteResourceFile();
        }

        /// <summary>
        /// Returns the resource value for the Resource Files
        /// </summary>
        internal bool GetResourceValue(string resourceId, string languageName, Guid activeDisplayGuid, out string resourceValue, out ResourceType resourceType, out int maxLength)
        {
            // maxLength stays -1 unless a single-line TEXT resource has a MAXLENGTH value. On
            // failure the method returns false and resourceValue holds a formatted error message,
            // not a resource value.
            resourceType = default(ResourceType);
            maxLength = -1;
            DataRow resourceRow = null;
            if (!ResourceFileType.Equals(ResourceFileType.HardwareResXml))
            {
                // Non-hardware files have one row per id, looked up through the table's primary
                // key.
                resourceRow = DataTableResources.Rows.Find(resourceId);
            }
            else if (activeDisplayGuid != Guid.Empty)
            {
                // Hardware files repeat each id once per display, so the row is matched by both id
                // and display Guid. An empty Guid, no match or more than one match leaves
                // resourceRow null.
                string query = string.Format("[{0}] = '{1}' AND [{2}] = '{3}'", ResXML.ID,
                    resourceId, ResResourceManagement.DISPLAYGUID, activeDisplayGuid);
                DataRow[] dataRows = DataTableResources.Select(query);
                if (dataRows.Length.Equals(1))
                {
                    resourceRow = dataRows[0];
                }
            }

            if (resourceRow == null)
            {
                resourceValue = string.Format(ResResourceManagement.INVALID_RESOURCE_ID, resourceId);
                return false;
            }

            //Check the language Name existance in the resource 
            int languageIndex = DataTableResources.Columns.IndexOf(languageName);
            if (languageIndex == -1)
            {
                resourceValue = string.Format(ResResourceManagement.LANGUAGE_NOT_DEFINED, languageName);
                return false;
            }

            resourceValue = resourceRow.ItemArray[languageIndex].ToString();
            // The TYPE column holds the type as text, which is converted back to ResourceType
            // here.
            resourceType = ContractsConvert.ConvertTo<ResourceType>(resourceRow.Field<string>(ResXML.TYPE));

            //get MaxLength when the resource is single line text
            if (ResourceType.TEXT.Equals(resourceType) && !string.IsNullOrEmpty(resourceRow.Field<string>(ResXML.MAXLENGTH)))
            {
                maxLength = ContractsConvert.ConvertTo<int>(resourceRow.Field<string>(ResXML.MAXLENGTH));
            }
            return true;
        }

        /// <summary>
        /// Checks if the language is supported in the Resource file or not
        /// </summary>
        public bool IsLanguageSupported(string languageName)
        {
            // The name is placed inside quotes in a DataTable filter expression, so it is compared
            // as text against the NAME column.
            return DataTableLanguages.Select(string.Format("{0} = '{1}'", ResXML.NAME, languageName)).Length != 0;
        }

        /// <summary>
        /// Checks if the resource file type is icf resource or not
        /// </summary>
        public bool IsHardwareResource()
        {
            return ResourceFileType.Equals(ResourceFileType.HardwareResXml);
        }

        public bool ResourceIdExists(string resourceId)
        {
            // Counts matches across all rows. In a hardware file an id that exists for several
            // displays still only needs one match.
            return DataTableResources.Select(string.Format("{0} = '{1}'", ResXML.ID,
               resourceId)).Length != 0;
        }

        /// <summary>
        /// Adds Resource ID to the resource file and also to the JverIds file
        /// </summary>
        internal bool AddResourceIdAndValueToAllLanguages(string resourceId, string resourceValue, ResourceType resourceType)
        {
            // Fills every language column with the same value. The column names come from the
            // first column of each Languages row. The qualified id is registered in JverIds before
            // the row is added to the table.
            DataRow newRow = DataTableResources.NewRow();
            newRow[ResXML.TYPE] = resourceType;
            newRow[ResXML.ID] = resourceId;

            //If Jverids is there, then Add this resourceid to the dictionary
            if (JverIds != null)
            {
                JverIds.AddResourceId(string.Format(ResourceIdFormatString, resourceId));
            }

            for (int i = 0; i < DataTableLanguages.Rows.Count; i++)
            {
                newRow[DataTableLanguages.Rows[i][0].ToString()] = resourceValue;
            }

            DataTableResources.Rows.Add(newRow);
            return true;
        }

        /// <summary>
        /// This method is for always copy the image files to Local project, which are unique here itself
        /// </summary>
        public void CopyImagesToLocalProject(string localPath)
        {
            //Get Rows which are having Image/Animation/Macro/Graphic
            string query = string.Format("[{0}] = '{1}' OR [{0}] = '{2}' OR [{0}] = '{3}' OR [{0}] = '{4}'"
                , ResXML.TYPE, ResourceType.IMAGE, ResourceType.Animation, ResourceType.Macro, ResourceType.Graphic);

            // Only rows of the four file-based types are handled. If there are none, the method
            // returns before it would create the target directory.
            DataRow[] dataRows = DataTableResources.Select(query);
            if (dataRows.Length.Equals(0)) return;

            //Make directory if not available
            if (!Directory.Exists(localPath)) Directory.CreateDirectory(localPath);
            CopyImagesToLocalProject copyImagesToLocalProject = new CopyImagesToLocalProject();
            foreach (DataRow dataRow in dataRows)
            {
                for (int i = 0; i < DataTableLanguages.Rows.Count; i++)
                {
                    // Each language cell holds a file path. It is replaced by the path that
                    // CopyImagesToLocalPath returns under localPath.
                    string languageName = DataTableLanguages.Rows[i][0].ToString();
                    string oldPath = dataRow.Field<string>(languageName);
                    string copiedImagePath = copyImagesToLocalProject.CopyImagesToLocalPath(localPath, oldPath);
                    dataRow.SetField(languageName, copiedImagePath);
                }
            }
        }
        #endregion

        #region Undo / Redo

        /// <summary>
        /// Call this before an edit. It snapshots the current state into undo files and returns the
        /// command, which must then be handed to AddRedoCommand after the edit. The command is not
        /// put on the undo stack here.
        /// </summary>
        public ResourceUndoRedoCommand AddUndoCommand(ResourceAction resourceAction)
        {
            ResourceWriter resourceWriter = new ResourceWriter(this, _tempUndoRedoDirectory);
            ResourceUndoRedoCommand command = new ResourceUndoRedoCommand(resourceAction);
            resourceWriter.WriteUndoScheme(command);
            resourceWriter.WriteUndoData(command);
            if (JverIds != null)
            {
                JverIds.AddUndoCommand(command, _tempUndoRedoDirectory);
            }
            return command;
        }

        public void AddRedoCommand(ResourceUndoRedoCommand command)
        {
            if (command == null) return;

            // Commits the edited rows so that the redo snapshot holds the state after the edit.
            DataSetResources.AcceptChanges();
            ResourceWriter resourceWriter = new ResourceWriter(this, _tempUndoRedoDirectory);
            resourceWriter.WriteRedoScheme(command);
            resourceWriter.WriteRedoData(command);
            if (JverIds != null)
            {
                JverIds.AddRedoCommand(command, _tempUndoRedoDirectory);
            }
            // No Equals override is shown, so this is a reference comparison. It stops the same
            // command from being pushed twice in a row.
            if (UndoStack.Count == 0 || !command.Equals(UndoStack.Peek()))
            {
                UndoStack.Push(command);
            }

            // A new edit discards the redo history and deletes the snapshot files behind it.
            CleanStack(RedoStack);
        }

        private void CleanStacks()
        {
            CleanStack(UndoStack);
            CleanStack(RedoStack);
        }

        private void CleanStack(Stack<ResourceUndoRedoCommand> stack)
        {
            while (stack.Count > 0)
            {
                ResourceUndoRedoCommand command = stack.Pop();
                command.CleanupTemporaryData();
            }
        }

        /// <summary>
        /// Returns null when there is nothing to undo. Otherwise the command moves to RedoStack,
        /// the DataSet is rebuilt from the undo scheme and filled with the undo data, JverIds is
        /// rolled back, and then AdvancedUndo runs.
        /// </summary>
        public ResourceUndoRedoCommand Undo()
        {
            if (!CanUndo()) { return null; }

            ResourceUndoRedoCommand command = UndoStack.Pop();
            RedoStack.Push(command);

            ResourceReader resourceReader = new ResourceReader();

            DataSetResources = resourceReader.ReadUndoScheme(command);
            resourceReader.ReadUndoData(command, DataSetResources);

            if (JverIds != null)
            {
                JverIds.Undo(command);
            }

            AdvancedUndo(command);

            return command;
        }

        #region Advanced Undo

        private void AdvancedUndo(ResourceUndoRedoCommand command)
        {
            if (ResourceAction.Add.Equals(command.ResourceAction))
            {
                // For an Add, the ResourceManager preallocates ids again for this namespace. Undo
                // passes true here and Redo passes false.
                ProjectItem.ResourceManager.PreallocateResourceIds(ResourceNamespace, true);
            }
        }
        #endregion

        /// <summary>
        /// Mirrors Undo, but AdvancedRedo runs before the DataSet is reloaded, whereas AdvancedUndo
        /// runs after it.
        /// </summary>
        public ResourceUndoRedoCommand Redo()
        {
            if (!CanRedo()) { return null; }

            ResourceUndoRedoCommand command = RedoStack.Pop();
            UndoStack.Push(command);
            AdvancedRedo(command);

            ResourceReader resourceReader = new ResourceReader();

            DataSetResources = resourceReader.ReadRedoScheme(command);
            resourceReader.ReadRedoData(command, DataSetResources);

            if (JverIds != null)
            {
                JverIds.Redo(command);
            }

            return command;
        }

        #region Advanced Redo

        private void AdvancedRedo(ResourceUndoRedoCommand command)
        {
            if (ResourceAction.Add.Equals(command.ResourceAction))
            {
                ProjectItem.ResourceManager.PreallocateResourceIds(ResourceNamespace, false);
            }
        }
        #endregion

        public bool CanUndo()
        {
            return UndoStack.Count > 0;
        }


        public bool CanRedo()
        {
            return RedoStack.Count > 0;
        }

        #endregion


        #region Display Methods

        public Guid GetDisplayGuid(string displayName)
        {
            // Returns the Guid of the first display whose name matches exactly, comparing
            // case-sensitively. Returns Guid.Empty when none matches, which GetResourceValue
            // treats as no display.
            foreach (DataRow row in from DataRow row in DataTableDisplays.Rows
                                    where row[ResResourceManagement.DISPLAYNAME].ToString() == displayName
                                    select row)
                return new Guid(row[ResResourceManagement.DISPLAYGUID].ToString());
            return Guid.Empty;
        }

        /// <summary>
        /// Only hardware files keep per-display rows. A new display gets one Resources row for each
        /// template row in the ResourceIds table, copying its id, type and max length and tagging
        /// it with the display's Guid and name. Language cells are not set here.
        /// </summary>
        internal void AddDisplay(JVDisplayItem displayItem)
        {
            if (!ResourceFileType.Equals(ResourceFileType.HardwareResXml))
            {
                return;
            }

            DataRow displayRow = DataTableDisplays.NewRow();
            displayRow[ResResourceManagement.DISPLAYGUID] = displayItem.Guid.ToString();
            displayRow[ResResourceManagement.DISPLAYNAME] = displayItem.Name;
            DataTableDisplays.Rows.Add(displayRow);

            foreach (DataRow row in DataTableResourceIds.Rows)
            {
                DataRow newRow = DataTableResources.NewRow();
                newRow[ResXML.ID] = row[ResXML.ID];
                newRow[ResXML.TYPE] = row[ResXML.TYPE];
                newRow[ResXML.MAXLENGTH] = row[ResXML.MAXLENGTH];
                newRow[ResResourceManagement.DISPLAYGUID] = displayItem.Guid.ToString();
                newRow[ResResourceManagement.DISPLAYNAME] = displayItem.Name;
                DataSetResources.Tables[ResXML.RESOURCES].Rows.Add(newRow);
            }
            IsModified = true;
        }

        internal void RenameDisplay(JVDisplayItem displayItem)
        {
            if (!ResourceFileType.Equals(ResourceFileType.HardwareResXml))
            {
                return;
            }

            // Only the Displays table is renamed. The DISPLAYNAME copies in Resources rows are
            // left as they are. IsModified is set even when no single row matched.
            DataRow[] rows = DataTableDisplays.Select(string.Format("[{0}] = '{1}'", ResResourceManagement.DISPLAYGUID, displayItem.Guid));
            if (rows.Length.Equals(1))
            {
                rows[0].SetField(ResResourceManagement.DISPLAYNAME, displayItem.Name);
            }
            IsModified = true;
        }

        internal void RemoveDisplay(JVDisplayItem displayItem)
        {
            if (!ResourceFileType.Equals(ResourceFileType.HardwareResXml))
            {
                return;
            }

            // Delete only marks the row. It is removed on the next AcceptChanges, in Write or
            // AddRedoCommand. Resources rows tagged with this display Guid are not touched by this
            // method.
            DataRow[] rows = DataTableDisplays.Select(string.Format("[{0}] = '{1}'", ResResourceManagement.DISPLAYGUID, displayItem.Guid));
            if (rows.Length.Equals(1))
            {
                rows[0].Delete();
            }
            IsModified = true;
        }
        #endregion

        #region ICloneable Members

        //Note: This is helpful in case of Display item cloning and also resource cloning from Template Project to Project
        public object Clone()
        {
            // The clone shares ProjectItem and the same JverIds instance, and gets its own copy of
            // the DataSet's structure and data. Its undo and redo stacks start empty and
            // IsModified is false.
            Resource clone = new Resource(FullFilePath, ProjectItem, JverIds, ResourceNamespace)
            {
                DataSetResources = DataSetResources.Copy(),
                ResourceFileType = ResourceFileType
            };
            return clone;
        }
        #endregion

        /// <summary>
        /// Unregisters this file's qualified ids from JverIds. Visualization files are skipped.
        /// </summary>
        internal void RemoveJverIds()
        {
            if (JverIds == null) return;

            if (ResourceFileType.Equals(ResourceFileType.VisualizationResXml)) return;

            // Plain ResXml files read ids from Resources. Other types read them from ResourceIds,
            // because Resources repeats each id once per display there.
            DataTable resourceTable =
                ResourceFileType.Equals(ResourceFileType.ResXml)
                    ? DataTableResources
                    : DataTableResourceIds;

            if (resourceTable != null)
            {
                foreach (DataRow row in resourceTable.Rows)
                {
                    JverIds.RemoveResourceId(string.Format(ResourceIdFormatString, row[ResXML.ID]));
                }
            }
        }

        #region CSV Functions

        internal bool ResourceImportFromCsv(string csvFullFilePath, out string importMessage)
        {
            ResourceCsvReader readCsv = new ResourceCsvReader(this, csvFullFilePath, JverIds);
            // The whole import becomes a single undo step. The redo snapshot is taken even when
            // ReadCsv returns false, so a partial import can still be undone.
            ResourceUndoRedoCommand undoCommandExportCsv = AddUndoCommand(ResourceAction.ImportFromCsv);

            bool status = readCsv.ReadCsv();

            AddRedoCommand(undoCommandExportCsv);
            importMessage = readCsv.ImportMessages.ToString();
            return status;
        }

        /// <summary>
        /// Export only reads the data, so it records no undo step.
        /// </summary>
        internal bool ResourceExportToCsv(List<string> languesToExport, string csvFullFilePath, out string exportMessage)
        {
            ResourceCsvWriter writeCsv = new ResourceCsvWriter(this, languesToExport, csvFullFilePath);

            bool status = writeCsv.WriteCsv();

            exportMessage = writeCsv.ExportMessages.ToString();
            return status;
        }

        #endregion CSV Functions        
    }

    public static class ResourceHandlingConstants
    {
        /// <summary>
        /// Visualization files have 3 fixed columns and hardware files have 5. Any other type falls
        /// back to 3.
        /// </summary>
        public static int GetFixedColsVisualization(ResourceFileType resourceFileType)
        {
            switch (resourceFileType)
            {
                case ResourceFileType.VisualizationResXml:
                    return 3;
                case ResourceFileType.HardwareResXml:
                    return 5;
            }
            return 3;
        }

        /// <summary>
        /// Every branch, including the fallback, gives the same number as GetFixedColsVisualization
        /// for the same type.
        /// </summary>
        public static int GetFixedColsData(ResourceFileType resourceFileType)
        {
            switch (resourceFileType)
            {
                case ResourceFileType.VisualizationResXml:
                    return GetFixedColsVisualization(resourceFileType);
                case ResourceFileType.HardwareResXml:
                    return GetFixedColsVisualization(resourceFileType);
            }
            return GetFixedColsVisualization(resourceFileType);
        }

        public static int SystemLanguages { get { return 2; } }  //Ids and Default

        public static int MinimumJverId { get { return 1; } }

        /// <summary>
        /// Lies below MinimumJverId (1), so it can never be a valid id.
        /// </summary>
        public static int InvalidJverId { get { return -1; } }
    }

    /// <summary>
    /// Wrapper for IsoLanguage and LocaleId
    /// </summary>
    public class ResourceLanguage
    {
        /// <summary>
        /// IsoLanguage stays null here, so Name, Code and UserDefined fail until it is set.
        /// </summary>
        public ResourceLanguage()
        {
            ImageFont = SystemFonts.DefaultFont;
        }

        public ResourceLanguage(IsoLanguage isoLanguage, bool isDefault)
            : this(isoLanguage, 0, false, string.Empty,
                   isDefault)
        {
        }

        public ResourceLanguage(IsoLanguage isoLanguage, uint localeId, bool isDefault)
            : this(isoLanguage, localeId, false, string.Empty,
                    isDefault)
        {
        }

        public ResourceLanguage(IsoLanguage isoLanguage, uint localeId, bool isImageFont, string imageFontName, bool isDefault)
        {
            IsoLanguage = isoLanguage;
            LocaleId = localeId;
            IsImageFont = isImageFont;
            // A font name gives an 11-point font in that family. A null or empty name falls back
            // to the system default font.
            ImageFont = string.IsNullOrEmpty(imageFontName) ? SystemFonts.DefaultFont : new Font(imageFontName, 11);
            IsDefault = isDefault;
        }

        public IsoLanguage IsoLanguage { get; set; }

        public uint LocaleId { get; set; }

        public Font ImageFont { get; set; }

        public bool IsImageFont { get; set; }

        public bool IsDefault { get; set; }

        public string Name
        {
            get
            {
                return IsoLanguage.Name;
            }
        }

        public string Code
        {
            get
            {
                return IsoLanguage.Code;
            }
        }

        public bool UserDefined
        {
            get
            {
                return IsoLanguage.UserDefined;
            }
        }

        /// <summary>
        /// For example, an image-font language with locale 1033 gives "&lt;IsoLanguage&gt;; 1033;
        /// Image Font". Without an image font the last part is left off.
        /// </summary>
        public override string ToString()
        {
            return IsImageFont ? string.Format("{0}; {1}; Image Font", IsoLanguage, LocaleId) : string.Format("{0}; {1}", IsoLanguage, LocaleId);
        }
    }
}
