/*
 * Pairs an object id with a display name and an arbitrary tag. Static helpers pull the called
 * function name out of macro code that starts with callstxfunction or callstxfunctionex, matched
 * case-insensitively. GetSTXCalls splits a macro listing into blocks and collects the distinct
 * names found by ExtractSTXCallName.
 */
using System;
using System.Collections.Generic;

namespace Solnolia.Common.JetViewSystem.ObjectPool
{
	public class Macro
	{
		public string Name { get; set; }
		public int ObjectID { get; set; }

		public object Tag { get; set; }

		/// <summary>
		/// -1 means no object id; ToString then shows only the name, and otherwise shows for
		/// example 12 - Open.
		/// </summary>
		public static int NullID = -1;

		public Macro(int nObjectID = -1, string sName = "<NoName>")
		{
			ObjectID = nObjectID;
			Name = sName;
			Tag = null;
		}

		public override string ToString()
		{
			if (ObjectID == NullID)
				return Name;
			return ObjectID + " - " + Name;
		}


        protected static string m_strCallSTXFunction = "callstxfunction";
		protected static string m_strCallSTXFunctionEx = "callstxfunctionex";

		/// <summary>
		///     extracts the name of the called STX function from the complete ISO code snippet
		/// </summary>
		/// <param name="sCode"></param>
		/// <returns></returns>
		public static string ExtractSTXCallName(string sCode)
		{
			if (string.IsNullOrEmpty(sCode))
				return "";

			string strTmp = sCode.ToLower().Trim();
			// callstxfunction is a prefix of callstxfunctionex, so the extended form is rejected
			// first. Otherwise its tail Ex(...) would be parsed as a plain call.
			if (strTmp.IndexOf(m_strCallSTXFunctionEx) == 0)
				return "";

			int indexPos = strTmp.IndexOf(m_strCallSTXFunction);
			if (indexPos == 0)
			{
				// Example: CallSTXFunction(MyFunc, 1) leaves (MyFunc, 1), then MyFunc, 1), and the
				// text before the comma gives MyFunc. The returned name keeps its original case.
				string strStxStatement = sCode.Substring(indexPos + m_strCallSTXFunction.Length);
				indexPos = strStxStatement.IndexOf("(");
				if (indexPos > -1)
				{
					strStxStatement = strStxStatement.Substring(indexPos + 1);
				}
				indexPos = strStxStatement.IndexOf(",");
				if (indexPos > -1)
				{
					strStxStatement = strStxStatement.Substring(0, indexPos);
				}
				strStxStatement = strStxStatement.Trim();
				return strStxStatement;
			}

			return "";
		}

		public static string ExtractSTXCallNameEx(string sCode)
		{
			if (string.IsNullOrEmpty(sCode))
				return "";

			string strTmp = sCode.ToLower().Trim();
			int indexPos = strTmp.IndexOf(m_strCallSTXFunctionEx);
			if (indexPos == 0)
			{
				string strStxStatement = sCode.Substring(indexPos + m_strCallSTXFunctionEx.Length);
				indexPos = strStxStatement.IndexOf("(");
				if (indexPos > -1)
				{
					strStxStatement = strStxStatement.Substring(indexPos + 1);
				}
				indexPos = strStxStatement.IndexOf(",");
				if (indexPos > -1)
				{
					strStxStatement = strStxStatement.Substring(0, indexPos);
				}
				strStxStatement = strStxStatement.Trim();
				// Without a comma the closing parenthesis remains, so CallSTXFunctionEx(Fn)
				// becomes Fn) and this trim yields Fn.
				strStxStatement = strStxStatement.Trim(new char[] {')'});
				strStxStatement = strStxStatement.Trim();
				return strStxStatement;
			}

			return "";
		}

		public static string GetSTXCalls(string sCode)
		{
			var sRet = "";
			List<string> listSTX = new List<string>();
			// A blank line separates macros.
			string[] macros = sCode.Split(new[] { "\n\n" }, StringSplitOptions.None);
			foreach (var sMacro in macros)
			{
				var macro = sMacro;
				// The part before the first newline of each block is dropped, so the call is
				// looked for after the block's first line.
				var index = sMacro.IndexOf('\n');
				if (index > -1)
				{
					macro = sMacro.Substring(index);
				}
				var sFnc = ExtractSTXCallName(macro);
				if (string.IsNullOrEmpty(sFnc))
					continue;

				// Duplicates are compared case-insensitively and the first spelling seen is kept.
				// Blocks calling MyFunc, myfunc and Other give MyFunc,Other.
				if (listSTX.Contains(sFnc.ToLower()))
					continue;

				listSTX.Add(sFnc.ToLower());
				if (sRet == "")
					sRet = sFnc;
				else
					sRet = sRet + "," + sFnc;
			}
			return sRet;
		}
	}
}
