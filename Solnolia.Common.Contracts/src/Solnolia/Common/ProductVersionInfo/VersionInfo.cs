namespace Solnolia.Common.ProductVersionInfo
{
    /// <summary>
    /// These constants are compiled into callers, so a changed value takes effect only when
    /// dependent assemblies are rebuilt.
    /// </summary>
    public class VersionInfo
    {
        public const string ProductVersion = "5.7.2.7013";
        public const string ProductStatus = "Release";
        public const string Companyname = "Example Vendor Ltd, Germany";
        public const string CompanynameBrandlabel = "Example Vendor Ltd, Germany";
        public const string Copyright = "Copyright (c) 2026, Example Vendor Ltd";
        public const string CopyrightBrandlabel = "Copyright (c) 2026, Example Vendor Ltd";
        public const string Product = "JetViewSoft";
        public const string CompanyWebUrl = "www.vendor.example";
        public const string CompanynameWindowTitle = "Example Vendor";
        public const string CompanyCity = "12345 Sampletown";
        public const string CompanyCountry = "Germany";
        public const string RegistryWebKey = @"Obdenor Automation\JetWeb\1.0";
        public const string RegistryAppKey = "JetViewSoft";
        public const string ProjectDirectory = "JetViewSoftProjects";
        public const string DefaultLibraryDirectory = @"\JetWeb\JetLibraries";
        public const string DefaultLibraryName = "Custom";

        public const string ProgrammingTool               = "JetSym";
        /// <summary>
        /// The %s in these names is a placeholder that callers fill in before use.
        /// </summary>
        public const string EmbeddedRuntimeNameStx        = "JVER%s.exe";
        public const string EmbeddedRuntimeNameStxVG      = "JVER_VG%s.exe";
        public const string EmbeddedRuntimeNameStxCE      = "JVERCE%s.exe";
        public const string EmbeddedRuntimeNameStxVGCE    = "JVER_VGCE%s.exe";
        public const string EMBEDDEDRUNTIMENAMESTXVGLINUX = "JVRVG.exe";
    }

    /// <summary>
    /// Holds the version comparison helpers.
    /// </summary>
    public class VersionMgr
    {
        #region global methods

        /// <summary>
        /// Compares 2 Versions
        /// </summary>
        /// <param name="sVersion1">ID of Version 1 (format major.minor.service.build)</param>
        /// <param name="sVersion2">ID of Version 2 (format major.minor.service.build)</param>
        /// <returns>Returns 0 if version1 is equalto version2; Returns negatie value if version1 is less than version2; 
        /// Returns Positive value is version 1 is greater than version2 </returns>
        public static int CompareVersionString(string sVersion1, string sVersion2)
        {
            // Null and empty strings are both treated as empty before the string is split.
            if (string.IsNullOrEmpty(sVersion1)) { sVersion1 = string.Empty; }
            if (string.IsNullOrEmpty(sVersion2)) { sVersion2 = string.Empty; }
            
            //VERSION NUMBERS FORMAT
            //major.minor.service.build
            //major = Major Version of JetViewSoft(Ex:4; from V4.1.1.123)
            //minor = Minor Version of JetViewSoft(Ex:1; from V4.1.1.123)
            //service = Main Version of JetViewSoft(Ex:1; from V4.1.1.123)
            //build = Sub Version of JetViewSoft(Ex:123; from V4.1.1.123)

            string[] sSplittedVersion1 = sVersion1.Split(new char[] { '.' });
            string[] sSplittedVersion2 = sVersion2.Split(new char[] { '.' });
            //Compare all parts
            for (int i = 0, num = 4; i < num; i++)
            {
                int v1 = 0, v2 = 0;
                if (sSplittedVersion1.Length > i)
                    v1 = Contracts.Conversion.JVConvert.toInt(sSplittedVersion1[i]);
                if (sSplittedVersion2.Length > i)
                    v2 = Contracts.Conversion.JVConvert.toInt(sSplittedVersion2[i]);

                // The result is the difference of the first unequal part, not just its sign:
                // "5.7.2.7013" against "5.7.2.7000" gives 13.
                int dif = v1 - v2;
                if (dif != 0)
                    return dif;
            }
            return 0;
        }

        /// <summary>
        /// Only the first two dot-separated parts are used; the first (major) becomes the high word
        /// and the second (minor) the low word.
        /// </summary>
        protected static uint TranslateProductVersionString(string sFileProductVersion)
        {
            if (string.IsNullOrEmpty(sFileProductVersion))
            {
                // A missing version maps to uint.MaxValue, which is above any value the
                // translation can produce from a real string.
                return uint.MaxValue;
            }
            
            int iMajor = 0, iMinor = 0;
            var arrStrVersion = sFileProductVersion.Split('.');
            if (arrStrVersion.Length > 0)
            {
                iMajor = Contracts.Conversion.JVConvert.toInt(arrStrVersion[0]);
            }
            if (arrStrVersion.Length > 1)
            {
                iMinor = Contracts.Conversion.JVConvert.toInt(arrStrVersion[1]);
            }
            return (uint)Contracts.Conversion.JVConvert.MakeLong(iMinor, iMajor);
        }

        #endregion
    }
}
