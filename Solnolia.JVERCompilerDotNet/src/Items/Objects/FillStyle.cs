/*
 * Serializes a fill style. OnSave writes fill type, background color, pattern object id,
 * transparency, foreground color, gradient direction, the radial reference flag and a clamped
 * gradient distance, in that order. OnSaveNewerProperties writes nothing. The constructor sets
 * only version 2, and every getter names the FillStyle sheet directly in its XPath.
 */
using System;
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Items.Objects
{
    public class FillStyle : ObjectsBase
    {
        public FillStyle(XmlNode xmlNode)
            : base(xmlNode)
        {
            Version = 2;
        }

        public override void OnSave(CompilerStreamWriter writer)
        {
            writer.Write(FillType);
            writer.Write(BackColor);
            writer.Write(FillPatternObjectID);
            writer.Write(Transparent);
            writer.Write(ForeColor);
            writer.Write(GradientDirection);
            writer.Write(RadialRefPointIsCenter);
            // Keeps the distance inside the open range from -1 to 1: 1 or more becomes 0.99, and
            // -1 or less becomes -0.99. For example, 1.5 is written as 0.99, while -0.3 passes
            // unchanged. The result is written as a double.
            double distance = DistanceInPercentFromStart;
            if (distance >= 1)
            {
                distance = 0.99;
            }
            else if (distance <= -1)
            {
                distance = -0.99;
            }
            writer.Write(distance);
        }

        public override void OnSaveNewerProperties(CompilerStreamWriter writer)
        {
            
        }

        protected int FillType
        {
            get
            {
                return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='FillStyle']/", "FillType"));
            }
        }

        protected int BackColor
        {
            get
            {
                return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='FillStyle']/", "BackColor"));
            }
        }

        /// <summary>
        /// Reads the property named FillTransparent, not Transparent.
        /// </summary>
        protected int Transparent
        {
            get
            {
                return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='FillStyle']/", "FillTransparent"));
            }
        }

        protected int FillPatternObjectID
        {
            get
            {
                return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='FillStyle']/", "FillPatternObjectID"));
            }
        }

        protected int ForeColor
        {
            get
            {
                return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='FillStyle']/", "ForeColor"));
            }
        }

        protected double GradientDirection
        {
            get
            {
                return JVConvert.toDouble(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='FillStyle']/", "GradientDirection"));
            }
        }
        protected int RadialRefPointIsCenter
        {
            get
            {
                return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='FillStyle']/", "RadialRefPointIsCenter"));
            }
        }

        protected double DistanceInPercentFromStart
        {
            get
            {
                return JVConvert.toDouble(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='FillStyle']/", "DistanceInPercentFromStart"));
            }
        }
    }
}
