/*
 * Reads and writes DataContract-serialised objects as XML files. Reading reports every failure as
 * default(T), and writing reports every failure as false; neither lets an exception escape.
 */
using Solnolia.Common.Contracts.FileUtils;
using NotificationPolicy_Contracts.ViewModels;
using NotificationPolicy_Impl.Utils;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace NotificationPolicy_Impl.ViewModels
{
	public class VMFileReadWriteService : IVMFileReadWriteService
	{
		/// <summary>
		/// Returns default(T), which is null for the interface types the callers pass, when the
		/// file is missing or when opening or deserialising throws. With no fileSystem argument, a
		/// FileSystem over System.IO is used.
		/// </summary>
		public T ReadObjectFromFile<T>(string filePath, Type[] knownTypes = null, IFileSystem fileSystem = null)
		{
			var result = default(T);
			fileSystem = fileSystem ?? new FileSystem();

			try
			{
				if (fileSystem.FileExists(filePath))
				{
					// Deserialize
					using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
					using (var reader = XmlDictionaryReader.CreateTextReader(fs, new XmlDictionaryReaderQuotas()))
					{
						DataContractSerializer ser;
						// When T is an interface, the known types name the concrete classes the
						// serializer may create; without them only T itself is registered.
						if (knownTypes != null && knownTypes.Length > 0)
						{
							ser = new DataContractSerializer(typeof(T), knownTypes);
						}
						else
						{
							ser = new DataContractSerializer(typeof(T));
						}
						result = (T)ser.ReadObject(reader, true);
					}
				}
			}
			catch (Exception)
			{
			}

			return result;
		}

		public bool WriteObjectToFile<T>(T dataContractObject, string filePath, Type[] knownTypes = null)
		{
			try
			{
				// generieren XML-String
				XmlWriterSettings ws = new XmlWriterSettings { Indent = true };
				// XmlWriter.Create creates or overwrites the file before anything is serialised,
				// so a failure partway can leave a partial file while the method returns false.
				using (XmlWriter writer = XmlWriter.Create(filePath, ws))
				{
					DataContractSerializer ser;
					if (knownTypes != null && knownTypes.Length > 0)
					{
						ser = new DataContractSerializer(typeof(T), knownTypes);
					}
					else
					{
						ser = new DataContractSerializer(typeof(T));
					}
					ser.WriteObject(writer, dataContractObject);
					writer.Flush();
				}

				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
