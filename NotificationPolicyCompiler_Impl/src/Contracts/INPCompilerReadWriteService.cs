/*
 * Reads a typed object from a file and writes one back, optionally with extra known types and, for
 * reading, a file-system abstraction.
 */
using System;
using Solnolia.Common.Contracts.FileUtils;

namespace NotificationPolicyCompiler_Contracts
{
    public interface INPCompilerReadWriteService
    {
        T ReadObjectFromFile<T>(string filePath, Type[] knownTypes = null, IFileSystem fileSystem = null);

        bool WriteObjectToFile<T>(T dataContractObject, string filePath, Type[] knownTypes = null);
    }
}
