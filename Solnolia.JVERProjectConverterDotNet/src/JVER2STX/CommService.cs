/*
 * Loads an XML file into a DataSet and registers the instance under its path in a per-call map and
 * a project-wide map. It then recursively loads every file the DataSet lists as an include,
 * resolving each against the shared parent path. If the project map already holds a service for a
 * path, that existing instance is the one the per-call map receives. Tag-row lookups walk the
 * DataSet's relations. The active property is changed in memory, and Save writes the whole DataSet
 * back over its source file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using System.IO;
using Solnolia.JVERProjectConverterDotNet.Resources;
using Solnolia.Common.DataTypes.Resources;

namespace Solnolia.JVERProjectConverterDotNet.JVER2STX
{
    internal class CommService
    {
        internal DataSet CommServiceData { get; set; }

        internal string CommServicePath { get; private set; }

        private string ParentPath { get; set; }

        internal CommService(string path, string parentPath, Dictionary<string, CommService> commServices, Dictionary<string, CommService> projectCommServices)
        {
            CommServicePath = path;
            ParentPath = parentPath;
            CommServiceData = new DataSet(ResJVER2STX.COMMSERVICEDATA);
            CommServiceData.ReadXml(CommServicePath);
            // Registration comes before ResolveIncludes, so a file that includes itself, or a
            // cycle of includes, ends: ResolveIncludes finds the path already in commServices and
            // constructs nothing more.
            if (!commServices.ContainsKey(CommServicePath))
            {
                // An instance already loaded for the project is the one reused in commServices.
                // This new instance still reads its XML and resolves its includes but is not
                // stored.
                if (projectCommServices.ContainsKey(CommServicePath))
                {
                    commServices.Add(CommServicePath, projectCommServices[CommServicePath]);
                }
                else 
                {
                    commServices.Add(CommServicePath, this);
                    projectCommServices.Add(CommServicePath, this);
                }
            }
            ResolveIncludes(commServices, projectCommServices);
        }

        private void ResolveIncludes(Dictionary<string, CommService> commServices, Dictionary<string, CommService> projectCommServices)
        {
            string fileColumn = ResJVER2STX.PATH_TEXT; //old version

            DataTable includes = CommServiceData.Tables[ResXML.PATH];
            if (includes == null)
            {
                fileColumn = ResXML.PATH;
                includes = CommServiceData.Tables[ResXML.INCLUDES];
            }
            // When neither table exists the file has no includes and nothing more is loaded.
            if (includes == null) 
                return;

            foreach (DataRow row in includes.Rows)
            {
                // Every include is combined with the same ParentPath, not with the folder of the
                // including file. Path.Combine returns the row value unchanged when it is already
                // rooted.
                string fullPath = Path.Combine(ParentPath, row.Field<string>(fileColumn));
                if (!commServices.ContainsKey(fullPath))
                {
                    // The nested constructor registers itself in the maps, so no reference is kept
                    // here.
                    new CommService(fullPath, ParentPath, commServices, projectCommServices);
                }
            }
        }

        internal string GetUpdateIntervallForTagRow(DataRow row)
        {         
            // The filter compares the group ID of the tag's parent group as a quoted literal:
            // group 5 gives "[<group id column>] = '5'".
            string groupSelect = string.Format("[{0}] = '{1}'", ResJVER2STX.GROUP_ID, row.GetParentRow(ResJVER2STX.GROUP_TAG).Field<int>(ResJVER2STX.GROUP_ID));
            // First throws InvalidOperationException when no properties row matches the group, and
            // the first match wins when several do.
            int propertiesID = CommServiceData.Tables[ResXML.PROPERTIES].Select(groupSelect).First().Field<int>(ResJVER2STX.PROPERTIES_ID);
            string propertySelect = string.Format("[{0}] = '{1}'", ResJVER2STX.PROPERTIES_ID, propertiesID);
            // Of that property set, the first row whose name equals the update-interval name,
            // ignoring case, supplies its first column as the result text.
            return CommServiceData.Tables[ResXML.PROPERTY].Select(propertySelect).Where(r => r.Field<string>(ResXML.NAME).Equals(ResXML.UPDATE_INTERVAL_MS, StringComparison.OrdinalIgnoreCase)).First().ItemArray[0].ToString();
        }

        internal string GetServerLabelForTagRow(DataRow row) 
        {
            //GetParentRow points to a parent group through the service group relationship
            return row.GetParentRow(ResJVER2STX.GROUP_TAG).GetParentRow(ResJVER2STX.GROUPS_GROUP).GetParentRow(ResJVER2STX.SERVICE_GROUPS).ItemArray[2].ToString();
        }

        internal string GetPropertyForTagRow(DataRow row, string tagName)
        {
            // Properties are chosen by position among the tag's child rows: index 0 for the source
            // name and index 3 for the active name. Fewer rows make ElementAt throw
            // ArgumentOutOfRangeException, and any other name yields an empty string.
            DataRow[] propertiesForTag = row.GetChildRows(ResJVER2STX.TAG_PROPERTY);
            if(tagName.Equals(ResXML.SOURCE, StringComparison.OrdinalIgnoreCase))
            {
                return propertiesForTag.ElementAt(0).ItemArray[0].ToString();
            }
            else if (tagName.Equals(ResXML.ACTIVE, StringComparison.OrdinalIgnoreCase)) 
            {
                return propertiesForTag.ElementAt(3).ItemArray[0].ToString();
            }
            return string.Empty;
        }

        internal void SetActivePropertyForTagRow(DataRow row, string propertyValue)
        {
            DataRow[] propertiesForTag = row.GetChildRows(ResJVER2STX.TAG_PROPERTY);
            // Writes the value column of the same child row at position 3 that
            // GetPropertyForTagRow reads for the active name. The change stays in memory until
            // Save.
            propertiesForTag.ElementAt(3).SetField<string>(ResXML.VALUE, propertyValue);
        }

        internal void Save()
        {
            CommServiceData.WriteXml(this.CommServicePath);
        }

        internal bool TagNameExists(string tagName)
        {
            // Single quotes are doubled because Select filter literals are quoted with them, so
            // a'b is searched as 'a''b'. A null name is searched as an empty string.
            string escapedTagName = (tagName ?? string.Empty).Replace("'", "''");
            return CommServiceData.Tables[ResXML.TAG].Select(String.Format("[{0}] = '{1}'", ResXML.NAME, escapedTagName)).Length != 0;
        }
    }
}
