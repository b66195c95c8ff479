/*
 * Loads, saves and imports a Library through its File object and picks a grammar-specific parser
 * from the Version attribute on the XML root element. Load and ImportLibrary call GetParser, which
 * sets library.Version and then returns Parser1 or Parser2, while Write always uses Parser1. Each
 * public method holds a lock on the library for its whole run, so a load, write and import on the
 * same instance cannot overlap. Exceptions are caught and traced to the "LibraryParser" source
 * instead of being rethrown.
 */
using Solnolia.Common.JetViewSystem.Library.DataClasses;
using Solnolia.Common.JetViewSystem.Library.LibraryManager;
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;

namespace Solnolia.Common.JetViewSystem.Library.Xml
{
    using Library = Solnolia.Common.JetViewSystem.Library.DataClasses.Library;

    public static class Parser
    {
        #region Constants

        /// <summary>
        /// Matches the highest version GetParser accepts, because a version above
        /// Parser2.MaxVersion raises NotSupportedException.
        /// </summary>
        internal static readonly Version MaxSupportedVersion = Parser2.MaxVersion;

        internal const string LibraryVersionAttribute = "Version";

        #endregion

        #region private member

        /// <summary>
        /// Fallback used when the Version attribute is missing, blank or fails to parse.
        /// </summary>
        static readonly Version MinVersion = new Version(1, 0);
        #endregion


        private static readonly TraceSource Tracer = new TraceSource("LibraryParser");

        #region Public

        /// <summary>
        /// Create a Library from given Xml
        /// </summary>
        /// <param name="library">Library which point to file to be read</param>
        /// <param name="reload">Library reload </param>
        /// <returns>True of success else false</returns>
        /// <remarks>Within a Read operation the save operation is locked</remarks>
        public static bool Load(Library library, bool reload)
        {
            try
            {
                // The same lock is taken in Write and ImportLibrary, so a save cannot run on this
                // instance while the read callback is still filling it.
                lock (library)
                {
                    return library.File.ReadLibrary(
                        xmlReader =>
                        {
                            var document = new XPathDocument(xmlReader);
                            var rootNav = document.CreateNavigator();
                            // GetParser moves rootNav onto the root element, so Read starts there,
                            // and it also writes library.Version on the original instance as a
                            // side effect.
                            var parser = GetParser(rootNav, library);

                            if (reload)
                            {
                                // Reload a library
                                // Recreate the library class to remove all objects and to set the name back to the original library name
                                var currentName = library.Name;
                                // Swapping in a fresh Library means objects from the earlier load
                                // cannot survive; only what Read produces ends up in
                                // parser.Library.
                                parser.Library = new Library() { Name = library.Name, };
                                parser.Read(rootNav);
                                parser.Library.Name = currentName;
                                parser.Library.RecreatePath();
                            }
                            else
                            {
                                // Create new library
                                parser.Read(rootNav);
                            }

                            // Copying into the caller's instance keeps existing references to it
                            // valid; in the non-reload branch parser.Library is already that same
                            // object.
                            library.DeepCopyMembersFrom(parser.Library);
                        });
                }
            }
            catch (Exception e)
            {
                Tracer.TraceEvent(TraceEventType.Error, 0,
                                  "Failed to load Library: " + library.File.FilePathName +
                                  Environment.NewLine + "InnerException:" + Environment.NewLine + e);
            }
            return false;
        }

        /// <summary>
        /// Save a Library to file
        /// </summary>
        /// <param name="library">Library which point to file to be save.</param>
        public static void Write(Library library)
        {
            try
            {
                lock (library)
                {
                    var libraryFileInfo = library.File;
                    var parser = new Parser1 { Library = library };

                    libraryFileInfo.WriteLibrary(parser.Write);

                    // Only reached if WriteLibrary returned without throwing, since both are
                    // inside the same try.
                    LibraryManager.LibraryManager.Instance.OnLibraryFileChangedByWriter(library.File.FilePathName);
                }
            }
            catch (Exception e)
            {
                Tracer.TraceEvent(TraceEventType.Error, 0,
                                  "Failed to write Library: " + library.File.FilePathName +
                                  Environment.NewLine + "InnerException:" + Environment.NewLine + e);
            }
        }

        /// <summary>
        /// Import the Library
        /// </summary>
        /// <param name="library">Library which point to file to be read and imported.</param>
        public static void ImportLibrary(Library library)
        {
            try
            {
                lock (library)
                {
                    library.File.ImportLibrary(oldContent =>
                    {
                        if (oldContent == null)
                            throw new FileLoadException(library.File.FilePathName);

                        // The old content is read twice: once as a navigator to detect the
                        // version, and once as a string that the chosen parser rewrites.
                        var document = new XPathDocument(new StringReader(oldContent.ToString()));
                        var rootNav = document.CreateNavigator();
                        var parser = GetParser(rootNav, library);
                        var newContent = parser.ReplaceLibraryAttributes(oldContent.ToString());

                        if (newContent == null)
                            throw new FileLoadException(library.File.FilePathName);

                        return newContent;
                    });
                }
            }
            catch (Exception e)
            {
                Tracer.TraceEvent(TraceEventType.Error, 0,
                                  "Failed to load Library: " + library.File.FilePathName +
                                  Environment.NewLine + "InnerException:" + Environment.NewLine + e);
            }
        }

        #endregion

        private static IParser GetParser(XPathNavigator rootNav, Library library)
        {
            if (!rootNav.MoveToFirstChild())
                throw new XmlException("Cannot find Rootnode");
            library.Version = CreateVersionFromString(rootNav.GetAttribute(LibraryVersionAttribute, rootNav.NamespaceURI));

            // Order matters: Parser1 wins whenever the version is at most its MaxVersion, and
            // Parser2 is tried only for versions above that but at most Parser2.MaxVersion.
            if (Parser1.MaxVersion.CompareTo(library.Version) >= 0)
            {
                return new Parser1 { Library = library };
            }
            if (Parser2.MaxVersion.CompareTo(library.Version) >= 0)
            {
               return new Parser2 { Library = library };
            }
           throw new NotSupportedException("Libraryversion");
        }
        
        /// <summary>
        /// Create a version class type from given string
        /// </summary>
        /// <param name="strVersion">String get fromed from file</param>
        /// <returns>Version class</returns>
        private static Version CreateVersionFromString(string strVersion)
        {
            if (string.IsNullOrWhiteSpace(strVersion))
                return MinVersion;

            // Examples: "2,1" becomes "2.1"; "3" becomes "3.0", because Version.TryParse needs at
            // least two parts; "2.1." is trimmed to "2.1"; ".5" trims to "5", which then fails to
            // parse and falls back to MinVersion.
            strVersion = strVersion.Replace(",", ".");
            if (!strVersion.Contains("."))
            {
                strVersion += ".0";
            }
            else
            {
                strVersion = strVersion.Trim(new[] { '.' });
            }
            
            Version resultVersion;
            if (!Version.TryParse(strVersion, out resultVersion))
                return MinVersion;

            return resultVersion;
        }
    }
}
