/*
 * Describes a product by name, version and install directory, with one lazily built instance for
 * the running process and others made from version text or a Version. Version text is normalized
 * before parsing. VersionString trims its output to the components actually present, and
 * GetProductVersionString appends that text in parentheses after the name. Equality and hashing
 * use the version plus the name compared without regard to case, and ordering sorts by that name
 * first and version second.
 */
using Solnolia.Common.Contracts.Environment;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.Contracts.Resources;

using System;
using System.Diagnostics;
using System.Security.Policy;

namespace Solnolia.Common.Contracts.ProductVersionInfo
{
    [Serializable]
    public class ProductInfo : IComparable<ProductInfo>, IEquatable<ProductInfo>
    {
        private static readonly object SyncObject = new object();
        private static          ProductInfo _productInfo;
        /// <summary>
        /// Fallback returned when version text is blank or does not parse.
        /// </summary>
        private static readonly Version MinVersion = new Version(1, 0);

        public static ProductInfo Current
        {
            get
            {
                // Checked once outside the lock so later reads skip locking, and again inside it
                // so two threads that both saw null build only one instance.
                if (_productInfo == null)
                {
                    lock (SyncObject)
                    {
                        if (_productInfo == null)
                        {
                            // The executable's path has an extension, so GetDirectoryPath returns
                            // its parent folder.
                            _productInfo = new ProductInfo
                            {
                                Version = new Version("5.7.2.7013"),
                                Name = JVEnvironment.IsJetViewSoft ? ResXML.JETVIEWSOFTPRODUCTNAME : ResXML.ISODESIGNERPRODUCTNAME,
                                DirectoryPath = IOPath.GetDirectoryPath(Process.GetCurrentProcess().MainModule.FileName)
                            };
                        }
                    }
                }

                return _productInfo;
            }
        }

        public Version Version { get; private set; }
        public string  Name    { get; private set; }
        public string  DirectoryPath { get; private set; }

        /// <summary>
        /// Gives every field a non-null value. The public constructors chain here first, and
        /// Current and Clone reach it through object initializers, which the private setters allow.
        /// </summary>
        private ProductInfo()
        {
            Version       = new Version();
            Name          = string.Empty;
            DirectoryPath = string.Empty;
        }

        public ProductInfo(string version, string productName)
            : this()
        {
            Version = CreateVersionFromString(version);
            Name    = productName;
        }

        public ProductInfo(Version version, string productName)
            : this()
        {
            Version = version;
            Name    = productName;
        }

        public ProductInfo Clone()
        {
            // Version is cloned into a new object, while the immutable strings are shared.
            return new ProductInfo
            {
                DirectoryPath = DirectoryPath,
                Name = Name,
                Version = Version.Clone() as Version
            };
        }

        private static Version CreateVersionFromString(string strVersion)
        {
            if (string.IsNullOrWhiteSpace(strVersion))
            {
                return MinVersion;
            }

            // Convert , to . for parseable Version
            strVersion = strVersion.Replace(",", ".");

            // Examples: "5,7" becomes "5.7"; "5" becomes "5.0" because Version.TryParse needs at
            // least two parts; "5.7." becomes "5.7" after trimming dots. Text still invalid after
            // this, such as "5.x", yields MinVersion.
            if (!strVersion.Contains("."))
            {
                strVersion += ".0";
            }
            else
            {
                strVersion = strVersion.Trim('.');
            }

            if (!Version.TryParse(strVersion, out Version version))
            {
                return MinVersion;
            }

            return version;
        }

        /// <summary>
        /// Counts the components the Version carries, where an unset Build or Revision is -1. Major
        /// 1 with Minor 0 and no Build counts as 1, so "1.0" prints as "1", while the parameterless
        /// Version 0.0 counts as 0.
        /// </summary>
        private short VersionNumberElements()
        {
            if (Version == null)
            {
                return 0;
            }

            if (Version.Major < 1 && Version.Minor < 1 && Version.Build < 0 && Version.Revision < 0)
            {
                return 0;
            }

            if (Version.Minor < 1 && Version.Build < 0 && Version.Revision < 0)
            {
                return 1;
            }

            if (Version.Build < 0 && Version.Revision < 0)
            {
                return 2;
            }

            if (Version.Revision < 0)
            {
                return 3;
            }

            return 4;
        }

        /// <summary>
        /// format of version number as string for DIN EN 61131-10, Programmiersystem Zertifizierung 
        /// 
        /// Real numbers shall be formatted as follows:
        ///    <Integer part>.<Fractional part>e<+|-><exponent>
        ///UINT             : implementation defined,
        ///INT              : v1 .  v2 .  v3 .  v4 , (here mentioned as an example)
        ///REAL, 32-bit     : v1 .  v2 e  v3       , (here mentioned as an example)
        ///LREAL, 64-bit    : v1 .  v2 Le v3       , (here mentioned as an example)
        ///The fractional part shall be represented by a minimum of one digit, and a
        /// maximum of: "implementation dependent"
        /// digits for REAL (32-bit). "implementation dependent"
        /// digits for LREAL (64-bit)
        /// </summary>
        public string VersionString(int versionFieldCount = 3)
        {
            if (Version == null)
            {
                return string.Empty;
            }

            short numberOfVersionNumbersInVersionObject = VersionNumberElements();
            if (numberOfVersionNumbersInVersionObject < 1)
            {
                return string.Empty;
            }

            // Clamps the request because Version.ToString throws when asked for more fields than
            // exist. For example, 5.7.2.7013 with the default 3 gives "5.7.2", and 5.7 gives
            // "5.7".
            if (versionFieldCount > numberOfVersionNumbersInVersionObject)
            {
                versionFieldCount = numberOfVersionNumbersInVersionObject;
            }

            return Version.ToString(versionFieldCount);
        }

        /// <summary>
        /// Yields "Name (version)", only the name when there is no version text, " (version)" with
        /// a leading space when the name is blank, and an empty string when both are missing.
        /// </summary>
        public string GetProductVersionString(int versionFieldCount = 3)
        {
            string strProductVersion = string.Empty;

            string sVersion = VersionString(versionFieldCount);
            if (!string.IsNullOrWhiteSpace(sVersion))
            {
                strProductVersion = " (" + sVersion + ")";
            }

            if (!string.IsNullOrWhiteSpace(Name))
            {
                strProductVersion = Name + strProductVersion;
            }

            if (string.IsNullOrWhiteSpace(strProductVersion))
            {
                return string.Empty;
            }

            return strProductVersion;
        }

        public bool Equals(ProductInfo other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Version is compared by value through its own Equals, while the name ignores case to
            // match GetHashCode.
            return Equals(other.Version, Version) && string.Equals(other.Name, Name, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires the exact type, so an instance of a derived class never equals a
            // ProductInfo here.
            if (obj.GetType() != typeof(ProductInfo))
            {
                return false;
            }

            return Equals((ProductInfo)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // 397 is an odd prime that mixes the two hashes. The name hash ignores case,
                // so names that differ only in case are Equal and hash alike.
                return ((Version != null ? Version.GetHashCode() : 0) * 397) ^ (Name != null ? StringComparer.OrdinalIgnoreCase.GetHashCode(Name) : 0);
            }
        }

        /// <summary>
        /// Sorts by name ignoring case, then by version within the same name.
        /// </summary>
        public int CompareTo(ProductInfo other)
        {
            int result = string.Compare(Name, other.Name, StringComparison.OrdinalIgnoreCase);
            if (result == 0)
            {
                return Version.CompareTo(other.Version);
            }
            return result;
        }
    }
}
