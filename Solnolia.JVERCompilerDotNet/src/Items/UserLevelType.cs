/*
 * Undefined is an alias of Unknown; both are 0.
 */
namespace Solnolia.JVERCompilerDotNet.Items
{
    public enum UserLevelType
    {
        Unknown = 0,
        Undefined = Unknown,
        Enable = 1,
        Visible = 2
    }
}
