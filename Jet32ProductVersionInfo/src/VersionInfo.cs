namespace Jet32ProductVersionInfo
{
    public class VersionInfo
    {
        /// <summary>
        /// Referencing assemblies copy const values in when compiled, so changes require rebuilding
        /// them.
        /// </summary>
        public const string ProductVersion = "1.58.0.4127";
        public const string Companyname    = "Sample Vendor Corp, Germany";
        public const string Copyright      = "Copyright (c) 2026, Sample Vendor Corp";
    }
}
