using System;
using System.Globalization;
using System.IO;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Singletons
{
  /// <summary>
  ///   Represents a ResourceItem stored in the Jpro.
  /// </summary>
  internal class ResourceItem : ISerialize
  {
    #region Internal Properties

    /// <summary>
    ///   Returns whether the ResourceItem is valid at runtime.
    /// </summary>
    internal bool IsValid
    {
      // A runtime ID of -1 or less marks the item as invalid. Because the constructor casts a uint
      // to int, any ID above int.MaxValue wraps to a negative value and also reads as invalid.
      get { return RuntimeId > -1; }
    }

    /// <summary>
    ///   Gets the runtime ID of the ResourceItem.
    /// </summary>
    internal int RuntimeId { get; private set; }

    /// <summary>
    ///   Gets the resource ID of the ResourceItem.
    /// </summary>
    internal string ResourceId { get; private set; }

    /// <summary>
    ///   Gets the runtime ID of the resource file the
    ///   ResourceItem is defined in.
    /// </summary>
    internal string ResourceFile { get; private set; }

    /// <summary>
    ///   Gets the value of the ResourceItem.
    /// </summary>
    internal string ResourceValue { get; private set; }

    /// <summary>
    ///   Gets the type of the ResourceItem.
    /// </summary>
    internal ResourceType ResourceType { get; private set; }

    #endregion

    #region Constructors

    /// <summary>
    ///   Builds a new instance of the ResourceItem class.
    /// </summary>
    /// <param name="resourceFile">The resource file the ResourceItem belongs to.</param>
    /// <param name="runtimeId">The runtime ID of the ResourceItem.</param>
    /// <param name="resourceId">The resource ID of the ResourceItem.</param>
    /// <param name="resourceType">The type of the ResourceItem.</param>
    /// <param name="resourceValue">The value of the ResourceItem.</param>
    public ResourceItem(string resourceFile, uint runtimeId, string resourceId, ResourceType resourceType, string resourceValue)
    {
      ResourceFile = resourceFile;
      RuntimeId = (int)runtimeId;
      ResourceId = resourceId;
      ResourceType = resourceType;
      ResourceValue = resourceValue;

      // Any exception thrown while converting the entry, such as an image or SVG lookup failure,
      // is logged as warning 3203 with the resource ID. ResourceValue then keeps the raw text or a
      // partly built list.
      try  // convert image names to IDs
      {
        string valueIDs = string.Empty;
        var separator = new[] { "\r", "\n" };
        // Splitting on both CR and LF, with empty entries removed, handles CRLF and LF line
        // endings alike. An empty value therefore produces no items and an empty ID list.
        string[] items = ResourceValue.Split(separator, StringSplitOptions.RemoveEmptyEntries);

        if (ResourceType.Equals(ResourceType.IMAGELIST))
        {
          foreach (var item in items)  // foreach item
          {
            // This skips a line that holds the two literal characters backslash and n, not a real
            // line break.
            if (item.Length < 1 || item == @"\n") continue;
            string itemPath = JetFileUtils.MakeAbsolutePath(ResourceFile, item);
            // Each invalid path is reported only once across all resource items. It is still
            // looked up and added to the list.
            if (!FileMgr.IsValidLinuxFileName(itemPath) && !FileMgr.WasReportedInvalid(itemPath))
            {
              FileMgr.AddReportedInvalid(itemPath);
              ErrorLogger.Log(2706, 0, itemPath, Path.GetFileName(resourceFile));
            }

            // find image index
            int imageIndex = ProjectMgr.Instance.ImageMgr.GetRID(itemPath);
            // This builds a comma-separated list of runtime indexes in file order. For example,
            // two files with indexes 3 and 7 give "3,7".
            if (valueIDs.Length > 0) valueIDs += ",";
            valueIDs += imageIndex.ToString(CultureInfo.InvariantCulture);  // add index to list
          }

          // After this, for image list types, the value holds indexes rather than file names.
          // Other resource types keep their original text.
          ResourceValue = valueIDs; // change value
        }
        else if (ResourceType.Equals(ResourceType.SVGLIST))
        {
          foreach (var item in items)  // foreach item
          {
            if (item.Length < 1 || item == @"\n") continue;
            string itemPath = JetFileUtils.MakeAbsolutePath(ResourceFile, item);
            if (!FileMgr.IsValidLinuxFileName(itemPath) && !FileMgr.WasReportedInvalid(itemPath))
            {
              FileMgr.AddReportedInvalid(itemPath);
              ErrorLogger.Log(2706, 0, itemPath, Path.GetFileName(resourceFile));
            }

            // find svg index
            int svgIndex = ProjectMgr.Instance.SVGMgr.GetRID(itemPath);

            if (valueIDs.Length > 0) valueIDs += ",";
            valueIDs += svgIndex.ToString(CultureInfo.InvariantCulture);  // add index to list
          }

          ResourceValue = valueIDs; // change value
        }
      }
      catch  // image/svg not found
      {
        ErrorLogger.Log(3203, 0, ResourceId);
      }
    }

    #endregion

    #region ISerialize Interface

    /// <summary>
    ///   Writes a ResourceItem to a compiler stream.
    /// </summary>
    /// <param name="writer">The compiler stream to write the ResourceItem to.</param>
    public void Save(CompilerStreamWriter writer)
    {
      // The ObjectWriter wraps the type and value written here. It must be closed after them so
      // the item record is completed.
      var objWriter = new ObjectWriter(writer, ItemType.ResourceItem, RuntimeId, 1);
      writer.Write((int)ResourceType);
      writer.WriteText(ResourceValue);
      objWriter.Close();
    }

    #endregion
  }
}
