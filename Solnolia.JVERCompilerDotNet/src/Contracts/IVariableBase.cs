/*
 * A variable with an id (RID) that can report its local data value as a string.
 */
namespace Solnolia.JVERCompilerDotNet.Contracts
{
    public interface IVariableBase
    {
        int RID { get; }

        string GetLocalDataValue();
    }
}
