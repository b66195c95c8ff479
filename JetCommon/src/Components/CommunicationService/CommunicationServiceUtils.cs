using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Solnolia.Common.Components.CommunicationService
{
    /// <summary>
    /// Reads the parts of a tag string. A tag is written "@id - name->endpoint.bits" (object id of a
    /// variable, its name, the endpoint inside it and a bit filter) or, while bound to a native
    /// variable, "@@pointer->endpoint.bits"; every part after the id is optional.
    /// </summary>
    public class CommunicationServiceUtils
    {
        /// <summary>The object id that references no object.</summary>
        public const uint NullID = 0xFFFF;

        private const string EndpointSeparator = "->";

        private static readonly Regex ObjectIdPattern = new Regex(@"^\s*@(?<id>\d+)", RegexOptions.Compiled);
        private static readonly Regex VarPointerPattern = new Regex(@"^\s*@@(?<ptr>-?\d+)", RegexOptions.Compiled);
        private static readonly Regex BitFilterPattern = new Regex(@"\.(?<bits>\d+(-\d+)?(,\d+(-\d+)?)*)\s*$", RegexOptions.Compiled);

        public static CommunicationServiceUtils Instance { get; } = new CommunicationServiceUtils();

        public static bool IsNullID(uint objectID)
        {
            return objectID == NullID;
        }

        public bool IsNullID2(uint objectID)
        {
            return IsNullID(objectID);
        }

        public bool IsObjectIDString(string tag)
        {
            return tag != null && ObjectIdPattern.IsMatch(tag);
        }

        public bool IsVarPointerString(string tag)
        {
            return tag != null && VarPointerPattern.IsMatch(tag);
        }

        /// <summary>NullID when the tag does not start with an object id.</summary>
        public uint GetObjectIDFromTagString(string tag)
        {
            var m = tag == null ? Match.Empty : ObjectIdPattern.Match(tag);
            return m.Success && uint.TryParse(m.Groups["id"].Value, NumberStyles.None, CultureInfo.InvariantCulture, out var id) ? id : NullID;
        }

        /// <summary>0 when the tag does not start with a variable pointer.</summary>
        public int GetVarPointerFromTagString(string tag)
        {
            var m = tag == null ? Match.Empty : VarPointerPattern.Match(tag);
            return m.Success && int.TryParse(m.Groups["ptr"].Value, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out var ptr) ? ptr : 0;
        }

        /// <summary>The bit filter after the last dot ("3", "0-7", "1,4"), or an empty string.</summary>
        public string GetBitFilterFromTagString(string tag)
        {
            var m = tag == null ? Match.Empty : BitFilterPattern.Match(tag);
            return m.Success ? m.Groups["bits"].Value : string.Empty;
        }

        /// <summary>The part after the first "->", with or without the bit filter, or an empty string.</summary>
        public string GetEndpointFromTagString(string tag, bool withBitFilter = false)
        {
            if (tag == null)
                return string.Empty;
            int pos = tag.IndexOf(EndpointSeparator, StringComparison.Ordinal);
            if (pos < 0)
                return string.Empty;
            string endpoint = tag.Substring(pos + EndpointSeparator.Length).Trim();
            if (!withBitFilter)
                endpoint = BitFilterPattern.Replace(endpoint, string.Empty);
            return endpoint;
        }

        /// <summary>Turns "@@pointer..." into "@id - name..."; other tags come back unchanged.</summary>
        public string ReplaceVarPointerWithObjectIDAndName(string tag, uint objectID, string name)
        {
            var m = tag == null ? Match.Empty : VarPointerPattern.Match(tag);
            if (!m.Success)
                return tag;
            return "@" + objectID.ToString(CultureInfo.InvariantCulture) + " - " + name + tag.Substring(m.Length);
        }

        /// <summary>Turns "@id - name..." into "@@pointer..."; other tags come back unchanged.</summary>
        public string ReplaceObjectIDAndNameWithVarPointer(string tag, IntPtr varPointer)
        {
            if (!IsObjectIDString(tag))
                return tag;
            int pos = tag.IndexOf("->", StringComparison.Ordinal);
            return "@@" + varPointer.ToInt64().ToString(CultureInfo.InvariantCulture) + (pos < 0 ? string.Empty : tag.Substring(pos));
        }
    }

    public static class JVCSUtils
    {
        /// <summary>The object id at the start of a list entry "id - name", or -1.</summary>
        public static int GetObjectIDFromTagString(string tag)
        {
            uint id = CommunicationServiceUtils.Instance.GetObjectIDFromTagString("@" + tag);
            return CommunicationServiceUtils.IsNullID(id) ? -1 : (int)id;
        }
    }
}
