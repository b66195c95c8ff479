// Stand-in for the helper classes of the OPC UA SDK base (NormeTra.UaBase): Utils, FilePathUtils, FilePathSettings,
// TypeUtils, DefaultPorts, TransportProfiles. Written from the calls in NormeTra.UaBase/NormeTra.UaClient.
using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Xml;
using NormeTra.UaSchema;

namespace NormeTra.UaBase
{
    /// <summary>General helpers: configuration extensions, tick count, identifiers.</summary>
    public static class Utils
    {
        private static readonly Stopwatch s_ticks = Stopwatch.StartNew();

        /// <summary>Milliseconds since the process started using this assembly (monotonic).</summary>
        public static long GetTickCount() { return s_ticks.ElapsedMilliseconds; }

        /// <summary>Increments an identifier thread-safe, skipping 0.</summary>
        public static int IncrementIdentifier(ref int identifier)
        {
            int result = Interlocked.Increment(ref identifier);
            if (result == 0) result = Interlocked.Increment(ref identifier);
            return result;
        }

        private static XmlQualifiedName GetElementName(Type type, XmlQualifiedName elementName)
        {
            if (elementName != null && !elementName.IsEmpty) return elementName;
            return new XsdDataContractExporter().GetRootElementName(type);
        }

        /// <summary>Reads the extension of type T (by its data contract name or the element name given); null if there is none.</summary>
        public static T ParseExtension<T>(ListOfExtensions extensions, XmlQualifiedName elementName) where T : class
        {
            if (extensions == null) return null;
            XmlQualifiedName name = GetElementName(typeof(T), elementName);

            foreach (XmlElement element in extensions)
            {
                if (element != null && element.LocalName == name.Name && element.NamespaceURI == name.Namespace)
                {
                    DataContractSerializer serializer = new DataContractSerializer(typeof(T), name.Name, name.Namespace);
                    using (XmlNodeReader reader = new XmlNodeReader(element))
                    {
                        return (T)serializer.ReadObject(reader);
                    }
                }
            }
            return null;
        }

        /// <summary>Stores the extension of type T, replacing an existing one with the same name; a null value removes it.</summary>
        public static void UpdateExtension<T>(ListOfExtensions extensions, XmlQualifiedName elementName, T value) where T : class
        {
            if (extensions == null) throw new ArgumentNullException("extensions");
            XmlQualifiedName name = GetElementName(typeof(T), elementName);

            XmlElement newElement = null;
            if (value != null)
            {
                DataContractSerializer serializer = new DataContractSerializer(typeof(T), name.Name, name.Namespace);
                StringBuilder buffer = new StringBuilder();
                using (XmlWriter writer = XmlWriter.Create(buffer, new XmlWriterSettings() { OmitXmlDeclaration = true }))
                {
                    serializer.WriteObject(writer, value);
                }
                XmlDocument document = new XmlDocument();
                document.LoadXml(buffer.ToString());
                newElement = document.DocumentElement;
            }

            for (int ii = 0; ii < extensions.Count; ii++)
            {
                XmlElement element = extensions[ii];
                if (element != null && element.LocalName == name.Name && element.NamespaceURI == name.Namespace)
                {
                    if (newElement != null) extensions[ii] = newElement; else extensions.RemoveAt(ii);
                    return;
                }
            }

            if (newElement != null) extensions.Add(newElement);
        }
    }

    /// <summary>How FilePathUtils treats a path that does not exist.</summary>
    public class FilePathSettings
    {
        /// <summary>Return null instead of throwing when the path cannot be found or resolved.</summary>
        public bool SuppressExceptions { get; set; }

        /// <summary>Create the (parent) directory if it does not exist.</summary>
        public bool CreateAlways { get; set; }

        /// <summary>Return the absolute path even if it does not exist (used by the directory certificate store).</summary>
        internal bool AllowMissing { get; set; }
    }

    /// <summary>Resolves configured paths: "%SpecialFolder%" prefixes, environment variables, '\' separators and relative paths.</summary>
    public static class FilePathUtils
    {
        /// <summary>Expands "%Name%" (a System.Environment.SpecialFolder or an environment variable) and makes the path absolute.</summary>
        private static string Expand(string path)
        {
            if (String.IsNullOrEmpty(path)) return null;
            StringBuilder buffer = new StringBuilder();
            int start = 0;
            while (start < path.Length)
            {
                int first = path.IndexOf('%', start);
                int second = first >= 0 ? path.IndexOf('%', first + 1) : -1;
                if (first < 0 || second < 0) { buffer.Append(path.Substring(start)); break; }
                buffer.Append(path.Substring(start, first - start));
                string name = path.Substring(first + 1, second - first - 1);
                Environment.SpecialFolder folder;
                string value = Enum.TryParse(name, true, out folder) ? Environment.GetFolderPath(folder) : Environment.GetEnvironmentVariable(name);
                buffer.Append(value ?? ("%" + name + "%"));
                start = second + 1;
            }
            string result = buffer.ToString().Replace('\\', Path.DirectorySeparatorChar);
            if (!Path.IsPathRooted(result)) result = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, result);
            return Path.GetFullPath(result);
        }

