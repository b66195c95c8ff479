/*
 * Implemented by items that save themselves through a CompilerStreamWriter.
 */
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Contracts
{
    public interface ISerialize
    {
        void Save(CompilerStreamWriter writer);
    }
}
