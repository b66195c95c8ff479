/*
 * Entry points to compile a project file, ask whether a compile is running, and abort it.
 */
using System;

namespace Solnolia.JVERCompilerDotNet
{
    public interface IJverCompilerDotNet
    {
        void DoExecute(string projectFilePath);
        Boolean IsRunning();
        void AbortCompiling();
    }

}
