using Solnolia.Common.Contracts.FileUtils;
using System;

namespace NotificationPolicy_Contracts.ViewModels
{
    /// <summary>
    /// Strategy für das Lesen und Schreiben eines Settings-Objekts, welches gleichnamige Serialization-Attribute 
    /// wie der <see cref="System.Runtime.Serialization.DataContractSerializer"/>  besitzt (!= <see cref="System.SerializableAttribute"/>.
    /// </summary>
    public interface IVMFileReadWriteService
    {
        /// <summary>
        /// knownTypes lists the concrete types behind interface members so they can be
        /// deserialized; fileSystem is optional.
        /// </summary>
        T ReadObjectFromFile<T>(string filePath, Type[] knownTypes, IFileSystem fileSystem = null);

        /// <summary>
        /// Reports success as a boolean and does not throw the error.
        /// </summary>
        bool WriteObjectToFile<T>(T dataContractObject, string filePath, Type[] knownTypes);
    }
}
