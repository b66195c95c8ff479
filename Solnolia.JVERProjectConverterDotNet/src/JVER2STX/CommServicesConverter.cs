/*
 * Collects the tag definitions of the .comm services used by the project's masks into one table
 * keyed by tag name, and settles names that several services define. ConvertTags visits each mask
 * and each service once, copying every tag row with its server label, source, active state, update
 * interval and service path. A duplicate name makes the table's primary key throw, and that
 * exception routes the clash to DetermineTagConversionAction. With equal source and server label,
 * DeleteTag keeps one definition, merging the active states. Otherwise RenameTag gives the
 * newcomer a free numbered name and updates the masks through the Project.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Solnolia.JVERProjectConverterDotNet.Resources;
using Solnolia.Common.DataTypes.Resources;

using Solnolia.JVERProjectConverterDotNet.Singletons;

namespace Solnolia.JVERProjectConverterDotNet.JVER2STX
{
    /// ----------------------------------------------------------------------
    /// <summary>
    /// Converts .comm services to .stx communications services
    /// </summary>
    /// <since>
    /// 06.03.2012 15:07:16 
    /// </since>
    /// ------------------------------------------------------------------------
    class CommServicesConverter
    {
        #region FIELD

        readonly CJVConversionLogger _conversionLogger;
        Project Project { get; set; }
        DataTable DataTableAllTags { get; set; }
        /// <summary>
        /// Rows of the current service's own tag table that lost a duplicate check; they are
        /// deleted only after the loop over that table has ended, so the table being enumerated is
        /// not changed.
        /// </summary>
        readonly List<DataRow> _rowsToDelete = new List<DataRow>();
        /// <summary>
        /// Services already converted; the int value is always 0 and only the keys are used, so a
        /// service shared by several masks is processed once.
        /// </summary>
        readonly Dictionary<CommService, int> _resolvedCommServiecs = new Dictionary<CommService, int>();
        #endregion

        #region CTOR

        internal CommServicesConverter(string projectFullFilePath)
        {
            // The table has no columns until ConvertTags adds them, and TagNameExists filters on
            // the NAME column, so ConvertTags has to run first.
            this.DataTableAllTags = new DataTable();
            this.LoadProject(projectFullFilePath);
            _conversionLogger = CJVConversionLogger.Instance();
        }

        #endregion

        #region METHODS
        void LoadProject(string projectFullFilePath)
        {
            this.Project = new Project(projectFullFilePath);
        }

        internal void Save()
        {
            this.Project.Save();
        }

        /// ----------------------------------------------------------------------
        /// <summary>
        /// all tags defined in all commserives will moved to a table. From this
        /// table a new .tag file can be created and tag definitions of commservices can
        /// be deleted because they are obsolete
        /// </summary>
        /// <since>
        /// 06.03.2012 15:07:32 
        /// </since>
        /// ------------------------------------------------------------------------
        internal void ConvertTags()
        {
            // Making NAME the primary key is what detects duplicates: adding a second row with an
            // existing name throws ConstraintException below. A standalone DataTable compares
            // strings case-insensitively by default, so Pump and PUMP count as the same tag.
            this.DataTableAllTags.PrimaryKey = new DataColumn[]{this.DataTableAllTags.Columns.Add(ResXML.NAME)};
            // Columns added by name alone are string columns, so the update interval is stored as
            // text and parsed again in DeleteTag.
            this.DataTableAllTags.Columns.Add(ResXML.SERVERLABEL);
            this.DataTableAllTags.Columns.Add(ResXML.SOURCE);
            this.DataTableAllTags.Columns.Add(ResXML.ACTIVE);
            this.DataTableAllTags.Columns.Add(ResXML.UPDATE_INTERVAL_MS);
            this.DataTableAllTags.Columns.Add(ResXML.COMMSERVICESPATH);
            // the work is alsready done for each mask
            // therefore we can loop on them
            foreach (Mask mask  in this.Project.Masks.Values)
            {
                // Start and stop entries are logged per mask, with the per-service entries nested
                // inside them.
                _conversionLogger.Log(JVConversionItem.CommService, JVMessagetype.StartCheck, mask.MaskPath, string.Empty, string.Empty);
                foreach (CommService comService in mask.MaskCommServices.Values)
                {
                    // to avoid resolving the same .comm file mutiple
                    // times we remeber what we have resolved already
                    if (!_resolvedCommServiecs.ContainsKey(comService))
                    {
                        // The service is marked before its rows are handled, so a second mask
                        // using it skips it entirely, including its log entries.
                        _resolvedCommServiecs.Add(comService,0);
                        // The list only holds rows of the service being processed, so rows left
                        // from the previous service are dropped.
                        _rowsToDelete.Clear();
                        _conversionLogger.Log(JVConversionItem.CommService, JVMessagetype.StartCheck, comService.CommServicePath, string.Empty, string.Empty);

                        DataTable dataTableTags = null;
                        // A service without data or without a TAG table contributes no rows but is
                        // still logged and marked as resolved.
                        if (comService.CommServiceData != null)
                        {
                            if (comService.CommServiceData.Tables.Contains(ResXML.TAG))
                            {
                                dataTableTags = comService.CommServiceData.Tables[ResXML.TAG];
                            }
                        }
                        // add defined tags to a central lg4k datatable
                        if (dataTableTags !=null)
                        {
                            foreach (DataRow row in dataTableTags.Rows)
                            {
                                DataRow newRow = this.DataTableAllTags.NewRow();
                                newRow.SetField(ResXML.NAME, row.Field<string>(ResXML.NAME));
                                newRow.SetField(ResXML.SERVERLABEL, comService.GetServerLabelForTagRow(row));
                                newRow.SetField(ResXML.SOURCE, comService.GetPropertyForTagRow(row, ResXML.SOURCE));
                                newRow.SetField(ResXML.ACTIVE, comService.GetPropertyForTagRow(row, ResXML.ACTIVE));
                                newRow.SetField(ResXML.UPDATE_INTERVAL_MS, comService.GetUpdateIntervallForTagRow(row));
                                newRow.SetField(ResXML.COMMSERVICESPATH, comService.CommServicePath);
                                try
                                {
                                    // On a duplicate name this throws and newRow stays detached;
                                    // the catch then decides which definition survives.
                                    this.DataTableAllTags.Rows.Add(newRow);
                                }
                                catch (ConstraintException)
                                {
                                    // if a tag is defined twice a new excisting will rows
                                    // be found an processed as rows with the same name
                                    DataRow existingRow = this.DataTableAllTags.Select(
                                        string.Format("[{0}] = '{1}'",ResXML.NAME,  EscapeFilterValue(row.Field<string>(ResXML.NAME))))
                                        .First();
                                    // The existing row is the one whose name matched, found with
                                    // the quote-escaped name in the filter expression.
                                    TagConversionAction action = this.DetermineTagConversionAction(existingRow, newRow);
                                    switch (action)
                                    {
                                        case TagConversionAction.deleteTag:
                                            this.DeleteTag(existingRow, newRow, row, comService);
                                            break;
                                        case TagConversionAction.renameTag:
                                            this.RenameTag(
                                                row.Field<string>(ResXML.NAME),
                                                newRow, row, comService);
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                        }
                        // The losing definitions are removed from the service's own tag data, so
                        // that .comm no longer defines them.
                        foreach (DataRow row in _rowsToDelete)
                        {
                            row.Delete();
                        }
                        _conversionLogger.Log(JVConversionItem.CommService, JVMessagetype.StopCheck, string.Empty, string.Empty, string.Empty);
                        
                    }
                }
                _conversionLogger.Log(JVConversionItem.CommService, JVMessagetype.StopCheck, string.Empty, string.Empty, string.Empty);
            }
        }

        /// ----------------------------------------------------------------------
        /// <summary>
        /// renaming of a tag is not possible because there are already states assigned
        /// which must remain assigned, therefore a new tag name must be generated and the
        /// name of the tag in all masks pointing to this tag has to be renamed
        /// </summary>
        /// <since>
        /// 15.03.2012 12:03:01 
        /// </since>
        /// ------------------------------------------------------------------------
        private TagConversionAction DetermineTagConversionAction(DataRow existingRow, DataRow newRow)
        {
            // are server labels different
            bool serverNamesAreEqual = existingRow.Field<string>(ResXML.SERVERLABEL).Equals(
                newRow.Field<string>(ResXML.SERVERLABEL), StringComparison.OrdinalIgnoreCase);
            // Only when both source and server label match, ignoring case, do the two rows
            // describe the same value and one can be dropped; the same source under server labels
            // PLC_A and PLC_B gives renameTag.
            if (existingRow.Field<string>(ResXML.SOURCE).Equals(
                newRow.Field<string>(ResXML.SOURCE), StringComparison.OrdinalIgnoreCase)
                && serverNamesAreEqual)
            {
                return TagConversionAction.deleteTag;
            }
            else
            {
                return TagConversionAction.renameTag;
            }
        }
        private void DeleteTag(DataRow existingRow, DataRow newRow,
            DataRow commServiceRow, CommService commService)
        {
            // The merged active state is computed before either branch so whichever row survives
            // receives it.
            string activeState = this.GetHighestAciveState(existingRow, newRow);
            // Both intervals are parsed from their stored text; a null field converts to 0.
            int existingUpdateInterval = Convert.ToInt32(existingRow.Field<string>(ResXML.UPDATE_INTERVAL_MS));
            int candidateUpdateInterval = Convert.ToInt32(newRow.Field<string>(ResXML.UPDATE_INTERVAL_MS));
            this.Project.SetActivePropertyForTagRow(existingRow, activeState);
            string messgage;
            // The row with the smaller interval survives, and a tie favours the newcomer: existing
            // 1000 against new 250 removes the existing row and adds the new one, while existing
            // 250 against new 1000 keeps the existing row.
            if (existingUpdateInterval >= candidateUpdateInterval)
            {
                messgage = string.Format(ResMsg.TAG_DELETED,
                    existingRow.Field<string>(ResXML.NAME),
                    existingRow.Field<string>(ResXML.COMMSERVICESPATH));
                _conversionLogger.Log(JVConversionItem.CommService, JVMessagetype.Message,messgage);

                // delete the tag definition in the comerice
                this.Project.DeleteCommserviceRow(existingRow);
                // The project is handed the row before this call because a deleted row's fields
                // can no longer be read. Deleting the row here frees its name in the primary key,
                // so the Add below does not throw again.
                existingRow.Delete();
                // add the new row because it has the best update intervall
                newRow.SetField(ResXML.ACTIVE, activeState);
                this.DataTableAllTags.Rows.Add(newRow);
                
                messgage = string.Format(ResMsg.PROPERTIES_FOR_TAG,
                            newRow.Field<string>(ResXML.NAME),
                            newRow.Field<string>(ResXML.COMMSERVICESPATH),
                            ResXML.ACTIVE,
                            newRow.Field<string>(ResXML.ACTIVE),
                            ResXML.UPDATE_INTERVAL_MS,
                            newRow.Field<string>(ResXML.UPDATE_INTERVAL_MS)
                        );
                _conversionLogger.Log(JVConversionItem.CommService, JVMessagetype.Message, messgage);
            }
            else
            {
                messgage = string.Format(ResMsg.TAG_DELETED,
                    commServiceRow.Field<string>(ResXML.NAME),
                    commService.CommServicePath);
                _conversionLogger.Log(JVConversionItem.CommService, JVMessagetype.Message,messgage);

                // the tag which exists already in the central table 
                // has the better update intervall therefore this tag shoudl be used
                // all others must just deleted		
                _rowsToDelete.Add(commServiceRow);
                // The existing row keeps its own interval and only takes the merged active state;
                // the service row is queued above and deleted after the loop.
                existingRow.SetField(ResXML.ACTIVE, activeState);
                messgage = string.Format(ResMsg.PROPERTIES_FOR_TAG,
                       existingRow.Field<string>(ResXML.NAME),
                       existingRow.Field<string>(ResXML.COMMSERVICESPATH),
                       ResXML.ACTIVE,
                       existingRow.Field<string>(ResXML.ACTIVE),
                       ResXML.UPDATE_INTERVAL_MS,
                       existingRow.Field<string>(ResXML.UPDATE_INTERVAL_MS)
                   );
                _conversionLogger.Log(JVConversionItem.CommService, JVMessagetype.Message, messgage);
            }
        }

       /// <summary>
       /// Ranks the active values as True above AUTO above anything else, letting only a True or
       /// AUTO newcomer raise the result. Existing False with new Auto gives AUTO, existing True
       /// with new Auto gives True, and existing Auto with new False keeps Auto.
       /// </summary>
       private string GetHighestAciveState(DataRow existingRow, DataRow newRow)
        {
            string existingActiveState = existingRow.Field<string>(ResXML.ACTIVE);
            string newActiveState = newRow.Field<string>(ResXML.ACTIVE);
            if (newActiveState.Equals(true.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                return true.ToString();
            }
            else if (newActiveState.Equals(ResXML.AUTO, StringComparison.OrdinalIgnoreCase))
            {
                if (existingActiveState.Equals(true.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    return true.ToString();
                }
                else
                {
                    return ResXML.AUTO;
                }
                
            }
            return existingActiveState;
        }

        private void RenameTag(string tagName, DataRow newRow, DataRow commServiceRow, CommService commService)
        {
            string newTagName = null;
            // Numbering starts at 0 and both the central table and the service's own tags are
            // checked, so when Pump_0 is already taken anywhere the new name is Pump_1.
            int tagNumber = 0;
            bool nameExists = true;
            while (nameExists)
            {
                newTagName = string.Format("{0}_{1}", tagName, tagNumber);
                nameExists = this.TagNameExists(newTagName) || commService.TagNameExists(newTagName);
                ++tagNumber;
            }
            // The service's own row is renamed as well, so its .comm definition matches the name
            // now placed in the central table.
            commServiceRow.SetField(ResXML.NAME, newTagName);
            newRow.SetField(ResXML.NAME, newTagName);
            // The loop above guaranteed that the name is absent from the table, so this Add cannot
            // hit the primary key.
            this.DataTableAllTags.Rows.Add(newRow);

            string messgage = string.Format(ResMsg.TAG_RENAMED, tagName, newTagName,
                newRow.Field<string>(ResXML.COMMSERVICESPATH));
            _conversionLogger.Log(JVConversionItem.CommService, JVMessagetype.Message, messgage);

            // Masks still refer to the old name, so they are rewritten to the new one after the
            // table and service have been updated.
            this.Project.RenameTagInMasks(tagName, newTagName, commService);
        }

        internal bool TagNameExists(string tagName)
        {
            DataRow[] found = this.DataTableAllTags.Select(
                string.Format("[{0}] = '{1}'", ResXML.NAME, EscapeFilterValue(tagName)));
            // Any matching row counts, whichever service it came from, and the match ignores case
            // like the primary key.
            return found.Length != 0;
        }

        private static string EscapeFilterValue(string value)
        {
            // Doubling single quotes keeps the name a single literal in a Select filter, so A'B
            // becomes A''B; a null name is passed through unchanged.
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion
    }
}
