/*
 * Loads a project's tag database on a background task and resolves tag definitions against it.
 * StartCollection, or CollectItems synchronously, fills Tags, a map from namespace to a map from
 * tag name to item, and then sets ProjectCollectionDone. Each lookup blocks on that event first,
 * so callers may query before loading finishes. GetTagSource parses a definition with
 * TagDbTagValidator, finds the item by namespace and name, and rewrites the definition into
 * register form through CreateTagSourceString. Failures along the way give null rather than an
 * exception, except for item types CreateTypeChar does not handle.
 */
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.TagDB;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Solnolia.Common.JetViewSystem.TagDbFile.CompilerHelper;

namespace Solnolia.Common.JetViewSystem.TagDbFile.CompilerHelper
{
	[ComVisible(false)]
	public class ProjectCollection
	{
		private static Match TagMatch(string tagDef) => TagDbTagValidator.TagDbSourceValidator.Match(tagDef);

		public ProjectCollection()
		{
			// Created unset so that lookups wait until Collect has run; in this class only Collect
			// sets it.
			ProjectCollectionDone = new ManualResetEvent(false);
		}

		public System.Guid ProjectGuid { get; set; }

		public LogDelegate Error { get; set; }
		public LogDelegate Warning { get; set; }

		public Dictionary<string, Dictionary<string, IStxBaseItem>> Tags { get; set; }

		public ManualResetEvent ProjectCollectionDone { get; private set; }

		internal void StartCollection()
		{
			// Collect runs on the thread pool; the event, not the task, signals completion.
			Task.Factory.StartNew(Collect);
		}

		private void Collect()
		{
			// With an empty project guid nothing is loaded; the event is still set so lookups
			// return null instead of waiting.
			if (ProjectGuid == System.Guid.Empty)
			{
				ProjectCollectionDone.Set();
				return;
			}
			Tags = null;
			Tags = TagDBHelper.GetProjectTagDbItems(ProjectGuid);
			if (Tags == null)
			{
				// The event is still set below, so waiting lookups then see null Tags and return
				// null.
				Trace.WriteLine("TagDBCompilerHelper.Cannot get Tag items");
			}
			ProjectCollectionDone.Set();
		}

		public void CollectItems()
		{
			Collect();
		}

		internal string GetTagSource(string tagDef)
		{
			// Null, empty or whitespace definitions give null without running the regex.
			if (!string.IsNullOrWhiteSpace(tagDef))
				return GetTagSource(TagMatch(tagDef));
			return null;
		}


		private string GetTagSource(Match tagMatch)
		{
			if (tagMatch == null)
				return null;
			if (!tagMatch.Success)
				return null;

			// The namespace and name groups exist only for a successful match of the tag-database
			// pattern; for example, a definition without the % marker gives null.
			var nameSpace = TagDbTagValidator.GetNamespaceGroup(tagMatch);
			if (nameSpace == null || !nameSpace.Success)
				return null;

			var name = TagDbTagValidator.GetNameGroup(tagMatch);
			if (name == null || !name.Success)
				return null;


			var tagItem = GetTagSource(nameSpace.Value, name.Value);
			return tagItem != null ? CreateTagSourceString(tagMatch, nameSpace, name, tagItem) : null;
		}

		private IStxBaseItem GetTagSource(string tagNameSpace, string tagName)
		{
			if (tagNameSpace == null)
			{
				return null;
			}
			if (tagName == null)
			{
				return null;
			}
			// Blocks until Collect has set the event, which happens only through StartCollection
			// or CollectItems.
			ProjectCollectionDone.WaitOne();
			if (Tags == null)
			{
				return null;
			}
			if (Tags.TryGetValue(tagNameSpace, out var items))
			{
				if (!items.TryGetValue(tagName, out var retVal))
				{
					// When the name contains [], error 3402 is reported through Error with
					// namespace.name before the lookup is tried again.
					HandleStructInStructError(ref tagNameSpace, ref tagName);
					if (!items.TryGetValue(tagName, out retVal))
						return null;
				}

				return retVal;
			}
			return null;
		}



