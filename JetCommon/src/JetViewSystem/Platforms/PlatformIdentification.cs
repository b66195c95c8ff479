using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;

// suppress code analysis warnings
[module: SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Scope = "member", Target = "Solnolia.Common.JetViewSystem.Platforms.JVPlatformTemplate.Parse(System.Xml.XmlNode):System.Void")]
[module: SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "float", Scope = "type", Target = "Solnolia.Common.JetViewSystem.Platforms.JVPlatformTemplate+eScreenRenderType")]

namespace Solnolia.Common.JetViewSystem.Platforms
{
    /// <summary>
    /// Groupings of panel platform types used to decide which features a target shares. A platform
    /// can belong to several groups at once; STXS joins a group only when the caller passes
    /// bIncludeSTXS true.
    /// </summary>
    public static class PlatformIdentification
    {
        /// <summary>
        /// Determines if the passed ePlatformType is a non-STX JetViewER, 
        /// i.e. STXF or STXFA.
        /// </summary>
        public static bool IsNonSTXJVERPlatform(PlatformType ePlatformType)
        {
            return ePlatformType.Equals(PlatformType.JVERSTXF) ||
                ePlatformType.Equals(PlatformType.JVERSTXFA);
        }

        /// <summary>
        /// Determines if the passed ePlatformType is a STX-based JetViewER, 
        /// i.e. itVECTOR, STXVector, STXPC, STXS and N-SeriesVT.
        /// </summary>
        public static bool IsSTXJVERPlatform(PlatformType ePlatformType, bool bIncludeSTXS = false)
        {
            // The ISO vector variant counts as STX here but is absent from
            // IsJVERSTXVectorPlatform, so the two checks differ for that type.
            bool bIsSTXPlatform = ePlatformType.Equals(PlatformType.JVERITVECTOR) ||
                ePlatformType.Equals(PlatformType.JVERSTXVETORISO) ||
                ePlatformType.Equals(PlatformType.JVERSTXVECTORWindows) ||
                ePlatformType.Equals(PlatformType.JVERSTXPC) ||
                ePlatformType.Equals(PlatformType.JVERSTXVECTORLinux) ||
                ePlatformType.Equals(PlatformType.JVERSTNSeriesVTWindows) ||
                ePlatformType.Equals(PlatformType.JVERSTNSeriesVTLinux);

            if (bIncludeSTXS)
            {
                bIsSTXPlatform |= ePlatformType.Equals(PlatformType.JVERSTXS);
            }

            return bIsSTXPlatform;
        }

        /// <summary>
        /// Determines if the passed ePlatformType is a JetViewER Controller, 
        /// i.e STXF, STXFA and the STX-based platforms.
        /// </summary>
        public static bool IsJVERPlatform(PlatformType ePlatformType, bool bIncludeSTXS = false)
        {
            // Union of the two groups. With bIncludeSTXS false, STXS is in neither, so it returns
            // false for STXS.
            return (IsNonSTXJVERPlatform(ePlatformType) || IsSTXJVERPlatform(ePlatformType, bIncludeSTXS));
        }

        /// <summary>
        /// Determines if the passed ePlatformType is a CompactEdition Platform,
        /// i.e. STXFA, STXVector, STXS and N-SeriesVT.
        /// </summary>
        public static bool IsJVERCEPlatform(PlatformType ePlatformType, bool bIncludeSTXS = false)
        {
            // STXF is excluded while STXFA is included, so the two non-STX platforms fall on
            // opposite sides of this check.
            bool bIsCEPlatform = ePlatformType.Equals(PlatformType.JVERSTXFA) ||
                ePlatformType.Equals(PlatformType.JVERSTXVETORISO) ||
                ePlatformType.Equals(PlatformType.JVERSTXVECTORWindows) ||
                ePlatformType.Equals(PlatformType.JVERSTXVECTORLinux) ||
                ePlatformType.Equals(PlatformType.JVERSTNSeriesVTWindows) ||
                ePlatformType.Equals(PlatformType.JVERSTNSeriesVTLinux);
            
            if (bIncludeSTXS)
            {
                bIsCEPlatform |= ePlatformType.Equals(PlatformType.JVERSTXS);
            }

            return bIsCEPlatform;
        }

        /// <summary>
        /// Determines if the passed ePlatformType is a IPC, either JVERCE on IPC(STXIPC) or JVERPC (STXPC, itVECTORPC)
        /// </summary>
        public static bool IsJVERPCPlatform(PlatformType ePlatformType, bool bIncludeSTXS = false)
        {
            // STXS is the only platform that can be both PC and CE, and then only when the flag is
            // passed to both calls.
            bool bIsPCPlatform = ePlatformType.Equals(PlatformType.JVERSTXF) ||
                ePlatformType.Equals(PlatformType.JVERITVECTOR) ||
                ePlatformType.Equals(PlatformType.JVERSTXPC);

            if (bIncludeSTXS)
            {
                bIsPCPlatform |= ePlatformType.Equals(PlatformType.JVERSTXS);
            }

            return bIsPCPlatform;
        }

        /// <summary>
        /// Determines if the passed ePlatformType is a ISO-based JetViewER, 
        /// i.e. its ISO, STXIso, STXSEC, Non-Solnolia Winodws, Non-Solnolia Windows CE, or Non-Solnolia Linux.
        /// </summary>
        public static bool IsISOPlatform(PlatformType ePlatformType, bool bIncludeSTXS = false)
        {
            // The non-Solnolia Windows, Windows CE and Linux targets are counted as ISO platforms.
            bool bIsISOPlatform = ePlatformType.Equals(PlatformType.JVERITISO) || 
                ePlatformType.Equals(PlatformType.JVERSTXISO) ||
                ePlatformType.Equals(PlatformType.JVERSTXSEC) || 
                ePlatformType.Equals(PlatformType.JVERNJWindows) || 
                ePlatformType.Equals(PlatformType.JVERNJWindowsCE) ||
                ePlatformType.Equals(PlatformType.JVERNJLinux);

            if (bIncludeSTXS)
            {
                bIsISOPlatform |= ePlatformType.Equals(PlatformType.JVERSTXS);
            }

            return bIsISOPlatform;
        }

        /// <summary>
        /// Determines if the passed ePlatformType is an STX-based vector platform
        /// </summary>
        public static bool IsJVERSTXVectorPlatform(PlatformType ePlatformType)
        {
            // STXPC is counted as a vector platform here although it is not a CE platform, and
            // itVECTOR and the ISO vector variant are left out.
            bool bIsVMobileSTX = ePlatformType.Equals(PlatformType.JVERSTXVECTORWindows) ||
                ePlatformType.Equals(PlatformType.JVERSTXPC) ||
                ePlatformType.Equals(PlatformType.JVERSTXVECTORLinux) ||
                ePlatformType.Equals(PlatformType.JVERSTNSeriesVTWindows) ||
                ePlatformType.Equals(PlatformType.JVERSTNSeriesVTLinux);

            return bIsVMobileSTX;
        }

        /// <summary>
        /// Only the two N-Series VT types, Windows and Linux, support several displays.
        /// </summary>
        public static bool IsMultiDisplayPlatform(PlatformType platformType)
        {
            return platformType.Equals(PlatformType.JVERSTNSeriesVTLinux) || platformType.Equals(PlatformType.JVERSTNSeriesVTWindows);
        }

        public static bool IsJVERLinuxPlatform(PlatformType platformType)
        {
            return platformType.Equals(PlatformType.JVERSTXVECTORLinux) || platformType.Equals(PlatformType.JVERSTNSeriesVTLinux);
        }
    }
}
