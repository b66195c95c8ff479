/*
 * Describes one grid font and writes it as a font object. Each property uses the attribute on the
 * font's XML node when present; otherwise it falls back to the parent grid's DefaultFont. Several
 * properties use a fixed value instead when this font is that default font. Save resolves every
 * value through these properties and writes them in a fixed order inside an ObjectWriter record.
 */
using System.Diagnostics;
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Items.Objects
{
    /// <summary>
    /// GridFont
    /// </summary>
    [DebuggerDisplay("")]
    public class GridFont : ISerialize
    {
        protected GridObject m_Parent;
        protected XmlNode m_xmlNode;
        protected int m_nRID;

        public GridFont(int nRID, XmlNode node, GridObject parent)
        {
            m_nRID = nRID;
            m_Parent = parent;
            // With a null node, m_xmlNode stays null and IsValid is false. The properties read
            // m_xmlNode directly, so IsValid must hold before they are used.
            if (node == null) return;

            m_xmlNode = node;
        }

        /// <summary>
        /// Both the node and the parent are needed, because every property reads the node and may
        /// fall back to the parent's DefaultFont.
        /// </summary>
        public bool IsValid => m_xmlNode != null && m_Parent != null;

        /// <summary>
        /// FaceName, CharSet, Height, Size, Underline and StrikeOut have no fixed fallback; a
        /// missing attribute reads the value from the parent's DefaultFont.
        /// </summary>
        public string FaceName => m_xmlNode.HasXmlNodeAttribute("FaceName") ? m_xmlNode.GetXmlNodeAttribute("FaceName") : m_Parent.DefaultFont.FaceName;
        public int CharSet => m_xmlNode.HasXmlNodeAttribute("CharSet") ? m_xmlNode.GetXmlNodeAttribute("CharSet").toInt() : m_Parent.DefaultFont.CharSet;
        /// <summary>
        /// When this font is itself the parent's DefaultFont, a missing attribute yields 0 here
        /// instead of reading the default font again.
        /// </summary>
        public int ClipPrecision => m_xmlNode.HasXmlNodeAttribute("ClipPrecision") ? m_xmlNode.GetXmlNodeAttribute("ClipPrecision").toInt() : (this == m_Parent.DefaultFont ? 0 : m_Parent.DefaultFont.ClipPrecision);
        public int Escapement => m_xmlNode.HasXmlNodeAttribute("Escapement") ? m_xmlNode.GetXmlNodeAttribute("Escapement").toInt() : (this == m_Parent.DefaultFont ? 0 : m_Parent.DefaultFont.Escapement);
        public int Height => m_xmlNode.HasXmlNodeAttribute("Height") ? m_xmlNode.GetXmlNodeAttribute("Height").toInt() : m_Parent.DefaultFont.Height;
        public int Size => m_xmlNode.HasXmlNodeAttribute("Size") ? m_xmlNode.GetXmlNodeAttribute("Size").toInt() : m_Parent.DefaultFont.Size;
        public int Italic => m_xmlNode.HasXmlNodeAttribute("Italic") ? m_xmlNode.GetXmlNodeAttribute("Italic").toInt() : ((this == m_Parent.DefaultFont) ? 0 : m_Parent.DefaultFont.Italic);
        public int Orientation => m_xmlNode.HasXmlNodeAttribute("Orientation") ? m_xmlNode.GetXmlNodeAttribute("Orientation").toInt() : (this == m_Parent.DefaultFont ? 0 : m_Parent.DefaultFont.Orientation);
        public int OutPrecision => m_xmlNode.HasXmlNodeAttribute("OutPrecision") ? m_xmlNode.GetXmlNodeAttribute("OutPrecision").toInt() : (this == m_Parent.DefaultFont ? 0 : m_Parent.DefaultFont.OutPrecision);
        public int PitchAndFamily => m_xmlNode.HasXmlNodeAttribute("PitchAndFamily") ? m_xmlNode.GetXmlNodeAttribute("PitchAndFamily").toInt() : (this == m_Parent.DefaultFont ? 0 : m_Parent.DefaultFont.PitchAndFamily);
        public int Quality => m_xmlNode.HasXmlNodeAttribute("Quality") ? m_xmlNode.GetXmlNodeAttribute("Quality").toInt() : (this == m_Parent.DefaultFont ? 0 : m_Parent.DefaultFont.Quality);
        public int Underline => m_xmlNode.HasXmlNodeAttribute("Underline") ? m_xmlNode.GetXmlNodeAttribute("Underline").toInt() : m_Parent.DefaultFont.Underline;
        public int StrikeOut => m_xmlNode.HasXmlNodeAttribute("StrikeOut") ? m_xmlNode.GetXmlNodeAttribute("StrikeOut").toInt() : m_Parent.DefaultFont.StrikeOut;
        /// <summary>
        /// A missing Weight gives 400 on the default font and the default font's Weight on any
        /// other font. For example, a font with no Weight under a default of 700 writes 700.
        /// </summary>
        public int Weight => m_xmlNode.HasXmlNodeAttribute("Weight") ? m_xmlNode.GetXmlNodeAttribute("Weight").toInt() : ((this == m_Parent.DefaultFont) ? 400 : m_Parent.DefaultFont.Weight);
        public int Width => m_xmlNode.HasXmlNodeAttribute("Width") ? m_xmlNode.GetXmlNodeAttribute("Width").toInt() : (this == m_Parent.DefaultFont ? 0 : m_Parent.DefaultFont.Width);
        public int Codepage => m_xmlNode.HasXmlNodeAttribute("Codepage") ? m_xmlNode.GetXmlNodeAttribute("Codepage").toInt() : ((this == m_Parent.DefaultFont) ? 28591 : m_Parent.DefaultFont.Codepage);
        /// <summary>
        /// Proportional is read with toBool and written as 1 or 0 in Save.
        /// </summary>
        public bool Proportional => m_xmlNode.HasXmlNodeAttribute("Proportional") ? m_xmlNode.GetXmlNodeAttribute("Proportional").toBool() : ((this == m_Parent.DefaultFont) ? true : m_Parent.DefaultFont.Proportional);

        #region ISerialize Members

        public void Save(CompilerStreamWriter writer)
        {
            // The record is opened as otFont with this font's RID and a last argument of 2, and it
            // must be closed after every field is written.
            ObjectWriter cWrite = new ObjectWriter(writer, ObjectType.otFont, m_nRID, 2);

            // The face name is not written as text; StringMgr.GetRID maps it to a string RID,
            // which is written in its place.
            var rid = StringMgr.GetRID(FaceName);
            writer.Write(rid);

            writer.Write(CharSet);
            writer.Write(ClipPrecision);

            writer.Write(Escapement);

            writer.Write(Height);

            writer.Write(Italic);
            writer.Write(Orientation);
            writer.Write(OutPrecision);
            writer.Write(PitchAndFamily);
            writer.Write(Quality);
            writer.Write(Underline);
            writer.Write(StrikeOut);
            writer.Write(Weight);
            writer.Write(Width);
            writer.Write(Size);
            writer.Write(Codepage);
            writer.Write(Proportional ? 1 : 0);

            cWrite.Close();
        }

        #endregion
    }
}
