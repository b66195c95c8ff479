/*
 * Loads tag database files, finds a tag by namespace and name, and builds the DTAG markup string
 * for the tag it finds. Init loads one TagDBFile per path for the given platform type and replaces
 * any earlier list. GetTagSource searches that list in load order. CreateTagSourceString joins a
 * regex match with the item it found, using CreateTypeChar for the leading letter and
 * AppendTypeStr for a fallback type attribute. The shared Instance is created on first access, but
 * the constructor is public, so other instances can also exist.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.Contracts.TagDB;
using Solnolia.Common.Components.TagDBDataTypes;
using Solnolia.Common.JetViewSystem.TagDbFile.CompilerHelper;


namespace Solnolia.JVERProjectConverterDotNet.Singletons
{
    public class TagDBManager
    {
        /// <summary>
        /// Created by the Instance getter on first access.
        /// </summary>
        protected static TagDBManager _Instance = null;
        public static TagDBManager Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new TagDBManager();
                }
                return _Instance;
            }
        }
         
        /// <summary>
        /// Starts empty, so GetTagSource returns null until Init has loaded files.
        /// </summary>
        protected List<Common.JetViewSystem.TagDbFile.TagDBFile> _listJDEFiles = new List<Common.JetViewSystem.TagDbFile.TagDBFile>();

        public TagDBManager()
        {
            
            
        }
        
        /// <summary>
        /// Every call drops the files loaded before. If a Load throws, the exception propagates and
        /// the files loaded so far in this call stay in the new list.
        /// </summary>
        public void Init(List<string> listJDEFilePath, PlatformType platformType)
        {
            _listJDEFiles = new List<Common.JetViewSystem.TagDbFile.TagDBFile>();
            foreach (string jdeFilePath in listJDEFilePath)
            {
                Common.JetViewSystem.TagDbFile.TagDBFile xDBFile = new Common.JetViewSystem.TagDbFile.TagDBFile(platformType);
                xDBFile.Load(jdeFilePath);
                _listJDEFiles.Add(xDBFile);
            }
        }

        public StxBaseItem GetTagSource(string sNamespace, string sTagName)
        {
            // The trailing dot makes the prefix test match whole namespace segments: "Proj.Sub"
            // becomes "Proj.Sub.", which matches a file namespace "Proj" or "Proj.Sub" but not
            // "Pro". The first matching file in load order wins.
            if (!sNamespace.EndsWith("."))
            {
                sNamespace = sNamespace + ".";
            }

            string curNamespace;
            Dictionary<string, IStxBaseItem> tagItemDict = null;
            foreach (Common.JetViewSystem.TagDbFile.TagDBFile jdeFile in _listJDEFiles)
            {
                if (jdeFile != null)
                {
                    curNamespace = JVConvert.toString(jdeFile.JetSymProjectNamespace);
                    IStxBaseItem tagItem;
                    // The namespace compare ignores case, while the tag name uses the dictionary's
                    // own comparer; files without an item dictionary or without the tag are
                    // skipped.
                    if (sNamespace.IndexOf(curNamespace + ".", StringComparison.OrdinalIgnoreCase) == 0
                        && jdeFile.GetTagDBFileItemsDict(out tagItemDict)
                        && tagItemDict.TryGetValue(sTagName, out tagItem)
                        && tagItem != null)
                    {
                        // If the item found is not a StxBaseItem, the cast yields null and the
                        // search ends there with null.
                        return tagItem as StxBaseItem;
                    }
                }
            }
            return null;
        }
                
        /// <summary>
        /// Returns null when the match, either group or the item is missing or unsuccessful. For
        /// example, a direct match with no type or dim group and a StxBoolItem of type Bit with
        /// address X yields "&lt;JW:DTAG name='BX' type='BOOL'&gt;".
        /// </summary>
        public string CreateTagSourceString(Match m, Group nameSpace, Group name, StxBaseItem item)
        {
            if (m == null || (!m.Success) ||
                nameSpace == null || (!nameSpace.Success) ||
                name == null || (!name.Success) ||
                item == null)
            {
                return null;
            }

            StringBuilder xSourceValue = new StringBuilder(30);

            // The markup is built in a fixed order: optional P for indirect tags, the type char,
            // the register address, then optional type and dim attributes, then the item's own
            // type attribute when the match has none, and finally the closing quote and bracket.
            xSourceValue.Append("<JW:DTAG name='");

            if (TagValidator.IsIndirect(m))
            {
                xSourceValue.Append("P");
            }

            // Type chars
            xSourceValue.Append(CreateTypeChar(item));
            xSourceValue.Append(item.RegisterAddressString);

            Group xTypeGroup = TagValidator.GetTypeGroup(m);
            if (xTypeGroup != null && xTypeGroup.Success)
            {
                xSourceValue.Append("' type='");
                xSourceValue.Append(xTypeGroup.Value);
            }

            Group xArrayDimensionGroup = TagValidator.GetDimensionGroup(m);
            if (xArrayDimensionGroup != null && xArrayDimensionGroup.Success)
            {
                xSourceValue.Append("' dim='");
                xSourceValue.Append(xArrayDimensionGroup.Value);
            }

            // When the match carries its own type group, the item's type attribute is not added
            // so the markup holds a single type attribute.
            if (xTypeGroup == null || !xTypeGroup.Success)
            {
                AppendTypeStr(item, xSourceValue);
            }

            xSourceValue.Append("'>");

            return xSourceValue.ToString();
        }

        /// <summary>
        /// Bit and BitInByte items give 'B' or 'F' depending on their concrete class. Any type not
        /// listed, including Undefined, throws ApplicationException.
        /// </summary>
        private char CreateTypeChar(StxBaseItem item)
        {
            switch (item.StxType)
            {
                case StxItemType.Bit:
                    if (item is StxBoolItem)
                    {
                        return 'B';
                    }
                    else
                    {
                        return 'F';
                    }
                case StxItemType.BitInByte:
                    if (item is StxBitItem)
                    {
                        return 'B';
                    }
                    else
                    {
                        return 'F';
                    }
                case StxItemType.ByteRegister:
                    return 'F';
                case StxItemType.DoubleRealRegister:
                    return 'R';
                case StxItemType.DoubleWordRegister:
                    return 'I';
                case StxItemType.WordRegister:
                case StxItemType.Number:
                    return 'R';
                case StxItemType.Alias:
                    return 'O';

                case StxItemType.RegisterNumberString:
                    return 'R';
                case StxItemType.StringElementBit:
                    return 'R';
                default:
                    throw new ApplicationException("Cannot evaluate Itemtype: " + JVConvert.ToEnumDescription(item.StxType));
            }
        }

        /// <summary>
        /// A null or Undefined item throws. Number, WordRegister and other unlisted types append
        /// nothing, so the markup then has no type attribute.
        /// </summary>
        private void AppendTypeStr(StxBaseItem item, StringBuilder str)
        {
            if (item == null || item.StxType == StxItemType.Undefined)
            {
                throw new ApplicationException("Cannot evaluate empty Item!");
            }

            switch (item.StxType)
            {
                case StxItemType.ByteRegister:
                case StxItemType.Bit:
                case StxItemType.BitInByte:
                case StxItemType.DoubleWordRegister:
                case StxItemType.Alias:
                    str.Append("' type='");
                    str.Append("BOOL");
                    break;
                case StxItemType.DoubleRealRegister:
                    str.Append("' type='");
                    str.Append("REAL");
                    break;
                case StxItemType.RegisterNumberString:
                case StxItemType.StringElementBit:
                    str.Append("' type='");
                    str.Append("STRING");
                    break;
                case StxItemType.Number:
                default:
                    break;
            }
        }

    }
}
