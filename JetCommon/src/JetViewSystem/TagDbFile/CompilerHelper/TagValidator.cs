/*
 * Supplies regex fragments for the tag definition markup <jw:dtag name='...'> and the literal
 * strings used to write it back. It also has helpers that read the indirect, type and dimension
 * captures from a match. The patterns are unanchored, so a match may start anywhere in the text.
 */
using System;
using System.Text.RegularExpressions;

namespace Solnolia.Common.JetViewSystem.TagDbFile.CompilerHelper
{
    public static class TagValidator
    {
        /// <summary>
        /// IgnoreCase lets jw:dtag and the p marker match in any case. Singleline lets . in the
        /// lazy captures cross newlines.
        /// </summary>
        internal const RegexOptions DefaultRegexOptions = RegexOptions.IgnoreCase | RegexOptions.Singleline;

		private const string IndirectGroup = "Indirect";
		private const string DimensionGroup = "TagDim";
        private const string TypeGroup = "TagType";

        /// <summary>
        /// Uses only the start pattern, so IsTag is true for any text containing the opening up to
        /// name='.
        /// </summary>
        private static readonly Regex TagDefinitionValidator = new Regex(StartPattern, DefaultRegexOptions);
		public static bool IsTag(string text)
        {
            return !String.IsNullOrWhiteSpace(text) && TagDefinitionValidator.IsMatch(text);
        }

		#region Compiler stuff

		public const string StartPattern = @"\s*<\s*jw:dtag\s+name\s*=\s*'";
        public const string EndPattern = @"\s*>\s*";

        public const string Start = "<JW:DTAG name='";
		/// <summary>
		/// Dimension and Type begin with the quote that closes the previous attribute, so builders
		/// append them directly after the address.
		/// </summary>
		public const string Dimension = "' dim='";
		public const string Type = "' type='";
		public const string End = "'>";

		public const string Separator = ".";
		public const string IndirectIdentifer = "P";

		public const string IndirectPattern = @"\s*(?<" + IndirectGroup + @">p)?";
       
		/// <summary>
		/// Accepts one or more bracketed groups of one or two comma-separated numbers, each
		/// optionally prefixed by p, such as [3] or [p2,4][1].
		/// </summary>
		public const string DimensionPattern = @"\s*(dim\s*=\s*'\s*(?<" + DimensionGroup + @">(?:\[p?\d+(,p?\d+)?])+)\s*')?";
		public const string TypePattern = @"\s*(type\s*=\s*'(?<" + TypeGroup + @">.+?)')?";

		/// <summary>
		/// False for a failed match or when no p came before the % marker.
		/// </summary>
		public static bool IsIndirect(Match m)
		{
			if (m.Success)
			{
				var grp = m.Groups[IndirectGroup];
				return grp.Success;
			}
			return false;
		}

		public static Group GetTypeGroup(Match m)
		{
			if (!m.Success)
				return null;
			return m.Groups[TypeGroup];
		}
		public static Group GetDimensionGroup(Match m)
		{
			if (!m.Success)
				return null;
			return m.Groups[DimensionGroup];
		}
		#endregion
    }
}
