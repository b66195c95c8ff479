/*
 * Exports a Resource's tables to a UTF-16, tab-separated CSV that ResourceCsvReader can read back.
 * All text is assembled in memory first. That means the system-info line, a displays line for
 * hardware resources, and the Type/ID/MaxLength header extended by one column per exported
 * language (per display for hardware). One value line per resource follows. WriteCsv then writes
 * those parts in that order, unless the target is write protected.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.DataTypes.Resources;

namespace Solnolia.JVWorkspaceModel.ResourceManagement
{
   internal class ResourceCsvWriter
   {
      private readonly Resource           _resource;
      private readonly string             _csvFullFileName;
      private readonly List<string>       _resourceLanguagesToExport;
      private readonly StringBuilder      _resourceInfo;
      private StreamWriter                _csvStreamWriter;
      private StringBuilder               _systemInfo;
      private StringBuilder               _displayInfo;
      private StringBuilder[]             _resourceValues;
      private int                         _countResourceRows;

      internal StringBuilder ExportMessages { get; private set; }

      private bool IsHardwareResource
      {
         get { return _resource.ResourceFileType.Equals(ResourceFileType.Hardware); }
      }

      #region Constructor
      
      internal ResourceCsvWriter(Resource resource, List<string> resourceLanguagesToExport, string csvFullFileName)
      {
         _resource                  = resource;
         _resourceLanguagesToExport = resourceLanguagesToExport;
         // Sorts the caller's list in place, so language columns appear in name order.
         _resourceLanguagesToExport.Sort();
         _csvFullFileName           = csvFullFileName;
         // Starts as the row count of DataTableResources; the hardware path divides it by the
         // number of displays.
         _countResourceRows         = _resource.DataTableResources.Rows.Count;

         _resourceInfo              = new StringBuilder(string.Format(@"{0}{2}{1}{2}{3}", ResXML.TYPE, ResXML.ID, '\t', ResResourceManagement.MAXLENGTH));
         ExportMessages             = new StringBuilder();
      }

      #endregion

      /// <summary>
      /// Returns false without a message when the target is write protected, and with the exception
      /// text on an IO error.
      /// </summary>
      internal bool WriteCsv()
      {
         InitializeSystemInfoStringBuilder();

         if (IsHardwareResource)
         {
            CreateDataForHardwareResourceCsv();
         }
         else
         {
            CreateDataForStandardAndSystemResourceCsv();
         }
         try
         {
            if (JetFileUtils.IsFileWriteProtected(_csvFullFileName, true))
            {
               return false;
            }
            using (_csvStreamWriter = new StreamWriter(_csvFullFileName, false, Encoding.Unicode))
            {
               // The system-info text already ends with a line break, so an empty line follows it
               // in the file.
               _csvStreamWriter.WriteLine(_systemInfo.ToString());
               if (IsHardwareResource)
               {
                  _csvStreamWriter.WriteLine(_displayInfo.ToString());
               }
               _csvStreamWriter.WriteLine(_resourceInfo.ToString());
               _csvStreamWriter.WriteLine();

               foreach (StringBuilder builder in _resourceValues)
               {
                  _csvStreamWriter.WriteLine(builder.ToString());
               }
            }
            ExportMessages.AppendLine(string.Format(ResResourceManagement.CSVEXPORT_SUCCESS, _resource.Name, _csvFullFileName));
         }
         catch (IOException ex)
         {
            ExportMessages.AppendLine(ex.Message);
            return false;
         }
         return true;
      }

      private void CreateDataForHardwareResourceCsv()
      {
         // Starts with the marker and two empty fields, so later display names sit over the
         // language columns of the header.
         _displayInfo = new StringBuilder(string.Format(@"{0}{1}{1}", ResResourceManagement.DISPLAYS,'\t'));

         // Hardware rows exist once per display, so the line count is rows divided by displays; 12
         // rows over 3 displays give 4 lines. This expects at least one display row and the same
         // number of child rows for every display.
         _countResourceRows /= _resource.DataTableDisplays.Rows.Count;
         // Type, ID and MaxLength for each line come from the first display's child rows.
         InitializeResourceValuesStringBuilder(_resource.DataTableDisplays.Rows[0].GetChildRows(ResResourceManagement.RELATION_DISPLAY).GetEnumerator());

         foreach (string resourceLanguage in _resourceLanguagesToExport)
         {
            string filterExpression = string.Format("{0} = '{1}'", ResXML.NAME, resourceLanguage);

            // A language is exported only if exactly one language row carries its name; any other
            // language is left out without a message.
            if (_resource.DataTableLanguages.Select(filterExpression).Count().Equals(1))
            {
               // Columns run language-major: with languages English and German and displays Main
               // and Aux, the order is English/Main, English/Aux, German/Main, German/Aux. Each
               // value is matched to its line by row position within the display.
               foreach (DataRow dataRow in _resource.DataTableDisplays.Rows)
               {
                  AppendDisplay(dataRow[ResResourceManagement.DISPLAYNAME].ToString());
                  AppendResourceLanguage(resourceLanguage);
                  AppendResourceValues(dataRow.GetChildRows(ResResourceManagement.RELATION_DISPLAY).GetEnumerator(), resourceLanguage);
               }
            }
         }
      }

      private void CreateDataForStandardAndSystemResourceCsv()
      {
         InitializeResourceValuesStringBuilder(_resource.DataTableResources.Rows.GetEnumerator());

         foreach (string resourceLanguage in _resourceLanguagesToExport)
         {
            string filterExpression = string.Format("{0} = '{1}'", ResXML.NAME, resourceLanguage);

            if (_resource.DataTableLanguages.Select(filterExpression).Count().Equals(1))
            {
               AppendResourceLanguage(resourceLanguage);
               AppendResourceValues(_resource.DataTableResources.Rows.GetEnumerator(), resourceLanguage);
            }
         }
      }

      /// <summary>
      /// Creates one builder per expected line, holding type, ID and MaxLength separated by tabs.
      /// </summary>
      private void InitializeResourceValuesStringBuilder(IEnumerator dataRowsEnumerator)
      {
         // all resourcevalue-lines with ResourceType, Resourceid and MaxLength
         _resourceValues = new StringBuilder[_countResourceRows];
         int dataRowNumber = 0;
         while (dataRowsEnumerator.MoveNext())
         {
            var row = dataRowsEnumerator.Current as DataRow;
            _resourceValues[dataRowNumber] = new StringBuilder();
            _resourceValues[dataRowNumber].Append(row[ResXML.TYPE]);
            _resourceValues[dataRowNumber].Append('\t');
            _resourceValues[dataRowNumber].Append(row[ResXML.ID]);
            _resourceValues[dataRowNumber].Append('\t');
            _resourceValues[dataRowNumber].Append(row[ResXML.MAXLENGTH]);
            dataRowNumber++;
         }
      }

      private void InitializeSystemInfoStringBuilder()
      {
         _systemInfo = new StringBuilder(ResResourceManagement.CSV_SYSTEM_INFO);
         _systemInfo.Append(" - ");
         _systemInfo.Append(ResXML.PRODUCTVERSION);
         _systemInfo.Append(": ");
         _systemInfo.Append("5.7.2.7013");
         _systemInfo.Append(" - ");
         _systemInfo.Append(ResXML.RESOURCEFILETYPE);
         _systemInfo.Append(": ");
         _systemInfo.Append(_resource.ResourceFileType);
         _systemInfo.AppendLine();
      }

      private void AppendResourceValues(IEnumerator dataRowsEnumerator, string resourceLanguage)
      {
         int dataRowNumber = 0;
         while (dataRowsEnumerator.MoveNext())
         {
            var row = dataRowsEnumerator.Current as DataRow;
            // Each value is wrapped in quotes with inner quotes doubled, so say "hi" is written as
            // "say ""hi""".
            _resourceValues[dataRowNumber].Append(string.Format("{0}\"{1}\"", '\t', row[resourceLanguage].ToString().Replace(@"""", @"""""")));
            dataRowNumber++;
         }
      }
      
      private void AppendResourceLanguage(string resourceLanguage)
      {
         _resourceInfo.Append('\t');
         _resourceInfo.Append(resourceLanguage);
      }

      private void AppendDisplay(string display)
      {
         _displayInfo.Append('\t');
         _displayInfo.Append(display);
      }
   }
}
