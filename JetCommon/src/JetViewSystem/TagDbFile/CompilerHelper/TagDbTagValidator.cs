/*
 * Builds the regex that recognises tag-database tag definitions by adding a % marker, a bracketed
 * namespace and a name to TagValidator's pieces. It also exposes the namespace and name captures.
 */
using System;
using System.Text.RegularExpressions;

namespace Solnolia.Common.JetViewSystem.TagDbFile.CompilerHelper
{
    public static class TagDbTagValidator
    {
        internal const string TagDbItemIdentifer = "%";

		private const string NameGroup = "TagName";
		private const string NamespaceGroup = "TagNameSpace";

		/// <summary>
		/// Declared before the pattern constants it uses; this works because those are compile-time
		/// constants.
		/// </summary>
		public static readonly Regex TagDbSourceValidator = new Regex(TagDbPattern, TagValidator.DefaultRegexOptions);

	
		private const string NamespacePattern = @"\[(?<" + NamespaceGroup + @">.+?)]";
		/// <summary>
		/// The leading . is unescaped, so any one character after ] is consumed, and the name runs
		/// lazily to the first quote. For example, p%[Motor].Speed gives namespace Motor and name
		/// Speed.
		/// </summary>
		private const string NamePattern = @".(?<" + NameGroup + @">.+?)'";

		private const string TagDbPattern = TagValidator.StartPattern
											+ TagValidator.IndirectPattern + TagDbItemIdentifer + NamespacePattern + NamePattern
											+ TagValidator.TypePattern
											+ TagValidator.DimensionPattern
											+ TagValidator.EndPattern;


		public static bool IsTagDbSource(string text)
        {
            return !String.IsNullOrWhiteSpace(text) && TagDbSourceValidator.IsMatch(text);
        }

		/// <summary>
		/// Null for a failed match; otherwise the group, whose Success shows whether it captured.
		/// </summary>
		public static Group GetNamespaceGroup(Match m)
		{
			if (!m.Success)
				return null;
			return m.Groups[NamespaceGroup];
		}
		public static Group GetNameGroup(Match m)
		{
			if (!m.Success)
				return null;
			return m.Groups[NameGroup];
		}
	}
}
