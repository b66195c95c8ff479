/*
 * Reads a project XML file into a DataSet, opens its object pool, and builds one Mask for each
 * listed mask file whose comm service file exists. The comm service dictionary is handed to every
 * Mask and is only read here, both for saving and for resolving which comm service a tag row
 * belongs to. Renames and tag-row edits stay in memory until Save writes the object pool, then the
 * masks, then the comm services.
 */
using Solnolia.Common.DataTypes.Resources;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace Solnolia.JVERProjectConverterDotNet.JVER2STX
{
  internal class Project
  {
    private DataSet ProjectData { get; set; }
    internal ObjectPool ObjectPool { get; private set; }
    private string ProjectFullFilePath { get; set; }
    private Dictionary<string, Mask> _masks = new Dictionary<string, Mask>();
    private Dictionary<string, CommService> _projectCommServices = new Dictionary<string, CommService>();
    internal Dictionary<string, Mask> Masks
    {
      get { return _masks; }
    }

    internal Project(String projectFullFilePath)
    {
      ProjectFullFilePath = projectFullFilePath;
      ProjectData = new DataSet("ProjectData");
      ProjectData.ReadXml(ProjectFullFilePath);
      // The object pool file sits beside the project file, with the same base name and the EXT_JOP
      // extension.
      this.ObjectPool = new ObjectPool(Path.ChangeExtension(ProjectFullFilePath, ResFile.EXT_JOP));
      LoadMasks();
    }

    private void LoadMasks()
    {
      // Without a comm-services column, no row can name a comm service, so the project gets no
      // masks.
      if (!ProjectData.Tables[ResXML.ITEM].Columns.Contains(ResXML.COMMSERVICESPATH))
      {
        return;
      }

      // Keeps item rows whose path ends with the mask extension; in a DataTable filter, * inside
      // LIKE is a wildcard.
      var maskRows = ProjectData.Tables[ResXML.ITEM].Select(string.Format("[{0}] LIKE '*{1}'", ResXML.PATH, ResFile.EXT_JVI));

      foreach (var maskRow in maskRows)
      {
        if (maskRow.Field<string>(ResXML.COMMSERVICESPATH) != null)
        {
          // Comm service paths are relative to the project directory, and rows whose file is
          // missing are skipped without a message.
          var commServPath = Path.Combine(Path.GetDirectoryName(ProjectFullFilePath), maskRow.Field<string>(ResXML.COMMSERVICESPATH));
          if (File.Exists(commServPath))
          {
            var maskPath = maskRow.Field<string>(ResXML.PATH);
            var maskFullPath = Path.Combine(Path.GetDirectoryName(ProjectFullFilePath), maskPath);

            var mask = new Mask(maskFullPath, maskPath, commServPath, _projectCommServices);
            // Masks are keyed by full path, so a second row resolving to the same path makes Add
            // throw.
            _masks.Add(maskFullPath, mask);
          }
        }
      }
    }

    internal void Save()
    {
      ObjectPool.Save();

      foreach (Mask mask in _masks.Values)
      {
        mask.Save();
      }

      foreach (CommService commService in _projectCommServices.Values)
      {
        commService.Save();
      }
    }

    internal void DeleteCommserviceRow(DataRow existingRow)
    {
      foreach (var commServiceRow in GetCommServiceRowsForExistingRow(existingRow))
      {
        // Delete marks a row as deleted, or removes it at once if it was added and never accepted.
        commServiceRow.Delete();
      }
    }

    internal void SetActivePropertyForTagRow(DataRow existingRow, string highestActiveState)
    {
      // The comm service is resolved once and applied to every tag row with the same name.
      var commService = GetCommServiceForExistingRow(existingRow);

      foreach (var commServiceRow in GetCommServiceRowsForExistingRow(existingRow))
      {
        commService.SetActivePropertyForTagRow(commServiceRow, highestActiveState);
      }
    }

    private DataRow[] GetCommServiceRowsForExistingRow(DataRow existingRow)
    {
      string commServTagName = existingRow.Field<string>(ResXML.NAME);
      // Single quotes in the tag name are doubled so the filter stays valid, e.g. A'B becomes
      // 'A''B'.
      return GetCommServiceForExistingRow(existingRow).CommServiceData.Tables[ResXML.TAG].Select(string.Format("[{0}] = '{1}'", ResXML.NAME, commServTagName?.Replace("'", "''")));
    }

    private CommService GetCommServiceForExistingRow(DataRow existingRow)
    {
      //The project may contain more than one commService.Therefore we need to figure out which one is used for the row. 
      string commServicePath = existingRow.Field<string>(ResXML.COMMSERVICESPATH);
      // The row's raw comm-services path is the key, so a value with no entry throws
      // KeyNotFoundException.
      return _projectCommServices[commServicePath];
    }

    internal void RenameTagInMasks(string oldTagName, string newTagName, CommService commService)
    {
      foreach (var mask in _masks.Values)
      {
        // Only masks bound to this comm service are renamed, and each receives the shared object
        // pool.
        if (mask.MaskUsesCommService(commService))
        {
          mask.RenameTag(oldTagName, newTagName, this.ObjectPool);
        }
      }
    }
  }
}
