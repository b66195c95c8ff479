/*
 * Reads the soft key mask settings from the child property sheet named SoftKeyMaskProperties under
 * the given node. It caches three sizes that ISODeviceMgr uses for validation: display from
 * MaskWidth/MaskHeight, data mask from PageWidth/PageHeight and keys from KeyWidth/KeyHeight. Save
 * writes a fixed-layout record and back-patches its byte length.
 */
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Items;
using Solnolia.JVERCompilerDotNet.Items.Objects;
using Solnolia.JVERCompilerDotNet.Utils;
using System.Drawing;
using System.Xml;

namespace Solnolia.JVERCompilerDotNet.Singletons.ISODeviceMgr
{
    public class SoftKeyMaskProperties : ObjectsBase
    {
        public Size DisplaySize { get; private set; }
        public Size DatamaskSize { get; private set; }
        public Size DesignatorkSize { get; private set; }

        public SoftKeyMaskProperties(XmlNode xmlNode) : base(xmlNode)
        {
            Version = 1;
            m_strXmlPropSheetName = "SoftKeyMaskProperties";
            m_xmlNode = xmlNode;
            m_nRID = m_xmlNode.GetXmlNodeAttribute("JVS-ID").toInt();
            DisplaySize = new Size(GetPropertyIntLC("MaskWidth"), GetPropertyIntLC("MaskHeight"));
            DatamaskSize = new Size(GetPropertyIntLC("PageWidth"), GetPropertyIntLC("PageHeight"));
            DesignatorkSize = new Size(GetPropertyIntLC("KeyWidth"), GetPropertyIntLC("KeyHeight"));

        }
        protected int GetColorProperty(string strProp)
        {
            return m_xmlNode.GetXmlProperty("Propertysheet[@Name='" + m_strXmlPropSheetName + "']/", strProp).toColor().toColorRef();
        }

        /// <summary>
        /// The property is looked up inside the named child sheet, so the node passed in must be
        /// the parent sheet, not the soft key sheet itself.
        /// </summary>
        protected int GetPropertyIntLC(string strProp)
        {
            return m_xmlNode.GetXmlProperty("Propertysheet[@Name='" + m_strXmlPropSheetName + "']/", strProp).toInt();
        }

        /// <summary>
        /// Record layout: a leading int 0, the RID, the version and a length placeholder, followed
        /// by fourteen ints: ten properties, the background color and three zeros.
        /// </summary>
        public override void Save(CompilerStreamWriter writer)
        {
            long iStartPos = -1, iLengthPos = -1;

            iStartPos = writer.BaseStream.Position;
            writer.Write(0);
            writer.Write(m_nRID);
            writer.Write(Version);
            iLengthPos = writer.BaseStream.Position;
            writer.Write(0);
            writer.Write(GetPropertyIntLC("Orientation")); // Orientation,
            writer.Write(GetPropertyIntLC("Order")); // "Order
            writer.Write(GetPropertyIntLC("NavigationKeys")); // NavigationKeys,
            writer.Write(GetPropertyIntLC("NoOfSoftKeysPerLine")); // "NoOfSoftKeysPerLine"),
            writer.Write(GetPropertyIntLC("KeyWidth")); // "KeyWidth"),
            writer.Write(GetPropertyIntLC("KeyHeight")); // "KeyHeight"),
            writer.Write(GetPropertyIntLC("MaskWidth")); // "MaskWidth"),
            writer.Write(GetPropertyIntLC("MaskHeight")); // "MaskHeight"),
            writer.Write(GetPropertyIntLC("PageWidth")); // "PageWidth"),
            writer.Write(GetPropertyIntLC("PageHeight")); // "PageHeight"),
            writer.Write(GetColorProperty("Background-Color")); // "Background-Color");
            writer.Write(0); // Font stringtableNo,
            writer.Write(0); // Font stringtableIx,
            writer.Write(0); // Hide / Show in Runtime
            long lCurrentPos = writer.BaseStream.Position;
            // Length is measured from the record's first byte, so it includes the four header
            // ints. With every field a 4-byte int this gives 16 + 56 = 72 bytes.
            var iLength = (int)(lCurrentPos - iStartPos);
            // The stream positions are cast to int for Seek, so the record must start below 2 GB.
            // The writer returns to the end afterwards so that the next write appends.
            writer.Seek((int)iLengthPos, System.IO.SeekOrigin.Begin);
            writer.Write(iLength);
            writer.Seek((int)lCurrentPos, System.IO.SeekOrigin.Begin);

            // Anything written here comes after the patched length and is not counted in it.
            OnSaveNewerProperties(writer);
        }

        public override void OnSaveNewerProperties(CompilerStreamWriter writer)
        {
        }
    }
}