		/// <summary>
		/// Same lookup as the private overload, but public and also rejecting empty strings.
		/// </summary>
		public IStxBaseItem GetTagByTreePath(string sNamespace, string sName)
		{
			if (string.IsNullOrEmpty(sNamespace) || string.IsNullOrEmpty(sName)) { return null; }
			ProjectCollectionDone.WaitOne();
			if (Tags == null) { return null; }
			if (Tags.TryGetValue(sNamespace, out var items))
			{
				if (!items.TryGetValue(sName, out var retVal))
				{
					HandleStructInStructError(ref sNamespace, ref sName);
					if (!items.TryGetValue(sName, out retVal))
						return null;
				}
				return retVal;
			}
			return null;
		}

		#region Static

		/// <summary>
		/// Builds the output in this order: start, optional P for indirect, type char, register
		/// address, optional type and dimension copied from the source, the item's type when the
		/// source has none, end.
		/// </summary>
		private static string CreateTagSourceString(Match m, Group nameSpace, Group name, IStxBaseItem item)
		{
			if (m == null || !m.Success || nameSpace == null || !nameSpace.Success || name == null || !name.Success
				|| item == null)
				return null;

			// Example: <jw:dtag name='%[Ns].Var' dim='[3]'> resolving to a real register whose
			// RegisterAddressString is 100 gives <JW:DTAG name='R100' dim='[3]' type='REAL'>. With
			// p before the % it becomes name='PR100'.
			var sb = new StringBuilder(30);
			sb.Append(TagValidator.Start);

			//construct datasource string
			if (TagValidator.IsIndirect(m))
			{
				sb.Append(TagValidator.IndirectIdentifer);
			}

			sb.Append(CreateTypeChar(item));
			sb.Append(item.RegisterAddressString);

			var grp = TagValidator.GetTypeGroup(m);
			if (grp != null && grp.Success)
			{
				sb.Append(TagValidator.Type);
				sb.Append(grp.Value);
			}

			grp = TagValidator.GetDimensionGroup(m);
			if (grp != null && grp.Success)
			{
				sb.Append(TagValidator.Dimension);
				sb.Append(grp.Value);
			}



			// The item's type is appended only when the source gave none, so an explicit type is
			// not written twice. Integer registers, struct array items and other types without a
			// case in AppendTypeStr get no type at all.
			if (TagValidator.GetTypeGroup(m)?.Success != true)
				AppendTypeStr(item, sb);
			sb.Append(TagValidator.End);

			

			return sb.ToString();
		}

		private static char CreateTypeChar(IStxBaseItem item)
		{
			switch (item.StxType)
			{
				case StxItemType.StxInputSwitch:
					// A switch yields B only for a StxBoolItem and an input bit only for a
					// StxBitItem; other items of those kinds give F.
					return item is Components.TagDBDataTypes.StxBoolItem ? 'B' : 'F'; 
				case StxItemType.StxInputBit:
					return item is Components.TagDBDataTypes.StxBitItem ? 'B' : 'F'; 
				case StxItemType.StxInputFlag:
					return 'F';
				case StxItemType.StxRealRegister:
					return 'R';
				case StxItemType.StxStructInt:
					return 'I';
				case StxItemType.StxIntRegister:
				case StxItemType.StxStructArrayItem:
					return 'R';
				case StxItemType.StxMask:
					return 'O';
				case StxItemType.StxStringRegister:
				case StxItemType.StxStringBase:
					return 'R';
			}
			// Item types not listed above throw, which also aborts CreateTagSourceString.
			throw new System.ApplicationException("Cannot evaluate Itemtype: " + item.StxType);
		}

		private static void AppendTypeStr(IStxBaseItem item, StringBuilder str)
		{
			switch (item.StxType)
			{
				case StxItemType.StxInputFlag:
				case StxItemType.StxInputSwitch:
				case StxItemType.StxInputBit:
				case StxItemType.StxStructInt:
				case StxItemType.StxMask:
					str.Append(TagValidator.Type); str.Append("BOOL");
					break;
				case StxItemType.StxRealRegister:
					str.Append(TagValidator.Type); str.Append("REAL");
					break;
				case StxItemType.StxStringRegister:
				case StxItemType.StxStringBase:
					str.Append(TagValidator.Type); str.Append("STRING");
					break;
			}
		}

		private void HandleStructInStructError(ref string tagNameSpace, ref string tagName)
		{
			var i = tagName.IndexOf("[]", 0, System.StringComparison.Ordinal);
			if (i < 0)
			{
				return;
			}
			Error?.Invoke(3402, new object[] { tagNameSpace + "." + tagName });
		}


		#endregion

		
	}
}
