/*
 * Parses hotkey text such as "[F1+Shift](a='x')", or a packed integer, into a key code, modifier
 * flags and named parameters. It then writes them together with the owning object RID, the event
 * RID and the event condition. A key code of zero marks the hotkey as invalid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Items.Objects.Events;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Singletons
{
	public class HotKey : ISerialize
	{
		/// <summary>
		/// Builds the lookup key used to drop duplicates. For object 5, event 7, no valid condition
		/// and "Ctrl+A", the key is "5.7.ctrl+a". A valid condition adds its value between the
		/// event RID and the text.
		/// </summary>
		public static string GetKey(int nObjectRID, Event ev, string sValue)
		{
			if (ev.Condition.IsValid)
				return $"{nObjectRID}.{ev.RID}.{ev.Condition.Value}.{sValue.ToLower()}";
			else
				return $"{nObjectRID}.{ev.RID}.{sValue.ToLower()}";
		}

		protected int m_nRID;
		protected int m_nObjectRID;
		protected Event m_Event;
		protected int m_nKeyCode;
		protected int m_nFlags;
		protected string m_sKeyCode = "";
		protected string m_sFlags = "";
		protected string m_sParam = "";
		protected Dictionary<string, string> m_dictParams = new Dictionary<string, string>();
		protected List<int> m_listParamValueRID = new List<int>();


		public HotKey(int nRID, int nObjectRID, Event ev, string sValue)
		{
			m_nRID = nRID;
			m_nObjectRID = nObjectRID;
			m_Event = ev;
			m_nKeyCode = 0;
			m_nFlags = 0;

			// No hotkey specified
			if (string.IsNullOrEmpty(sValue))
				return;

			try
			{
				string sItemString;

				// Get any parameter string
				int nParamPos = sValue.IndexOf("(", StringComparison.OrdinalIgnoreCase);
				// A '(' at index 0 is not taken as the start of the parameters. For
				// "[F1+Shift](a='x')" the key part is "F1+Shift" and m_sParam is "a='x'".
				if (nParamPos > 0)
				{
					sItemString = sValue.Substring(0, nParamPos).TrimStart('[').TrimEnd(']');
					m_sParam = sValue.Substring(nParamPos).TrimStart('(').TrimEnd(')');
				}
				else
					sItemString = sValue.TrimStart('[').TrimEnd(']');

				// get key code and flags
				string[] aArgs = sItemString.Split('+');
				// Only the first two '+' parts are used, so "F1+Shift+Alt" ignores "Alt".
				if (aArgs.Length > 1)
				{
					m_sKeyCode = aArgs[0].Trim();
					m_sFlags = aArgs[1].Trim();
				}
				else
				{
					m_sKeyCode = aArgs[0].Trim();
					m_sFlags = "None";
				}

				PlatformMgr.GetKeyCode(m_sKeyCode, m_sFlags, out m_nKeyCode, out m_nFlags);

				// get any parameters specified

				// these're ond at a time
				int nParamLen = m_sParam.Length;
				var i = 0;
				// Each pass reads a name up to '=', skips past the opening quote, reads the value
				// up to the closing quote, then skips past the comma. For "a='x',b='y'" this
				// yields a→x and b→y, and each value is also registered with StringMgr.
				while (i < nParamLen)
				{
					// next argument - fetch param name
					StringBuilder sbText = new StringBuilder();
					while ((i < nParamLen) && (m_sParam[i] != '='))
					{
						sbText.Append(m_sParam[i]);
						++i;
					}

					while ((i < nParamLen) && (m_sParam[i++] != '\'')) ;

					// fetch param value				
					StringBuilder sbValue = new StringBuilder();
					while ((i < nParamLen) && (m_sParam[i] != '\''))
					{
						sbValue.Append(m_sParam[i]);
						++i;
					}

					while ((i < nParamLen) && (m_sParam[i++] != ',')) ;

					// store
					m_dictParams[sbText.ToString()] = sbValue.ToString();

					// get RID now
					m_listParamValueRID.Add(StringMgr.GetRID(sbValue.ToString()));
				}
			}
			catch (Exception)
			{
				// Any parsing failure is logged and zeroes the key code so that IsValid rejects
				// the hotkey.
				ErrorLogger.Log(CompilerError.HOTKEY_INVALID_FORMAT, nObjectRID, sValue);
				m_nKeyCode = 0;
			}
		}

		public HotKey(int nRID, int nObjectRID, Event ev, int nKeyCode)
		{
			m_nRID = nRID;
			m_nObjectRID = nObjectRID;
			m_Event = ev;

			// The packed value is split so that its low part becomes the key code and its high
			// part the flags.
			InHiLoUnion union = new InHiLoUnion();
			union.Number = (uint)nKeyCode;
			m_nKeyCode = union.Low;
			m_nFlags = union.High;
		}

		public bool IsValid
		{
			get { return m_nKeyCode != 0; }
		}

		#region ISerialize Members

		public void Save(CompilerStreamWriter writer)
		{
			ObjectWriter objWriter = new ObjectWriter(writer, ItemType.HotKey, m_nRID, 2);
			writer.Write(m_nObjectRID);
			writer.Write(m_Event.RID);
			writer.Write(m_nKeyCode);
			writer.Write(m_nFlags);

			// Write out hotkey params
			CollectionWriter collection = new CollectionWriter(writer);
			collection.WriteRIDList(m_listParamValueRID, CollectionType.HotKeyParams, false);

			m_Event.Condition.Save(writer);

			objWriter.Close();
		}

		#endregion
	}

}
