/*
 * Resource access for a project. Lookups resolve a namespace-and-id key to a value, its
 * ResourceType and a maximum length, either for the active language or for a named language. Each
 * reports success through its bool result, with the details in out parameters. The interface
 * extends IComObjectLoader and IDisposable and also declares Dispose itself.
 */
using System;

using Solnolia.Common.Contracts.COM;
using Solnolia.Common.Contracts.Enum;

namespace Solnolia.Common.Contracts.ResourceManagement
{
    public interface IResourceManager : IComObjectLoader, IDisposable
    {
        void Initialize();

        /// <summary>
        /// Receives the sink as a raw IUnknown pointer rather than a typed interface.
        /// </summary>
        void SetComSink(IntPtr iUnknownSinkPtr);

        void Dispose();

        bool GetResourceValueForActiveLanguage(string resourceNamespaceAndId, out string resourceValue, out ResourceType resourceType, out int maxLength);

        bool GetResourceValue(string resourceNamespaceAndId, string languageName, out string resourceValue, out ResourceType resourceType, out int maxLength, bool isCompilerClone = false);

        bool WriteTempErtResourceCompilerXml(string fullFileName);

        bool IsResourceLanguageImageLanguage(string languageName = null);

        bool HasResources();

        /// <summary>
        /// The new id comes back through the out parameter; the bool result reports whether one was
        /// allocated.
        /// </summary>
        bool GetPreallocatedResourceId(string resourceNamespace, string objectName, string newResourceValue, ResourceType resourceType, out string resourceId);

        ResourceFileType GetResourceFileType(Guid resourceGuid);

        string GetXmlForResourceLanguagesUsedInProject();

        string GetImageFontNameForLanguageName(string languageName = null);

        string GetImageFontNameForLanguageCode(string languageCode = null);

        Guid GetSystemResourceGuid();

        void ReloadResourceFile(Guid guid);
        void CopyImagesToLocalProject(string localPath);

        void RefreshCacheForReferencedResourceIds();

        /// <summary>
        /// Sets a language override for compilation; the next method removes it again.
        /// </summary>
        void SetActiveLanguageForCompiler(string languageName);
        void RestetActiveLanguageForCompiler();
    }
}
