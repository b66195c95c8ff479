using Solnolia.Common.Contracts.Enum;

namespace Solnolia.Common.Contracts.TagDB
{
    /// <summary>
    /// Diese Schnittstelle stellt die Schnittstelle StxScopeItem im TagDB da. Sie stellt darüber hinaus grösstenteils die gleiche entsprechende Funktionalität aus den VBNet
    /// Klassen CStxScopeItem da
    /// </summary>
    public interface IStxScopeItem
    {
        string Name { get; }
        /// <summary>
        /// Set per scope, so scopes in one file can differ in whether their children are sorted.
        /// </summary>
        bool ChildrenUnsorted { get; set; }
        TagDBFileLanguage TagDBFileLanguage { get; set; }
    }

}
