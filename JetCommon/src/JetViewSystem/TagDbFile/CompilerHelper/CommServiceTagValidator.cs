using System;
using System.Text.RegularExpressions;
using Solnolia.Common.Contracts.Enum;

namespace Solnolia.Common.JetViewSystem.TagDbFile.CompilerHelper
{
    /// <summary>
    /// Recognises and builds jw:dtag tag references for the communication service. Matching ignores
    /// case.
    /// </summary>
    public static class CommServiceTagValidator
    {
        private const string TypeGroup = "Type";
        private const string RegisterGroup = "Register";
        private const string BitGroup = "Bit";
        private const string BlockSizeGroup = "BlockSize";
        private const string DataTypeGroup = "DataType";

        /// <summary>
        /// CommunicationServiceSourceValidator 0 => like 'r204'
        /// </summary>
        private const string RegisterType = "r";

        /// <summary>
        /// CommunicationServiceSourceValidator 1 => like 'i100'
        /// </summary>
        private const string InputType = "i";
        /// <summary>
        /// CommunicationServiceSourceValidator 2 => like 'o104'
        /// </summary>
        private const string OutputType = "o";

        /// <summary>
        /// CommunicationServiceSourceValidator 3 => like 'f101'
        /// </summary>
        private const string FlagType = "f";

        /// <summary>
        /// CommunicationServiceSourceValidator 4 => like 'b201'
        /// </summary>
        private const string BoolType = "b";

        /// <summary>
        /// CommunicationServiceSourceValidator 5 => type='BOOL'
        /// </summary>
        public const string BoolDataType = "BOOL";

        /// <summary>
        /// CommunicationServiceSourceValidator 6 => type='STRING'
        /// </summary>
        public const string StringDataType = "STRING";

        /// <summary>
        /// CommunicationServiceSourceValidator 7 => type='REAL'
        /// </summary>
        public const string RealDataType = "REAL";

        /// <summary>
        /// CommunicationServiceSourceValidator 8 => ' type='
        /// </summary>
        public const string DataType = "' type='";

        // Example: '(BOOL|STRING|REAL)'
        private const string PossibleDataTypePattern = "(" + BoolDataType + "|" + StringDataType + "|" + RealDataType + ")";

        // Example: '(?<Type>(r|i|o|f|b))'
        private const string RegisterTypePattern = "(?<" + TypeGroup + ">(" + RegisterType + "|" + InputType + "|" + OutputType + "|" + FlagType + "|" + BoolType + "))";

        // Example: '\.(\d+)'
        private const string BitPattern = "\\.(?<Bit>\\d+)";

        // Example: '100' | '100.3'
        private const string RegisterPattern = "(?<Register>\\d+("+BitPattern+ ")?)'";

        // Example: size='SomeNumber'
        private const string BlockSizePattern = @"\s*size\s*=\s*'\s*(?<BlockSize>\d+)\s*'\s*";

        // Example: size='BlockSize' | dim='[10]'
        private const string BlockSizeOrDimensionPattern = @"\s*(" + BlockSizePattern + @"|\s*(dim\s*=\s*'\s*(?<TagDim>(?:\[p?\d+(,p?\d+)?])+)\s*')?)?";

        // Example: type='PossibleDataTypePattern' | Type = 'PossibleDataTypePattern'
        private const string DataTypePattern = @"\s*(type\s*=\s*'\s*(?<" + DataTypeGroup + ">" + PossibleDataTypePattern + @")\s*'\s*)?";

        /// <summary>
        /// Matches an optional leading p and a type letter r, i, o, f or b. Next come a register
        /// number with an optional .bit, then an optional size= or dim=, an optional type=, and an
        /// optional trailing dim=, all before the closing '&gt;'. For example, &lt;jw:dtag
        /// name='r100.3' type='BOOL'&gt; matches.
        /// </summary>
        private const string CommunicationServicePattern = @"\s*<\s*jw:dtag\s+name\s*=\s*'\s*(?<Indirect>p)?" + RegisterTypePattern + RegisterPattern + BlockSizeOrDimensionPattern + DataTypePattern + @"\s*(dim\s*=\s*'\s*(?<TagDim>(?:\[p?\d+(,p?\d+)?])+)\s*')?\s*>\s*";

        /// <summary>
        /// These group accessors return null for a failed match. For a successful match they return
        /// the named group, which may be unsuccessful if that part was absent.
        /// </summary>
        internal static Group GetTypeGroup(Match m) => m.Success ? m.Groups[TypeGroup] : null;

        internal static Group GetRegisterGroup(Match m) => m.Success ? m.Groups[RegisterGroup] : null;

        internal static Group GetBitGroup(Match m) => m.Success ? m.Groups[BitGroup] : null;

        internal static Group GetBlockSizeGroup(Match m) => m.Success ? m.Groups[BlockSizeGroup] : null;

        internal static Group GetDataTypeGroup(Match m) => m.Success ? m.Groups[DataTypeGroup] : null;

        /// <summary>
        /// String Validation Regex for Communication Service Source
        /// </summary>
        public static readonly Regex CommunicationServiceSourceValidator = new Regex(CommunicationServicePattern,
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        /// <summary>
        /// Defines whether given string is valid as Communication Service Source
        /// </summary>
        /// <param name="text">The text to check</param>
        /// <returns>Returns boolean whether it is valid or not</returns>
        public static bool IsCommunicationServiceSource(string text)
        {
            // Null, empty or whitespace input is rejected without running the regex. IsMatch is
            // unanchored, so a valid tag embedded in longer text also counts.
            return !string.IsNullOrWhiteSpace(text)
                   && CommunicationServiceSourceValidator.IsMatch(text);
        }

        /// <summary>
        /// Creates a new string in the desired style.
        /// For example: '<JW:DTAG name='%[plc].RegisterDW10'>'
        /// </summary>
        /// <param name="tagNamespace">A TagDBNamespace for example 'plc'.</param>
        /// <param name="tagName">A TagName for example 'RegisterDW10'.</param>
        /// <returns></returns>
        public static string FromTagDbSource(string tagNamespace, string tagName)
        {
            // Both parts are required. If either is blank, the result is empty instead of a
            // malformed tag.
            if (string.IsNullOrWhiteSpace(tagNamespace))
            {
                return string.Empty;
            }

            if (string.IsNullOrWhiteSpace(tagName))
            {
                return string.Empty;
            }

            return "<JW:DTAG name='%[" + tagNamespace + "]." + tagName + "'>";
        }
    }
}
