/*
 * Imports a CSV export back into a Resource's data tables. ReadCsv reads one stream in a fixed
 * order. First comes the system-info line, whose resource file type must match the resource. For
 * hardware resources the displays line follows. Then comes the Type/ID/MaxLength header that names
 * the language columns, and finally all remaining lines, regrouped into one tab-separated entry
 * per resource. Only after the stream is closed does FillDataTable write those entries, either on
 * the hardware path (one row per ID and display) or the standard/system path (one row per ID).
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.JVWorkspaceModel.IsoLanguageManagement;

namespace Solnolia.JVWorkspaceModel.ResourceManagement
{
   internal class ResourceCsvReader
   {
      private readonly Resource       _resource;
      private readonly string         _csvFullFileName;
      /// <summary>
      /// Display names from the displays line that exist in DataTableDisplays, each kept once. It
      /// stays empty for non-hardware resources.
      /// </summary>
      private readonly List<string>   _displays;
      /// <summary>
      /// Header languages that are known ISO languages, each kept once. By the time values are
      /// filled, each has a column in DataTableResources.
      /// </summary>
      private readonly List<string>   _languages;
      // All entries of the displays line and of the language header, in file order.
      private readonly List<string>   _headerDisplays;
      private readonly List<string>   _headerLanguages;
      private StreamReader            _csvStreamReader;
      /// <summary>
      /// One builder per resource entry. A line starting with a valid resource type begins a new
      /// entry, and following lines are joined to it with CRLF, so values containing line breaks
      /// are rebuilt.
      /// </summary>
      private List<StringBuilder>     _formatedlines;
      /// <summary>
      /// Starts at 1 and counts each line consumed before the first value line, ending as that
      /// line's 1-based number. Skip messages report this plus the entry's index in _formatedlines.
      /// </summary>
      private int _formatedLinesOffset;
      /// <summary>
      /// Receives an ID for each resource row newly created by the standard path, unless the
      /// project platform is an ISO platform.
      /// </summary>
      private readonly JverIds        _jverIds;

      internal string ProductVersion { get; private set; }
      internal ResourceFileType ResourceFileType { get; private set; }

      /// <summary>
      /// Collects warnings, skipped entries, errors and the final success or failure text for the
      /// caller.
      /// </summary>
      internal StringBuilder ImportMessages { get; private set; }

      private bool IsSystemResource
      {
         get { return _resource.ResourceFileType.Equals(ResourceFileType.JetViewSystem); }
      }
      private bool IsHardwareResource
      {
         get { return _resource.ResourceFileType.Equals(ResourceFileType.Hardware); }
      }

      /// <summary>
      /// Accepts only non-empty runs of upper-case letters, digits and underscores. An accepted ID
      /// therefore never contains a quote and can go straight into a DataTable filter.
      /// </summary>
      private readonly Regex _resourceIdRegex = new Regex(@"^[A-Z\d_]+$");

      internal ResourceCsvReader(Resource resource, string csvFullFileName, JverIds jverIds)
      {
         _resource         = resource;
         _csvFullFileName  = csvFullFileName;
         _jverIds          = jverIds;
         _displays         = new List<string>();
         _languages        = new List<string>();
         _headerDisplays   = new List<string>();
         _headerLanguages  = new List<string>();
         ImportMessages    = new StringBuilder();
      }

      /// <summary>
      /// Returns false with an invalid-file message as soon as any stage fails; an IO error is
      /// reported by its own message instead. The tables change only after all reading stages
      /// succeed.
      /// </summary>
      internal bool ReadCsv()
      {
         try
         {
            // Text is read as UTF-16 unless a byte order mark names another encoding.
            using (_csvStreamReader = new StreamReader(_csvFullFileName, Encoding.Unicode, true))
            {
               _formatedLinesOffset = 1;
               if (!ReadSystemInfoFromCsv())
               {
                  ImportMessages.AppendLine (String.Format(ResResourceManagement.CSVIMPORT_INVALID_FILE, _csvFullFileName));
                  return false;
               }
               // Only hardware files carry a displays line; for other types, reading goes straight
               // to the header.
               if (IsHardwareResource)
               {
                  if (!ReadDisplayInfoFromCsv())
                  {
                     ImportMessages.AppendLine(String.Format(ResResourceManagement.CSVIMPORT_INVALID_FILE, _csvFullFileName));
                     return false;
                  }
               }
               if (!ReadResourceInfoFromCsv())
               {
                  ImportMessages.AppendLine(String.Format(ResResourceManagement.CSVIMPORT_INVALID_FILE, _csvFullFileName));
                  return false;
               }
               if (!ReadResourceValuesFromCsv())
               {
                  ImportMessages.AppendLine(String.Format(ResResourceManagement.CSVIMPORT_INVALID_FILE, _csvFullFileName));
                  return false;
               }
            }
         }
         catch (IOException ex)
         {
            ImportMessages.Append(ex.Message);
            return false;
         }

         // Runs after the reader is disposed, because every value line is already buffered in
         // _formatedlines.
         FillDataTable();

         ImportMessages.Append(String.Format(ResResourceManagement.CSVIMPORT_SUCCESS, _csvFullFileName, _resource.Name));
         return true;
      }

      private void FillDataTable()
      {
         if (IsHardwareResource)
         {
            FillDataTableForHardwareResourceCsv();
            return;
         }
         FillDataTableForStandardAndSystemResourceCsv();
      }

      /// <summary>
      /// Hardware resources keep one row per ID in DataTableResourceIds, and one row per ID and
      /// display in DataTableResources, linked by RELATION_RESOURCEID. Each entry creates its ID
      /// row if needed, then sets every imported language on every imported display.
      /// </summary>
      private void FillDataTableForHardwareResourceCsv()
      {
         // Order of columns of formatedlines (all with Tab): Type  ResourceID  MaxLength Languages(quoted)
         foreach (StringBuilder stringBuilder in _formatedlines)
         {
            // Zeilen bestehen aus "type\tresourceid\tmaxLength\t.. Sprachen(jew mit MaxLength und in "))

            var splittedResourceSplittedLine = stringBuilder.ToString().Split('\t');
            if (splittedResourceSplittedLine.Length < 1)
            {
               continue;
            }

            // An entry with no second field, or an empty one, is skipped and reported by its
            // number.
            if (splittedResourceSplittedLine.Length < 2 || splittedResourceSplittedLine[1].Equals(String.Empty))
            {
               ImportMessages.AppendLine(String.Format(ResResourceManagement.SKIP_MISSING_RESOURCEID_IN_LINE,
                                                       _formatedlines.IndexOf(stringBuilder) + _formatedLinesOffset));
               continue;
            }
            if (!IsValidResourceId(splittedResourceSplittedLine[1]))
            {
               ImportMessages.AppendLine(String.Format(ResResourceManagement.SKIP_INVALID_RESOURCEID_IN_LINE,
                     splittedResourceSplittedLine[1], _formatedlines.IndexOf(stringBuilder) + _formatedLinesOffset));
               continue;
            }

            // _DataTableResourceIds
            var filterExpression = String.Format("{0} = '{1}'", ResXML.ID, splittedResourceSplittedLine[1]);
            // The ID already passed the regex, so it cannot break the quoted filter.
            var rowsResources    = _resource.DataTableResourceIds.Select(filterExpression);
            DataRow newResourceRow;
            // Type, ID and MaxLength come from the first three fields only when the ID is new; an
            // existing row keeps its stored values.
            if (rowsResources.Length == 0)
            {
               newResourceRow = _resource.DataTableResourceIds.NewRow();
               newResourceRow[ResXML.TYPE]      = splittedResourceSplittedLine[0];
               newResourceRow[ResXML.ID]        = splittedResourceSplittedLine[1];
               newResourceRow[ResXML.MAXLENGTH] = splittedResourceSplittedLine.Length > 2 ? splittedResourceSplittedLine[2] : string.Empty;
               _resource.DataTableResourceIds.Rows.Add(newResourceRow);
            }
            else
            {
               newResourceRow = rowsResources[0];
            }

            // _DataTableResources
            if (newResourceRow.GetChildRows(ResResourceManagement.RELATION_RESOURCEID).Length == 0)
            {
               // Displays
               foreach (var howDisplay in _displays)
               {
                  // Reached only for an ID that has no display rows yet, such as a newly added
                  // one. It gets a row for each imported display.
                  AddDisplayResourceRow(howDisplay, splittedResourceSplittedLine[0], splittedResourceSplittedLine[1], splittedResourceSplittedLine.Length > 2 ? splittedResourceSplittedLine[2] : string.Empty);
               }
            }

            // Languages
            foreach (var language in _languages)
            {
               foreach (string display in _displays)
               {
                  // Display names are matched with single quotes doubled, so a name containing an
                  // apostrophe stays a valid filter literal.
                  filterExpression = String.Format("{0} = '{1}' AND [{2}] = '{3}'", ResXML.ID, splittedResourceSplittedLine[1], ResResourceManagement.DISPLAYNAME, display.Replace("'", "''"));
                  var rowsDisplayResources = _resource.DataTableResources.Select(filterExpression);
                  if (rowsDisplayResources.Length == 0)
                  {
                     // A display row can still be missing when the ID already had rows for other
                     // displays; it is then created from the stored ID row.
                     rowsDisplayResources = new[] { AddDisplayResourceRow(display, newResourceRow[ResXML.TYPE], newResourceRow[ResXML.ID], newResourceRow[ResXML.MAXLENGTH]) };
                  }
                  // The value lies in the header column that names both this language and this display.
                  var dataRowLanguagesStartIndex = 3 + _headerLanguages.Zip(_headerDisplays, (l, d) => l == language && d == display).ToList().IndexOf(true);
                  // IndexOf(true) gives -1 when no header column pairs this language with this
                  // display, making the index 2, which the check turns into an empty value.
                  // Example: header languages [English, English, German, German] with displays
                  // [Main, Aux, Main, Aux]. German on Aux matches at position 3, so the value is
                  // read from field 6. Fields missing at the end of a line also give an empty
                  // value.
                  var value = dataRowLanguagesStartIndex > 2 && splittedResourceSplittedLine.Length > dataRowLanguagesStartIndex ? splittedResourceSplittedLine[dataRowLanguagesStartIndex] : string.Empty;
                  // Assumes at most one row per ID and display; a missing row is created above.
                  rowsDisplayResources[0][language] = UnescapeCsvValue(value);
               }
            }
         }
      }

      /// <summary>
      /// Adds the resource row of one display for one ID and returns it.
      /// </summary>
      private DataRow AddDisplayResourceRow(string display, object type, object id, object maxLength)
      {
         DataRow newDataRow            = _resource.DataTableResources.NewRow();
         newDataRow[ResResourceManagement.DISPLAYGUID] = _resource.GetDisplayGuid(display);
         newDataRow[ResResourceManagement.DISPLAYNAME] = display;
         newDataRow[ResXML.TYPE]                       = type;
         newDataRow[ResXML.ID]                         = id;
         newDataRow[ResXML.MAXLENGTH]                  = maxLength;
         _resource.DataTableResources.Rows.Add(newDataRow);
         return newDataRow;
      }

      /// <summary>
      /// Standard and system resources hold one row per ID in DataTableResources, with one column
      /// per language.
      /// </summary>
      private void FillDataTableForStandardAndSystemResourceCsv()
      {
         // Order of columns of formatedlines (all with Tab): Type  ResourceID  MaxLength Languages(quoted)
         foreach (StringBuilder stringBuilder in _formatedlines)
         {
            // Zeilen bestehen aus "type\tresourceid\tmaxLength\t.. Sprachen(jew mit MaxLength)

            var splittedResourceSplittedLine = stringBuilder.ToString().Split('\t');
            if (splittedResourceSplittedLine.Length < 1)
            {
               continue;
            }

            if (splittedResourceSplittedLine.Length < 2 || splittedResourceSplittedLine[1].Equals(String.Empty))
            {
               ImportMessages.AppendLine(String.Format(ResResourceManagement.SKIP_MISSING_RESOURCEID_IN_LINE,
                                                       _formatedlines.IndexOf(stringBuilder) + _formatedLinesOffset));
               continue;
            }
            if (!IsValidResourceId(splittedResourceSplittedLine[1]))
            {
               ImportMessages.AppendLine(String.Format(ResResourceManagement.SKIP_INVALID_RESOURCEID_IN_LINE,
                     splittedResourceSplittedLine[1], _formatedlines.IndexOf(stringBuilder) + _formatedLinesOffset));
               continue;
            }

            var filterExpression = String.Format("{0} = '{1}'", ResXML.ID, splittedResourceSplittedLine[1]);
            var rows             = _resource.DataTableResources.Select(filterExpression);

            // System resources are only updated: IDs not already present are skipped without a
            // message.
            if (IsSystemResource)
            {
               if (rows.Length.Equals(0))
               {
                  continue;
               }
            }

            DataRow row;
            if (rows.Length.Equals(0))
            {
               row = _resource.DataTableResources.NewRow();
               row[ResXML.TYPE]                 = splittedResourceSplittedLine[0];
               row[ResXML.ID]                   = splittedResourceSplittedLine[1];
               row[ResXML.MAXLENGTH]            = splittedResourceSplittedLine.Length > 2 ? splittedResourceSplittedLine[2] : string.Empty;
               _resource.DataTableResources.Rows.Add(row);

               // The JverId registered is the ID passed through the resource's format string.
               if (!PlatformIdentification.IsISOPlatform(_resource.ProjectItem.Platform))
               {
                  _jverIds.AddResourceId(String.Format(_resource.ResourceIdFormatString, splittedResourceSplittedLine[1]));
               }
            }
            else
            {
               row = rows[0];
            }

            // Languages
            int dataRowLanguagesStartIndex = 3;
            // Each language's field sits at 3 plus its first position in the header, so a language
            // repeated in the header is read from its first column.
            for (int i = 0; i < _languages.Count; i++)
            {
               var language = _languages[i];
               if (IsSystemResource)
               {
                  // On system resources, English and German values are never overwritten by an
                  // import.
                  if (language.Equals(ResResourceManagement.ENGLISH) || language.Equals(ResResourceManagement.GERMAN))
                  {
                     continue;
                  }
               }

               dataRowLanguagesStartIndex = 3 + _headerLanguages.IndexOf(language);
               var value = splittedResourceSplittedLine.Length > dataRowLanguagesStartIndex ? splittedResourceSplittedLine[dataRowLanguagesStartIndex] : string.Empty;
               row[language] = UnescapeCsvValue(value);
            }
         }
      }

      /// <summary>
      /// Removes at most one quote at each end, then turns each doubled quote into one, reversing
      /// the writer's quoting. For example, "say ""hi""" becomes say "hi". An empty string is
      /// returned unchanged.
      /// </summary>
      private static string UnescapeCsvValue(string value)
      {
         var numberChars = value.Length;
         if ((numberChars > 0) && value[0] == '\"')
         {
            value = value.Substring(1);
         }
         numberChars = value.Length;
         if ((numberChars > 0) && value[numberChars - 1] == '\"')
         {
            value = value.Substring(0, numberChars - 1);
         }
         return value.Replace(@"""""", @"""");
      }

      /// <summary>
      /// Skips lines until one contains the system-info marker followed by " - ", then parses it.
      /// Returns false when no such line exists or it is malformed.
      /// </summary>
      private bool ReadSystemInfoFromCsv()
      {
         while (!_csvStreamReader.EndOfStream)
         {
            var currentCsvLine = _csvStreamReader.ReadLine();
            if (currentCsvLine != null)
            {
               _formatedLinesOffset++;
               if (!currentCsvLine.IndexOf(ResResourceManagement.CSV_SYSTEM_INFO + @" - ", StringComparison.Ordinal).Equals(-1))
               {
                  // The marker line must split at dashes into exactly three non-empty parts, so a
                  // dash inside the version or type value makes it invalid.
                  var csvLineSplittedAtDashs       = currentCsvLine.Split(new []{'-'}, StringSplitOptions.RemoveEmptyEntries);
                  if (!csvLineSplittedAtDashs.Length.Equals(3))
                  {
                     ImportMessages.AppendLine(ResResourceManagement.CSVIMPORT_MISSING_SYSTEMINFO);
                     return false;
                  }
                  // Each of the two trailing parts must split at colons into exactly a name and a
                  // value; the name itself is not checked.
                  var csvSubItemSplittedAtColon = csvLineSplittedAtDashs[1].Split(new []{':'}, StringSplitOptions.RemoveEmptyEntries);
                  if (!csvSubItemSplittedAtColon.Length.Equals(2))
                  {
                     ImportMessages.AppendLine(ResResourceManagement.CSVIMPORT_MISSING_SYSTEMINFO);
                     return false;
                  }
                  ProductVersion = csvSubItemSplittedAtColon[1].Trim(new[] { ' ', '\t' });

                  csvSubItemSplittedAtColon = csvLineSplittedAtDashs[2].Split(new []{':'}, StringSplitOptions.RemoveEmptyEntries);
                  if (!csvSubItemSplittedAtColon.Length.Equals(2))
                  {
                     ImportMessages.AppendLine(ResResourceManagement.CSVIMPORT_MISSING_SYSTEMINFO);
                     return false;
                  }

                  ResourceFileType resourceFileType;
                  // Surrounding spaces, tabs and double quotes are trimmed before the value is
                  // converted to a ResourceFileType.
                  if (!JVConvert.TryConvertTo(csvSubItemSplittedAtColon[1].Trim(new[] { ' ', '\t', '"'}), out resourceFileType))
                  {
                     ImportMessages.AppendLine(String.Format(ResResourceManagement.CSVIMPORT_UNKNOWN_RESOURCEFILETYPE, csvSubItemSplittedAtColon[1].Trim(new[] { ' ', '\t', '"'})));
                     return false;
                  }
                  // A file of a different resource file type is rejected with a message naming
                  // both types.
                  if (!resourceFileType.Equals(_resource.ResourceFileType))
                  {
                     ImportMessages.AppendLine(String.Format(ResResourceManagement.CSVIMPORT_WRONG_RESOURCEFILETYPE, resourceFileType, _resource.ResourceFileType));
                     return false;
                  }
                  ResourceFileType = resourceFileType;

                  return true;
               }
            }
         }
         return false;
      }

      /// <summary>
      /// Skips to the first line containing the displays marker and a tab. Every field after the
      /// marker is recorded in _headerDisplays, but only names known to the resource go into
      /// _displays.
      /// </summary>
      private bool ReadDisplayInfoFromCsv()
      {
         while (!_csvStreamReader.EndOfStream)
         {
            var currentCsvLine = _csvStreamReader.ReadLine();
            if (currentCsvLine != null)
            {
               _formatedLinesOffset++;
               if (!currentCsvLine.IndexOf(ResResourceManagement.DISPLAYS + '\t', StringComparison.Ordinal).Equals(-1))
               {
                  // Empty fields are dropped, so the empty columns ResourceCsvWriter leaves after
                  // the marker are not counted. Each remaining name then lines up with one
                  // language column of the header.
                  var csvLineSplittedAtTab = currentCsvLine.Split(new []{'\t'}, StringSplitOptions.RemoveEmptyEntries);

                  // A marker with no display name after it fails the import.
                  if (csvLineSplittedAtTab.Length <= 1)
                  {
                     ImportMessages.AppendLine(ResResourceManagement.CSVIMPORT_NO_DISPLAYS_IN_SOURCE);
                     return false;
                  }

                  for (int i = 1; i < csvLineSplittedAtTab.Length; i++)
                  {
                     _headerDisplays.Add(csvLineSplittedAtTab[i]);
                     if (!_displays.Contains(csvLineSplittedAtTab[i]))
                     {
                        if (_resource.DataTableDisplays.Select(String.Format("[{0}] = '{1}'",
                                                               ResResourceManagement.DISPLAYNAME, csvLineSplittedAtTab[i].Replace("'", "''"))).Length != 0)
                        {
                           _displays.Add(csvLineSplittedAtTab[i]);
                        }
                     }
                  }
                  return true;
               }
            }
         }
         return false;
      }
      
      /// <summary>
      /// Skips to the line containing Type, ID and MaxLength separated by tabs; fields from the
      /// fourth on are language names.
      /// </summary>
      private bool ReadResourceInfoFromCsv()
      {
         while (!_csvStreamReader.EndOfStream)
         {
            var currentCsvLine   = _csvStreamReader.ReadLine();
            if (currentCsvLine != null)
            {
               _formatedLinesOffset++;
               if (!currentCsvLine.IndexOf(string.Format(@"{0}{1}{2}{1}{3}{1}", ResXML.TYPE, '\t', ResXML.ID, ResResourceManagement.MAXLENGTH), StringComparison.Ordinal).Equals(-1))
               {
                  var csvLineSplittedAtTab = currentCsvLine.Split('\t');

                  // Three or fewer fields means no language column, which fails the import.
                  if (csvLineSplittedAtTab.Length <= 3)
                  {
                     ImportMessages.AppendLine(ResResourceManagement.CSVIMPORT_NO_LANGUAGES_IN_SOURCE);
                     return false;
                  }

                  for (int i = 3; i < csvLineSplittedAtTab.Length; i++)
                  {
                     _headerLanguages.Add(csvLineSplittedAtTab[i]);
                     if (!_languages.Contains(csvLineSplittedAtTab[i]))
                     {
                        IsoLanguage isoLanguage = _resource.ProjectItem.IsoLanguagesManager.GetIsoLanguageByName(csvLineSplittedAtTab[i]);
                        if (isoLanguage == null)
                        {
                           // An unknown language is reported but does not fail the import. It
                           // stays in _headerLanguages so later columns keep their positions, yet
                           // its values are never read.
                           ImportMessages.AppendLine(String.Format(ResResourceManagement.UNKNOWN_RESOURCE_LANGUAGE, csvLineSplittedAtTab[i]));
                        }
                        else if (_resource.DataTableResources.Columns[csvLineSplittedAtTab[i]] != null)
                        {
                           _languages.Add(csvLineSplittedAtTab[i]);
                        }
                        else
                        {
                           // A known language the resource lacks is added as a non-default
                           // language row plus a new text column, so the fill step can write to
                           // it.
                           DataRow row = _resource.DataTableLanguages.NewRow();
                           row[ResXML.NAME]     = isoLanguage.Name;
                           row[ResXML.CODE]     = isoLanguage.Code;
                           row[ResXML.DEFAULT]  = false;
                           _resource.DataTableLanguages.Rows.Add(row);

                           _resource.DataTableResources.Columns.Add(new DataColumn(csvLineSplittedAtTab[i]));
                           _languages.Add(csvLineSplittedAtTab[i]);
                        }
                     }
                  }
                  return true;
               }
            }
         }
         return false;
      }

      /// <summary>
      /// Buffers the rest of the stream, skips to the first value line, then groups lines into
      /// entries. Returns false when no value line exists.
      /// </summary>
      private bool ReadResourceValuesFromCsv()
      {
         // Reading of ResourceValues
         var listCsvLines = new List<string>();

         while (!_csvStreamReader.EndOfStream)
         {
            listCsvLines.Add(_csvStreamReader.ReadLine());
         }

         bool isResourceValueLine = false;
         var csvLinesEnumerator = listCsvLines.GetEnumerator();
         while (csvLinesEnumerator.MoveNext())
         {
            var csvLine = csvLinesEnumerator.Current;
            if (csvLine == null)
            {
               _formatedLinesOffset++;
               continue;
            }
            isResourceValueLine = IsResourceValueLine(csvLine);
            if (isResourceValueLine)
            {
               break;
            }
            _formatedLinesOffset++;
         }

         if (!isResourceValueLine)
         {
            return false;
         }

         // The enumerator still points at the first value line found by the loop above.
         StringBuilder currentResourceResourceValue = new StringBuilder(csvLinesEnumerator.Current);
         _formatedlines                             = new List<StringBuilder> {currentResourceResourceValue};

         while (csvLinesEnumerator.MoveNext())
         {
            var csvLine = csvLinesEnumerator.Current;
            // A line that does not start with a resource type continues the previous value, so it
            // is appended rather than started as a new entry.
            if (IsResourceValueLine(csvLine))
            {
               currentResourceResourceValue = new StringBuilder(csvLine);
               _formatedlines.Add(currentResourceResourceValue);
            }
            else
            {
               currentResourceResourceValue.Append("\r\n");
               currentResourceResourceValue.Append(csvLine);
            }
         }
         return true;
      }

      /// <summary>
      /// True when the text before the first tab converts to a ResourceType. Lines without a tab,
      /// such as blank lines, are never value lines.
      /// </summary>
      private bool IsResourceValueLine(string line)
      {
         var indexOfTab = line.IndexOf('\t');
         if (indexOfTab.Equals(-1))
         {
            return false;
         }
         ResourceType resourceType;
         if (JVConvert.TryConvertTo(line.Substring(0, indexOfTab), out resourceType))
         {
            return true;
         }
         return false;
      }

      private bool IsValidResourceId(string resourceId)
      {
         if (_resourceIdRegex.IsMatch(resourceId).Equals(true))
         {
            return true;
         }

         return false;
      }
   }
}