        public static string GetAbsoluteFilePath(string filePath, FilePathSettings settings)
        {
            settings = settings ?? new FilePathSettings();
            string path;
            try { path = Expand(filePath); }
            catch (Exception e) when (e is ArgumentException || e is NotSupportedException || e is PathTooLongException)
            {
                if (settings.SuppressExceptions) return null;
                throw;
            }
            if (path == null || File.Exists(path)) return path;

            if (settings.CreateAlways)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                return path;
            }
            if (settings.AllowMissing) return path;
            if (settings.SuppressExceptions) return null;
            throw new FileNotFoundException("File does not exist: " + filePath, path);
        }

        public static string GetAbsoluteDirectoryPath(string directoryPath, FilePathSettings settings)
        {
            settings = settings ?? new FilePathSettings();
            string path;
            try { path = Expand(directoryPath); }
            catch (Exception e) when (e is ArgumentException || e is NotSupportedException || e is PathTooLongException)
            {
                if (settings.SuppressExceptions) return null;
                throw;
            }
            if (path == null || Directory.Exists(path)) return path;

            if (settings.CreateAlways)
            {
                Directory.CreateDirectory(path);
                return path;
            }
            if (settings.AllowMissing) return path;
            if (settings.SuppressExceptions) return null;
            throw new DirectoryNotFoundException("Directory does not exist: " + directoryPath);
        }

        /// <summary>Replaces the characters that are not allowed in file names by '_'.</summary>
        public static string MakeValidFileName(string name)
        {
            if (name == null) return null;
            StringBuilder buffer = new StringBuilder(name);
            foreach (char ch in Path.GetInvalidFileNameChars()) buffer.Replace(ch, '_');
            return buffer.Replace('\\', '_').Replace('/', '_').Replace(':', '_').ToString();
        }
    }

    /// <summary>Value helpers.</summary>
    public static class TypeUtils
    {
        public static readonly Encoding UTF8 = new UTF8Encoding(false);

        /// <summary>Formats a value (arrays as "{a|b|c}") with the given culture.</summary>
        public static string Format(IFormatProvider provider, object value)
        {
            IEnumerable list = value as IEnumerable;
            if (list != null && !(value is string) && !(value is byte[]))
            {
                StringBuilder buffer = new StringBuilder("{");
                foreach (object item in list)
                {
                    if (buffer.Length > 1) buffer.Append('|');
                    buffer.Append(Format(provider, item));
                }
                return buffer.Append('}').ToString();
            }
            IFormattable formattable = value as IFormattable;
            return formattable != null ? formattable.ToString(null, provider) : Variant.Format(value);
        }

        /// <summary>Compares two values; arrays and byte strings element by element.</summary>
        public static bool IsEqual(object value1, object value2)
        {
            if (Object.ReferenceEquals(value1, value2)) return true;
            if (value1 == null || value2 == null) return false;
            IList list1 = value1 as IList, list2 = value2 as IList;
            if (list1 != null && list2 != null)
            {
                if (list1.Count != list2.Count) return false;
                for (int ii = 0; ii < list1.Count; ii++) if (!IsEqual(list1[ii], list2[ii])) return false;
                return true;
            }
            return value1.Equals(value2);
        }
    }

    /// <summary>The default ports of the UA transports.</summary>
    public static class DefaultPorts
    {
        public const int UaTcp = 4840;
    }

    /// <summary>The URIs of the transport profiles.</summary>
    public static class TransportProfiles
    {
        public const string UaTcp = "http://opcfoundation.org/UA-Profile/Transport/uatcp-uasc-uabinary";
        public const string HttpsBinary = "http://opcfoundation.org/UA-Profile/Transport/https-uabinary";
        public const string HttpsXml = "http://opcfoundation.org/UA-Profile/Transport/https-uasoapxml";
        public const string WsHttpXmlOrBinary = "http://opcfoundation.org/UA-Profile/Transport/soaphttp-wssc-uaxml-uabinary";

        /// <summary>Returns the canonical form of a transport profile URI (known URIs compared ignoring case; an empty URI stays empty).</summary>
        public static string NormalizeUri(string profileUri)
        {
            if (String.IsNullOrEmpty(profileUri)) return profileUri;
            foreach (string known in new string[] { UaTcp, HttpsBinary, HttpsXml, WsHttpXmlOrBinary })
            {
                if (String.Equals(known, profileUri.Trim(), StringComparison.OrdinalIgnoreCase)) return known;
            }
            return profileUri;
        }
    }
}
