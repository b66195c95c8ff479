/*
 * Declares the dual COM interface of the resource manager. It looks up resource values by a
 * combined namespace-and-ID string, either for the active language or for a named one, and returns
 * the value, its ResourceType and its maximum length through out parameters. It also covers
 * resource IDs, language and image-font queries, and file reloads. SetActiveLanguageForCompiler
 * and RestetActiveLanguageForCompiler form a pair.
 */
using System;

using Solnolia.Common.Contracts.COM;
using Solnolia.Common.Contracts.Enum;

using Solnolia.Common.Contracts.ResourceManagement;

namespace Solnolia.JVWorkspaceModel.ResourceManagement
{
    /// <summary>
    /// The interface ID and the dual layout fix this declaration's member order for COM clients.
    /// </summary>
    [System.Runtime.InteropServices.Guid("0A3D4954-BCD1-42E0-B017-F3A3A71B20DF")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public interface IResourceManagerCom : IResourceManager, IComObjectLoader, IDisposable
    {
        void Initialize();

        void SetComSink(IntPtr iUnknownSinkPtr);

        /// <summary>
        /// Declared again so that it gets a slot in this interface's COM vtable. Inherited members
        /// do not get one.
        /// </summary>
        void Dispose();

        bool GetResourceValueForActiveLanguage(
            string resourceNamespaceAndId,
            out string resourceValue,
            out ResourceType resourceType,
            out int maxLength);

        /// <summary>
        /// C# callers may leave out isCompilerClone and get false.
        /// </summary>
        bool GetResourceValue(
            string resourceNamespaceAndId,
            string languageName,
            out string resourceValue,
            out ResourceType resourceType,
            out int maxLength,
            bool isCompilerClone = false);

        bool WriteTempErtResourceCompilerXml(
            string fullFileName);

        /// <summary>
        /// The languageName parameter defaults to null when left out. The two font-name lookups
        /// below follow the same pattern.
        /// </summary>
        bool IsResourceLanguageImageLanguage(
            string languageName = null);   // optional

        bool HasResources();

        /// <summary>
        /// The new ID is returned only through the out parameter.
        /// </summary>
        bool GetPreallocatedResourceId(
            string resourceNamespace,
            string objectName,
            string newResourceValue,
            ResourceType resourceType,
            out string resourceId);

        ResourceFileType GetResourceFileType(
            Guid resourceGuid);

        string GetXmlForResourceLanguagesUsedInProject();

        string GetImageFontNameForLanguageName(
            string languageName = null);   // optional

        string GetImageFontNameForLanguageCode(
            string languageCode = null);   // optional

        Guid GetSystemResourceGuid();

        void ReloadResourceFile(
            Guid guid);

        void CopyImagesToLocalProject(
            string localPath);

        void RefreshCacheForReferencedResourceIds();

        void SetActiveLanguageForCompiler(
            string languageName);

        void RestetActiveLanguageForCompiler();
    }
}
