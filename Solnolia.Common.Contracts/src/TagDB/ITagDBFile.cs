using System.Collections.Generic;

namespace Solnolia.Common.Contracts.TagDB
{
    /// <summary>
    /// Dieses Interface ist die .NET-Reprsentanz der Klasse 'CTagDBFile' und stellt alle öffentlich definierte Funktionalität in .NET Interoperable Form zur Verfügung.
    /// </summary>
    public interface ITagDBFile
    {
        bool FileExists { get; }
        string JetSymProjectNamespace { get; }
        /// <summary>
        /// Check the result before using dict. C# makes the method assign dict even when it returns
        /// false, possibly to null.
        /// </summary>
        bool GetTagDBFileItemsDict(out Dictionary<string, IStxBaseItem> dict);
        IStxBaseItem FindItemByPath(string itemPath);
        IJVTagDBHardwareItem JVTagDBHardwareItem { get; }
        IStxMemoryItem StxMemoryItem { get; }
    }
}
