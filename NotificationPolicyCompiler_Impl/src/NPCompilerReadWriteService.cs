/*
 * Reads and writes data contract objects as XML files with DataContractSerializer, passing any
 * known types along for polymorphic members. Reading returns default(T) when the file is absent or
 * any exception occurs. Writing reports success as true and any exception as false.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using Solnolia.Common.Contracts.FileUtils;
using NotificationPolicy_Impl.Utils;
using NotificationPolicyCompiler_Contracts;

namespace NotificationPolicyCompiler_Impl
{
    public class NPCompilerReadWriteServiceFactoy : INPCompilerReadWriteServiceFactory
    {
        public INPCompilerReadWriteService Create()
        {
            return new NPCompilerReadWriteService();
        }
    }

    public class NPCompilerReadWriteService : INPCompilerReadWriteService
    {
        public T ReadObjectFromFile<T>(string filePath, Type[] knownTypes = null, IFileSystem fileSystem = null)
        {
            var result = default(T);

            // The file system is used only for the existence check; the stream below opens the
            // path directly.
            fileSystem = fileSystem ?? new FileSystem();

            try
            {
                if (fileSystem.FileExists(filePath))
                {
                    using var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                    using var reader = XmlDictionaryReader.CreateTextReader(fs, new XmlDictionaryReaderQuotas());
                    var serializer = new DataContractSerializer(typeof(T), knownTypes);
                    // Passing true makes the serializer require the root element to match T's
                    // contract name; a mismatch throws and the method returns default(T).
                    result = (T) serializer.ReadObject(reader, true);
                    reader.Close();
                    fs.Close();
                }
            }
            catch (Exception)
            {
            }

            // For reference types default(T) is null, so a caller cannot tell a missing file from
            // unreadable content.
            return result;
        }

        public bool WriteObjectToFile<T>(T dataContractObject, string filePath, Type[] knownTypes = null)
        {
            try
            {
                var settings = new XmlWriterSettings { Indent = true };
                // XmlWriter.Create creates the file or overwrites an existing one, and Indent
                // gives readable, line-broken output.
                var writer = XmlWriter.Create(filePath, settings);
                var serializer = new DataContractSerializer(typeof(T), knownTypes);
                serializer.WriteObject(writer, dataContractObject);
                writer.Flush();
                writer.Close();
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
    }
}
