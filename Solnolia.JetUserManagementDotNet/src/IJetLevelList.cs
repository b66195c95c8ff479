namespace Solnolia.JetUserManagementDotNet
{
    /// <summary>
    ///     The levels of a JetUserManagement, for selecting levels.
    /// </summary>
    public interface IJetLevelList
    {
        JetLevelList LevelList { get; }

        bool GetLevel(uint nLevel, out JetLevel jetLevel);
    }
}
