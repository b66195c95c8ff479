/*
 * Compiles an extended meter object that reuses Meter's base fields and version. It reads every
 * property from the "MeterEx" sheet instead. OnSave appends label, sector, needle shape and middle
 * circle settings after the base parameters. It writes the gradient fill fields only when the
 * inherited version is 3 or higher.
 */
using System.Globalization;
using System.Xml;

using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Items.Objects
{
  public class MeterEx : Meter
  {
    public MeterEx(XmlNode xmlNode) : base(xmlNode)
    {
      // Reassigning the name after the base constructor has run makes the inherited getters, such
      // as NeedleColor and FillType, read the MeterEx sheet.
      m_strXmlPropSheetName = "MeterEx";

    }

    public override void OnSave(CompilerStreamWriter writer)
    {
      _OnSaveBaseParams(writer);

      // ***********************************
      // OBJEKTSPEZIFISCHE PARAMETER SCHEIBEN
      // ***********************************

      writer.Write(GetPropertyInt("NoOfLabels"));
      WriteNumericValue(GetPropertyString("SectorWidth"), writer);
      writer.Write(GetPropertyInt("NoOfSectors"));
      writer.Write(GetPropertyInt("LabelsInside"));
      writer.Write(GetPropertyInt("DrawLabels"));

      // Eight sector colors are always written, then eight sector values (SectorColor1 to
      // SectorColor8, then SectorValue1 to SectorValue8), whatever NoOfSectors holds.
      for (int i = 1; i <= 8; i++)
      {
        writer.Write(GetPropertyInt("SectorColor" + i.ToString(CultureInfo.InvariantCulture)));
      }
      for (int i = 1; i <= 8; i++)
      {
        WriteNumericValue(GetPropertyString("SectorValue" + i.ToString(CultureInfo.InvariantCulture)), writer);
      }

      WriteNumericValue(GetPropertyString("NeedleBeginPos"), writer);
      WriteNumericValue(GetPropertyString("NeedleEndPos"), writer);
      WriteNumericValue(GetPropertyString("NeedleBeginWidth"), writer);
      WriteNumericValue(GetPropertyString("NeedleEndWidth"), writer);

      writer.Write(GetPropertyInt("MiddleCircleColor"));

      WriteNumericValue(GetPropertyString("MiddleCircleDiameter"), writer);

      writer.Write(GetPropertyInt("TicksAtLabel"));
      writer.Write(GetPropertyInt("FrameSectors"));

      // Version comes from Meter's constructor, so this branch runs only on the vector platform,
      // which sets version 4.
      if (Version >= 3)
      {
        // neue Properties für Gradientfill
        writer.Write(FillType);
        writer.Write(FillColor2);
      }
    }

    public override void OnSaveNewerProperties(CompilerStreamWriter writer)
    {
      if(PlatformMgr.IsEnabled("DisableOrEnableComponents", false))
      {
         writer.Write(GetPropertyInt("Disabled"));
      }
      else
      {
         writer.Write(0);
      }
      
    }

  }
}
