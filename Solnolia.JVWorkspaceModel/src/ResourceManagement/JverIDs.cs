using System;
using System.Data;
using System.IO;
using System.Xml.Linq;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.JVWorkspaceModel.ResourceManagement
{
    /// <summary>
    /// Builds the runtime id table: an Int32 JVERID primary key plus a RESOURCEID text column. It
    /// also reads the table back from the project's jfi file, or from undo and redo snapshot files.
    /// </summary>
    class JverIdsReader
    {
        private DataTable DataTableJverIds { get; set; }
        private XDocument JverIdDoc { get; set; }
        private JVProjectItem ProjectItem { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="JverIdsReader"/> class.
        /// </summary>
        /// <param name="projectItem">The project item.</param>
        internal JverIdsReader(JVProjectItem projectItem)
        {
            ProjectItem = projectItem;

            // The jfi file sits next to the project file. When it is absent, JverIdDoc stays null
            // and an empty table is returned.
            var jfiPath = Path.ChangeExtension(ProjectItem.ItemPath, ResFile.EXT_JFI);
            if (File.Exists(jfiPath))
                JverIdDoc = XDocument.Load(jfiPath);

            DataTableJverIds = new DataTable(ResXML.JVERID);
            // columns
            DataColumn jverIdColumn = DataTableJverIds.Columns.Add(ResXML.JVERID);
            jverIdColumn.DataType = Type.GetType("System.Int32");
            // The primary key makes Rows.Find and Rows.Contains by runtime id work, and makes
            // adding a duplicate runtime id throw.
            DataTableJverIds.PrimaryKey = new DataColumn[1] {jverIdColumn};
            DataTableJverIds.Columns.Add(ResXML.RESOURCEID);
        }

        /// <summary>
        /// Used only for undo and redo reads, which take their file paths from the command. Read
        /// and ReadJverIdFile must not be called on this instance.
        /// </summary>
        internal JverIdsReader()
        {
        }

        /// <summary>
        /// Reads the JverIdFile.
        /// </summary>
        /// <returns></returns>
        internal DataTable ReadJverIdFile()
        {
            if(JverIdDoc == null)
                return DataTableJverIds;
            ReadJverIds();
            // Loaded rows are marked unchanged, so only edits made afterwards count as changes.
            DataTableJverIds.AcceptChanges();
            return DataTableJverIds;
        }

        /// <summary>
        /// Reads the Resources from the jver_ids file.
        /// </summary>
        private void ReadJverIds()
        {
            if (JverIdDoc.Root == null) return;
            XElement resources = JverIdDoc.Root.Element(ResXML.RESOURCES);
            if (resources == null) return;

            // Descendants also picks up nested resource elements. A missing id attribute throws a
            // null reference error, and an id that is not an integer fails conversion to the Int32
            // key column.
            foreach (XElement resource in resources.Descendants(ResXML.RESOURCE))
            {
                var dataRow = DataTableJverIds.NewRow();
                dataRow[ResXML.JVERID] = resource.Attribute(ResXML.ID).Value;
                dataRow[ResXML.RESOURCEID] = resource.Value;
                DataTableJverIds.Rows.Add(dataRow);
            }
        }

        /// <summary>
        /// Read the undo data of given command.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="dataTableJverIds"></param>
        internal void ReadUndoData(ResourceUndoRedoCommand command, DataTable dataTableJverIds)
        {
            // FileShare.None means the read fails if another handle already has the file open.
            using (var fileStream = new FileStream(command.JverIdsUndoData, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                dataTableJverIds.ReadXml(fileStream);
                fileStream.Close();
            }
        }

        /// <summary>
        /// Read the redo data of given command.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="dataTableJverIds"></param>
        internal void ReadRedoData(ResourceUndoRedoCommand command, DataTable dataTableJverIds)
        {
            using (var fileStream = new FileStream(command.JverIdsRedoData, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                dataTableJverIds.ReadXml(fileStream);
                fileStream.Close();
            }
        }

        internal DataTable ReadUndoScheme(ResourceUndoRedoCommand command)
        {
            // The schema must be read into a fresh table before the data, so the columns and
            // primary key exist when ReadXml fills it.
            var dataTableJverIds = new DataTable();
            using (var fileStream = new FileStream(command.JverIdsUndoScheme, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                dataTableJverIds.ReadXmlSchema(fileStream);
                fileStream.Close();
            }
            return dataTableJverIds;
        }

        internal DataTable ReadRedoScheme(ResourceUndoRedoCommand command)
        {
            var dataTableJverIds = new DataTable();
            using (var fileStream = new FileStream(command.JverIdsRedoScheme, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                dataTableJverIds.ReadXmlSchema(fileStream);
                fileStream.Close();
            }
            return dataTableJverIds;
        }
    }

    /// <summary>
    /// Represents the JverIds of a single project.
    /// </summary>
    public class JverIds : ICloneable
    {
        /// <summary>
        /// Provides access to a DataTable holding the JverIds of the project.
        /// </summary>
        public DataTable DataTableJverIds { get; private set; }

        private JVProjectItem ProjectItem { get; set; }

        /// <summary>
        /// Internal use only! Creates an instance of JverIds for given project.
        /// </summary>
        /// <param name="projectItem">The JVProjectitem to be used for initialization.</param>
        internal JverIds(JVProjectItem projectItem)
        {
            ProjectItem = projectItem;
        }

        #region Read and Write Jver_Ids

        /// <summary>
        /// Internal use only! Reads Jver_Ids from Jfi file.
        /// </summary>
        internal void Read()
        {
            var jverIds = new JverIdsReader(ProjectItem);
            DataTableJverIds = jverIds.ReadJverIdFile();
        }

        /// <summary>
        /// Internal use only! Writes the Jver_Ids to Jfi file.
        /// </summary>
        internal void Write()
        {
            DataTableJverIds.AcceptChanges();
            var writer = new JverIdsWriter(ProjectItem, DataTableJverIds);
            writer.WriteJverIdFile();
        }
        #endregion

        /// <summary>
        /// Gets the runtime id for a given resource id.
        /// </summary>
        /// <param name="resourceId">Resource id.</param>
        /// <returns>Runtime id for the given resource id or 'ResourceHandlingConstants.InvalidJverId'
        /// if resource id could not be found in project or is empty.</returns>
        public int GetRuntimeId(string resourceId)
        {
            if (!IsValidResourceId(resourceId))
                return ResourceHandlingConstants.InvalidJverId;
            // Quotes are doubled so that a resource id containing ' does not break the Select
            // filter.
            string select = string.Format("{0} = '{1}'", ResXML.RESOURCEID, EscapeFilterValue(resourceId));
            DataRow[] dataRows = DataTableJverIds.Select(select);
            // Zero matches or more than one match both count as not found.
            if (!dataRows.Length.Equals(1))
                return ResourceHandlingConstants.InvalidJverId;
            return Convert.ToInt32(dataRows[0][ResXML.JVERID]);
        }

        /// <summary>
        /// Changes the runtime id number of given resource.
        /// </summary>
        /// <param name="oldRuntimeId">The runtime id to be changed.</param>
        /// <param name="newRuntimeId">The new runtime id of the resource.</param>
        /// <returns>True if runtime id could be changed, otherwise false.</returns>
        public bool ChangeRuntimeIdValue(int oldRuntimeId, int newRuntimeId)
        {
            var foundRow = DataTableJverIds.Rows.Find(oldRuntimeId);
            if (foundRow == null) return false;

            // The new id must be free. Changing an id to itself returns false, because that id is
            // still in use.
            if (IsRuntimeIdAvailable(newRuntimeId))
            {
                foundRow[ResXML.JVERID] = newRuntimeId;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes the given runtime id from the Jver_Id list.
        /// </summary>
        /// <param name="runtimeId">The runtime id to be removed.</param>
        /// <returns>True if the runtime id could be removed, otherwise false.</returns>
        public bool RemoveRuntimeId(int runtimeId)
        {
            var foundRow = DataTableJverIds.Rows.Find(runtimeId);
            if (foundRow == null) return false;
            DataTableJverIds.Rows.Remove(foundRow);
            return true;
        }

        /// <summary>
        /// Adds a new resource id to the Jver_Ids list.
        /// </summary>
        /// <param name="resourceId">The resource id to be added.</param>
        /// <returns>True if the resource id could be added, otherwise false.</returns>
        public bool AddResourceId(string resourceId)
        {
            // MinimumJverId only sets the starting value; the id actually assigned is computed in
            // the overload.
            int runtimeId = ResourceHandlingConstants.MinimumJverId;
            return AddResourceId(resourceId, ref runtimeId);
        }

        internal bool AddResourceId(string resourceId, ref int runtimeId)
        {
            if (!IsValidResourceId(resourceId))
                return false;
            string select = string.Format("{0} = '{1}'", ResXML.RESOURCEID, EscapeFilterValue(resourceId));
            // A resource id that is already present is refused, so each resource id appears at
            // most once.
            if (DataTableJverIds.Select(select).Length != 0)
                return false;
            // New rows take the lowest free id at or above MinimumJverId, so ids freed by removals
            // are reused. The ref parameter hands the chosen id back to the caller.
            runtimeId = GetNextAvailableRuntimeId();
            DataRow newRow = DataTableJverIds.NewRow();
            newRow[ResXML.JVERID] = runtimeId;
            newRow[ResXML.RESOURCEID] = resourceId;
            DataTableJverIds.Rows.Add(newRow);
            return true;
        }

        /// <summary>
        /// Changes the resource id value of given resource to the new value.
        /// </summary>
        /// <param name="oldResourceId">The resource id value to be changed.</param>
        /// <param name="newResourceId">The new resource id.</param>
        /// <returns>True if the resource id value could be changed, otherwise false.</returns>
        public bool ChangeResourceIdValue(string oldResourceId, string newResourceId)
        {
            // check new resource id
            if (!IsValidResourceId(newResourceId))
                return false;
            string select = string.Format("{0} = '{1}'", ResXML.RESOURCEID, EscapeFilterValue(oldResourceId));
            DataRow[] dataRows = DataTableJverIds.Select(select);
            // Renaming to an id that another row already holds is refused, so each resource id
            // stays unique.
            if (!dataRows.Length.Equals(1))
                return false;
            DataRow[] clashRows = DataTableJverIds.Select(string.Format("{0} = '{1}'", ResXML.RESOURCEID, EscapeFilterValue(newResourceId)));
            if (clashRows.Length > 1 || (clashRows.Length == 1 && clashRows[0] != dataRows[0]))
                return false;
            dataRows[0][ResXML.RESOURCEID] = newResourceId;
            return true;
        }

        /// <summary>
        /// Removes a given resource id from the Jver_Ids list
        /// </summary>
        /// <param name="resourceId">The resource id to be removed.</param>
        internal void RemoveResourceId(string resourceId)
        {
            if (!IsValidResourceId(resourceId))
                return;
            string select = string.Format("{0} = '{1}'", ResXML.RESOURCEID, EscapeFilterValue(resourceId));
            DataRow[] dataRows = DataTableJverIds.Select(select);
            if (dataRows.Length.Equals(1))
                DataTableJverIds.Rows.Remove(dataRows[0]);
        }

        internal bool IsRuntimeIdAvailable(int runtimeId)
        {
            return !DataTableJverIds.Rows.Contains(runtimeId);
        }

        /// <summary>
        /// Returns the next available runtime id that can be used 
        /// for the creation of new resource ids.
        /// </summary>
        /// <returns>The next available runtime id.</returns>
        internal int GetNextAvailableRuntimeId()
        {
            int newRuntimeId = ResourceHandlingConstants.MinimumJverId;
            // check if runtime id already exists
            while (DataTableJverIds.Rows.Contains(newRuntimeId))
            {
                newRuntimeId++;
            }
            return newRuntimeId;
        }

        /// <summary>
        /// Checks if the given resource id is valid.
        /// </summary>
        /// <param name="resourceId">Resource id to be checked.</param>
        /// <returns>True if resource id is valid, otherwise false.</returns>
        private bool IsValidResourceId(string resourceId)
        {
            // Valid means exactly two non-empty parts around "::", such as "ns::name". "a::b::c"
            // and "::x" are both rejected. A null value throws here rather than returning false.
            var splittedResourceId = resourceId.Split(new[] { "::" }, StringSplitOptions.RemoveEmptyEntries);
            
            if (splittedResourceId.Length != 2) 
                return false;
            return true;
        }

        private static string EscapeFilterValue(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Rename resource namespace of resource to new value.
        /// </summary>
        /// <param name="oldResourceNamespace">Old resource namespace.</param>
        /// <param name="newResourceNamespace">New resource namespace.</param>
        public void RenameResourceNamespace(string oldResourceNamespace, string newResourceNamespace)
        {
            foreach (DataRow dataRow in DataTableJverIds.Rows)
            {
                var splittedResourceId = dataRow.Field<string>(ResXML.RESOURCEID).Split(new[] { "::" }, StringSplitOptions.RemoveEmptyEntries);
                // Rows with no "::" in their resource id throw when index 1 is read, but only if
                // their first part equals the old namespace.
                if (!oldResourceNamespace.Equals(splittedResourceId[0])) continue;
                dataRow.SetField(ResXML.RESOURCEID,
                    $"{newResourceNamespace}::{splittedResourceId[1]}");
            }
        }

        /// <summary>
        /// Internal use only. Writes the performed Jver_Id changes to undo
        /// command to implement automatic undo mechanism.
        /// </summary>
        /// <param name="command">Undo command to which Jver_Id change data is to be added.</param>
        /// <param name="tempUndoRedoDirectory">The temporary undo/redo data directory.</param>
        internal void AddUndoCommand(ResourceUndoRedoCommand command, string tempUndoRedoDirectory)
        {
            // Unlike AddRedoCommand, a null command is silently ignored here.
            if(command == null) return;
            var jverIdsWriter = new JverIdsWriter(DataTableJverIds, tempUndoRedoDirectory);
            jverIdsWriter.WriteUndoScheme(command);
            jverIdsWriter.WriteUndoData(command);
        }

        /// <summary>
        /// Internal use only. Writes the performed Jver_Id changes to redo
        /// command to implement automatic redo mechanism.
        /// </summary>
        /// <param name="command">Redo command to which Jver_Id change data is to be added.</param>
        /// <param name="tempUndoRedoDirectory">The temporary undo/redo data directory.</param>
        internal void AddRedoCommand(ResourceUndoRedoCommand command, string tempUndoRedoDirectory)
        {
            // The table is marked unchanged before the redo snapshot is written, so the snapshot
            // holds the current rows with no pending change state.
            DataTableJverIds.AcceptChanges();
            var jverIdsWriter = new JverIdsWriter(DataTableJverIds, tempUndoRedoDirectory);
            jverIdsWriter.WriteRedoScheme(command);
            jverIdsWriter.WriteRedoData(command);            
        }

        /// <summary>
        /// Internal use only. Performs undo operation of given command.
        /// </summary>
        /// <param name="command">The undo command to be executed.</param>
        internal void Undo(ResourceUndoRedoCommand command)
        {
            var jverIdsReader = new JverIdsReader();
            // The undo and redo commands replace the table with a new instance, so references to
            // the earlier DataTableJverIds no longer reflect this object.
            DataTableJverIds = jverIdsReader.ReadUndoScheme(command);
            jverIdsReader.ReadUndoData(command, DataTableJverIds);
        }

        /// <summary>
        /// Internal use only. Performs redo operation of given command.
        /// </summary>
        /// <param name="command">The redo command to be executed.</param>
        internal void Redo(ResourceUndoRedoCommand command)
        {
            var jverIdsReader = new JverIdsReader();
            DataTableJverIds = jverIdsReader.ReadRedoScheme(command);
            jverIdsReader.ReadRedoData(command, DataTableJverIds);
        }

        /// <summary>
        /// Creates a clone of the given JverIds.
        /// </summary>
        /// <returns>Clone of the selected JverIds.</returns>
        public object Clone()
        {
            JverIds newObj = new JverIds(ProjectItem);
            // Copy duplicates the schema and rows, so edits to the clone do not touch this table.
            // The project item is shared between the two objects.
            newObj.DataTableJverIds = DataTableJverIds.Copy();
            return newObj;
        }
    }
}
