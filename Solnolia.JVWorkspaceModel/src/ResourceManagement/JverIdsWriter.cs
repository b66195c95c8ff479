/*
 * Persists a resource's JverId-to-resource-ID table in one of two ways: as an XML file beside a
 * project item, or as undo/redo snapshots in a temporary directory. The first constructor loads
 * the existing XML file, or builds an empty root holding a resources element. WriteJverIdFile then
 * rebuilds that element from the table and saves it. The second constructor sets only the table
 * and the temporary folder, which is what the undo/redo writers need. Calling WriteJverIdFile on
 * such an instance returns at once, because no document exists.
 */
using System;
using System.Data;
using System.IO;
using System.Xml.Linq;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.JVWorkspaceModel.ResourceManagement
{
   internal class JverIdsWriter
   {
      /// <summary>
      /// Folder for undo/redo snapshot files. Only the second constructor sets it, so the undo/redo
      /// writers need an instance built that way.
      /// </summary>
      private readonly string _tempUndoRedoDirectory;

      #region UndoRedo
      private DataTable DataTableJverIds { get; set; }
      #endregion //UndoRedo

      private XDocument JverIdDoc { get; set; }
      private JVProjectItem ProjectItem { get; set; }
      private string FullFilePath { get; set; }

      internal JverIdsWriter(JVProjectItem projectItem, DataTable dataTableJverIds)
      {
         ProjectItem = projectItem;
         // The XML file keeps the item's path and name but takes the EXT_JFI extension in place of
         // the item's own.
         FullFilePath = Path.ChangeExtension(ProjectItem.ItemPath, ResFile.EXT_JFI);
         if (File.Exists(FullFilePath))
         {
            JverIdDoc = XDocument.Load(FullFilePath);
         }
         else
         {
            CreateJverIdDoc();
         }
         DataTableJverIds = dataTableJverIds;
      }
      internal JverIdsWriter(DataTable dataTableJverIds, string tempUndoRedoDirectory)
      {
         DataTableJverIds = dataTableJverIds;
         _tempUndoRedoDirectory = tempUndoRedoDirectory;
      }
      private void CreateJverIdDoc()
      {
         JverIdDoc = new XDocument();

         var eRoot = new XElement(ResXML.JVER_PAGE_ID);
         JverIdDoc.Add(eRoot);
         var eResources = new XElement(ResXML.RESOURCES);
         eRoot.Add(eResources);
      }

      /// <summary>
      /// Rebuilds the resources element from the table, then saves only when the target is not
      /// write protected. A protected file is skipped without any message.
      /// </summary>
      internal void WriteJverIdFile()
      {
         if (JverIdDoc == null)
         {
            return;
         }

         WriteJverIds();

         if (!JetFileUtils.IsFileWriteProtected(FullFilePath, true))
         {
            XmlUtils.SaveFormatted(JverIdDoc, FullFilePath);
         }
      }
      /// <summary>
      /// Each table row becomes one resource element: the ID attribute comes from the JVERID column
      /// and the text from RESOURCEID. An empty table leaves an empty resources element, and a
      /// document without a root is left untouched.
      /// </summary>
      private void WriteJverIds()
      {
         if (JverIdDoc.Root == null) 
         {
            return;
         }

         var eResources = JverIdDoc.Root.Element(ResXML.RESOURCES);
         if (eResources == null)
         {
            eResources = new XElement(ResXML.RESOURCES);
            JverIdDoc.Root.Add(eResources);
         }

         // Remove existing contents
         eResources.Descendants().Remove();

         foreach (DataRow dataRow in DataTableJverIds.Rows)
         {
            var eResource = new XElement(ResXML.RESOURCE);
            eResource.SetAttributeValue(ResXML.ID, dataRow[ResXML.JVERID]);
            eResource.Value = dataRow[ResXML.RESOURCEID].ToString();
            eResources.Add(eResource);
         }
      }

      #region UndoRedo

      internal void WriteUndoData(ResourceUndoRedoCommand command)
      {
         // Each call picks a fresh GUID-based name and stores it on the command, so earlier undo
         // snapshots are never overwritten. CreateNew throws if the name already exists.
         command.JverIdsUndoData = Path.Combine(_tempUndoRedoDirectory, Guid.NewGuid() + ResFile.EXT_JFI);

         using (var fileStream = new FileStream(command.JverIdsUndoData, FileMode.CreateNew, FileAccess.Write, FileShare.None))
         {
            DataTableJverIds.WriteXml(fileStream);
            fileStream.Close();
         }
      }

      internal void WriteRedoData(ResourceUndoRedoCommand command)
      {
         // Redo data reuses the path already stored on the command, deleting the old file so
         // CreateNew can succeed. A null or missing path gets a fresh GUID-based name instead.
         if (File.Exists(command.JverIdsRedoData))
         {
            File.Delete(command.JverIdsRedoData);
         }
         else
         {
            command.JverIdsRedoData = Path.Combine(_tempUndoRedoDirectory, Guid.NewGuid() + ResFile.EXT_JFI);
         }

         using (var fileStream = new FileStream(command.JverIdsRedoData, FileMode.CreateNew, FileAccess.Write, FileShare.None))
         {
            DataTableJverIds.WriteXml(fileStream);
            fileStream.Close();
         }
      }

      internal void WriteUndoScheme(ResourceUndoRedoCommand command)
      {
         command.JverIdsUndoScheme = Path.Combine(_tempUndoRedoDirectory, Guid.NewGuid() + ResFile.EXT_SCM);

         using (var fileStream = new FileStream(command.JverIdsUndoScheme, FileMode.CreateNew, FileAccess.Write, FileShare.None))
         {
            // Writes only the table's XML schema, not its rows, to a separate EXT_SCM file
            // recorded on the command.
            DataTableJverIds.WriteXmlSchema(fileStream);
            fileStream.Close();
         }
      }

      internal void WriteRedoScheme(ResourceUndoRedoCommand command)
      {
         // Same path-reuse rule as WriteRedoData, applied to the schema file.
         if (File.Exists(command.JverIdsRedoScheme))
         {
            File.Delete(command.JverIdsRedoScheme);
         }
         else
         {
            command.JverIdsRedoScheme = Path.Combine(_tempUndoRedoDirectory, Guid.NewGuid() + ResFile.EXT_SCM);
         }

         using (var fileStream = new FileStream(command.JverIdsRedoScheme, FileMode.CreateNew, FileAccess.Write, FileShare.None))
         {
            DataTableJverIds.WriteXmlSchema(fileStream);
            fileStream.Close();
         }
      }
      #endregion //UndoRedo
   }
}
