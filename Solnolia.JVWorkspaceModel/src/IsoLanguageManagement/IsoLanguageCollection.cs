using System.Collections.ObjectModel;

namespace Solnolia.JVWorkspaceModel.IsoLanguageManagement
{
    /// <summary>
    /// The ISO languages a resource file uses, shown read-only in the property grid.
    /// </summary>
    public class IsoLanguageCollection : Collection<IsoLanguage>
    {
    }
}
