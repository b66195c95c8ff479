/*
 * Compiles a meter (needle gauge) object. The constructor picks the record version by platform and
 * sets the property sheet name that every property getter splices into its XPath.
 * _OnSaveBaseParams writes the shared needle, color, arc and geometry fields, and OnSave adds the
 * gradient fill fields only from version 3 on. OnSaveNewerProperties appends the disabled state,
 * or 0 when the platform does not enable it.
 */
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using System.Xml;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Items.Objects
{
	public class Meter : ObjectsBase
	{

    public Meter(XmlNode xmlNode) : base(xmlNode)
		{
			// Only the vector platform gets version 4, which passes the Version >= 3 check in
			// OnSave; elsewhere version 2 leaves out the fill fields.
			Version = IsVectorPlatform ? 4 : 2;

			// The getters below build their XPath from this field on every call, so a subclass
			// that reassigns it after this constructor reads its own sheet.
			m_strXmlPropSheetName = "Meter";
    }

    /// <summary>
    /// Shared by Meter and MeterEx. It writes ten integer properties and then eight numeric ones,
    /// and this order is the stream layout both classes rely on.
    /// </summary>
    protected void _OnSaveBaseParams(CompilerStreamWriter writer)
    {
      // ***********************************
      // BASIS OBJEKTSPEZIFISCHE PARAMETER SCHEIBEN
      // ***********************************

      writer.Write(NeedleColor);
      writer.Write(BorderColor);
      writer.Write(ArcAndTickColor);
      writer.Write(BackColor);
      writer.Write(BackMode);
      writer.Write(DrawArc);
      writer.Write(DrawBorder);
      writer.Write(DrawTicks);
      writer.Write(DeflectionDirection);
      writer.Write(NoOfTicks);

      WriteNumericValue(GetPropertyString("StartAngle"), writer);
      WriteNumericValue(GetPropertyString("EndAngle"), writer);
      WriteNumericValue(GetPropertyString("MinValue"), writer);
      WriteNumericValue(GetPropertyString("MaxValue"), writer);
      WriteNumericValue(GetPropertyString("NeedlePos"), writer);
      WriteNumericValue(GetPropertyString("NeedleWidth"), writer);
      WriteNumericValue(GetPropertyString("Width"), writer);
      WriteNumericValue(GetPropertyString("Height"), writer);
    }

    public override void OnSave(CompilerStreamWriter writer)
    {
       _OnSaveBaseParams(writer);

      // ***********************************
      // OBJEKTSPEZIFISCHE PARAMETER SCHEIBEN
      // ***********************************

      if (Version >= 3)
      {
        // neue Propertiren für Gradientfill, (Vector)
        writer.Write(FillType);
        writer.Write(FillColor2);
      }

    }
      public override void OnSaveNewerProperties(CompilerStreamWriter writer)
      {
	      // The int is written in both branches, so the field is always present in the record.
	      if (PlatformMgr.IsEnabled("DisableOrEnableComponents", false))
	      {
		      writer.Write(GetPropertyInt("Disabled"));
	      }
	      else
	      {
		      writer.Write(0);
	      }
      }

      /// <summary>
      /// This getter and the ones below read one named property from the sheet in
      /// m_strXmlPropSheetName and convert it with toInt.
      /// </summary>
      protected int NeedleColor => XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "NeedleColor").toInt();

    protected int BorderColor => XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "BorderColor").toInt();

    protected int ArcAndTickColor => XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "ArcAndTickColor").toInt();

    protected int BackColor => XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "BackColor").toInt();

    protected int BackMode  => XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "BackMode").toInt();

    protected int DrawArc => XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "DrawArc").toInt();

    protected int DrawBorder => XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "DrawBorder").toInt();

    protected int DrawTicks => XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "DrawTicks").toInt();

    protected int DeflectionDirection => XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "DeflectionDirection").toInt();

    protected int NoOfTicks => XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "NoOfTicks").toInt();

    public int FillType => XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "FillType").toInt();

    public int FillColor2 => XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "FillColor2").toInt();

  }
}
